/*
 * Holds scene references for the aircraft HUD, effects and sounds, and exposes them through static
 * accessors. Every accessor first calls getInstance, which searches the scene whenever inst is
 * null, so callers need no reference of their own. The class also keeps the static upgrade levels
 * and turns a level into a multiplier. It shows one special-ability icon per HeliSpecial on the
 * player and plays sounds, picking a random clip wherever a list of clips is given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeliGeneral : MonoBehaviour
{
    public static HeliGeneral inst;
    /// <summary>
    /// Euler angles that HeliController applies to a backward vector to build the aim ray.
    /// </summary>
    public Vector3 shootDir = new Vector3(-20, 0, 0);
    public GameObject missileUI;
    public GameObject trackerUI;
    public Image weaponUI1;
    public Image weaponUI2;
    public Image weaponUI3;

    public Image allInUI;
    public Image antiRadarUI;
    public Image callUI;
    public Image repairUI;
    public Image shieldUI;

    public Text weaponAmmoUI1;
    public Text weaponAmmoUI2;
    public Text weaponAmmoUI3;

    public Texture2D trackImage;
    public Texture2D trackCrosshair;
    public RectTransform crosshair;

    public Texture2D healthUI;
    public Texture2D enemyHealthBar;
    public Texture2D healthEmptyUI;
    public Texture2D cannonUI;
    public Texture2D cannonLockedUI;

    public Texture2D empUI;
    public Texture2D empLockedUI;

    public PoolObject destroyFx;

    public AudioSource callJetAudioSource;
    public AudioSource refillAudioSource;
    public AudioSource emptyAudioSource;
    public AudioSource lockAudioSource;
    public AudioSource beepAudioSource;
    public AudioSource helpAudioSource;
    public AudioSource endGameAudioSource;
    public AudioClip[] callJetSfx;
    public AudioClip[] endGameSfx;
    public AudioClip[] helpSfx;
    public AudioClip shieldSfx;
    public AudioClip callSfx;
    public AudioClip allInSfx;
    public AudioClip antiRadarSfx;
    public AudioClip repairSfx;

    Reinforcement call;

    /// <summary>
    /// Upgrade levels shared by the whole game; GetUpgradeValue turns them into multipliers, and
    /// maxUpgrade is the top level.
    /// </summary>
    public static int mobilityUpgrade = 0;
    public static int armorUpgrade = 0;
    public static int damageUpgrade = 0;
    public static float maxUpgrade = 5f;
    public static float maxUpgradePercent = 0.25f;

	// Use this for initialization
	void Start ()
    {
        // call is assigned here, so CallReinforcement relies on Start having run on the instance.
        call = GetComponent<Reinforcement>();
    }

    /// <summary>
    /// Forwards to the Reinforcement component found on the same object as the instance.
    /// </summary>
    public static void CallReinforcement()
    {
        getInstance();
        inst.call.callReinforcement();
    }

    /// <summary>
    /// Lazy lookup: once found, inst stays set, and the search runs again only while it is null.
    /// </summary>
    static void getInstance()
    {
        if (inst == null)
        {
            inst = FindObjectOfType<HeliGeneral>();
        }
    }

    /// <summary>
    /// The share of bonus gained per level: 0.25 / 5 = 0.05.
    /// </summary>
    public static float GetUpgradePercentValue()
    {
        return maxUpgradePercent / maxUpgrade;
    }

    /// <summary>
    /// Scales values so that the top level gives exactly 1, by dividing by 1.25. Level 0 gives 1 /
    /// 1.25 = 0.8, level 2 gives 1.1 / 1.25 = 0.88, and level 5 gives 1.25 / 1.25 = 1. Levels above
    /// maxUpgrade give more than 1.
    /// </summary>
    public static float GetUpgradeValue(float upgradeLevel)
    {
        float maxV = 1 + maxUpgradePercent;
        float cur = 1 + upgradeLevel * GetUpgradePercentValue();
        return cur / maxV;
    }

    /// <summary>
    /// Makes the missile icon visible; EnableTracker does the same for the tracker icon.
    /// </summary>
    public static void EnableMissile()
    {
        getInstance();
        inst.missileUI.SetActive(true);
    }

    public static void EnableTracker()
    {
        getInstance();
        inst.trackerUI.SetActive(true);
    }

    public static void SetupSpecials()
    {
        getInstance();

        // Reads the HeliSpecial components from the object that MissionController reports as the
        // player.
        HeliSpecial[] specials = MissionController.GetPlayer().GetComponents<HeliSpecial>();

        // All five icons are hidden first, so only the abilities the player's object carries end
        // up visible; a duplicate type just sets the same icon active again.
        inst.allInUI.gameObject.SetActive(false);
        inst.antiRadarUI.gameObject.SetActive(false);
        inst.callUI.gameObject.SetActive(false);
        inst.repairUI.gameObject.SetActive(false);
        inst.shieldUI.gameObject.SetActive(false);

        for (int i = 0; i < specials.Length; i++)
        {
            if (specials[i].type == HeliSpecial.SpecialType.allin)
            {
                inst.allInUI.gameObject.SetActive(true);
            }
            else if (specials[i].type == HeliSpecial.SpecialType.antiRadar)
            {
                inst.antiRadarUI.gameObject.SetActive(true);
            }
            else if (specials[i].type == HeliSpecial.SpecialType.call)
            {
                inst.callUI.gameObject.SetActive(true);
            }
            else if (specials[i].type == HeliSpecial.SpecialType.repair)
            {
                inst.repairUI.gameObject.SetActive(true);
            }
            else if (specials[i].type == HeliSpecial.SpecialType.shield)
            {
                inst.shieldUI.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each accessor below resolves inst, then returns its field as stored.
    /// </summary>
    public static Image getWeaponUI1()
    {
        getInstance();
        return inst.weaponUI1;
    }

    public static Image getWeaponUI2()
    {
        getInstance();
        return inst.weaponUI2;
    }

    public static Image getWeaponUI3()
    {
        getInstance();
        return inst.weaponUI3;
    }

    public static Image GetAllInUI()
    {
        getInstance();
        return inst.allInUI;
    }

    public static Image GetAntiRadarUI()
    {
        getInstance();
        return inst.antiRadarUI;
    }

    public static Image GetCallUI()
    {
        getInstance();
        return inst.callUI;
    }

    public static Image GetRepairUI()
    {
        getInstance();
        return inst.repairUI;
    }

    public static Image GetShieldUI()
    {
        getInstance();
        return inst.shieldUI;
    }

    public static Text getWeaponAmmoUI1()
    {
        getInstance();
        return inst.weaponAmmoUI1;
    }

    public static Text getWeaponAmmoUI2()
    {
        getInstance();
        return inst.weaponAmmoUI2;
    }

    public static Text getWeaponAmmoUI3()
    {
        getInstance();
        return inst.weaponAmmoUI3;
    }

    public static Texture2D getTrackImage()
    {
        getInstance();
        return inst.trackImage;
    }

    public static Texture2D getTrackCrossHair()
    {
        getInstance();
        return inst.trackCrosshair;
    }

    public static RectTransform getCrossHair()
    {
        getInstance();
        return inst.crosshair;
    }

    public static Texture2D GetHealthUI()
    {
        getInstance();
        return inst.healthUI;
    }

    public static Texture2D getEnemyHealthBar()
    {
        getInstance();
        return inst.enemyHealthBar;
    }

    public static Texture2D GetHealthEmptyUI()
    {
        getInstance();
        return inst.healthEmptyUI;
    }

    public static Texture2D getCannonUI()
    {
        getInstance();
        return inst.cannonUI;
    }

    public static Texture2D getCannonLockedUI()
    {
        getInstance();
        return inst.cannonLockedUI;
    }

    public static Texture2D getEmpUI()
    {
        getInstance();
        return inst.empUI;
    }

    public static Texture2D getEmpLockedUI()
    {
        getInstance();
        return inst.empLockedUI;
    }

    public static Vector3 getShootDir()
    {
        getInstance();
        return inst.shootDir;
    }

    public static PoolObject getDestroyFx()
    {
        getInstance();
        return inst.destroyFx;
    }

    /// <summary>
    /// Turning the sound on does not restart a lock sound that is already playing; if no source is
    /// set, the call does nothing.
    /// </summary>
    public static void ToggleLOckSfx(bool _toggle)
    {
        getInstance();
        if (inst.lockAudioSource == null)
        {
            return;
        }
        if (_toggle)
        {
            if (!inst.lockAudioSource.isPlaying)
            {
                inst.lockAudioSource.Play();
            }
        }
        else
        {
            inst.lockAudioSource.Stop();
        }
    }

    public static void PlayLockSfx()
    {
        getInstance();
        // Restarts the lock sound from the beginning even if it is already playing.
        inst.lockAudioSource.Play();
    }

    public static void PlayCallJetSfx()
    {
        getInstance();
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
        // can be picked; the clip is swapped in before playing.
        inst.callJetAudioSource.clip = inst.callJetSfx[UnityEngine.Random.Range(0, inst.callJetSfx.Length)];
        inst.callJetAudioSource.Play();
    }

    public static void PlayRefillSfx()
    {
        getInstance();
        inst.refillAudioSource.Play();
    }

    public static void PlayEmptySfx()
    {
        getInstance();
        inst.emptyAudioSource.Play();
    }

    public static void PlaySpinSfx(Vector3 _pos)
    {
        getInstance();
        inst.beepAudioSource.Play();
    }

    public static void PlayHelpSfx(Vector3 _pos)
    {
        getInstance();
        // Called by HeliController when its health first reaches zero.
        inst.helpAudioSource.clip = inst.helpSfx[UnityEngine.Random.Range(0, inst.helpSfx.Length)];
        inst.helpAudioSource.Play();
    }

    public static void PlayEndGameSfx()
    {
        getInstance();
        // Picks one end-of-game clip at random from endGameSfx and plays it on its own source.
        inst.endGameAudioSource.clip = inst.endGameSfx[UnityEngine.Random.Range(0, inst.endGameSfx.Length)];
        inst.endGameAudioSource.Play();
    }

    public static void PlayShieldSfx(Vector3 _pos)
    {
        getInstance();
        // These ability sounds go through SoundManager at the given position, not through a
        // dedicated source on this object.
        SoundManager.PlaySFX(inst.shieldSfx, _pos);
    }

    public static void PlayCallSfx(Vector3 _pos)
    {
        getInstance();
        SoundManager.PlaySFX(inst.callSfx, _pos);
    }

    public static void PlayAllInSfx(Vector3 _pos)
    {
        getInstance();
        SoundManager.PlaySFX(inst.allInSfx, _pos);
    }

    public static void PlayAntiRadarSfx(Vector3 _pos)
    {
        getInstance();
        SoundManager.PlaySFX(inst.antiRadarSfx, _pos);
    }

    public static void PlayRepairSfx(Vector3 _pos)
    {
        getInstance();
        SoundManager.PlaySFX(inst.repairSfx, _pos);
    }
}
