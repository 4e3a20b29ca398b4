/*
 * Drags a world object across the ground after a long click. StartDrag lifts the object, makes the
 * camera follow the drag point and runs the UpdatePosition coroutine, which each frame projects
 * the tracked pointer onto the ground and moves the object there. On release, the object either
 * plays a drop animation through DropTransformer or snaps back to where it started. Once the state
 * reaches DROPPED, the coroutine calls FinishDrag, which fires the end hooks and resets the state
 * to NONE. Subclasses supply IsMovable and may override the hooks and position methods.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class DraggableComponent : ClickableComponent
{
        /// 			1. Start dragging object (after touch and hold)
        /// 			2. Update each frame
        /// 			3. Mouse up / drop object


        private State _dragState = State.NONE;
        /// <summary>
        /// World position when the drag began. A refused drop or a cancel puts the object back
        /// here.
        /// </summary>
        private Vector3 _originalPosition;
        /// <summary>
        /// Last ground point found under the pointer. While dragging, the camera follows this point
        /// rather than the object.
        /// </summary>
        private Vector3 _dragGroundPoint;
        /// <summary>
        /// A new one is built for each drag, and its end callback moves the state toward DROPPED.
        /// </summary>
        private DropTransformer _dropTransformer;
        /// <summary>
        /// Eases the height from 0 up to GetDragY over half a second with deceleration. It is
        /// stopped if the drop begins first.
        /// </summary>
        private ValueInterpolator _liftTransformer;
        /// <summary>
        /// Pooled marker shown above the object while a long click is pending. It is null when none
        /// is shown.
        /// </summary>
        private GameObject _longClickArrow;

        /// <summary>
        /// onDragStartEvent is raised in StartDrag after OnDragStarted, and onDragEndEvent in
        /// FinishDrag after OnDragEnd.
        /// </summary>
        public Action<DraggableComponent> onDragStartEvent;
        public Action<DraggableComponent> onDragEvent;
        public Action<DraggableComponent> onDragEndEvent;
        public Action<DraggableComponent> onComponentUp;

        /// <summary>
        /// Gates both the long-click arrow and StartDrag. When it is false, a long click starts
        /// nothing and OnLongClick returns false.
        /// </summary>
        public abstract bool IsMovable ();

        /// <summary>
        /// Target height of the lift animation in world units. The lift always starts from y 0, not
        /// from the current height.
        /// </summary>
        protected virtual float GetDragY ()
        {
                return 2;
        }

        protected virtual void OnDragStarted ()
        {
                // override in child
        }

        protected virtual void OnDrag (Vector3 newPosition)
        {
                // override in child
        }

        protected virtual void OnDragEnd (bool dropped)
        {
                // override in child
        }

        public virtual float GetHeight ()
        {
                return 1f;
        }

        /// <summary>
        /// Keeps the current height and follows the pointer only on x and z, so the lift animation
        /// alone controls y.
        /// </summary>
        protected virtual Vector3 GetNewPosition (Vector3 hoverPosition)
        {
                return new Vector3(hoverPosition.x, transform.position.y, hoverPosition.z);
        }

        /// <summary>
        /// Decides at release whether the drop animation plays or the object snaps back. It is also
        /// what FinishDrag reports once the state reaches DROPPED.
        /// </summary>
        protected virtual bool CanDrop () { return true; }

        public override bool OnLongClick (PointerEventData eventData)
        {
                DestroyLongClickArrow();
                StartDrag();

                // True only if IsMovable let the drag start.
                return _dragState == State.DRAGGING;
        }

        protected override void OnBeforeLongClick ()
        {
                base.OnBeforeLongClick();

                if(!IsMovable()) { return; }

                AddLongClickArrow();
        }

        protected override void OnCancelLongClick ()
        {
                base.OnCancelLongClick();

                DestroyLongClickArrow();
        }

        public void StartDrag (int pointerId)
        {
                // Stores the pointer id in the shared static so the drag tracks that pointer, then
                // starts as if from a long click.
                ClickableComponent._currentPointerId = pointerId;
                StartDrag();
        }

        protected void StartDrag ()
        {
                if(!IsMovable()) { return; }

                _dropTransformer = new DropTransformer(transform);
                _dropTransformer.onTransformationEnd = OnDropAnimationEnd;
                // Animals drop without dust particles.
                _dropTransformer.useParticles = !(this is Animal);

                _dragState = State.DRAGGING;

                _originalPosition = transform.position;
                // GetCameraTarget is passed as a method, so the camera gets the current ground
                // point each time it asks rather than a fixed value.
                CameraController.instance.Follow(GetCameraTarget, false, 1f);
                SoundManager.instance.Play("dragStart");

                OnDragStarted();

                if(onDragStartEvent !=null) { onDragStartEvent(this); }

                StartCoroutine(UpdatePosition());

                _liftTransformer = new ValueInterpolator(new DecelerateInterpolator(2), 0.5f);
                // The lift writes only y, while UpdatePosition writes x and z through
                // GetNewPosition, so the two run side by side without overwriting each other.
                _liftTransformer.Transform(
                        new ValueInterpolator.NumberInterpolation(0, GetDragY(),
                                y =>
                                {
                                        transform.position =
                                                new Vector3(transform.position.x, y, transform.position.z);
                                })
                );

                // Unsubscribed again in FinishDrag or OnDisable.
                GameController.onApplicationPause += OnGamePause;
        }

        private void OnGamePause (bool pause)
        {
                if(pause && _dragState != State.NONE)
                {
                        CancelDrag();
                }
        }

        protected virtual void OnDisable ()
        {
                GameController.onApplicationPause -= OnGamePause;
        }

        private void OnDropAnimationEnd ()
        {
                // The state change goes through RunNextFrame rather than happening at once.
                // UpdatePosition finishes the drag when it sees DROPPED.
                RunNextFrame(() => _dragState = State.DROPPED);
        }

        public bool isDragging
        {
                // True in DRAGGING, DROPPING and DROPPED alike, not only while the pointer is
                // moving the object.
                get { return _dragState != State.NONE; }
        }

        protected Vector3 originalPosition
        {
                get { return _originalPosition; }
        }

        protected Vector3 GetCameraTarget ()
        {
                return isDragging ? _dragGroundPoint : transform.position;
        }

        private IEnumerator UpdatePosition ()
        {
                // Adjust the ground logic point (the point at an angle that unproject gives us)
                // if this transform has a parent (if so, this transform starts near where it will finally be dropped)
                _dragGroundPoint = Utils.PointToGround(trackedPosition);

                // An unparented object jumps onto the ground point, which makes the offset below
                // zero. A parented one keeps its gap.
                if(transform.parent == null)
                {
                        transform.position = _dragGroundPoint;
                }

                // Set the distance to ground. This will make the object preserve its height when dragging
                Vector3 pointToTransformOffset = transform.position - _dragGroundPoint;

                while(_dragState != State.NONE)
                {
                        switch(_dragState)
                        {
                                case State.DRAGGING:
                                {
                                        Vector3 position = trackedPosition;
                                        Vector3 newGroundPoint;
                                        // A zero pointer position or a failed ground projection
                                        // skips the frame, so a release is only noticed on a frame
                                        // that projects.
                                        if(position != Vector3.zero && Utils.PointToGround(position, out newGroundPoint))
                                        {
                                                _dragGroundPoint = newGroundPoint;
                                                Vector3 newPosition = _dragGroundPoint + pointToTransformOffset;
                                                // On the release frame the object is not moved.
                                                // CanDrop then picks between the drop animation and
                                                // the snap back.
                                                if(InputModule.GetInputUp(trackedPointerId))
                                                {
                                                        BeginDrop(CanDrop());
                                                }
                                                else
                                                {
                                                        OnDrag(newPosition);
                                                        transform.position = GetNewPosition(newPosition);
                                                }
                                        }
                                        break;
                                }

                                case State.DROPPED:
                                {
                                        // Reached after the drop animation ends, or at once after
                                        // a refused drop. FinishDrag sets NONE, which ends this
                                        // loop.
                                        FinishDrag(CanDrop());
                                        break;
                                }
                        }

                        yield return null;
                }
        }

        protected override void OnInputEnd (int pointerId, bool canceled)
        {
                // Only a canceled end of the pointer that drives a DRAGGING object cancels. A drop
                // that is already animating is left to finish.
                if(canceled && _dragState == State.DRAGGING && pointerId == trackedPointerId)
                {
                        CancelDrag();
                }
                base.OnInputEnd(pointerId, canceled);
        }

        private void FinishDrag (bool dropped)
        {
                // This guard makes the end hooks fire only once per drag.
                if(_dragState != State.NONE)
                {
                        CameraController.instance.StopFollowing();
                        OnDragEnd(dropped);
                        if(onDragEndEvent !=null) { onDragEndEvent(this); }
                        _dragState = State.NONE;
                        GameController.onApplicationPause -= OnGamePause;
                }
        }

        public void CancelDrag ()
        {
                // In DROPPING, the animation jumps to its end and the drop counts as done. In
                // DRAGGING, the object returns to its start and the drag ends as not dropped.
                if(_dragState == State.DROPPING)
                {
                        _dropTransformer.Finish();
                        FinishDrag(true);
                }
                else
                {
                        //Indeed we are starting the drop, but without success
                        BeginDrop(false);
                        FinishDrag(false);
                }
        }

        private void BeginDrop (bool canDrop)
        {
                // Stopping the lift keeps it from writing y during the fall or after the snap
                // back.
                if(_liftTransformer != null && _liftTransformer.isTransforming)
                {
                        _liftTransformer.Stop();
                }

                // Animate object on drop
                if(canDrop)
                {
                        var dropPosition = GetDropPosition();
                        // The transformer falls to this point with acceleration over 0.2 seconds.
                        _dropTransformer.Transform(dropPosition);
                        _dragState = State.DROPPING;
                        OnBeginDrop();
                }
                else
                {
                        // Put back in home
                        transform.position = _originalPosition;
                        // Setting DROPPED directly lets the coroutine finish the drag on its next
                        // pass with no animation.
                        _dragState = State.DROPPED;
                }
        }

        protected virtual void OnBeginDrop () { }

        protected void DestroyLongClickArrow ()
        {
                // Unity's bool test on the object is false when it is null and also once it has
                // been destroyed.
                if(_longClickArrow)
                {
                        ObjectPool.Dispose(_longClickArrow);
                        _longClickArrow = null;
                }
        }

        private void AddLongClickArrow ()
        {
                // The arrow loads asynchronously, and isValid ties the request to
                // isDetectingLongClick.
                ObjectPool.GetObjectAsync(Prefabs.OBJECT_LONG_CLICK_ARROW,
                        obj =>
                        {
                                obj.SetActive(true);
                                obj.transform.SetParent(UIController.canvas3D.transform, false);

                                var position = transform.position;
                                // The arrow is placed GetHeight units above the object's position,
                                // which is 1 unit by default.
                                position.y += GetHeight();
                                obj.transform.position = position;

                                _longClickArrow = obj;
                        },
                        isValid: (_) => isDetectingLongClick
                        );
        }

        public enum DropResult
        {
                DROPPED,
                CANT_DROP,
                NO_COINS,
                NO_GEMS,
        }
        
        protected virtual Vector3 GetDropPosition ()
        {
                Vector3 position = transform.position;
                // Assuming a flat ground we can force to y = 0
                return new Vector3(position.x, 0, transform.position.z);
        }

        private enum State
        {
                /// <summary>
                /// NONE between drags, DRAGGING while following the pointer, DROPPING during the
                /// fall animation, and DROPPED until UpdatePosition calls FinishDrag.
                /// </summary>
                NONE,
                DRAGGING,
                DROPPING,
                DROPPED,
        }
}
