/*
 * Turns left mouse button input into tap and double tap calls on a listener, and Update must run
 * every frame. A press asks the listener whether to recognize a gesture, and movement while held
 * adds up the pointer's travel. The release then decides between a double tap, a tap or nothing.
 * Stop clears the press position so the next release is ignored.
 */
using UnityEngine;

public class GestureDetector
{
        public GestureDetector(GestureListener listener)
        {
                _listener = listener;
        }

        private GestureListener _listener;

        /// <summary>
        /// A release counts as a double tap only if it lands within 1 cm, in pixels, of the
        /// previous press and comes within half a second of the last tap.
        /// </summary>
        private float _doubleTapSlop = Utils.CmToPx(1);
        private float _doubleTapTimeout = 0.5f;
        private Vector3 _downPosition;
        private Vector3 _previousDownPosition;
        private float _totalPointerDistance;
        private Vector3 _previousInput;
        private float _tapTime;

        bool _isRecognizingGesture = false;

        public void Update()
        {
                if(Input.GetMouseButtonDown(0))
                {
                        _isRecognizingGesture = _listener.OnStartGesture();
                       
                        _totalPointerDistance = 0f;
                        _previousDownPosition = _downPosition;
                        _downPosition = Input.mousePosition;
                        _previousInput = _downPosition;
                }
                else if(_isRecognizingGesture && 
                                Input.GetMouseButtonUp(0) && _downPosition != Vector3.zero)
                {

                      // This is checked before the tap rule, so a quick second tap does not also
                      // report a single tap.
                      if(Time.time - _tapTime <= _doubleTapTimeout &&
                                Vector3.Distance(_previousDownPosition, Input.mousePosition) < _doubleTapSlop)
                      {
                              _listener.OnDoubleTap();
                      }
                      else if(_totalPointerDistance < Utils.GetTouchSlopTolerance())
                       {
                                _listener.OnTap();
                                _tapTime = Time.time;
                      }
                }
                else if (_isRecognizingGesture && Input.GetMouseButton(0))
                {
                        _totalPointerDistance += Vector3.Distance(_previousInput, Input.mousePosition);
                        _previousInput = Input.mousePosition;
                }
        }
        
        public void Stop()
        {
                _downPosition = Vector3.zero;
        }

        public interface GestureListener
        {
                bool OnStartGesture();
                bool OnTap();
                bool OnDoubleTap();
        }
}
