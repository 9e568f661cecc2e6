/*
 * Holds one in-app product: a shared id, an id for each store, and its Unity Purchasing product
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using ClientCore;

/// <summary>
/// 内购商品类
/// </summary>
public class IAPItem
{
	public string productId;
	public string idGooglePlayStore;
	public string idAppleStore;
    public ProductType productType;
}
