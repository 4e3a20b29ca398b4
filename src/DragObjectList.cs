/*
 * A ScrollRect whose dragging can be switched off at runtime through draggable, which Awake turns
 * on. While it is off, each drag event ends the drag and halts any scrolling momentum.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragObjectList : ScrollRect
{
        public DragObjectList()
        {
        }

        protected override void Awake()
        {
                base.Awake();
                draggable = true;
        }

        public bool draggable
        {
                get;
                set;
        }

        public override void OnDrag (PointerEventData eventData)
        {
                if(draggable)
                {
                        base.OnDrag(eventData);
                }
                else
                {
                        OnEndDrag(eventData);
                        StopMovement();
                }
        }
}
