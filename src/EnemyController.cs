/*
 * Moves a pooled enemy along a path, takes damage and removes itself on death. setPath starts the
 * walk. Each physics step runs the movement for the enemy's type, and near its destination the
 * path supplies the next node while setDestPos decides whether to pause there. Passing a loop node
 * switches the enemy from patrol to aggressive, which changes how air enemies aim and lets them
 * fire in EnemyWeapon. EnemyWeapon also reads stay and canShoot to gate shots.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
	public enum EnemyType{
		ground,veteran,air
	}
	public enum MoveType{
		patrol,agressive
	}
	public int reward = 10;
	public float speed = 10;
	public int health = 100;
	public Transform healthT;
	public EnemyType type;
	public PoolObject explodeFx;
	/// <summary>
	/// Set true on enable for ground and veteran enemies, and for air enemies once they face world
	/// forward. It stays true until the next enable.
	/// </summary>
	[HideInInspector]
	public bool canShoot;
	[HideInInspector]
	public bool stay = true;
	[HideInInspector]
	public MoveType moveType;

	private int pathNodeIndex = 0;
	private Vector3 destPos;
	private Path path;
	private string stat = "idle";
	private Texture2D healthBar;
	private Vector3 maxRot = new Vector3(30,0,10);
	private float rotMult = 500;
	private int waveIndex;
	private PoolObject po;
	private int cHealth;
	private Vector3 moveSpeed;
	private Transform innerSelf;
	private Animator anim;
	private PathMaker pathMaker;
	private Vector3 nextDest;
	private bool nextPosCall;
	
	// Use this for initialization
	void Start () {
		po = GetComponent<PoolObject>();
		innerSelf = transform.GetChild(0);
		anim = GetComponent<Animator>();
		healthBar = HeliGeneral.getEnemyHealthBar();
		if(type == EnemyType.veteran){
			setCanShoot();
		}
		
	}
	
	/// <summary>
	/// Pooled enemies are re-enabled for reuse, so health, path progress, shooting and move mode
	/// start over here.
	/// </summary>
	private void OnEnable(){
		canShoot = false;
		pathNodeIndex = 0;
		cHealth = health;
		moveType = MoveType.patrol;
		if(healthT!=null){
			healthT.localScale = Vector3.one;
		}
		if(type == EnemyType.veteran || type == EnemyType.ground){
			setCanShoot();
		}
	}
	
	public void setPath(PathMaker _path,Wave _wave,int _i,MissionController _mc){
		stay = false;
		pathNodeIndex = 0;
		waveIndex = _i;
		pathMaker = _path;
		path = _path.path;
		path.dir = 1;
		pathMaker.path.lastIndex = 0;
		pathMaker.path.lastDir = 1;
		transform.position = path.getCurrentNode(pathNodeIndex);
		lastPos = transform.position;
		transform.LookAt(path.nodes[pathNodeIndex+1].pos);
		lookAtPos = transform.position+transform.forward;
		moveNext();
	}
	
	private void moveNext(){
		Vector3 point = path.getNextNode(ref pathNodeIndex);
		setDestPos(point);
	}
	
	private void canMove(){
		stay = false;
		setTrigger("run");
	}
	
	/// <summary>
	/// A node with a positive stay halts movement until canMove runs after that many seconds; a
	/// stayOnLoop node halts only while moving backward. With stay 0, canMove is invoked with no delay.
	/// </summary>
	private void setDestPos(Vector3 _pos){
		float s = path.nodes[path.lastIndex].stay;
		if(path.nodes[path.lastIndex].stayOnLoop){
			// Clamp01(-lastDir) is 1 when lastDir is -1 and 0 when it is 1. So a stay of 2 on a
			// stayOnLoop node pauses 2 seconds going back and not at all going forward.
			s*=Mathf.Clamp01(-path.lastDir);
		}
		if(s>0){
			stay = true;
		}
		destPos = _pos;
		Invoke("canMove",s);
	}
	
	public void hit(int _damage){
		if(cHealth>0){
			float uv = HeliGeneral.GetUpgradeValue(HeliGeneral.damageUpgrade);
			// Damage is scaled by the damage upgrade value. For example, 20 damage with a value of
			// 0.8 removes 16 health.
			cHealth-=(int)(_damage*uv);
			if(healthT!=null){
				// For example, 40 of 100 health scales the bar to 0.4 wide.
				healthT.localScale = new Vector3(Mathf.Clamp01((float)cHealth/health),1,1);
			}
			if(cHealth<=0){
				setTrigger("die");
				makeDieFX();
				// Kept at 0 so isDead stays true and the cHealth>0 guard ignores later hits.
				cHealth = 0;
				if( type == EnemyType.veteran){
					// A veteran is removed 2 seconds later, and handleVeteran holds it still
					// meanwhile. Other types call MissionController.restorePath and KillEnemy and
					// return to the pool at once.
					Invoke("killVeteran",2);
				}else{
					MissionController.restorePath(pathMaker,type);
					MissionController.KillEnemy(waveIndex,this);
					PoolManager.Drawn(po);
				}
			}else{
				setTrigger("hit");
			}
		}
	}
	
	private void makeDieFX(){
		if(explodeFx!=null){
			PoolManager.Fetch(explodeFx,transform.position,Quaternion.identity);
		}
	}
	
	private bool reachDest(){
		// Stricter than nearDest's 0.1 and used only by veterans. Arriving at a node that has a
		// stay also pauses them here.
		if(Vector3.Distance(transform.position,destPos)<0.01f){
			if(path.nodes[path.lastIndex].stay>0){
				stay = true;
			}
			return true;
		}
		return false;
	}
	
	private bool nearDest(){
		return Vector3.Distance(transform.position,destPos)<0.1f;
	}
	
	private Vector3 lookAtPos;
	
	// Update is called once per frame
	private Vector3 lastPos;
	void FixedUpdate () {
		if(type == EnemyType.air){
			handleAir();
		}else if(type == EnemyType.ground){
			handleGround();
		}else{
			handleVeteran();
		}

		// Stored after the type handler, so handleAir's moveSpeed is the displacement of this
		// step.
		lastPos = transform.position;
		//chech stay
		if(stay) return;

		//check reach
		if(nearDest()){
			// A plain path stops at its last node. Other path types keep getting a next node.
			if(path.isLastNode(pathNodeIndex)){
				Vector3 point = path.getNextNode(ref pathNodeIndex);
				if(path.type != Path.PathType.None){
					setDestPos(point);
				}else{
					stay = true;
				}
			}else{
				Vector3 point = path.getNextNode(ref pathNodeIndex);
				setDestPos(point);
			}
			// Checked after getNextNode has updated pathNodeIndex. Once this finds a loop node,
			// the enemy stays aggressive until it is re-enabled.
			if (path.isLoopNode(pathNodeIndex - 1)) {
				moveType = MoveType.agressive;
			}
		}
	}
	
	private void handleAir(){
		if(!stay){
			transform.position = Vector3.MoveTowards(transform.position,destPos,Time.fixedDeltaTime*speed);
		}
		moveSpeed = transform.position-lastPos;
		if(moveType == MoveType.patrol){
			lookAtPos = transform.position+transform.forward*10;
		}else if(moveType == MoveType.agressive){
			// Aggressive air enemies look along their motion, offset 10 units toward world
			// forward, blending by fixedDeltaTime*5 each step.
			lookAtPos = Vector3.Lerp(lookAtPos,moveSpeed*10+transform.position+Vector3.forward*10,Time.fixedDeltaTime*5);
		}
		transform.LookAt(lookAtPos);
		if(Quaternion.Angle(transform.rotation,Quaternion.identity)<1){
			setCanShoot();
		}
		if(moveType == MoveType.agressive){
			handleAirSmoothness();
		}
		
	}
	
	private void handleAirSmoothness(){
		// Banks against sideways motion. With rotMult 500, moving 0.01 in x per step gives -5
		// degrees of roll, and 0.05 gives -25, which maxRot.z clamps to -10.
		float z = Mathf.Clamp(rotMult*-moveSpeed.x,-maxRot.z,maxRot.z);
		innerSelf.rotation = Quaternion.Lerp(innerSelf.rotation,Quaternion.Euler(0,0,z),Time.fixedDeltaTime*5);
	}
	
	private void setCanShoot(){
		canShoot = true;
	}
	
	private void handleGround(){
		if(!stay){
			transform.position = Vector3.MoveTowards(transform.position,destPos,Time.fixedDeltaTime*speed);
			// Turns toward the destination only while the path runs forward, so moving back keeps
			// the current facing.
			if(path.dir>0){
				transform.LookAt(Vector3.Lerp(transform.forward+transform.position,destPos,Time.fixedDeltaTime));
			}
		}
	}
	
	private void handleVeteran(){
		if(isDead()){
			stay = true;
			return;
		}
		if(reachDest() || stay){
			setTrigger("idle");
		}
		if(!stay){
			transform.position = Vector3.MoveTowards(transform.position,destPos,Time.fixedDeltaTime*speed);
			transform.LookAt(Vector3.Lerp(transform.forward+transform.position,destPos,Time.fixedDeltaTime));
		}else{
			transform.LookAt(Vector3.Lerp(transform.forward+transform.position,transform.position+Vector3.forward,Time.fixedDeltaTime*10));
		}
	}
	
	public void setTrigger(string _trg){
		// Only a new trigger is applied, after the previous one is cleared so it cannot fire
		// later.
		if(anim!=null && !stat.Equals("") && !stat.Equals(_trg)){
			anim.ResetTrigger(stat);
			anim.SetTrigger(_trg);
			stat = _trg;
		}
	}
	
	public bool isDead(){
		return cHealth<=0;
	}
	
	private void killVeteran(){
		MissionController.restorePath(pathMaker,type);
		MissionController.KillEnemy(waveIndex,this);
		PoolManager.Drawn(po);
	}
}
