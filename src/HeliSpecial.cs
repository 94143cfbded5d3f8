/*
 * Handles the player's special abilities. On platforms other than Android, the fire key calls
 * Shoot only if the player has a special of this type. Shoot runs the handler for the type, and
 * the handler plays a sound and passes value to the cached controller. The call type needs no
 * controller, so it runs even when hc is null.
 */
using UnityEngine;

public class HeliSpecial : MonoBehaviour {
    public enum SpecialType
    {
        shield,
        call,
        allin,
        antiRadar,
        repair
    }
    public SpecialType type;
    public KeyCode fireKey;
    /// <summary>
    /// Passed to setShield, setInvisible and repair; its meaning is up to HeliController.
    /// </summary>
    public float value = 3;

    HeliController hc;
    void Start () {
        // Cached once, so handlers act on the player present at Start.
        hc = MissionController.GetPlayer();
    }
	
	void Update () {
        if (Application.platform != RuntimePlatform.Android) {
            // GetKeyDown is true only on the frame the key goes down, so one press fires once.
            if (Input.GetKeyDown(fireKey)) {
                HeliSpecial hs = MissionController.GetPlayer().getSpecial(type);
                if (hs != null) {
                    Shoot(type);
                }
            }
        }

    }
    public void Shoot(SpecialType _type){
        if(_type == SpecialType.shield){
            handleShield();
        }else if(_type == SpecialType.call){
            // The call type plays two sounds: this one and the one in handleCall.
            HeliGeneral.PlayCallJetSfx();
            handleCall();
        }else if(_type == SpecialType.allin){
            handleAllin();
        }else if(_type == SpecialType.antiRadar){
            handleAntiRadar();
        }else if(_type == SpecialType.repair){
            handleRepair();
        }
    }

    void handleShield(){
        if(hc != null){
            hc.setShield(true, value);
            print(MissionController.getPlayerPos() + ":" +  this.transform.position);
            HeliGeneral.PlayShieldSfx(this.transform.position);
        }
    }
    void handleCall()
    {
        //make The Call 
        HeliGeneral.CallReinforcement();
        HeliGeneral.PlayCallSfx(this.transform.position);
    }
   
    /// <summary>
    /// Only non-gun weapons take part. A tracking missile first locks every current target, so the
    /// volley aims at all of them. Each weapon is then refilled and put into all-in mode.
    /// </summary>
    void handleAllin()
    {
       if(hc != null){
            HeliGeneral.PlayAllInSfx(this.transform.position);
            HeliWeapon [] hws =  hc.GetComponents<HeliWeapon>();
            for (int i = 0; i < hws.Length; i++)
            {
                if(hws[i].weaponType != HeliWeapon.WeaponType.gun){
                    if(hws[i].weaponType == HeliWeapon.WeaponType.trackinMissile){
                    // Enemy Tracking Auto Locked
                        foreach (var item in HeliController.targets)
                        {
                            item.locked = true;
                        }
                    }
                    hws[i].fillAmmo();
                    hws[i].allIn();
                }
                
            }
       }
    }

    void handleAntiRadar()
    {
        if(hc != null){
            HeliGeneral.PlayAntiRadarSfx(this.transform.position);
            hc.setInvisible(true, value);
        }
    }
    void handleRepair()
    {
        if(hc != null){
            HeliGeneral.PlayRepairSfx(this.transform.position);
            hc.repair(value);
        }
    }
}
