/*
 * Holds small helpers shared by the purchase code. The extensions call SetActive on single
 * objects, arrays and lists while skipping nulls. IapUtility keeps a reference to the
 * InAppPurchaseSystem for store-readiness checks. It also maps product IDs and payment systems to
 * analytics labels and categories, matches purchased products against configured ID lists, and
 * hands a purchase result to a callback once.
 */
using Fenrinex.IAP.Notifications;
using Fenrinex.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Fenrinex.IAP
{
    internal static class Extensions
    {
        internal static void SetActiveIAP(this GameObject g, bool flag)
        {
            if (g != null)
            {
                g.SetActive(flag);
            }
        }

        /// <summary>
        /// A null array or a null entry is skipped rather than throwing.
        /// </summary>
        internal static void SetActiveIAP(this GameObject[] gList, bool flag)
        {
            if (gList != null)
            {
                for (int i = 0; i < gList.Length; i++)
                {
                    if (gList[i] != null)
                    {
                        gList[i].SetActive(flag);
                    }
                }
            }
        }

        internal static void SetActiveIAP(this List<GameObject> gList, bool flag)
        {
            if (gList != null)
            {
                for (int i = 0; i < gList.Count; i++)
                {
                    if (gList[i] != null)
                    {
                        gList[i].SetActive(flag);
                    }
                }
            }
        }
    }

    internal class IapUtility
    {
        /// <summary>
        /// Set by InitUtility from InAppPurchaseSystem.Awake. IsInitialized dereferences it, so
        /// calling that before Awake throws.
        /// </summary>
        private static InAppPurchaseSystem sys;

        internal static void InitUtility(InAppPurchaseSystem sysCtrl)
        {
            sys = sysCtrl;
        }

        /// <summary>
        /// Only the SaveMeUI origin looks at prodID; every other origin maps
        /// CurrentlyRequestedProductID to a gembox label. Any ID other than heart_10_prod or
        /// heart_25_prod falls to the 60 label, so an unknown ID from SaveMeUI gives heart60.
        /// </summary>
        internal static IAP_Deshi_SuccessOrClick_Label GetAnalyticsLabelFor(string prodID, IAPOrigin origin)
        {
            if (origin == IAPOrigin.FromSaveMeUI)
            {
                if (prodID == "heart_10_prod")
                {
                    return IAP_Deshi_SuccessOrClick_Label.heart10;
                }
                else if (prodID == "heart_25_prod")
                {
                    return IAP_Deshi_SuccessOrClick_Label.heart25;
                }
                else
                {
                    return IAP_Deshi_SuccessOrClick_Label.heart60;
                }
            }
            else
            {
                if (InAppPurchaseSystem.CurrentlyRequestedProductID == "heart_10_prod")
                {
                    return IAP_Deshi_SuccessOrClick_Label.gembox10;
                }
                else if (InAppPurchaseSystem.CurrentlyRequestedProductID == "heart_25_prod")
                {
                    return IAP_Deshi_SuccessOrClick_Label.gembox25;
                }
                else 
                {
                    return IAP_Deshi_SuccessOrClick_Label.gembox60;
                }
            }
        }

        /// <summary>
        /// Every value other than GP or ROBI maps to BKASH.
        /// </summary>
        internal static IAP_Deshi_Category GetCategoryFromPaymentSystem(IAPSystemType system)
        {
            if(system == IAPSystemType.GP)
            {
                return IAP_Deshi_Category.GP;
            }
            else if(system == IAPSystemType.ROBI)
            {
                return IAP_Deshi_Category.ROBI;
            }
            else
            {
                return IAP_Deshi_Category.BKASH;
            }
        }

        /// <summary>
        /// Any result other than fail reports true. Nulling the caller's field through ref turns
        /// later calls into no-ops until a new callback is stored, so one purchase reports only
        /// once.
        /// </summary>
        internal static void FireEventAndCleanup(IAPresult result, string productID, ref OnPurchase CB)
        {
            if (CB != null)
            {
                if (result == IAPresult.fail)
                {
                    CB.Invoke(false, productID);
                }
                else
                {
                    CB.Invoke(true, productID);
                }
                CB = null;
            }
        }

        internal static bool IsProductOfThisType(PurchaseEventArgs args, List<string> productList)
        {
            bool found = false;
            foreach (var item in productList)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                // The ordinal comparison is exact and case-sensitive.
                if (string.Equals(args.purchasedProduct.definition.id, item, System.StringComparison.Ordinal))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// True only after the store listener has passed both the controller and the extension
        /// provider to the system.
        /// </summary>
        internal static bool IsInitialized()
        {
            return sys.IsStoreValid()
                        && sys.IsStoreProviderValid();
        }

        internal static void Log(string msg)
        {
            Debug.Log(msg);
        }
    }
}
