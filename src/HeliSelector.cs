/*
 * Runs the helicopter selection screen. It shows the display helicopters, stat bars, prices and
 * the buy or choose buttons, and it handles unlocking and upgrades. Start records the full bar
 * width and fills each HeliSetting's stats from its combat prefab. Later calls index heliSettings
 * by heliIndex, so goToHeli or ChangeToHeli must set a valid index before prices, upgrades or the
 * panel are used. nextHeli, prevHeli and goToHeli all go through ChangeToHeli, which sets each
 * display's dir. FixedUpdate then eases every display toward the spot its dir names. Upgrades and
 * unlocks change the HeliSetting, which saves its own data, and then redraw the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeliSelector : MonoBehaviour
{
    /// <summary>
    /// Index at which the next arrow is hidden in ChangeToHeli; it is set separately from
    /// moves.Count.
    /// </summary>
    public int maxHeli = 3;
    /// <summary>
    /// Stays -1 until goToHeli or ChangeToHeli runs, so indexing heliSettings before then throws.
    /// </summary>
    public int heliIndex = -1; 
    /// <summary>
    /// Multiplies the per-step lerp fraction in FixedUpdate, so a higher value gives a faster
    /// glide.
    /// </summary>
    public float speed = 1;

    /// <summary>
    /// Entry i here pairs with heliSettings[i] and with the saved lastHeli index, so the order must
    /// stay stable.
    /// </summary>
    public List<HeliMove> moves = new List<HeliMove>();
    /// <summary>
    /// A stat equal to its cap fills the bar's full width before the upgrade factor is applied;
    /// setSettingMax can overwrite these caps.
    /// </summary>
    private float mobilityMax = 24.5f;
    private float armorMax = 450;
    private float damageMax = 170;
    private float maxMultiply = 1.5f;

    public GameObject priceIconUI;
    public Text priceText;
    public Text confirmPriceText;
    public GameObject mobilityBtn;
    public GameObject armorBtn;
    public GameObject damageBtn;
    public RectTransform mobilityRT;
    public RectTransform armorRT;
    public RectTransform damageRT;
    public Transform restT;
    public Transform selectT;
    public Transform deselectT;
    public GameObject nextUI;
    public GameObject prevUI;
    public GameObject buyButton;
    public GameObject chooseButton;
    /// <summary>
    /// Full-size bar dimensions, read once from mobilityRT; all three bars scale their width from
    /// it.
    /// </summary>
    private Vector2 settingSize;
    
    HeliSetting[] heliSettings; 
    private int lastHeli;
    void Start()
    {
        // Read before any setSetting call, because setSetting resizes mobilityRT and would change
        // this reference.
        settingSize = this.mobilityRT.sizeDelta;
        setSettingFromPrefab();
    }

    /// <summary>
    /// The display object (heli) supplies the HeliSetting, and the combat prefab (heliRef) supplies
    /// the stats. Damage is the sum of the bullet damage of every HeliWeapon, so weapons firing 40
    /// and 60 give 100.
    /// </summary>
    void setSettingFromPrefab(){
        heliSettings = new HeliSetting[moves.Count]; 
        for (int i = 0; i < moves.Count; i++)
        {
            HeliSetting hs = moves[i].heli.GetComponent<HeliSetting>();
            heliSettings[i] = hs;
            
            HeliController hc = moves[i].heliRef.GetComponent<HeliController>();
            HeliWeapon [] hws = moves[i].heliRef.GetComponents<HeliWeapon>();
            
            int maxDamage = 0;
            for (int j = 0; j < hws.Length; j++)
            {
                maxDamage += hws[j].bullet.gameObject.GetComponent<HeliBullet>().damage;
            }
            // Mobility is the length of the movement vector, so movement (3,4,0) gives 5.
            hs.mobility = hc.movement.magnitude;
            hs.armor = hc.health;
            hs.damage = maxDamage;
        }
    }
    /// <summary>
    /// Each step moves a display a fixed fraction of its remaining distance. With a 0.02 s step and
    /// speed 1, that is 2%, so it eases in. A dir of 0 means select, 1 means deselect and -1 means
    /// rest; other values leave the display where it is.
    /// </summary>
    void FixedUpdate()
    {
        for (int i = 0; i < moves.Count; i++)
        {
            if (moves[i].dir == 0)
            {
                moves[i].heli.position = Vector3.Lerp(moves[i].heli.position, selectT.position, Time.fixedDeltaTime * speed);
            }
            else if (moves[i].dir == 1)
            {
                moves[i].heli.position = Vector3.Lerp(moves[i].heli.position, deselectT.position, Time.fixedDeltaTime * speed);
            }
            else if (moves[i].dir == -1)
            {
                moves[i].heli.position = Vector3.Lerp(moves[i].heli.position, restT.position, Time.fixedDeltaTime * speed);
            }
        }

    }

    public HeliSetting getCurrentHeli(){
        return heliSettings[heliIndex];
    }
    /// <summary>
    /// The price is 4% of the craft's price per level, times (current level + 1). A craft costing
    /// 1000 at level 2 gives (int)(1000*3*0.04) = 120. A stat outside the three cases returns 0.
    /// </summary>
    public int getCurrentHeliUpgradePrice(UIManager.ConfirmStat _stat){
        int price = 0;
        switch(_stat){
            case UIManager.ConfirmStat.mobility :
                price = (int)(GetHeliPriceByType() * (heliSettings[heliIndex].mobilityUpgrade + 1) * 0.04f);
            break;
            case UIManager.ConfirmStat.armor :
                price = (int)(GetHeliPriceByType() * (heliSettings[heliIndex].armorUpgrade + 1) * 0.04f);
            break;
            case UIManager.ConfirmStat.damage :
                price = (int)(GetHeliPriceByType() * (heliSettings[heliIndex].damageUpgrade + 1) * 0.04f);
            break;
        }
        return price;
    }
    /// <summary>
    /// Unlocks every craft bought with real money whose purchaseId matches, saves it under the
    /// object name, then refreshes the panel for that craft and keeps the index of the craft shown.
    /// </summary>
    public void unlockHeli(string _itemId){
        for (int i = 0; i < heliSettings.Length; i++)
        {
            if(heliSettings[i].bySoftCurrency == false && heliSettings[i].purchaseId.Equals(_itemId)){
                heliSettings[i].unlocked = true;
                DataStorage.SetIntData(heliSettings[i].gameObject.name, 1);
                int tmpHeliIndex = heliIndex;
                heliIndex = i;
                loadSettingFromCurrentHeli();
                heliIndex = tmpHeliIndex;
            }
        }
    }
    /// <summary>
    /// Saves 1 under the object name, which is the key HeliSetting.Start reads, then refreshes the
    /// panel to show the choose button.
    /// </summary>
    public void unlockHeli(){
        this.getCurrentHeli().unlocked = true;
        DataStorage.SetIntData(this.getCurrentHeli().gameObject.name, 1);
        loadSettingFromCurrentHeli();
    }
    /// <summary>
    /// addMobilityUpgrade does nothing at the cap; the redraw then shows the new bar and hides the
    /// button once the cap is reached.
    /// </summary>
    public void upgradeMobility(){
        heliSettings[heliIndex].addMobilityUpgrade();
        setSetting(heliSettings[heliIndex].getSetting());
    }
    public void upgradeArmor(){
        heliSettings[heliIndex].addArmorUpgrade();
        setSetting(heliSettings[heliIndex].getSetting());
    }
    public void upgradeDamage(){
        heliSettings[heliIndex].addDamageUpgrade();
        setSetting(heliSettings[heliIndex].getSetting());
    }
    /// <summary>
    /// Toggles the parent of restT, which hides or shows the whole display stage.
    /// </summary>
    public void toggleHeli(bool _show)
    {
        restT.parent.gameObject.SetActive(_show);
    }

    /// <summary>
    /// Passing -1 makes ChangeToHeli send the craft being left (index - 1) to the deselect spot.
    /// </summary>
    public void nextHeli()
    {
        int next = Mathf.Clamp(heliIndex+1, 0, moves.Count);
       
        this.ChangeToHeli(next, -1);
    }

    /// <summary>
    /// Passing 1 makes ChangeToHeli send the craft being left (index + 1) back to the rest spot.
    /// </summary>
    public void prevHeli()
    {

        int prev = Mathf.Clamp(heliIndex-1, 0, moves.Count);
        
        this.ChangeToHeli(prev, 1);

    }

    public int GetHeliPrice()
    {
        return heliSettings[heliIndex].price;
    }

    /// <summary>
    /// Soft-currency crafts use price; crafts bought with real money use realPrice.
    /// </summary>
    public int GetHeliPriceByType()
    {
        if(heliSettings[heliIndex].bySoftCurrency) return GetHeliPrice();
        else return heliSettings[heliIndex].realPrice;
    }

    /// <summary>
    /// Restores the saved index. Every earlier craft snaps to the deselect spot with dir 1, so they
    /// stay on that side, and a dir of 0 leaves no neighbour to move.
    /// </summary>
    public void goToHeli()
    { 
        lastHeli = DataStorage.GetIntData(DataStorage.DataNames.lastHeli);
        heliIndex = lastHeli;
        for (int i = 0; i < lastHeli; i++)
        {
            moves[i].heli.position = deselectT.position;
            moves[i].dir = 1;
        }
        this.ChangeToHeli(lastHeli, 0);
    }

    public void ChangeToHeli(int _index, int _dir)
    {

        // The previous arrow is hidden at index 0 and the next arrow at maxHeli.
        prevUI.SetActive(_index != 0);
        nextUI.SetActive(_index != maxHeli);

        heliIndex = _index;
        loadSettingFromCurrentHeli();
        moves[heliIndex].dir = 0;
        // Hands the combat prefab to the mission and saves the index so goToHeli can reopen on
        // this craft.
        MissionController.heli = moves[heliIndex].heliRef;
        DataStorage.SetIntData(DataStorage.DataNames.lastHeli, heliIndex);
        
        // Sends the craft just left to the side it came from. For example, going next from 2 to 3
        // gives _dir -1, so craft 2 gets dir 1 (deselect).
        if (_index >= 0 && _index < moves.Count)
        {
            if (_dir > 0)
            {
                moves[_index + _dir].dir = -1;
            }
            else
            if (_dir < 0)
            {
                moves[_index + _dir].dir = 1;
            }
        }
       
    }
    /// <summary>
    /// Redraws the bars, the price and the buttons for heliIndex. Unlocked crafts show choose only;
    /// locked crafts show the price, the buy button and a copy of the price on the confirmation
    /// text.
    /// </summary>
    public void loadSettingFromCurrentHeli(){
        setSetting(heliSettings[heliIndex].getSetting());
        // Always shows the soft price field, prefixed by extraPriceText, even for crafts bought
        // with real money.
        priceText.text = heliSettings[heliIndex].extraPriceText + GetHeliPrice();
        priceIconUI.SetActive(heliSettings[heliIndex].bySoftCurrency);
        if(heliSettings[heliIndex].unlocked == true){
            priceText.gameObject.SetActive(false);
            buyButton.SetActive(false);
            chooseButton.SetActive(true);
        }
        else{
            confirmPriceText.text = priceText.text;
            priceText.gameObject.SetActive(true);
            buyButton.SetActive(true);
            chooseButton.SetActive(false);
        }
    }
    /// <summary>
    /// Takes the bar caps from a controller the same way setSettingFromPrefab derives stats:
    /// movement length, health and summed bullet damage.
    /// </summary>
    private void setSettingMax(HeliController _hc)
    {
        mobilityMax = _hc.movement.magnitude;
        armorMax = _hc.health;
        HeliWeapon[] hws = _hc.gameObject.GetComponents<HeliWeapon>();
        int maxDamage = 0;
        for (int j = 0; j < hws.Length; j++)
        {
            maxDamage += hws[j].bullet.gameObject.GetComponent<HeliBullet>().damage;
        }
        damageMax = maxDamage;
    }

    /// <summary>
    /// Each bar's width is the base width times (stat / cap) times the upgrade factor from
    /// HeliGeneral. The array order is mobility, armor, damage, as getSetting returns it. For
    /// example, mobility 12.25 against 24.5 gives half width before the factor.
    /// </summary>
    private void setSetting(float [] _settings)
    {
        float newSize = _settings[0] / mobilityMax * HeliGeneral.GetUpgradeValue(heliSettings[heliIndex].mobilityUpgrade);
        this.mobilityRT.sizeDelta = new Vector2(this.settingSize.x * newSize, this.settingSize.y);
        newSize = _settings[1] / armorMax * HeliGeneral.GetUpgradeValue(heliSettings[heliIndex].armorUpgrade);
        this.armorRT.sizeDelta = new Vector2(this.settingSize.x * newSize, this.settingSize.y);
        newSize = _settings[2] / damageMax * HeliGeneral.GetUpgradeValue(heliSettings[heliIndex].damageUpgrade);
        this.damageRT.sizeDelta = new Vector2(this.settingSize.x * newSize, this.settingSize.y);

        // An upgrade button is hidden once its level reaches HeliGeneral.maxUpgrade.
        if(heliSettings[heliIndex].mobilityUpgrade >= HeliGeneral.maxUpgrade){
            mobilityBtn.SetActive(false);
        }
        else{
            mobilityBtn.SetActive(true);
        }
        if(heliSettings[heliIndex].armorUpgrade >= HeliGeneral.maxUpgrade){
            armorBtn.SetActive(false);
        }
        else{
            armorBtn.SetActive(true);
        }
        if(heliSettings[heliIndex].damageUpgrade >= HeliGeneral.maxUpgrade){
            damageBtn.SetActive(false);
        }
        else{
            damageBtn.SetActive(true);
        }
    }
    

}
