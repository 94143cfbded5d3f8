/*
 * Moves a pooled projectile every physics step and resolves its hits. The owning weapon calls
 * setSource, setIndex and setTargetPos to choose how it steers: toward a tracking target, toward a
 * fixed point for a HeliWeapon, or toward a per-index point polled from an EnemyWeapon, and
 * otherwise it moves straight backward. Each step a ray one step long looks ahead, so a hit is
 * caught before the bullet passes it. A hit jams or damages the player or damages an enemy, frees
 * the enemy weapon's slot, and returns the bullet to the pool through destroy.
 */
using UnityEngine;

public class HeliBullet : MonoBehaviour
{
    public float speed = 1f;
    public int damage = 10;
    /// <summary>
    /// When above zero, destroy also deals this damage to every EnemyController caught by a sphere
    /// cast of size radius at the hit point.
    /// </summary>
    public int radiusDamage = 0;
    public int radius = 0;
    public DestroyMe destroyExtraFx;
    public Transform extraFX;
    public PoolObject hitFx;
    public float extraFxTimeout = 1;
    [HideInInspector]
    public Transform target;
    public LayerMask mask;
    [HideInInspector]
    public bool tracking = false;
    public AudioClip hitSfx;

    PoolObject po;

    EnemyWeapon ew;
    HeliWeapon hw;
    Vector3 targetPos;
    bool keepTargeting = false;

    /// <summary>
    /// The slot this bullet holds on its EnemyWeapon; it is used to fetch the aim point and later
    /// to release the slot.
    /// </summary>
    public int index;

    void OnEnable()
    {
        if (destroyExtraFx != null)
        {
            destroyExtraFx.enabled = false;
        }

        po = GetComponent<PoolObject>();

        // Pooled bullets are re-enabled for reuse, so their particle systems are restarted and
        // extraFX, detached by an earlier destroy, is re-parented and centred on the bullet.
        if (extraFX != null)
        {
            var parts = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].Stop();
                parts[i].Play();
            }
            extraFX.gameObject.SetActive(true);
            extraFX.SetParent(transform);
            extraFX.transform.localPosition = Vector3.zero;
        }

        // hw and targetPos are not reset here, so this turn uses whatever source and point are
        // already stored.
        if (hw != null)
        {
            transform.LookAt(targetPos);
        }
        keepTargeting = true;
    }

    void FixedUpdate()
    {
        Vector3 dir = transform.forward * speed;
        // Bullets tagged enemy cast their ray backward, which matches the -forward motion of the
        // untargeted branch below.
        if (CompareTag("enemy"))
        {
            dir = transform.forward * -speed;
        }
        var ray = new Ray(transform.position, dir);
        Debug.DrawRay(ray.origin, ray.direction, Color.red);
		var hit = new RaycastHit();
		
		if (Physics.Raycast(ray, out hit, speed, mask))
		{
			if(hit.collider.gameObject.CompareTag("Player"))
			{
                if (ew != null && ew.type == EnemyWeapon.WeaponType.empCannon
                    || ew != null && ew.type == EnemyWeapon.WeaponType.empTracker)
                {
                    MissionController.jamPlayer();
                }
                else
                {
                    MissionController.hitPlayer(damage);
                }
			}
			else if(hit.collider.gameObject.CompareTag("enemy") && !CompareTag("enemy"))
			{
				EnemyController ec = hit.collider.gameObject.GetComponent<EnemyController>();
				if(ec != null)
				{
					ec.hit(damage);
				}
			}
            if (ew != null)
            {
                ew.targetingOffByIndex(index);
            }

            destroy(hit.point);
        }

        if (tracking)
        {
			if(target != null)
			{
				transform.LookAt(target);
			}
            transform.position += transform.forward * speed;
        }
        else if (hw != null)
        {
            // Steers toward targetPos only while the bullet is still beyond it in z; after that it
            // flies straight on its last heading.
            if (transform.position.z > targetPos.z)
            {
                transform.LookAt(targetPos);
            }
            transform.position += transform.forward * speed;
        }
        else if (ew != null)
        {
            targetPos = ew.getHitPosByIndex(index);
            if (keepTargeting)
            {
                transform.LookAt(targetPos);
            }
            transform.position += transform.forward * speed;
            // Once within one step of the aim point, the bullet stops steering and frees its slot,
            // so it keeps its last heading.
            if (Vector3.Distance(transform.position, targetPos) < speed)
            {
                keepTargeting = false;
                ew.targetingOffByIndex(index);
            }
        }
        else
        {
            transform.position -= transform.forward * speed;
		}
        // Leaving the bullet area returns the bullet to the pool with no effects and no splash
        // damage.
        if (MissionController.isOutOfBulletBoundry(transform.position))
        {
            destroy(transform.position, false);
        }
    }

    void destroyEnemyBullet()
    {
        if (ew != null)
        {
            ew.targetingOffByIndex(index);
        }
        PoolManager.Drawn(po);
    }

    public void destroy(Vector3 _hitPos, bool _makeFx = true)
    {
        tracking = false;
        if (_makeFx)
        {
            if (radiusDamage > 0)
            {
                // The cast starts at the hit point and travels up by radius, so both the sphere
                // size and the cast length come from radius.
                RaycastHit[] hits = Physics.SphereCastAll(new Ray(_hitPos, Vector3.up), radius, radius, mask);
                for (int i = 0; i < hits.Length; i++)
                {
                    EnemyController ec = hits[i].collider.gameObject.GetComponent<EnemyController>();
                    if (ec != null)
                    {
                        ec.hit(radiusDamage);
                    }
                }
            }

            if (hitFx != null)
            {
                makeFX(_hitPos);
            }

            if (extraFX != null)
            {
                // Detaching lets the trail outlive the bullet once the bullet goes back to the
                // pool; DestroyMe then controls how long the trail lasts.
                extraFX.SetParent(null);
                if (destroyExtraFx != null)
                {
                    destroyExtraFx.enabled = true;
                }
            }
        }

        PoolManager.Drawn(po);
    }

    public void setIndex(int _i)
    {
        index = _i;
    }

    public void setTargetPos(Vector3 _pos)
    {
        targetPos = _pos;
    }

    public void setSource(HeliWeapon _hw)
    {
        hw = _hw;
    }

    public void setSource(EnemyWeapon _ew)
    {
        ew = _ew;
    }

    void makeFX(Vector3 _pos)
    {
        PoolManager.Fetch(hitFx, _pos, Quaternion.identity);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
        Gizmos.DrawWireCube(targetPos, Vector3.one);
    }
}
