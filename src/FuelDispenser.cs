/*
 * Regenerates fuel over real time and lets it be bought or spent, storing the count and the time
 * of the last charge through DataStorage. Awake loads the fuel and starts checkRefill, which
 * reruns every second, adds a unit for each RefillTime seconds elapsed and shows the seconds left
 * until the next unit. Refilling, buying and spending all reset the stored charge time to now.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelDispenser : MonoBehaviour {
	public static int RefillTime = 180;
	public static int MaxFuel = 15;
	private static int last4Digit = 10000;
	public static int Fuel;
	public Text fuelCounterText;

	// Use this for initialization
	void Awake () {
		Fuel = DataStorage.GetIntData(DataStorage.DataNames.fuel);
		checkRefill();
	}
	
	public static int GetFuel(){
		Fuel = DataStorage.GetIntData(DataStorage.DataNames.fuel);
		return Fuel;

	}

	private void checkRefill(){
		long now = System.DateTime.Now.Ticks;
		long lastTick = getLastTick();

		// DateTime ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds. For
		// example, 400000 ms since the last charge refills 2 units of 180000 ms each and shows 0,
		// while 50000 ms refills none and shows 130 seconds.
		long diffTick = (now-lastTick)/last4Digit;
		int fuelToRefill = (int)(diffTick/(RefillTime*1000));
		// Caps the refill at MaxFuel units, and turns a clock set backward into zero rather than a
		// negative refill.
		fuelToRefill = Mathf.Clamp(fuelToRefill,0,MaxFuel);
		int diffSec = (int)Mathf.Max(RefillTime*1000-diffTick,0)/1000;

		if(fuelToRefill>0){
			Fuel+=fuelToRefill;
			Fuel = Mathf.Clamp(Fuel,0,MaxFuel);
			DataStorage.SetIntData(DataStorage.DataNames.fuel,Fuel);
			DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,now.ToString());
			UIManager.UpdateFuel();
		}

		if(Fuel<MaxFuel){
			fuelCounterText.text= diffSec.ToString();
		}else{
			fuelCounterText.text= "0";
		}
		Invoke("checkRefill",1);
	}

	public void addFuel(int _count){
		// Fuel is added only when UIManager.checkPrice(200) returns true; fullTank uses 1000.
		if(UIManager.checkPrice(200)){
			Fuel = Mathf.Clamp(Fuel+_count,0,MaxFuel);
			DataStorage.SetIntData(DataStorage.DataNames.fuel,Fuel);
			long now = System.DateTime.Now.Ticks;
			DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,now.ToString());
			UIManager.UpdateFuel();
		}
	}
	
	public void fullTank(){
		if(UIManager.checkPrice(1000)){
			Fuel = MaxFuel;
			DataStorage.SetIntData(DataStorage.DataNames.fuel,Fuel);
			long now = System.DateTime.Now.Ticks;
			DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,now.ToString());
			UIManager.UpdateFuel();
		}
	}

	public static void SetLastTick(){
		long now = System.DateTime.Now.Ticks;
		DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,now.ToString());
	}
	
	private long getLastTick(){
		long _result;
		if(long.TryParse(DataStorage.GetStringData(DataStorage.DataNames.lastFuelChargeTime),out _result)){

		}else{
			// With no timestamp yet, the start is taken as one refill interval ago and stored, so the
			// next check refills a unit and later checks measure from it.
			_result = System.DateTime.Now.Ticks-RefillTime*1000L*last4Digit;
			DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,_result.ToString());
		}
		return _result;
	}
	
	public static void UseFuel(int _count){
		Fuel = Mathf.Clamp(Fuel-_count,0,MaxFuel);
		DataStorage.SetIntData(DataStorage.DataNames.fuel,Fuel);
		long now = System.DateTime.Now.Ticks;
		DataStorage.SetStringData(DataStorage.DataNames.lastFuelChargeTime,now.ToString());
	}
}
