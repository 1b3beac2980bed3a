/*
 * Asset configured in the editor that lists store product IDs by type, each list gated by its use
 * flag. It also holds the subscription domains for registering subscription products.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenrinex.IAP
{
    public class IAPDescriptor : ScriptableObject
    {
        public bool useConsumable = true;
        public List<string> consumableProductList = new List<string>();

        public bool useNonConsumable;
        public List<string> nonConsumableProductList = new List<string>();

        public bool useSubscription;
        public List<string> subscriptionProductList = new List<string>();

        /// <summary>
        /// UnityIAPListener reads only the Google domain when adding subscriptions.
        /// </summary>
        public string subscriptionProductDomainForApple = "com.unity3d.subscription.new";
        public string subscriptionProductDomainForGoogle = "com.unity3d.subscription.original";
    }
}
