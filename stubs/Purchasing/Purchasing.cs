// Stand-in for Unity IAP (UnityEngine.Purchasing), a store service that is not rebuilt. Initialize
// hands the listener a controller holding the added products. A purchase answers unpaid, through
// OnPurchaseFailed, unless a test's own call has set StandInStore.pays; then ProcessPurchase gets
// the product. Nothing in the start sets it.

using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		NonConsumable
	}

	public enum InitializationFailureReason
	{
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }

		internal ProductDefinition (string id)
		{
			this.id = id;
			storeSpecificId = id;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; } = true;

		internal Product (string id)
		{
			definition = new ProductDefinition (id);
		}
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product> ();

		public Product WithID (string id)
		{
			return all.Find (p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		internal PurchaseEventArgs (Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance ()
		{
			return new StandardPurchasingModule ();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product> ();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module)
		{
			return new ConfigurationBuilder ();
		}

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			products.Add (new Product (id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore (listener);
			store.products.all.AddRange (builder.products);
			// OnInitialized runs before Initialize returns; real Unity IAP initializes
			// asynchronously and calls the listener back later.
			listener.OnInitialized (store, store);
		}
	}

	// The store behind the controller: no restore to offer, and unpaid unless a test set pays.
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static bool pays;
		readonly IStoreListener listener;

		internal StandInStore (IStoreListener listener)
		{
			this.listener = listener;
		}

		public ProductCollection products { get; } = new ProductCollection ();

		public void InitiatePurchase (Product product)
		{
			if (pays)
				listener.ProcessPurchase (new PurchaseEventArgs (product));
			else
				listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T> () where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions (Action<bool> callback)
		{
			// Reports success at once and restores nothing; Unity's Apple extension asks the store
			// first.
			callback (true);
		}
	}
}
