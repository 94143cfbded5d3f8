/*
 * Fires one of the helicopter's weapons. Input comes from keys in Update or from buttons calling
 * triggerPull and triggerRelease. Each physics step, FixedUpdate tracks enemies, advances the fire
 * timer, cools down or refills, updates the HUD and keeps firing while shooting is set. Tracking
 * weapons share HeliController.targets: trackEnemy adds and removes Targets, updateTracking builds
 * up their lock, and shoot spawns pooled bullets at the locked ones. With ammoClip > 0,
 * jamingValue measures refill progress. With 0, ammo is unlimited and jamingValue is heat that
 * jams the weapon at jamMax.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An enemy inside the tracking frame. lockingValue counts seconds up to trackTimeOut, after which
/// locked is set.
/// </summary>
public class Target{
    public Transform tr;
    public EnemyController ec;
    public float lockingValue = 0;
    public bool locked = false;

    public Target(Transform _tr, EnemyController _ec){
        this.tr = _tr;
        this.ec = _ec;
    }
}
public class HeliWeapon : MonoBehaviour {
    public enum WeaponType{
        gun,
        missile,
        trackinMissile
    }
    public WeaponType weaponType;
    /// <summary>
    /// Minimum seconds between shots, checked against freqValue.
    /// </summary>
    public float frequency = 0.01f;
    public Transform [] muzzlePoints;
    public bool canTrack;
    /// <summary>
    /// Heat per shot (jamSpeed) and cooling per step (coolDownSpeed) against the jam threshold; for
    /// clip weapons these also set the refill pace.
    /// </summary>
    public float jamMax = 1;
    public float jamSpeed = 0.05f;
    public float coolDownSpeed = 0.1f;
    public float bulletLifeSpan = 2;
    public PoolObject bullet;
    public float trackTimeOut = 3;
    public bool checkAmmo = false;
    /// <summary>
    /// 0 means unlimited ammo with heat jamming; above 0 means a clip refilled one round at a time.
    /// </summary>
    public int ammoClip; 
    public KeyCode fireKey;
    public AudioClip shootSfx;

    private bool jamed = false; 
    private bool shooting = false;
    [HideInInspector()]
    int ammo;
    float jamingValue = 0;
    float freqValue = 0;

    List<Transform> enemies = new List<Transform>();
    private Rect trackCheck; 

    HeliController hc;
    
    bool isAllIn = false;
    private int muzzleIndex;
    
    void Start()
    {
        hc = GetComponent<HeliController>();
        if(weaponType == WeaponType.missile)
        {
            HeliGeneral.EnableMissile();
        }
        else 
        if(weaponType == WeaponType.trackinMissile)
        {
            HeliGeneral.EnableTracker();
        }
        ammo = ammoClip;
        setUIAmmo();
        // Centered 16:9 frame half the screen tall. On 1920x1080 that is x 480, y 270, width about
        // 960, height 540.
        Vector2 visionCenter = new Vector2(Screen.width / 2, Screen.height / 2);
        float hr = Screen.height * 0.5f;
        float wr = hr * 1.7777f;
        if(canTrack)
            trackCheck = new Rect(visionCenter.x - wr/2, visionCenter.y-hr/2, wr, hr);
               
    }

    /// <summary>
    /// Holding the key pulls the trigger every frame, and letting go releases it once.
    /// </summary>
    void Update()
    {
        if (Application.platform != RuntimePlatform.Android) {
            if (Input.GetKey(fireKey))
            {
                triggerPull();
            }
            if (Input.GetKeyUp(fireKey))
            {
                triggerRelease();
            }
        }
    }
    /// <summary>
    /// Builds a rectangle from two opposite corners in any order; (5,8) and (2,3) give x 2, y 3,
    /// width 3, height 5.
    /// </summary>
    Rect FromDragPoints(Vector2 P1, Vector2 P2)
    {
        Rect R = new Rect();
        R.x = Mathf.Min(P1.x, P2.x);
        R.y = Mathf.Min(P1.y, P2.y);
        R.xMax = Mathf.Max(P1.x, P2.x);
        R.yMax = Mathf.Max(P1.y, P2.y);
        return R;
    }
    /// <summary>
    /// Dead and veteran enemies are never tracked, and any Target they had is dropped.
    /// </summary>
    public void trackEnemy(){
        for (int i = 0; i < HeliController.enemies.Count; i++)
        {
            EnemyController ec = HeliController.enemies[i];
            if(!ec.isDead() && ec.type != EnemyController.EnemyType.veteran){
                if (ec!= null){ 
                    Vector3 screenPos = Camera.main.WorldToScreenPoint(ec.transform.position);
                    // Flips y to a top-down origin, matching how trackCheck is used in OnGUI.
                    screenPos.y = Screen.height - screenPos.y;
                    if (trackCheck.Contains(screenPos))
                    {
                        enemies.Add(ec.transform);
                        if (HeliController.targets.Find(e => e.tr == ec.transform) == null)
                        {
                            HeliController.targets.Add(new Target(ec.transform, ec));
                        }
                    }
                    else
                    {
                        // An enemy leaving the frame loses its Target, and with it any lock
                        // progress.
                        Target inFindTarget = HeliController.targets.Find(e=> e.tr != null && e.tr == ec.transform);
                        if(inFindTarget != null)
                            HeliController.targets.Remove(inFindTarget);
                    }
                }
            }else{
                if(HeliController.targets.Count>0 && ec != null){
                    Target inFindTarget = HeliController.targets.Find(e => e.tr == ec.transform);
                    if(inFindTarget != null)
                        HeliController.targets.Remove(inFindTarget);
                } 
            }
           
            
        }

    }

    /// <summary>
    /// Clearing shooting stops the repeat fire in FixedUpdate.
    /// </summary>
    public void triggerRelease()
    {
        shooting = false;
        if(jamed){
            HeliGeneral.PlayEmptySfx();
        }
    }

    /// <summary>
    /// Only clip weapons are restocked; unlimited ones have nothing to fill.
    /// </summary>
    public void fillAmmo(){
        if(checkAmmo)
            ammo = ammoClip;
    }
    /// <summary>
    /// Unlike triggerPull, a tracking weapon only needs some target, not a locked one, and a weapon
    /// with no clip never fires here. Running out of ammo clears both flags, which ends the burst.
    /// </summary>
    public void allIn()
    {
        isAllIn = true;
        if (!jamed && freqValue > frequency && ammoClip > 0)
        {
            if (ammo > 0)
            {
                if (canTrack)
                {
                    if (HeliController.targets.Count > 0)
                    {
                        shoot();
                    }
                }
                else
                {
                    shoot();
                }
            }
            else
            {
                shooting = false;
                isAllIn = false;
            }
            
            
        }
    }
    /// <summary>
    /// An unlimited weapon fires whenever it is neither jammed nor inside the fire interval. A clip
    /// weapon also needs ammo and, if it tracks, a locked target; when empty it plays the empty
    /// sound and releases.
    /// </summary>
    public void triggerPull()
    {
        if (!jamed && freqValue > frequency) // not jammed
        {
            if (ammoClip > 0)
            {
                if (ammo > 0)
                {
                    if (canTrack)
                    {
                        if (HeliController.targets.Count > 0)
                        {
                            if (HeliController.targets.Find(t => t.locked) != null)
                            {
                                shoot();
                            }
                        }
                    }
                    else
                    {
                        shoot();
                    }
                }
                else
                {
                    HeliGeneral.PlayEmptySfx();
                    triggerRelease();
                }
            }
            else
            {
                shoot();
            }
        }
    }

    /// <summary>
    /// Runs tracking before the shots fired later in this same step.
    /// </summary>
    private void FixedUpdate()
    {
        if (canTrack)
        {
            trackEnemy(); 
        }
        if (weaponType == WeaponType.trackinMissile)
        {
            updateTracking();
        }
        freqValue += Time.fixedDeltaTime;
        // A clip weapon below full keeps refilling even while firing. Otherwise cooling only
        // happens when idle or jammed.
        if (ammoClip > 0 && ammo < ammoClip)// refil
        {
            coolDown();
        }
        else
        {
            if(!shooting || jamed)
                coolDown();
        }
        // The HUD slot is picked by weapon type: gun 1, missile 2, anything else 3.
        if (weaponType == WeaponType.gun)
        {
            HeliGeneral.getWeaponUI1().fillAmount = jamingValue;
            
        }
        else if (weaponType == WeaponType.missile)
        {
            HeliGeneral.getWeaponUI2().fillAmount = jamingValue;
        }
        else
        {
            HeliGeneral.getWeaponUI3().fillAmount = jamingValue;
        }
        if(shooting){
            if(isAllIn){
                allIn();
            }else{
                triggerPull();
            }
        }
    }
    /// <summary>
    /// Each target gains fixedDeltaTime until it reaches trackTimeOut, which it is then clamped to
    /// and locked. With 3 s and a 0.02 s step that takes about 150 steps. The lock sound plays only
    /// on the change to locked.
    /// </summary>
    private void updateTracking()
    {
        for (int i = 0; i < HeliController.targets.Count; i++)
        {
            if (HeliController.targets[i].lockingValue < trackTimeOut) {
                HeliController.targets[i].lockingValue += Time.fixedDeltaTime;
            }
            else
            {
                HeliController.targets[i].lockingValue = trackTimeOut;
                if(HeliController.targets[i].locked == false) HeliGeneral.PlayLockSfx();
                HeliController.targets[i].locked = true;

            }
        }
    }
    /// <summary>
    /// A clip weapon with no ammo spawns nothing. Ammo is spent before the pool fetch, so a null
    /// fetch still uses a round.
    /// </summary>
    void makeArrow(Transform _target)
    {
        if(ammoClip > 0 && ammo - 1 < 0){
            return;
        }
        ammo--;
        // Steps through the muzzles in turn; with two muzzles the shots go 1, 0, 1, 0.
        muzzleIndex = (int)Mathf.Repeat(muzzleIndex + 1, muzzlePoints.Length);
        Vector3 muzzlePos = muzzlePoints[muzzleIndex].position;
        GameObject go = PoolManager.Fetch(bullet, muzzlePos, Quaternion.Euler(HeliGeneral.getShootDir()));
        if (go != null)
        {
            HeliBullet hb = go.GetComponent<HeliBullet>();
            hb.target = _target;
            hb.setTargetPos(hc.getHitPos()); 
            hb.setSource(this);
            if(_target!=null) hb.tracking = true;
        }
    }

    /// <summary>
    /// Nothing fires while the controller reports itself jammed. A tracking weapon fires one bullet
    /// per locked target. All-in fires one per target, so none with no targets. Otherwise a single
    /// untargeted bullet is fired.
    /// </summary>
    void shoot()
    {

        if (hc != null)
        {
            if (hc.isJammed())
            {
                return;
            }
        }
        if (canTrack)
        {
            for (int i = 0; i < HeliController.targets.Count; i++)
            {
                if (HeliController.targets[i].locked)
                {
                    makeArrow(HeliController.targets[i].tr);
                }
            }
        }
        else if(isAllIn)
        {
            for (int i = 0; i < HeliController.targets.Count; i++)
            {
                makeArrow(HeliController.targets[i].tr);
            }
        }
        else
        {
            makeArrow(null) ;
        }
        
        freqValue = 0;
        // A clip weapon only seeds jamingValue from 0 to start the refill cycle. An unlimited
        // weapon adds jamSpeed per shot, so with jamMax 1 and jamSpeed 0.05 it jams after 20
        // shots.
        if(ammoClip > 0){
            if(jamingValue == 0){
               jamingValue += jamSpeed;
            }
        }else{
            jamingValue += jamSpeed;
            if (jamingValue >= jamMax)
            {
                jamed = true;
            }
        }
        freqValue += Time.fixedDeltaTime;
        shooting = true;
        setUIAmmo();
        

    }
    /// <summary>
    /// When jamingValue is at or below 0, the jam clears. A clip weapon below full then gains a
    /// round and is seeded again. With jamSpeed 0.05 and coolDownSpeed 0.1 the seed drops below 0
    /// in the same call, so one round comes back each step. Above 0, the value falls by
    /// coolDownSpeed, so heat 1.0 takes about ten steps.
    /// </summary>
    void coolDown()
    {
        
        if(jamingValue <= 0){
            jamed = false;
            jamingValue = 0;
            if(ammoClip > 0){
                if(ammo < ammoClip){
                    HeliGeneral.PlayRefillSfx();
                    ammo++; 
                    if(ammo < ammoClip){
                        jamingValue += jamSpeed;
                    }
                    setUIAmmo();
                }else{
                    return;
                }
            }else{
                return;
            }

        }
        jamingValue -= coolDownSpeed;
    }

    void setUIAmmo(){
        Text ammoText;
        if(weaponType == WeaponType.gun){
            ammoText = HeliGeneral.getWeaponAmmoUI1();
        }else if(weaponType == WeaponType.missile){
            ammoText = HeliGeneral.getWeaponAmmoUI2();
        }else{
            ammoText = HeliGeneral.getWeaponAmmoUI3();
        }

        // Unlimited weapons show ∞ instead of a count.
        if (ammoText != null){
            if(ammoClip > 0)
                ammoText.text = ammo.ToString();
            else
                ammoText.text = "∞";
        }
    }
    private void OnGUI()
    {
        
        // No crosshairs are drawn after the game ends or while paused.
        if(MissionController.IsGameEnds() || MissionController.Paused)return;
        if (canTrack)
        {
            if (HeliController.targets.Count > 0)
            {
                float trackDisplayWidth = trackCheck.width / 8;
                for (int i = 0; i < HeliController.targets.Count; i++)
                {
                    // Crosshairs shrink as the lock builds, from frame width / 8 times
                    // (trackTimeOut + 1) down to a single unit. A 960 frame and 3 s give 480 px at
                    // first and 120 px when locked.
                    float displayValue = trackDisplayWidth * (trackTimeOut - HeliController.targets[i].lockingValue + 1);
                    if(HeliController.targets[i].tr != null){
                        Vector3 screenPos = Camera.main.WorldToScreenPoint(HeliController.targets[i].tr.position);
                        GUI.DrawTexture(new Rect(screenPos.x - displayValue / 2, Screen.height - screenPos.y - displayValue / 2, displayValue, displayValue), HeliGeneral.getTrackCrossHair());
                    }
                    
                }
            } 
        }
    }
    
}
