/*
 * Event data describing a reward, with its type name and numeric amount.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
