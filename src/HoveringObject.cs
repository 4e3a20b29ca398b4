/*
 * Bobs an object up and down on its local y axis around an anchor height, and can also spin it.
 * The motion runs in a coroutine that starts on enable and stops on disable. SetPosition moves the
 * anchor.
 */
using System.Collections;
using UnityEngine;

public class HoveringObject : MonoBehaviour
{
        [SerializeField] private float _speed = 5;
        [SerializeField] private float _amplitude = 0.1f;
        [SerializeField] private float _rotationSpeed = 0;
        [SerializeField] private Vector3 _rotationAxis = new Vector3();

        public bool rotationEnabled
        {
                get;
                set;
        }
        
        private float _anchorHeight = 0;

        Coroutine _coroutine;

        private void Awake()
        {
                // The local height at load becomes the anchor. Rotation is on only if a rotation
                // speed was set in the inspector.
                _anchorHeight = transform.localPosition.y;
                rotationEnabled = _rotationSpeed != 0;
        }

        private void OnEnable ()
        {
                _coroutine = StartCoroutine(UpdateHovering());
        }

        private void OnDisable ()
        {
                StopCoroutine(_coroutine);
                _coroutine = null;
        }

        private IEnumerator UpdateHovering()
        {
                // A random phase for each run keeps several hovering objects out of step.
                var offset = Random.value;
                while (gameObject.activeSelf)
                {
                        if (_speed > 0)
                        {
                                var newPosition = transform.localPosition;
                                // With the defaults, speed 5 and amplitude 0.1, y swings 0.1 above
                                // and below the anchor, completing a cycle about every 1.26
                                // seconds.
                                newPosition.y = _anchorHeight + Mathf.Sin((Time.time + offset) * _speed) * _amplitude;
                                // x and z are held at 0, which keeps the object centred on its
                                // parent.
                                newPosition.x = 0;
                                newPosition.z = 0;

                                transform.localPosition = newPosition;
                        }

                        if (rotationEnabled && _rotationSpeed != 0)
                        {
                                transform.Rotate(_rotationAxis, _rotationSpeed * Time.deltaTime);
                        }

                        yield return null;
                }
        }

        public void SetPosition(float height)
        {
                _anchorHeight = height;
                transform.localPosition = new Vector3(0, _anchorHeight, 0);
        }
}
