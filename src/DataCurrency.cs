/*
 * Holds one currency row. The id is cast straight to PRICE_TYPE, so a currency's id and its price
 * type share the same integer value.
 */
using UnityEngine;

public class DataCurrency {
	public readonly PRICE_TYPE currencyType;
	public readonly int id;
	public readonly string name;
	private readonly string _uiTexture; // 재화 썸네일 이미지

	public DataCurrency( int id, string name, string _uiTexture ) {
		this.id = id;
		this.name = name;
		this._uiTexture = _uiTexture;
		this.currencyType = (PRICE_TYPE) id;
	}

    public string texturePath {
		get {
			return _uiTexture;
		}
	}
}
