/*
 * Wraps Soomla store purchases for the Bazaar portal and reports the outcomes through static
 * events. Awake sets Instance and adds StoreEvents and CoreEvents children. Start initializes the
 * store and subscribes handlers only when MyPortal is Bazaar. PurchaseItem looks up a product by
 * game item id and buys it by its Bazaar id, with the item id as payload. That payload returns in
 * OnMarketPurchase and is mapped to a PurchaseState.
 */
using UnityEngine;
using System.Collections.Generic;

using Soomla;
using Soomla.Store;

public class StoreManager : MonoBehaviour 
{
  public delegate void PurchaseFinishedEvent(PurchaseState state, string itemId);
  public static event PurchaseFinishedEvent OnPurchaseFinishedEvent; //null-checked at use

  public delegate void StoreFocusEvent(bool focus);
  public static event StoreFocusEvent OnStoreFocus; //null-checked at use

  public ProductData[] ProductsArr;

  static StoreManager _reference = null;
	public static StoreManager Instance
  {
    get { return _reference; } 
  }

  void Awake()
  {
    _reference = this;

    new GameObject("StoreEvents").AddComponent<StoreEvents>().transform.parent = transform;
    new GameObject("CoreEvents").AddComponent<CoreEvents>().transform.parent = transform;
  }

	void Start()
	{
		switch (PortalManager.MyPortal) 
		{
		case PortalNames.Bazaar:
			SoomlaStore.Initialize (new BazaarAssets ());

			// The payload is the item id given to BuyMarketItem in PurchaseItem, so it names the
			// purchased item.
			StoreEvents.OnMarketPurchase += (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) => 
			{
				onPurchaseSuccessful (payload);
			};

			StoreEvents.OnUnexpectedErrorInStore += (string message) =>
			{
			};
			StoreEvents.OnMarketPurchaseCancelled += (PurchasableVirtualItem pvi) => 
			{
			};
			// Purchases arriving between restore start and finish are reported as restores. A
			// single RestoreSuccessful with an empty item follows only if the restore succeeded
			// and at least one item came back.
			StoreEvents.OnRestoreTransactionsStarted += () => 
			{
				_restoring = true;
			};
			StoreEvents.OnRestoreTransactionsFinished += (bool success) => 
			{
				_restoring = false;
				if(success && _isAnyBazaarPurchaseRestored)
					onPurchaseFinished (true, true, string.Empty);
			};
			break;
		}

	}

	bool _restoring = false;
	bool _isAnyBazaarPurchaseRestored = false;

  public void PurchaseItem(string item)
  {
    switch (PortalManager.MyPortal)
    {
	case PortalNames.Bazaar:

		// The first product whose ItemId matches is bought; an id not found in ProductsArr starts
		// no purchase.
		for(int ind = 0; ind < ProductsArr.Length; ind++)
		{
			if(ProductsArr[ind].ItemId == item)
			{
				print (item);
				SoomlaStore.BuyMarketItem(ProductsArr[ind].BazaarId, item);
				break;
			}
		}

      break;
    default:
      break;
    }
  }


	void onPurchaseSuccessful(string item)
	{
		onPurchaseFinished (true, _restoring, item);

		if(_restoring)
			_isAnyBazaarPurchaseRestored = true;
	}

	/// <summary>
	/// Example: success with restore and an empty item gives RestoreSuccessful; success during a
	/// restore with an item gives PurchaseSuccessfulNoAlarm; success without restore gives
	/// PurchaseSuccessful. A failure maps to RestoreFail or PurchaseFail.
	/// </summary>
	void onPurchaseFinished(bool success, bool restore, string item)
	{
		if (OnPurchaseFinishedEvent != null)
			OnPurchaseFinishedEvent(success?
        (restore?
          (string.IsNullOrEmpty(item)?
            PurchaseState.RestoreSuccessful
           :PurchaseState.PurchaseSuccessfulNoAlarm)
        :PurchaseState.PurchaseSuccessful)
       :(restore? PurchaseState.RestoreFail : PurchaseState.PurchaseFail), item);
	}


	void setActivityView(bool focus)
	{
		if (OnStoreFocus != null)
			OnStoreFocus (focus);
	}

  public void AppleRestoreTransactions()
  {
  }

}
