/*
 * Moves an object with the mouse from pointer down to pointer up. The press records the parent,
 * the start position and the mouse position, and Update then shifts the object by how far the
 * mouse has travelled since the press. Subclasses call PutBack to restore the recorded parent and
 * position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Draggable2D : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
        private Transform _parent;
        private bool _mouseDown = false;
        private Vector3 _startMousePos;
        private Vector3 _startPos;

        public virtual void OnPointerDown(PointerEventData ped)
        {
                _parent = transform.parent.transform;
                _mouseDown = true;
                _startPos = transform.position;
                _startMousePos = Input.mousePosition;
        }
        public virtual void OnPointerUp(PointerEventData ped)
        {
                _mouseDown = false;
        }

        protected void PutBack()
        {
                transform.SetParent(_parent, true);
                transform.position = _startPos;
        }

        private void Update()
        {
                if(_mouseDown)
                {
                        Vector3 currentMousePos = Input.mousePosition;
                        // A press at (100, 50) with the mouse now at (130, 40) moves the object by
                        // (30, -10) from where it started.
                        Vector3 diff = currentMousePos - _startMousePos;
                        Vector3 pos = _startPos + diff;
                        transform.position = pos;
                }
        }
}
