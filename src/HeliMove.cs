/*
 * Serializable record holding a transform, a GameObject reference and an integer direction.
 */
using UnityEngine;

[System.Serializable]
public class HeliMove
{
    public Transform heli;
    public GameObject heliRef;
    public int dir = -1;
    
    public HeliMove(Transform _h, int _d)
    {
        heli = _h;
        dir = _d;
    }
}
