/*
 * Example menu that takes a product string from a text field and passes it to the Facebook Canvas
 * pay call with the action "purchaseitem" and quantity 1, leaving the other optional arguments
 * null; the result goes to the inherited HandleResult.
 */
using System;
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = String.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }
            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem", 
                1, 
                null, 
                null, 
                null, 
                null, 
                null,
                this.HandleResult);
        }
    }
}
