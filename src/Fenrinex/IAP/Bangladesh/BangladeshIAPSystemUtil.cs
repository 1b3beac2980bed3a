/*
 * Checks user input for phone numbers and OTP PINs, and maps between product IDs, Products values,
 * reward counts and display text. There are three tiers, 10, 25 and 60, and every mapping treats
 * any input other than the first two tiers as the 60 tier. So an unknown ID becomes Prachurjo, and
 * turning that back gives "heart_60_prod".
 */
using UnityEngine;

namespace Fenrinex.IAP.Bangladesh
{
    public class BangladeshIAPSystemUtil
    {
        /// <summary>
        /// Telcom number check. Not very sophisticated.
        /// </summary>
        /// <param name="number"></param>
        /// <returns>true if valid</returns>
        internal static bool IsTheGPPhoneNumberRight(string number)
        {
            bool judement1 = false;
            bool judement2 = false;
            // len: 11
            bool judgement = number.Length == 11;
            // The prefix checks run only when the length is 11, so reading the first three
            // characters stays within range.
            if(judgement)
            {
                // GP accepts only the 017 and 013 prefixes. For example, "01712345678" passes,
                // while "01812345678" fails here but passes the ROBI check.
                judement1 = number[0] == '0' && number[1] == '1' && number[2] == '7';
                judement2 = number[0] == '0' && number[1] == '1' && number[2] == '3';
            }
            return (judement1 || judement2) && judgement;
        }
        internal static bool IsTheROBIPhoneNumberRight(string number)
        {
            bool judement1 = false;
            bool judement2 = false;
            // len: 11
            bool judgement = number.Length == 11;
            if (judgement)
            {
                // ROBI accepts only the 018 and 016 prefixes, so a number can never pass both this
                // check and the GP check.
                judement1 = number[0] == '0' && number[1] == '1' && number[2] == '8';
                judement2 = number[0] == '0' && number[1] == '1' && number[2] == '6';
            }
            return (judement1 || judement2) && judgement;
        }
        internal static bool IsTheGPOTP_PIN_Right(string number)
        {
            int num = -1;
            // Only plain digits parse: no sign, space or other character.
            bool judgement = int.TryParse(number, System.Globalization.NumberStyles.None, null, out num) && num >= 0;
            bool judgement2 = number.Contains(".");
            // Leading zeros are accepted, so "0042" passes, while "-123" fails because a sign does
            // not parse.
            bool judgement3 = number.Length == 4;
            // All three must hold: a plain digit parse, no dot and exactly four characters. "1234"
            // passes, "12345" fails on length and "12a4" fails to parse.
            return judgement && !judgement2 && judgement3;
        }

        internal static Products GetProductForID(string ID)
        {
            // Any ID other than the two matched here, including "heart_60_prod" or a mistyped one,
            // maps to Prachurjo.
            if (ID == "heart_10_prod")
                return Products.Vangti;
            else if (ID == "heart_25_prod")
                return Products.Shompod;
            else
                return Products.Prachurjo;
        }
        internal static string GetIDForProduct(Products prod)
        {
            if (prod == Products.Vangti)
                return "heart_10_prod";
            else if (prod == Products.Shompod)
                return "heart_25_prod";
            // Prachurjo and any other Products value give the 60 tier ID.
            return "heart_60_prod";
        }

        internal static string GetTransactionDetails(string productID)
        {
            if (productID == "heart_10_prod")
            {
                // Whether the count is shown as gems or hearts depends on the product's origin,
                // not on the ID, and any origin other than FromShop reads as hearts.
                if (InAppPurchaseSystem.CurrentlySelectedProductsOrigin == IAPOrigin.FromShop)
                    return "10 gems.";
                else
                    return "10 hearts.";
            }
            else if (productID == "heart_25_prod")
            {
                if (InAppPurchaseSystem.CurrentlySelectedProductsOrigin == IAPOrigin.FromShop)
                    return "25 gems.";
                else
                    return "25 hearts.";
            }
            else
            {
                if (InAppPurchaseSystem.CurrentlySelectedProductsOrigin == IAPOrigin.FromShop)
                    return "60 gems.";
                else
                    return "60 hearts.";
            }
        }
        /// <summary>
        /// Goes through GetIDForProduct, so the text follows the same tier fallback and the same
        /// origin-based choice between gems and hearts.
        /// </summary>
        internal static string GetTransactionDetails(Products product)
        {
            string productID = GetIDForProduct(product);
            return GetTransactionDetails(productID);
        }

        /// <summary>
        /// Uses the same tiers as GetIDForProduct, so the reward for a product matches the count in
        /// its transaction text.
        /// </summary>
        internal static int GetTransactionReward(Products product)
        {
            if (product == Products.Vangti)
                return 10;
            else if (product == Products.Shompod)
                return 25;
            return 60;
        }
    }
}
