/*
 * Calling in a reinforcement strike starts a reload timer and, after an initial delay, detonates
 * at each child of callT in turn, spaced by eachDelay. Start caches those children once. Each boom
 * spawns a pooled effect, sphere-casts upward from its point, damages every EnemyController
 * struck, then schedules the next. Further calls are refused until reload clears the flag.
 */
using UnityEngine;

public class Reinforcement : MonoBehaviour {

    public float initDelay = 3f;
    public float eachDelay = 0.3f;
    public float damageRadius = 5f;
    public int damage = 500;
    public float reloadTime = 10f;

    Transform[] callPoints;

    public Transform callT;
    public PoolObject vfx;
    public LayerMask mask;

    int index;
    bool reloading;

    // Use this for initialization
    void Start() {
        callPoints = new Transform[callT.childCount];
        for (int i = 0; i < callPoints.Length; i++) {
            callPoints[i] = callT.GetChild(i);
        }
    }
    public void callReinforcement() {
        if (reloading)
            return;
        index = 0;
        reloading = true;
        Invoke("reload", reloadTime);
        Invoke("boom", initDelay);
    }
    void reload() {
        reloading = false;
    }
    void boom() {
        // This guard also ends the call when callT has no children.
        if (index >= callPoints.Length)
            return;
        PoolManager.Fetch(vfx, callPoints[index].position, callPoints[index].rotation);
        // Sweeps a sphere of radius damageRadius upward for damageRadius units, so the hit area
        // reaches above the point.
        RaycastHit[] hits = Physics.SphereCastAll(new Ray(callPoints[index].position, Vector3.up), damageRadius, damageRadius, mask);
        for (int i=0; i < hits.Length; i++){
            RaycastHit hit = hits[i];
            EnemyController ec = hit.collider.gameObject.GetComponent<EnemyController>();
            if (ec != null) {
                print("boom " + ec.gameObject);
                ec.hit(damage);
            }
        }
        index++;
        if (index < callPoints.Length)
            Invoke("boom", eachDelay);
    }
}
