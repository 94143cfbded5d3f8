/// <summary>
/// Outcome of a store purchase or restore, as StoreManager reports it to StoreController.
/// </summary>
public enum PurchaseState
{
	PurchaseSuccessful,
	PurchaseSuccessfulNoAlarm,
	PurchaseFail,
	RestoreSuccessful,
	RestoreFail,
	RemoveAd,
	Purchased,
	Restored,
	Deferred,
	FailedOrCanceled
}
