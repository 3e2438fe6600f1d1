using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;

namespace IAPCustom
{
	/// <summary>
	/// Unity IAP listener. Store references are static, so they outlive any one component; instance
	/// points at the latest component to run Awake.
	/// </summary>
	public class UnityPurchaser : MonoBehaviour, IStoreListener
	{
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

		private const string VIP_ID = "vip1001";
		private const string SVIP_ID = "svip1001";

        private static UnityPurchaser _instance = null;
        public static UnityPurchaser instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            // The last component to run Awake wins, and instance stays null until one has.
            _instance = this;
        }

		// Use this for initialization
		void Start ()
		{
			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
		}

		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		// Initialize the Unity Purchasing system.
		public void InitializePurchasing()
		{
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// Returns early only once OnInitialized has stored both references.
				return;
			}
			// Create a builder, first passing in a suite of Unity provided stores.

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// These ids must match the store's product ids. BuyShop builds "shop100" + id, so shop
			// products cover ids 1 to 6.
			builder.AddProduct("shop1001", ProductType.Consumable);
			builder.AddProduct("shop1002", ProductType.Consumable);
			builder.AddProduct("shop1003", ProductType.Consumable);
			builder.AddProduct("shop1004", ProductType.Consumable);
			builder.AddProduct("shop1005", ProductType.Consumable);
			builder.AddProduct("shop1006", ProductType.Consumable);
			builder.AddProduct(VIP_ID, ProductType.Consumable);
			builder.AddProduct(SVIP_ID, ProductType.Consumable);
			//添加充值礼包
			builder.AddProduct("" + 900001, ProductType.Consumable);
			builder.AddProduct("" + 900002, ProductType.Consumable);
			builder.AddProduct("" + 900003, ProductType.Consumable);
			// Initialization is asynchronous. Its result arrives in OnInitialized or
			// OnInitializeFailed, and until then BuyProductID only logs a failure.
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Failures here are only logged through LogManager, and nothing is returned to the caller.
		/// </summary>
		private void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					LogManager.instance.postMsg(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					LogManager.instance.postMsg("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				LogManager.instance.postMsg("BuyProductID FAIL. Not initialized.");
			}
		}

		public void RestorePurchases()
		{
		}


		//
		// --- IStoreListener
		//

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}


		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			LogManager.instance.postMsg("OnInitializeFailed InitializationFailureReason:" + error);
		}

		//购买处理
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// This holds the product id, not receipt data.
			String receipt = args.purchasedProduct.definition.id;
			onBuyHandle(receipt);

			// Complete tells Unity IAP the purchase is finished, so it is not delivered again. The
			// reward must therefore be granted before this returns.
			return PurchaseProcessingResult.Complete;
		}

        /// <summary>
        /// Comparison is ordinal, so ids must match exactly, case included. Anything unmatched is
        /// treated as a shop product.
        /// </summary>
        public void onBuyHandle(string productIdentifier)
        {
            //最终 购买处理
            if (string.Equals(productIdentifier, VIP_ID, StringComparison.Ordinal))
            {
                //VIP
                PayManager.instance.onPayForVip();
            }
            else if (string.Equals(productIdentifier, SVIP_ID, StringComparison.Ordinal))
            {
                //SVIP
                PayManager.instance.onPayForSVip();
            }
            else if (string.Equals(productIdentifier, 900001 + "", StringComparison.Ordinal))
            {
                //添加充值礼包
                GameManager.instance.userModel.addChargePack(900001);
            }
            else if (string.Equals(productIdentifier, 900002 + "", StringComparison.Ordinal))
            {
                //添加充值礼包
                GameManager.instance.userModel.addChargePack(900002);
            }
            else if (string.Equals(productIdentifier, 900003 + "", StringComparison.Ordinal))
            {
                //添加充值礼包
                GameManager.instance.userModel.addChargePack(900003);
            }
            else
            {
                //普通商城购买
                int id = int.Parse(productIdentifier.Substring(productIdentifier.Length - 1, 1));
                // id is the last character of the product id, so "shop1003" gives 3. An id ending
                // in a non-digit makes int.Parse above throw FormatException.
                PayManager.instance.onPayForShopCharge(id);
            }
        }

		public void BuyShop(int id)
		{
			// Example: BuyShop(4) buys "shop1004", which onBuyHandle maps back to 4 from the last
			// digit. An id of 10 would give "shop10010", whose last digit is 0.
			BuyProductID("shop100" + id);
		}

		public void BuyVip()
		{
			BuyProductID(VIP_ID);
		}

		public void BuySVip()
		{
			BuyProductID(SVIP_ID);
		}

		/// <summary>
		/// The id passes through unchanged and must be one registered in InitializePurchasing.
		/// </summary>
		public void pay(string id)
		{
			BuyProductID(id);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			LogManager.instance.postMsg(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
	}
}
