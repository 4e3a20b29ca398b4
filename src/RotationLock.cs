/*
 * Every frame while the object is active, sets the Euler axes flagged by _x, _y and _z to the
 * matching component of _rotationAngle and leaves the other axes at their current values; the loop
 * starts on enable and stops on disable.
 */
using UnityEngine;
using System.Collections;

public class RotationLock : MonoBehaviour
{
    [SerializeField]
    private Vector3 _rotationAngle;

    [SerializeField]
    private bool _x;

    [SerializeField]
    private bool _y;
    
    [SerializeField]
    private bool _z;

	void OnEnable()
	{
		StartCoroutine(Updater());
	}
	void OnDisable()
	{
		StopAllCoroutines();
	}
	IEnumerator Updater()
    {
		while(gameObject.activeSelf)
        {
			Vector3 currentRotationAngle=transform.eulerAngles;

			Quaternion targetRotation = Quaternion.Euler(
				_x?_rotationAngle.x:currentRotationAngle.x,
				_y?_rotationAngle.y:currentRotationAngle.y,
				_z?_rotationAngle.z:currentRotationAngle.z
			);

			transform.rotation = targetRotation;
            yield return null;
        }
    }
}
