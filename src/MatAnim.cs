/*
 * Scrolls this renderer's own material texture by offset every physics step.
 */
using UnityEngine;

public class MatAnim : MonoBehaviour {

    public Vector2 offset;
    Material mat;
	void Start () {
        mat = GetComponent<MeshRenderer>().material;
	}

    private void FixedUpdate()
    {
        if(mat != null)
            mat.mainTextureOffset+=offset;
    }
}
