/*
 * Holds one craft's shop data: purchase info, the unlocked flag and three upgrade levels. The flag
 * and levels are saved with DataStorage under the object's name, with a field suffix for each
 * level. HeliSelector fills mobility, armor and damage from the combat prefab and reads them back
 * through getSetting.
 */
using UnityEngine;

public class HeliSetting : MonoBehaviour
{
    public string purchaseId;
    public int realPrice;
    public bool unlocked = false;
    public int mobilityUpgrade = 0;
    public int armorUpgrade = 0;
    public int damageUpgrade = 0;
    public bool bySoftCurrency = true;
    public string extraPriceText = string.Empty;
    public int price = 100;
    [HideInInspector()]
    public float mobility = 1;
    [HideInInspector()]
    public float armor = 1;
    [HideInInspector()]
    public float damage = 1;
    
    void Start()
    {
        // A craft marked unlocked in the inspector stays unlocked; otherwise a saved value of 1
        // unlocks it.
        if(unlocked == false){
            unlocked = DataStorage.GetIntData(this.gameObject.name) == 1 ? true : false;
        }
        // Each level key is the object name plus the field name, so renaming the object loses its
        // saved levels.
        mobilityUpgrade = DataStorage.GetIntData(this.gameObject.name + GameManager.HeliFields.mobility.ToString());
        armorUpgrade = DataStorage.GetIntData(this.gameObject.name + GameManager.HeliFields.armore.ToString());
        damageUpgrade = DataStorage.GetIntData(this.gameObject.name + GameManager.HeliFields.damage.ToString());
    }
    /// <summary>
    /// At the cap the level is left alone and nothing is written.
    /// </summary>
    public void addMobilityUpgrade(){
        if(mobilityUpgrade < HeliGeneral.maxUpgrade){
            mobilityUpgrade++;
            DataStorage.SetIntData(this.gameObject.name + GameManager.HeliFields.mobility.ToString(), mobilityUpgrade);
        }
    }
    public void addArmorUpgrade(){
        if(armorUpgrade < HeliGeneral.maxUpgrade){
            armorUpgrade++;
            DataStorage.SetIntData(this.gameObject.name + GameManager.HeliFields.armore.ToString(), armorUpgrade);
        }
    }
    public void addDamageUpgrade(){
        if(damageUpgrade < HeliGeneral.maxUpgrade){
            damageUpgrade++;
            DataStorage.SetIntData(this.gameObject.name + GameManager.HeliFields.damage.ToString(), damageUpgrade);
        }
    }
    /// <summary>
    /// Also copies the three levels into HeliGeneral's static fields as a side effect. The array
    /// order mobility, armor, damage is the order setSetting indexes.
    /// </summary>
    public float [] getSetting()
    {
        HeliGeneral.mobilityUpgrade = mobilityUpgrade;
        HeliGeneral.armorUpgrade = armorUpgrade;
        HeliGeneral.damageUpgrade = damageUpgrade;
        return new float[]{mobility, armor, damage};
    }
}
