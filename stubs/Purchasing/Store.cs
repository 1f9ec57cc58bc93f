// Stands in for the app store behind Unity IAP (UnityEngine.Purchasing): products and prices from
// the catalogue Resources/IAPProductCatalog.json; it answers unpaid (a purchase fails with
// PaymentDeclined, a restore finds nothing). Only the tests may switch it to paid; then a restore
// hands back the products it has sold.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class Product
    {
        public string id;
        public decimal localizedPrice;
        public string isoCurrencyCode;
        public string localizedPriceString;
    }

    public static class Store
    {
        internal static bool paid;
        static Dictionary<string, Product> catalog, products;
        static readonly List<string> purchased = new List<string>();

        public static bool IsInitialized { get { return products != null; } }

        public static IEnumerable<string> CatalogProductIds { get { return Catalog.Keys; } }

        static Dictionary<string, Product> Catalog
        {
            get
            {
                if (catalog != null) return catalog;
                var json = JsonDocument.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text);
                return catalog = json.RootElement.GetProperty("products").EnumerateArray().Select(p =>
                {
                    decimal price = p.GetProperty("price").GetDecimal();
                    string currency = p.GetProperty("currency").GetString();
                    // Unity IAP takes localizedPriceString from the store; here it is formatted
                    // with the first specific culture whose region uses that currency, or written
                    // as the number and the code when no culture matches.
                    var culture = CultureInfo.GetCultures(CultureTypes.SpecificCultures).FirstOrDefault(c => new RegionInfo(c.Name).ISOCurrencySymbol == currency);
                    return new Product { id = p.GetProperty("id").GetString(), localizedPrice = price, isoCurrencyCode = currency, localizedPriceString = culture != null ? price.ToString("C", culture) : price + " " + currency };
                }).ToDictionary(p => p.id);
            }
        }

        public static void Initialize(IEnumerable<string> productIds, Action<bool> onInitialized)
        {
            var available = productIds.Where(Catalog.ContainsKey).Distinct().ToDictionary(id => id, id => Catalog[id]);
            // Initialization fails when none of the requested ids is in the catalogue, much as
            // Unity IAP fails with NoProductsAvailable, but the callback runs at once instead of
            // after the store answers.
            products = available.Count > 0 ? available : null;
            onInitialized(IsInitialized);
        }

        public static Product GetProduct(string id)
        {
            return products != null && products.TryGetValue(id, out var product) ? product : null;
        }

        public static void Purchase(string id, Action<Product> onPurchased, Action<Product, PurchaseFailureReason> onFailed)
        {
            var product = GetProduct(id);
            if (!IsInitialized) onFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            else if (product == null) onFailed(null, PurchaseFailureReason.ProductUnavailable);
            else if (!paid)
            {
                Debug.Log("Store: payment for " + id + " declined");
                onFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            else
            {
                purchased.Add(id);
                onPurchased(product);
            }
        }

        public static void RestoreTransactions(Action<bool, List<string>> onRestored)
        {
            onRestored(IsInitialized, IsInitialized && paid ? purchased.Distinct().ToList() : new List<string>());
        }
    }
}
