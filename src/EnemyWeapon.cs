/*
 * Fires an enemy's weapon from its muzzle points toward the player. Each physics step advances the
 * fire and reload timers, aims the turret and cannon, and calls shoot once the interval has passed
 * and the EnemyController's state allows it. shoot picks a hit point for the current muzzle and
 * marks that muzzle busy. makeArrow, invoked targetingTimeout seconds later, fetches the pooled
 * bullet. Non-gun weapons draw a marker for each busy muzzle in OnGUI until targetingOffByIndex
 * clears it.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(EnemyController))]
public class EnemyWeapon : MonoBehaviour {
	public enum AttackType{
		stayShoot,moveShoot
	}
	public enum WeaponType{
		gun,cannon,tracker,empCannon,empTracker
	}
	public PoolObject bullet;
	public float frequency = 0.05f;
	public int clipSize = 5;
	public float reloadTime = 1;
	public AttackType attackType;
	public Transform[] muzzlePoints;
	/// <summary>
	/// One flag per muzzle. While its flag is set, a non-gun muzzle cannot shoot again.
	/// </summary>
	public bool[] targetings;
	[HideInInspector]
	public float aimSpeed = 1;
	[HideInInspector]
	public WeaponType type;
	[HideInInspector]
	public float targetingTimeout=0;
	[HideInInspector]
	public Transform turret;
	[HideInInspector]
	public Transform cannon;
	[HideInInspector]
	public bool targeting = false;//shooting?
	[HideInInspector]
	public bool locked = false;//show Arrow?
	public AudioClip shootSfx;

	private Vector3 shootLane;
	private float freqValue = 0;
	private EnemyController ec;
	private float reloadingValue = 0;
	private int ammoCount;
	private int muzzleIndex;
	private bool reloading;
	private PoolObject po;
	private Quaternion aim;
	private Vector3[] hitPs;
	private int shootIndex;
	private Vector3 uiHitPos = Vector3.zero;
	private List<HeliBullet> bullets = new List<HeliBullet>();
	private float spread = 1;

	// Use this for initialization
	private void OnEnable(){
		ammoCount = 0;
		muzzleIndex = 0;
		freqValue = 0;
		
		targeting = false;
		locked = false;
		// Rebuilt on each enable so a reused pooled enemy starts with no muzzle busy.
		targetings = new bool[muzzlePoints.Length];
	}

	private void Awake(){
		ec = GetComponent<EnemyController>();
		hitPs = new Vector3[muzzlePoints.Length];
		po = GetComponent<PoolObject>();
	}

	// Update is called once per frame
	void FixedUpdate () {
		freqValue+=Time.fixedDeltaTime;
		if(reloading){
			reloadingValue+=Time.fixedDeltaTime;
			// For example, with clipSize 5 the enemy fires five shots, and the sixth attempt
			// starts a reload that refills the clip after reloadTime seconds.
			if(reloadingValue>reloadTime){
				reloading= false;
				ammoCount = 0;
				reloadingValue = 0;
			}
		}
		calcShootLane();
		if(freqValue>frequency){
			if(attackType == AttackType.moveShoot){
				shoot();
			}else if(attackType == AttackType.stayShoot){
				// stayShoot fires only while the enemy is paused at a node and allowed to shoot.
				if(ec.stay && ec.canShoot){
					shoot();
				}
			}
		}
		handleTurret();
		if(targeting){
			if(type == WeaponType.tracker || type == WeaponType.empTracker){
				for(int i = 0;i<muzzlePoints.Length;i++){
					if(!MissionController.GetPlayer().isInvisible()){
						// Tracker hit points drift toward the player at aimSpeed units per second
						// while targeting is on and the player is visible.
						hitPs[i] = Vector3.MoveTowards(hitPs[i],MissionController.getPlayerPos(),Time.fixedDeltaTime*aimSpeed);
					}
				}
			}
		}
	}
	
	private void shoot(){
		if(ec.isDead()) return;
		if(ec.type == EnemyController.EnemyType.air){
			// Air enemies fire only in aggressive mode.
			if(ec.moveType != EnemyController.MoveType.agressive) return;
		}
		if(type != WeaponType.gun && targetings[shootIndex]) return;
		if(ammoCount<clipSize){
			ammoCount++;	
			freqValue = 0;
			if(type != WeaponType.gun){
				targeting = true;
			}
			if(type == WeaponType.gun){
				handleGun();
			}else if(type == WeaponType.cannon || type == WeaponType.empCannon){
				handleCannon();
			}else if(type == WeaponType.tracker || type == WeaponType.empTracker){
				handleTracker();
			}
			hitPs[shootIndex] = uiHitPos;
			targetings[shootIndex] = true;
			// Cycles through the muzzles; with 3 muzzles the order is 0, 1, 2, 0.
			shootIndex = (int)Mathf.Repeat(shootIndex+1,muzzlePoints.Length);
			// Only the marker shows until makeArrow fetches the bullet itself after
			// targetingTimeout.
			Invoke("makeArrow", targetingTimeout);
		}else{
			// The reload starts on the shot attempt after the clip is empty, and veterans go idle
			// meanwhile.
			reloading = true;
			if(ec.type == EnemyController.EnemyType.veteran){
				ec.setTrigger("idle");
			}
		}
	}
	
	private void handleGun(){
	}
	
	private void getRandomHitPos(){
		Vector3 randomPos = new Vector3(Random.Range(0,Screen.width),Random.Range(0,Screen.height),0);
		Ray ray = Camera.main.ScreenPointToRay ( randomPos );
		Debug.DrawRay(ray.origin, ray.direction);
		// Projects the random screen point onto a plane facing Z through the player's position, so
		// the hit point lies at the player's depth.
		Plane p = new Plane(Vector3.forward,MissionController.getPlayerPos());
		float n;
		p.Raycast(ray,out n);
		uiHitPos = ray.GetPoint(n);
	}
	
	private void handleCannon(){
		uiHitPos = MissionController.getPlayerPos();
	}
	
	private void handleTracker(){
		getRandomHitPos();
	}
	
	private void makeArrow(){
		if(ec.isDead()) return;
		locked = true;
		// muzzleIndex moves on after each gun shot and each fetched non-gun bullet, so it can lag
		// shootIndex when the pool returns null.
		if(muzzleIndex<muzzlePoints.Length){
			if(type != WeaponType.gun){
				GameObject obj = PoolManager.Fetch(bullet,muzzlePoints[muzzleIndex].position, Quaternion.identity);
				if(obj!=null){
					// LookAt aims the bullet's +Z at one unit below the hit point, and the 180
					// degree turn leaves its -Z facing that point.
					obj.transform.LookAt(hitPs[muzzleIndex]-Vector3.up);
					obj.transform.Rotate(new Vector3(0,180,0));
					HeliBullet hb = obj.GetComponent<HeliBullet>();
					hb.setTargetPos(hitPs[muzzleIndex]-Vector3.up);
					hb.setSource(this);
					hb.setIndex(muzzleIndex);
					muzzleIndex = (int)Mathf.Repeat(muzzleIndex+1,muzzlePoints.Length);
					if(!bullets.Contains(hb)) bullets.Add(hb);
				}
			}else{
				// Gun bullets take a freshly spread getDir and are rotated so their forward points
				// opposite to it.
				PoolManager.Fetch(bullet,muzzlePoints[muzzleIndex].position, Quaternion.LookRotation(-getDir()));
				muzzleIndex = (int)Mathf.Repeat(muzzleIndex+1,muzzlePoints.Length);
			}
		}
	}
	
	public void targetingOff(){
		targeting = false;
		locked = false;
	}
	
	public void targetingOffByIndex(int _i){
		targetings[_i] = false;
	}
	
	private void calcShootLane(){
		shootLane = transform.position+getDir()*5;
	}

	private void handleCannonRotate(){

	}
	
	private void handleTurret(){
		Vector3 dirPos = MissionController.getPlayerPos();
		// aim blends toward the direction of the player by fixedDeltaTime*aimSpeed each step.
		aim = Quaternion.Lerp(aim,Quaternion.LookRotation(dirPos-ec.transform.position),Time.fixedDeltaTime*aimSpeed);
		if(ec.type == EnemyController.EnemyType.ground){
			if(turret!=null){
				// Levelling the target to turret height limits the turret to yaw. The cannon then
				// keeps only the local pitch of aim.
				dirPos.y = turret.position.y;
				turret.rotation = Quaternion.Lerp(turret.rotation,Quaternion.LookRotation(dirPos-turret.position),Time.fixedDeltaTime*aimSpeed);
				if(cannon!=null){
					cannon.rotation = aim;
					cannon.localRotation = Quaternion.Euler(cannon.localRotation.eulerAngles.x,0,0);
				}
			}
		}else if(ec.type == EnemyController.EnemyType.air){
			if(cannon!=null){
				cannon.rotation = aim;
			}
		}
	}
	
	private void OnGUI(){
		if(MissionController.IsGameEnds() || MissionController.Paused) return;
		if(type == WeaponType.gun) return;
		for(int i = 0;i<muzzlePoints.Length;i++){
			if(targetings[i]){
				Vector3 gunPos = Camera.main.WorldToScreenPoint(hitPs[i]);
				gunPos.x -= Screen.width*0.1f;
				// GUI y runs downward, so y is flipped, and the square, 0.2 of the screen width on
				// a side, is centered on the hit point. On a 1000x600 screen with the hit point at
				// (500,300), gunPos becomes (400,200), and the rect spans 400 to 600 across and
				// 200 to 400 down.
				gunPos.y = Screen.height-gunPos.y-(Screen.width*0.1f);
				Vector3 heliT = Camera.main.WorldToScreenPoint(MissionController.getPlayerPos());
				heliT.y = Screen.height-heliT.y;
				Rect r = new Rect(gunPos,new Vector2(Screen.width*0.2f,Screen.width*0.2f));
				// The locked art is drawn when the player's screen point falls inside the marker.
				if(r.Contains(heliT)){
					if(type == WeaponType.cannon || type == WeaponType.tracker){
						GUI.DrawTexture(r,HeliGeneral.getCannonLockedUI());
					}else if(type == WeaponType.empCannon || type == WeaponType.empTracker){
						GUI.DrawTexture(r,HeliGeneral.getEmpLockedUI());
					}
				}else{
					if(type == WeaponType.cannon || type == WeaponType.tracker){
						GUI.DrawTexture(r,HeliGeneral.getCannonUI());
					}else if(type == WeaponType.empCannon || type == WeaponType.empTracker){
						GUI.DrawTexture(r,HeliGeneral.getEmpUI());
					}
				}
			}
		}
	}
	
	public Vector3 getHitPos(){
		return hitPs[muzzleIndex];
	}
	
	public Vector3 getHitPosByIndex(int _i){
		return hitPs[_i];
	}
	
	private Vector3 getDir(){
		Vector3 _spread = new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),0)*spread;
		// Rotates a point one unit back around the position by the shoot direction plus up to one
		// degree of random spread on x and y, then takes the opposite. With no rotation the result
		// is world forward (0,0,1).
		return transform.position-rotate(transform.position+Vector3.back,transform.position,HeliGeneral.getShootDir()+_spread);
	}
	
	private Vector3 rotate(Vector3 pos,Vector3 pivot,Vector3 angle) {
		Vector3 dir = pos - pivot; // get point direction relative to pivot
		dir = Quaternion.Euler(angle) * dir; // rotate it
		pos = dir + pivot; // calculate rotated point
		return pos;
	}
	
	private void OnDrawGizmos(){
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position,transform.position+getDir()*5);
		Gizmos.DrawWireSphere(shootLane,0.5f);
	}
}
