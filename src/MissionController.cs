/*
 * Runs one mission in the game scene. Start settles which helicopter prefab to spawn, pools the
 * mission's enemies, spawns the player and, with autoStartMission, launches every wave after one
 * second. Each wave coroutine spawns one enemy after a random delay. Each kill makes KillEnemy
 * queue the next spawn for that wave, until the kill count reaches the pooled total and EndGame
 * unlocks the next mission and banks the rewards. Static helpers reach the scene instance through
 * inst, which getInstance finds when it is not yet set. Enemy paths are handed out from lists kept
 * per enemy type and given back through restorePath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Wave
{
    public string name;
    public int maxCount;
    [HideInInspector]
    public int count;
    public PathMaker pathMaker;
    public PoolObject enemy;

    [HideInInspector]
    public MissionController mc;

    /// <summary>
    /// Uses the wave's own path if one is set; otherwise it takes a random path for the enemy type
    /// from the controller. The enemy is added to HeliController.enemies. count grows even once
    /// maxCount is reached, so calls after the cap spawn nothing.
    /// </summary>
    public void makeEnemy(int _i)
    {
        if (count < maxCount)
        {
            GameObject temp = PoolManager.Fetch(enemy, Vector3.zero, Quaternion.identity);
            EnemyController ec = temp.GetComponent<EnemyController>();

            PathMaker pm;
            if (pathMaker != null)
            {
                pm = pathMaker;
            } else
            {
                pm = MissionController.getPath(ec.type);
            }
            ec.setPath(pm, this, _i, mc);
            HeliController.enemies.Add(ec);
        }
        count++;
    }
}

public class MissionController : MonoBehaviour {
    public bool GodMode;
    public float MakeEnemyMinDelay, MakeEnemyMaxDelay;

    public Text coinUI;
    public GameObject mainUI;
    public GameObject fuelUI;
    public GameObject nextLevelUI;

    public Transform spawnPoint;
    public static GameObject heli;
    public GameObject heliRef;
    [HideInInspector]
    public int allEnemyCount;

    [HideInInspector]
    public Bounds boundry, bulletBoundry;
    public Transform boundryT;
  
    public Transform bulletBoundryT;

    public GameObject retryGameUI;
    public GameObject endGameUI;

    public static int missionIndex;
    public static int LastMission;

    public Mission[] missions;
    public static MissionController inst;
    [HideInInspector]
    public HeliController hc;
    private int killedEnemy;

    private bool gameEnds;
    private int enemyRewards;

    public float empTimeout = 3f;

    public List<PathMaker> veteranPaths = new List<PathMaker>();
    public List<PathMaker> groundPaths = new List<PathMaker>();
    public List<PathMaker> airPaths = new List<PathMaker>();

    public bool autoStartMission = true;

    private void Start()
    {
       
        // heli is static and so keeps its value across scene loads. With autoStartMission it is
        // set from heliRef only while still null, so a prefab chosen earlier is kept; otherwise
        // heliRef always replaces it.
        if (autoStartMission)
        {
            {
                if (heli == null)
                {
                    heli = heliRef;
                }
            }
        }
        else
        {
            heli = heliRef;
        }

        inst = this;
        mainUI.SetActive(true);
        // allEnemyCount is the total that KillEnemy compares the kill count against to decide that
        // the mission is over.
        allEnemyCount = PoolManager.PoolMissionObjrcts(this);

        startMission();
        // OnDisable removes this handler from the static event again.
        AdManager.onVideoAdFinishedEvent += AdManager_OnVideoAdFinishedEvent;
    }

    private void OnDisable()
    {
        AdManager.onVideoAdFinishedEvent -= AdManager_OnVideoAdFinishedEvent;
    }

    private void AdManager_OnVideoAdFinishedEvent(bool adShown)
    {
        if (adShown)
        {
            DataStorage.SetStringData(DataStorage.DataNames.lastAdShown, DateTime.Now.Ticks.ToString());
        }
    }

    /// <summary>
    /// Reads the stored tick count of the last shown ad. If the stored string does not parse as a
    /// number, it returns 0 and stores the current time instead.
    /// </summary>
    private long getLastTick()
    {
        long lastTick;
        if (!long.TryParse(DataStorage.GetStringData(DataStorage.DataNames.lastAdShown), out lastTick))
        {
            lastTick = 0;
            DataStorage.SetStringData(DataStorage.DataNames.lastAdShown, DateTime.Now.Ticks.ToString());
        }
        return lastTick;
    }

    /// <summary>
    /// Shows a video ad only once at least 360 seconds have passed since the stored time. A tick is
    /// 100 ns, so dividing by 10000 gives milliseconds. For example, 400 s elapsed gives 400000 ms,
    /// passed 1 and remaining 0, while 100 s gives passed 0 and remaining 260. The timestamp is
    /// reset before the video check, so it moves forward even when no video is available.
    /// </summary>
    public void checkAdShow()
    {
        if (StoreController.RemoveAd)
        {
            return;
        }
        int adInterval = 360;
        int ticksPerMillisecond = 10000;
        long now = DateTime.Now.Ticks;
        long lastTick = getLastTick();
        long elapsed = (now - lastTick) / ticksPerMillisecond;
        int passed = (int)(elapsed / (adInterval * 1000));
        int remaining = (int)Mathf.Max(adInterval * 1000 - elapsed, 0) / 1000;
        print(passed + ":" + remaining);
        if (passed > 0)
        {
            DataStorage.SetStringData(DataStorage.DataNames.lastAdShown, DateTime.Now.Ticks.ToString());
            if (AdManager.Instance.IsVideoAvailable())
            {
                AdManager.Instance.DisplayVideoAd(false);
            }
        }
    }

    public static bool Paused = false;

    /// <summary>
    /// Spawns the player at spawnPoint and resets the pause flag and time scale. It also rebuilds
    /// both bounding boxes from their transforms' position and scale; isOutofBound and
    /// isOutOfBulletBoundry read these boxes.
    /// </summary>
    public void startMission()
    {
        Paused = false;
        mainUI.SetActive(true);
        print("heli :" + heli);
        GameObject temp = Instantiate(heli, spawnPoint.position, spawnPoint.rotation);
        hc = temp.GetComponent<HeliController>();

        HeliGeneral.SetupSpecials();
        
        if (autoStartMission) { 
         Invoke("firstWave", 1f);
                }

        Time.timeScale = 1;

        inst.endGameUI.SetActive(false);
        inst.retryGameUI.SetActive(false);

        boundry = new Bounds(boundryT.position, boundryT.localScale);
        bulletBoundry = new Bounds(bulletBoundryT.position, bulletBoundryT.localScale);

    }

    public static int GetLastMisionInPack()
    {
        return LastMission;
    }
    public static HeliController GetPlayer() {
        getInstance();
        return inst.hc;
    }

    /// <summary>
    /// Takes a random path of the matching type and removes it from its list, so no other enemy
    /// gets it until restorePath adds it back. If the list is empty, the indexing throws; the
    /// exception is logged and null is returned.
    /// </summary>
    public static PathMaker getPath(EnemyController.EnemyType _type)
    {
        getInstance();
        PathMaker pm =null;

        try
        {
            if (_type == EnemyController.EnemyType.veteran)
            {
                int index = UnityEngine.Random.Range(0, inst.veteranPaths.Count);
                pm = inst.veteranPaths[index];
                inst.veteranPaths.RemoveAt(index);
            }
            else if (_type == EnemyController.EnemyType.ground)
            {
                int index = UnityEngine.Random.Range(0, inst.groundPaths.Count);
                pm = inst.groundPaths[index];
                inst.groundPaths.RemoveAt(index);
            }
            else
            {
                int index = UnityEngine.Random.Range(0, inst.airPaths.Count);
                pm = inst.airPaths[index];
                inst.airPaths.RemoveAt(index);
            }

                }
        catch (Exception ex)
        {
            Debug.LogWarning("wwwaaarrrnnniiinnngggg >>>>>>>>>>> \n"+ex.Message);
        }
        return pm;
    }
    /// <summary>
    /// Every static helper calls this first, so they also work before Start has set inst.
    /// </summary>
    static void getInstance()
    {
        if (inst == null)
        {
            inst = FindObjectOfType<MissionController>();
        }
    }
    /// <summary>
    /// Starts one spawning coroutine per wave of the current mission. Each wave gets this
    /// controller, which it passes on to every enemy it spawns.
    /// </summary>
    public void firstWave()
    {
        for (int a = 0; a < missions[missionIndex].waves.Length; a++)
        {
            missions[missionIndex].waves[a].mc = this;
            StartCoroutine("makeEnemy", a);
        }
    }
    public static bool isOutOfBulletBoundry(Vector3 _pos)
    {
        getInstance();
        return !inst.bulletBoundry.Contains(_pos);
    }
    public static bool isOutofBound(Vector3 _pos)
    {
        getInstance();
        return !inst.boundry.Contains(_pos);
    }

    public static void jamPlayer()
    {
        getInstance();
        inst.hc.hitEmp();

    }

    public static void hitPlayer(int _damage)
    {
        getInstance();

        inst.hc.hit(_damage);
    }

    public static Vector3 getPlayerPos()
    {
        getInstance();
        return inst.hc.transform.position;
    }

    public void nextEnemy(int _i)
    {
        StartCoroutine("makeEnemy", _i);
    }
    
    public static void restorePath(PathMaker _pm, EnemyController.EnemyType _type)
    {
        getInstance();
        if (_type == EnemyController.EnemyType.air)
        {
            inst.airPaths.Add(_pm);
        }
        else if (_type == EnemyController.EnemyType.ground)
        {
            inst.groundPaths.Add(_pm);
        }
        else
        {
            inst.veteranPaths.Add(_pm);
        }
    }
    /// <summary>
    /// Waits a random time between MakeEnemyMinDelay and MakeEnemyMaxDelay, then asks wave _i to
    /// spawn one enemy. It is started by name, which passes the wave index as the single argument.
    /// </summary>
    public IEnumerator makeEnemy(int _i)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(MakeEnemyMinDelay,MakeEnemyMaxDelay));
        missions[missionIndex].waves[_i].makeEnemy(_i);
    }
    
    /// <summary>
    /// The kill that reaches allEnemyCount calls EndGame after 2 seconds. Every other kill removes
    /// the enemy from HeliController's lists and starts the next spawn for the same wave.
    /// </summary>
    public static void KillEnemy(int _index, EnemyController _enemy)
    {
        getInstance();
        inst.killedEnemy++;

        inst.enemyRewards += _enemy.reward;
        if (inst.killedEnemy >= inst.allEnemyCount)
        {
            inst.Invoke("EndGame", 2f);
        }
        else
        {
            HeliController.RemoveEnemy(_enemy);
            inst.nextEnemy(_index);
            HeliController.targets.Remove(HeliController.targets.Find(delegate (Target e) { return e.ec == _enemy; }));
        }
    }
    /// <summary>
    /// Pauses by setting the time scale to a very small value instead of zero, then shows the retry
    /// screen.
    /// </summary>
    public static void RetryGame()
    {
        getInstance();
        inst.checkAdShow();
        inst.gameEnds = true;
        Paused = true;
        Time.timeScale = 0.0001f;
        inst.retryGameUI.SetActive(true);
    }
    public static void HideMainUI()
    {
        getInstance();
        inst.mainUI.SetActive(false);
    }
    /// <summary>
    /// Only when autoStartMission is set does it advance missionIndex, raise the saved unlock level
    /// if the new index is higher, and add the collected rewards to the saved coin balance. The
    /// next-level button is hidden once missionIndex reaches LastMission.
    /// </summary>
    public void EndGame()
    {

        HeliGeneral.PlayEndGameSfx();
        checkAdShow();

        if (autoStartMission)
        {
            missionIndex++;
            if (missionIndex > DataStorage.GetIntData(DataStorage.DataNames.lastMission))
            {
                DataStorage.SetIntData(DataStorage.DataNames.lastMission, missionIndex);
            }
            StoreController.Coin += enemyRewards;
            DataStorage.SetIntData(DataStorage.DataNames.coin, StoreController.Coin);
            coinUI.text = enemyRewards.ToString();
        }
        Paused = true;

        getInstance();
        inst.gameEnds = true;
        Time.timeScale = 0.0001f;

        if (missionIndex >= LastMission)
        {
            inst.nextLevelUI.SetActive(false);
        }
        inst.endGameUI.SetActive(true);

    }
    /// <summary>
    /// Reloads the scene through retryMission, which spends one fuel. Because EndGame already
    /// advanced missionIndex, the reload plays the next mission.
    /// </summary>
    public void loadNextMission()
    {
        if (missionIndex < missions.Length)
        {
            Time.timeScale = 1;
            retryMission();
        }
    }
    public void backToMainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
    public static bool IsGameEnds()
    {
        getInstance();
        return inst.gameEnds;
    }

    public void retryMission()
    {
        // Without fuel the scene stays as it is and the fuel panel opens instead.
        if (FuelDispenser.GetFuel() > 0)
        {
            Time.timeScale = 1;
            FuelDispenser.UseFuel(1);
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            fuelUI.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds both boxes from their transforms so they can be drawn in the editor. Color.red / 2
    /// halves alpha too, so the movement box is drawn fainter than the full-red bullet box.
    /// </summary>
    private void OnDrawGizmos()
    {
        boundry = new Bounds(boundryT.position, boundryT.localScale);
        Gizmos.color = Color.red / 2;
        Gizmos.DrawWireCube(boundry.center, boundry.size);
        Gizmos.color = Color.red;
        bulletBoundry = new Bounds(bulletBoundryT.position, bulletBoundryT.localScale);
        Gizmos.DrawWireCube(bulletBoundry.center, bulletBoundry.size);
    }

}
