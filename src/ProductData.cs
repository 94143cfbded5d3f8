/// <summary>
/// A store product: the game's item id and the Bazaar product id it is sold under.
/// </summary>
[System.Serializable]
public class ProductData
{
	public string ItemId;
	public string BazaarId;
}
