// Stand-in for the Unity Purchasing (in-app billing) plug-in, in its namespace UnityEngine.Purchasing.
// It knows the products it was initialized with and answers every purchase unpaid. Only a test's own
// call to ApproveNextPurchase makes the next purchase of a known product succeed; there is no key and
// no other way around.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        private static readonly List<string> products = new List<string>();
        private static bool approveNext;

        static StandInStore()
        {
            EngineHost.Resetting += Reset;
        }

        public static bool IsInitialized { get; private set; }

        public static IReadOnlyList<string> Products
        {
            get { return products; }
        }

        /// <summary>Registers the products on sale, replacing earlier ones; empty or repeated ids are skipped.</summary>
        public static void Initialize(IEnumerable<string> productIds)
        {
            products.Clear();
            if (productIds != null)
            {
                foreach (string id in productIds)
                {
                    if (!string.IsNullOrEmpty(id) && !products.Contains(id))
                        products.Add(id);
                }
            }
            IsInitialized = true;
        }

        /// <summary>
        /// True only when the store is initialized, the product is known and a test armed this
        /// purchase with ApproveNextPurchase; otherwise the purchase is unpaid.
        /// </summary>
        public static bool Purchase(string productId)
        {
            if (!IsInitialized || productId == null || !products.Contains(productId))
                return false;
            bool paid = approveNext;
            approveNext = false;
            return paid;
        }

        /// <summary>Test hook: the next purchase of a known product is paid.</summary>
        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }

        /// <summary>Forgets the products and any armed approval (also on EngineHost.Reset).</summary>
        public static void Reset()
        {
            products.Clear();
            approveNext = false;
            IsInitialized = false;
        }
    }
}
