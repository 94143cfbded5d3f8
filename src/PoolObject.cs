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

    /// <summary>
    /// Lets callers keep a fetched copy as its GameObject; null stays null.
    /// </summary>
    public static implicit operator GameObject(PoolObject _po)
    {
        return _po == null ? null : _po.gameObject;
    }
}
