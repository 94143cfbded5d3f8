using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cooldown for a special ability. Each press triggers the ability once and then blocks further
/// presses until the timer runs out. The fill shows the time left, so 1.5 s of 3 gives 0.5.
/// </summary>
public class HeliSpecialButton : MonoBehaviour {

    public HeliSpecial.SpecialType type;
    public Image coolDOwnImg;
    bool used = false;
    float coolDown = 0;
    public float coolDownTime = 3;
    private void FixedUpdate()
    {
        if(used){
            coolDown -= Time.fixedDeltaTime;
            coolDOwnImg.fillAmount = coolDown / coolDownTime;
            if(coolDown <= 0){
                used = false;
            }
        }
    }
    public void pressed(){
        // A press during cooldown only plays the empty sound.
        if(used){
            HeliGeneral.PlayEmptySfx();
            return;
        }
        MissionController.GetPlayer().handleSpecials(type);
        used = true;
        coolDown = coolDownTime;
    }
}
