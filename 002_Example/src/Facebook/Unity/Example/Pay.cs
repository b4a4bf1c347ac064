/*
 * Facebook example menu page with a product text field and a button that starts a Canvas payment
 * for that product.
 */
using UnityEngine;
using Facebook.MiniJSON;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay() : base()
        {
        }

        protected override void GetGui()
        {
            // Passing the field by ref keeps the typed product across GUI redraws.
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Quantity is fixed at 1, and the result goes to the base class's HandleResult.
            FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null, this.HandleResult);
        }
    }
}
