/*
 * Describes a shop product: what is sold and how much, the currency paid and its price, a
 * discount, and a store product code. The sold and paying currencies are kept only as ids. They
 * are looked up in the Currency table on every read and not cached.
 */
using UnityEngine;

public class DataShopProduct {
    #region products member
		public readonly int id;
		public readonly string name;
		public readonly GuardedInteger productStock;
		public readonly float productPrice;
        public readonly GuardedInteger discount;
		public readonly string description;
		public readonly string productIDForAppStores; //향후 외부 판매처에서 사용될 제품 코드
		
		private readonly int productId;
		private readonly int paymentId;
		private readonly string _uiTexture; //제품 매인 텍스쳐 경로
		private readonly DataCurrency _currency;
		private readonly DataCurrency _purchaseCurrency;
	#endregion
	
	#region constructor
    public DataShopProduct(int id, string name, string _uiTexture, int currencyID, int currencyValue, int purchaseCurrencyID, float purchasePrice, int discount, string description, string productID)
		{
        	this.id = id;
			this.name = name;
			this._uiTexture = _uiTexture;
			
			// The currency id is the thing sold and currencyValue is its quantity;
			// purchaseCurrencyID is what the buyer pays with.
			this.productId = currencyID;
			this.productStock = currencyValue;
			
			this.paymentId = purchaseCurrencyID;
			this.productPrice = purchasePrice;
            this.discount = discount;
			this.description = description;
			this.productIDForAppStores = productID;
		}
	#endregion

	public DataCurrency productDetailData {
		get {
			return SingletonWithoutMono<CsvDataManager.Currency>.Instance.GetCurrency(productId);
		}
	}

	public PRICE_TYPE productType {
		get {
			// If the product's currency id is not in the currency table, the lookup gives null and
			// this throws NullReferenceException. The same holds for paymentType.
			return productDetailData.currencyType;
		}
	}

	public DataCurrency paymentDetailData {
		get {
			return SingletonWithoutMono<CsvDataManager.Currency>.Instance.GetCurrency(paymentId);
		}
	}

	public PRICE_TYPE paymentType {
		get {
			return paymentDetailData.currencyType;
		}
	}
	
	public string texturePath {
		get {
			return _uiTexture;
		}
	}
}
