/*
 * Drives the player aircraft: it reads input every frame, moves the aircraft in FixedUpdate inside
 * the MissionController boundary, and keeps the main camera trailing behind it. Each frame it
 * casts an aim ray, places the screen crosshair at the hit, and centres an on-screen box there;
 * OnGUI draws that box together with the health bar. Timed states (shield, invisibility, EMP jam)
 * are switched off later through Invoke. Damage goes through hit, which ignores god mode and
 * shields; at zero health it starts a falling spin and schedules the retry screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HeliController : MonoBehaviour
{
    /// <summary>
    /// These lists are shared across all instances; Awake clears targets, and RemoveEnemy takes
    /// entries out of enemies.
    /// </summary>
    public static List<Target> targets = new List<Target>();
    public static List<EnemyController> enemies = new List<EnemyController>();

    [HideInInspector]
	public Transform cameraT;
	public HeliWeapon gun;
	public HeliWeapon missile;
	public HeliWeapon trackerMissile;

    public int health = 100;

    [HideInInspector]
    public Vector3 externalForce = new Vector3();

    [HideInInspector]
    public MissionController mc;

    public Vector2 movement = new Vector2(5, 5);
    Vector2 speed;

    public Vector3 cameraOffset = new Vector3(0, 1, 4);
    public float lookoffset;
	public Vector2 rotation = new Vector2(5, 5);
	
	public LayerMask mask;

	Vector3 hitPos;
    int currentHealth;
    public GameObject shieldGo;
    bool shielded = false;
    bool invisible = false;

    float healthWidth;

    List<HeliSpecial> specials = new List<HeliSpecial>();

    AudioSource heliFanAudio;

    Rect trackCheck;

	void Awake()
	{
        mc = MissionController.inst;
        explod = false;

        // The box is half the screen tall with a 16:9 ratio, for example 540 by about 960 on a
        // 1080-pixel screen; handleCrosshair later moves its centre to the aim point.
        Vector2 trackCheckCenter = new Vector2(Screen.width / 2, Screen.height / 2);
        float height = Screen.height * 0.5f;
        float width = height * 1.7777f;
        trackCheck = new Rect(trackCheckCenter.x - width / 2, trackCheckCenter.y - height / 2, width, height);

        heliFanAudio = GetComponent<AudioSource>();

        specials.Clear();
        specials.AddRange(GetComponents<HeliSpecial>());

        cameraT = Camera.main.transform;
        cameraT.position = cameraOffset + transform.position;
        cameraT.LookAt(transform.position + Vector3.up * lookoffset);

        // Upgrades scale the base values: level 0 gives a factor of 0.8, so health 100 becomes 80,
        // while level 5 gives 1.0.
        health = (int)(health * HeliGeneral.GetUpgradeValue(HeliGeneral.armorUpgrade));
        movement *= HeliGeneral.GetUpgradeValue(HeliGeneral.mobilityUpgrade);

        currentHealth = health;
        targets.Clear();
        isDead = false;
        spinSpeed = 1;
    }

    public void repair(float _value)
    {
        // _value is a fraction of max health: with health 80, current 50 and _value 0.25, the
        // result is 70, clamped to the range 0..health.
        currentHealth = (int)Mathf.Clamp(currentHealth + health * _value, 0, health);
        updateHealthUI();
    }

    void updateHealthUI()
    {
    }

    public void setInvisible(bool _toggle, float _timeout)
    {
        invisible = _toggle;
        // The timer clears invisibility after the timeout whatever _toggle was.
        Invoke("invisibleOff", _timeout);
    }

    void invisibleOff()
    {
        invisible = false;
    }

    public bool isInvisible()
    {
        return invisible;
    }

    public bool isShielded()
    {
        return shielded;
    }

    public void setShield(bool _toggle, float _timeout)
    {
        if (shieldGo != null)
        {
            shielded = _toggle;
            shieldGo.SetActive(true);
            Invoke("shieldOff", _timeout);
        }
    }

    void shieldOff()
    {
        shielded = false;
        if (shieldGo != null)
        {
            shieldGo.SetActive(false);
        }
    }

    public HeliSpecial getSpecial(HeliSpecial.SpecialType _type)
    {
        return specials.Find(h => h.type == _type);
    }

	public void handleSpecials(HeliSpecial.SpecialType _type)
	{
        HeliSpecial special = specials.Find(h => h.type == _type);
        if (special != null)
        {
            special.Shoot(_type);
        }
	}

    void Update()
    {
		// Horizontal input maps to negative x, and each axis is scaled by the matching movement
		// component.
		speed = new Vector2(-Input.GetAxis("Horizontal") * movement.x, Input.GetAxis("Vertical") * movement.y);

        // External force with a magnitude under 0.25 on an axis is ignored; the rest is added as
        // if it were stick input.
        float idealX = externalForce.x > 0.25f || externalForce.x < -0.25f ? externalForce.x : 0;
        float idealY = externalForce.y > 0.25f || externalForce.y < -0.25f ? externalForce.y : 0;

        speed += new Vector2(-idealX * movement.x, idealY * movement.y);

        handleCrosshair();
    }

    void handleCrosshair()
    {
        var ray = new Ray(transform.position, -getDir());
        var hit = new RaycastHit();

        // On a miss, hitPos keeps its previous value.
        if (Physics.Raycast(ray, out hit, 1000, mask))
        {
           hitPos = hit.point;
        }
        // An aim point below the boundary's minimum z is replaced by the point where the ray
        // crosses that face of the boundary.
        if (hitPos.z < mc.boundry.min.z)
        {
            Plane plane = new Plane(Vector3.back, new Vector3(mc.boundry.center.x, mc.boundry.center.y, mc.boundry.min.z));
            float dist;
            plane.Raycast(ray, out dist);
            hitPos = ray.GetPoint(dist);
        }

        HeliGeneral.getCrossHair().position = Camera.main.WorldToScreenPoint(hitPos);

        Rect temp = trackCheck;
        temp.center = getScreenHitPos();
        // GUI rects measure y from the top while screen points measure it from the bottom, so the
        // box is flipped vertically.
        temp.y = Screen.height - temp.y - temp.height;
        trackCheck = temp;
    }
	
	float spinSpeed = 1;
    bool explod;

    void FixedUpdate()
    {
        if (isDead)
        {
            // After death, each step spins the aircraft 0.1 faster and sinks it by spinSpeed/20;
            // explod limits the destruction effect to a single fetch, made once the aircraft
            // leaves the boundary.
            spinSpeed += 0.1f;
            transform.Rotate(Vector3.up * spinSpeed);
            transform.position -= Vector3.up * spinSpeed / 20;

            if (!mc.boundry.Contains(transform.position) && !explod)
            {
                PoolManager.Fetch(HeliGeneral.getDestroyFx(), transform.position, Quaternion.identity);
                explod = true;
            }
        }
        else
        {
            handleHeliMove();
        }
    }

    bool jammed = false;
    bool isDead;

    void handleHeliMove()
    {
        Vector3 moveY = new Vector3(0, speed.y * Time.fixedDeltaTime, 0);
        Vector3 moveX = new Vector3(speed.x * Time.fixedDeltaTime, 0, 0);
        Vector3 applyMove = Vector3.zero;

        // Each axis is tested separately, so the aircraft can slide along a wall; a blocked axis
        // has its speed zeroed, so the tilt and engine pitch below ignore it.
        if (mc.boundry.Contains(transform.position + moveX))
        {
            applyMove.x = moveX.x;
        }
        else
        {
            speed.x = 0;
        }

        if (mc.boundry.Contains(transform.position + moveY))
        {
            applyMove.y = moveY.y;
        }
        else
        {
            speed.y = 0;
        }

        // Full sideways input with no vertical input gives (1 + 0) / 4 = 0.25, which raises the
        // pitch to 1.25.
        float vol = (Mathf.Abs(speed.x / movement.x) + speed.y / movement.y) / 4;

        heliFanAudio.pitch = 1 + vol;
        transform.position += applyMove;

        handleCamera();

        // The target tilt grows with speed: pitch around x comes from vertical speed and roll
        // around z from sideways speed.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(rotation.y * speed.y, 0, rotation.x * -speed.x)), Time.fixedDeltaTime * 5);
    }

    void handleCamera()
    {
        float xoffset = 4;

        float xPos;

        // Outside a 4-unit band, the camera catches up quickly to a point 4 units from the
        // aircraft; inside the band it drifts slowly (0.3 instead of 4 times deltaTime) toward 4
        // units off on the side it is already on. For example, a camera 6 units to the right moves
        // quickly toward 4 units right.
        if (cameraT.position.x - transform.position.x > xoffset)
        {
            xPos = Mathf.Lerp(cameraT.position.x, transform.position.x + xoffset, 4 * Time.deltaTime);
        }
        else if (cameraT.position.x - transform.position.x < -xoffset)
        {
            xPos = Mathf.Lerp(cameraT.position.x, transform.position.x - xoffset, 4 * Time.deltaTime);
        }
        else if (cameraT.position.x - transform.position.x < 0)
        {
            xPos = Mathf.Lerp(cameraT.position.x, transform.position.x - xoffset, 0.3f * Time.deltaTime);
        }
        else
        {
            xPos = Mathf.Lerp(cameraT.position.x, transform.position.x + xoffset, 0.3f * Time.deltaTime);
        }

        float yPos = Mathf.Lerp(cameraT.position.y, transform.position.y+cameraOffset.y, 4 * Time.deltaTime);

        cameraT.position = new Vector3(xPos, yPos, cameraT.position.z);
    }

	public Vector3 getHitPos()
	{
        return hitPos;
    }

    public Vector3 getScreenHitPos()
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(hitPos);

        pos.z = 0;
        return pos;
    }

    public bool isJammed()
    {
        return jammed;
    }

    public void hitEmp()
    {
        jammed = true;
        // Every listed UI element takes the colour of the second ammo text with alpha 0.2; jamOff
        // restores alpha 1 the same way.
        Color col = HeliGeneral.getWeaponAmmoUI2().color;
        HeliGeneral.getWeaponAmmoUI1().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.getWeaponAmmoUI2().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.getWeaponAmmoUI3().color = new Color(col.r, col.g, col.b, 0.2f);

        HeliGeneral.GetAllInUI().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.GetAntiRadarUI().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.GetCallUI().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.GetRepairUI().color = new Color(col.r, col.g, col.b, 0.2f);
        HeliGeneral.GetShieldUI().color = new Color(col.r, col.g, col.b, 0.2f);
        Invoke("jamOff", mc.empTimeout);
    }

    void jamOff()
    {
        jammed = false;
        Color col = HeliGeneral.getWeaponAmmoUI2().color;
        HeliGeneral.getWeaponAmmoUI1().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.getWeaponAmmoUI2().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.getWeaponAmmoUI3().color = new Color(col.r, col.g, col.b, 1f);

        HeliGeneral.GetAllInUI().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.GetAntiRadarUI().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.GetCallUI().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.GetRepairUI().color = new Color(col.r, col.g, col.b, 1f);
        HeliGeneral.GetShieldUI().color = new Color(col.r, col.g, col.b, 1f);
    }
	
	public void hit(int _damage)
    {
        if (MissionController.inst.GodMode)
        {
            return;
        }
        if (shielded)
        {
            return;
        }

        currentHealth -= _damage;
        // isDead makes the death sequence run only once, even if hits keep arriving.
        if (currentHealth <= 0 && !isDead)
        {
            currentHealth = 0;
            HeliGeneral.PlayHelpSfx(transform.position);
            isDead = true;
            MissionController.HideMainUI();
            Invoke("pushRetryUI", 2);
        }
        updateHealthUI();
    }

    void pushRetryUI()
    {
        MissionController.RetryGame();
    }

	/// <summary>
	/// Rotates a point one unit behind the aircraft by the shootDir Euler angles and returns the
	/// opposite offset, so -getDir is the aim direction; with shootDir (-20,0,0) it points along -z
	/// and about 20 degrees downward.
	/// </summary>
	Vector3 getDir()
	{
		return (transform.position - rotate(transform.position + Vector3.back, transform.position, HeliGeneral.getShootDir()));
	}
	
	Vector3 rotate(Vector3 pos, Vector3 pivot, Vector3 angle)
	{
		Vector3 dir = pos - pivot;
		dir = Quaternion.Euler(angle) * dir;
		pos = dir + pivot;
		return pos;
    }

    public static void RemoveEnemy(EnemyController _ec)
    {
        enemies.Remove(_ec);
    }

    void OnGUI()
    {
        if (isDead || MissionController.Paused)
        {
            return;
        }
        GUI.DrawTexture(trackCheck, HeliGeneral.getTrackImage());

        // The health bar spans 54% of the box width, starting 22% in, at 5% of the box height; the
        // fill is scaled by current over max health, so 40 of 80 fills half.
        GUI.DrawTexture(new Rect(trackCheck.x + trackCheck.width * 0.22f, trackCheck.y, trackCheck.width * 0.54f, trackCheck.height * 0.05f), HeliGeneral.GetHealthEmptyUI());
        GUI.DrawTexture(new Rect(trackCheck.x + trackCheck.width * 0.22f, trackCheck.y, trackCheck.width * 0.54f * ((float)currentHealth / health), trackCheck.height * 0.05f), HeliGeneral.GetHealthUI());
    }
	
	void OnDrawGizmos()
	{
        Gizmos.DrawWireSphere(hitPos, 1);
        Gizmos.color = Color.blue;
    }
}
