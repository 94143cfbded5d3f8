using UnityEngine;

public class PoolObject : MonoBehaviour
{
    /// <summary>
    /// Public fields stay serialized; the attribute only hides them in the Inspector.
    /// </summary>
    [HideInInspector]
    public bool used = false;
    [HideInInspector]
    public Pool pool;
    [HideInInspector]
    public AudioSource audioSource;
}
