using System;
using UnityEngine;

namespace Fenrinex.Utility
{
    /// <summary>Checks whether the device can reach the network.</summary>
    public static class InternetChecker
    {
        /// <summary>The result of the last check.</summary>
        public static bool hasIt { get; private set; }

        public static void CheckNet(Action onChecked)
        {
            hasIt = Application.internetReachability != NetworkReachability.NotReachable;
            onChecked?.Invoke();
        }
    }
}
