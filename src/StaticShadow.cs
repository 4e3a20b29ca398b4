/*
 * On Start, replaces meshRenderer with this object's MeshRenderer and stops it receiving shadows.
 */
using UnityEngine;

public class StaticShadow : MonoBehaviour {

    public MeshRenderer meshRenderer;


	// Use this for initialization
	void Start () {
        meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.receiveShadows = false;
	}
}
