/*
 * Keeps one loader across scenes: its first Awake instantiates the managers prefab, makes both
 * persistent and sets frame timing, while later copies destroy themselves.
 */
using UnityEngine;

public class ManagersLoader : MonoBehaviour 
{
  public GameObject ManagersPrefab;

  public static bool InitOnce = false;

	void Awake () 
	{
    if (InitOnce)
      Destroy(gameObject);
    else
    {
		DontDestroyOnLoad(Instantiate (ManagersPrefab));

      DontDestroyOnLoad(gameObject);

	    Application.targetFrameRate = 60;
 			Time.maximumDeltaTime = 1f/30f; // don't move slower than 30fps, which prevents lags

      InitOnce = true;
    }
	}
}
