using Soomla.Store;

/// <summary>
/// Soomla's catalogue for the Bazaar store: one market item per StoreManager product.
/// </summary>
public class BazaarAssets : IStoreAssets
{
	public PurchasableVirtualItem[] GetGoods()
	{
		ProductData[] products = StoreManager.Instance.ProductsArr;
		PurchasableVirtualItem[] goods = new PurchasableVirtualItem[products.Length];
		for (int ind = 0; ind < products.Length; ind++)
		{
			goods[ind] = new PurchasableVirtualItem(products[ind].ItemId, products[ind].BazaarId);
		}
		return goods;
	}
}
