/*
 * Routes a fire button to the player's weapon of the chosen type. The gun fires while held and
 * stops on release. Missiles fire once per press, released immediately, and are skipped if the
 * player lacks them.
 */
using UnityEngine;

public class HeliShootButton : MonoBehaviour
{
    public HeliWeapon.WeaponType type;
    public void triggerPull()
    {
        if (type == HeliWeapon.WeaponType.gun)
        {
            MissionController.GetPlayer().gun.triggerPull();
        }
        else if (type == HeliWeapon.WeaponType.missile)
        {
            if (MissionController.GetPlayer().missile != null)
            {
                MissionController.GetPlayer().missile.triggerPull();
                // An immediate release keeps FixedUpdate from refiring, so each press launches one
                // volley.
                triggerRelease();
            }
        }
        else if (type == HeliWeapon.WeaponType.trackinMissile)
        {
            if (MissionController.GetPlayer().trackerMissile != null)
            {
                MissionController.GetPlayer().trackerMissile.triggerPull();
                triggerRelease();
            }
        }
    }

    public void triggerRelease()
    {
        if (type == HeliWeapon.WeaponType.gun)
        {
            MissionController.GetPlayer().gun.triggerRelease();
        }
        else if (type == HeliWeapon.WeaponType.missile)
        {
            MissionController.GetPlayer().missile.triggerRelease();
        }
        else if (type == HeliWeapon.WeaponType.trackinMissile)
        {
            MissionController.GetPlayer().trackerMissile.triggerRelease();
        }
    }
}
