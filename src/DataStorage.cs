/*
 * Persists settings and progress in PlayerPrefs, using each argument's ToString as the key, so
 * DataNames.fuel is stored under "fuel". Every getter first calls Init, which seeds defaults on
 * the first run; the setters do not.
 */
using UnityEngine;

public class DataStorage  {
	public enum DataNames{
		inited = 0,
		sfxVolume,
		musicVolume,
		lastMission,
		removeAd,
		coin,
		comment,
		telegram,
		fuel,
		lastFuelChargeTime,
		lastAdShown,
		lastHeli,
		lastMissionPack,
		tutorial,
		rateIt
	}
	public static bool Inited;

	public static void Init () {
		// A missing inited key reads as 0, so a fresh install or a Reset seeds the defaults again.
		Inited = PlayerPrefs.GetInt(DataNames.inited.ToString())==1?true:false;

		if(!Inited){
			PlayerPrefs.SetFloat(DataNames.sfxVolume.ToString(),1);
			PlayerPrefs.SetFloat(DataNames.musicVolume.ToString(),1);
			PlayerPrefs.SetInt(DataNames.lastMission.ToString(),0);
			// Fuel starts at 15, the same value as FuelDispenser.MaxFuel.
			PlayerPrefs.SetInt(DataNames.fuel.ToString(),15);
			PlayerPrefs.SetInt(DataNames.coin.ToString(),0);
			PlayerPrefs.SetInt(DataNames.inited.ToString(),1);
		}
	}

	public static void Reset () {
		// Removes every key, including inited, so the next getter call reseeds the defaults.
		PlayerPrefs.DeleteAll();
	}

	public static int GetIntData(object _data){
		Init();
		return PlayerPrefs.GetInt(_data.ToString());
	}

	public static float GetFloatData(object _data){
		Init();
		return PlayerPrefs.GetFloat(_data.ToString());
	}

	public static string GetStringData(object _data){
		Init();
		return PlayerPrefs.GetString(_data.ToString());
	}

	public static void SetIntData(object _data,int _value){
		PlayerPrefs.SetInt(_data.ToString(),_value);
	}

	public static void SetFloatData(object _data,float _value){
		PlayerPrefs.SetFloat(_data.ToString(),_value);
	}

	public static void SetStringData(object _data,string _value){
		PlayerPrefs.SetString(_data.ToString(),_value);
	}
}
