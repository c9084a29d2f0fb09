// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it: it initialises with the products
// that the listener defines, with a placeholder price; every purchase fails as unpaid and a restore finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
	}
	public class ProductMetadata
	{
		/// <summary>
		/// Every product shows this fixed price text, while Unity IAP fills in the store's
		/// localized price.
		/// </summary>
		public string localizedPriceString { get; } = "$0.00";
		public string localizedTitle { get; }
		internal ProductMetadata(string title) { localizedTitle = title; }
	}
	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase => true;
		public bool hasReceipt { get; internal set; }
		public string transactionID { get; internal set; }
		/// <summary>
		/// The title is the product ID here, whereas Unity IAP takes it from the store.
		/// </summary>
		internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata(d.id); }
	}
	public class ProductCollection
	{
		readonly List<Product> products;
		internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToList(); }
		public Product[] all => products.ToArray();
		public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
	}
	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IGooglePlayStoreExtensions : IStoreExtension { }
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
	}

	/// <summary>The store: purchases are not paid, so each one fails.</summary>
	public static class UnityPurchasing
	{
		/// <summary>Whether purchases go through as paid; false in the program, only a test may set it.</summary>
		public static bool Paid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, builder.products.Select(d => new Product(d)));
			// Initialisation completes at once inside this call and never fails, unlike Unity IAP,
			// which finishes asynchronously and can report a failure.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, IEnumerable<Product> products) { this.listener = listener; this.products = new ProductCollection(products); }
			public void InitiatePurchase(Product product)
			{
				if (product == null) return;
				Debug.Log("[Store] purchase of " + product.definition.id + (Paid ? ": paid" : ": not paid"));
				if (!Paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				product.hasReceipt = true; product.transactionID = Guid.NewGuid().ToString("N");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
			/// <summary>
			/// Reports success with nothing restored, whereas in Unity IAP a restore first replays
			/// the restored purchases through ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { Debug.Log("[Store] restore: nothing to restore"); callback?.Invoke(true); }
		}
	}
}
