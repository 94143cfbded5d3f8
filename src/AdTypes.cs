/// <summary>
/// Seven ad network identifiers, numbered from zero in declared order, Admob first.
/// </summary>
public enum AdTypes
{
	Admob,
	Chartboost,
	Adcolony,
	Adad,
	Adplay,
	Tapsell,
	UnityAds
}
