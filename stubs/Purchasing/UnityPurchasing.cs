// Stand-in for Unity IAP's store (UnityEngine.Purchasing UnityPurchasing, IStoreListener, IStoreController): initialises with the game's product ids and answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable,
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    /// <summary>
    /// What the game's store controller implements to hear from the store.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        Product[] products { get; }
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Off: every purchase is declined. Only a test sets it, to make the purchases it starts pay.
        /// </summary>
        public static bool TestPurchasesPay;

        private class StoreController : IStoreController
        {
            public IStoreListener listener;
            public Product[] products { get; set; }

            public void InitiatePurchase(string productId)
            {
                Product product = System.Array.Find(products, p => p.definition.id == productId);
                if (product == null)
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (TestPurchasesPay)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        /// <summary>
        /// Makes a product of each id and hands the controller to the listener at once. There is no
        /// store to ask for prices, so every price text is empty.
        /// </summary>
        public static void Initialize(IStoreListener listener, IEnumerable<string> productIds)
        {
            var products = new List<Product>();
            foreach (string id in productIds)
                products.Add(new Product(new ProductDefinition(id), new ProductMetadata(string.Empty)));
            listener.OnInitialized(new StoreController { listener = listener, products = products.ToArray() });
        }
    }
}
