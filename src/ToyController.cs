/*
 * A base component on a Pet that throws a toy and runs the play session around it. StartPlay
 * stores the toy, then spawns it with Spawn, which flies it along a hand-computed arc until it
 * nears a collider, and then sets THROWN. A tracking coroutine keeps the pet running to
 * GetDestinationPoint while the state is THROWN or PLAYING. SetState drives timed transitions: a
 * thrown timeout calls Stop, a play timer calls OnPlayFinished, and ATTENTION starts the pet's
 * attention mode. timePlayed and pointsScored turn the recorded play times into a score.
 */
using UnityEngine;
using System.Collections;

public abstract class ToyController : Handler 
{
    private static readonly Quaternion THROW_ROT = Quaternion.Euler(10, 5, 3);
    private static readonly float UPDATE_PERIOD = .5f;

    public enum State { NONE, THROWN, PLAYING, ATTENTION, DROPPED };

    protected Pet _animal;
    protected GameObject _toyObject;
    
    private Toy _toy;
    private ToyComponent _toyComponent;
    private State _state = State.NONE;
    protected int _animalsLayer;
    private Coroutine _trackingRoutine;

    private float _playStartTime;
    private float _playEndTime;
    private bool _dispatchEvents;

    protected virtual void Awake()
    {
        _animal = GetComponent<Pet>();
        _animalsLayer = LayerMask.NameToLayer("Animals");
    }

    private void Start()
    {
        _animal.StopAttentionMode();
        // In intro mode no PET_PLAY events are triggered.
        _dispatchEvents = !GameController.introMode;
    }

    /// <summary>
    /// _toy must be set before Spawn, because Spawn reads the prefab name through the toy property.
    /// Tracking starts only if the pet can play when the toy arrives.
    /// </summary>
    public void StartPlay(Toy toy, Vector3 target)
    {
        _toy = toy;
        Spawn(target, (toyObject) => 
        {
            _toyObject = toyObject;

            _toyComponent = Utils.GetOrAddComponent<ToyComponent>(toyObject);
            _toyComponent.toyController = this;
            _toyComponent.toy = toy;
            _toyComponent.onCollisionEvent = OnToyCollided;

            _animal.OnToySpawned();
            SetState(State.THROWN);
            if(_animal.canPlay)
            {
                OnToySpawned(toyObject);
            }
        }); 
    }

    protected virtual void OnToySpawned(GameObject go)
    {
        _trackingRoutine = StartCoroutine(TrackingRoutine());
    }

    /// <summary>
    /// Every 0.5 seconds the pet is sent to the target again, but only when it is not jumping and
    /// the target's x or z has changed. When the loop ends, the field is cleared so IsTrackingToy
    /// returns false.
    /// </summary>
    private IEnumerator TrackingRoutine()
    {
        Vector3 lastTrackTarget = Vector3.zero;
        WaitForSeconds wait = new WaitForSeconds(UPDATE_PERIOD);
        while (isPlaying) 
        {
            Vector3 target = GetDestinationPoint();
            if(!_animal.movement.isJumping && (lastTrackTarget.x != target.x || lastTrackTarget.z != target.z)) 
            {
                _animal.movement.RunTo(target);
                lastTrackTarget = target;
            }
            yield return wait;
        }
        _trackingRoutine = null;
    }

    protected virtual void OnToyCollided(ToyComponent toy, Collision collision)
    {

    }

    public virtual Vector3 GetDestinationPoint() 
    {
        return _toyObject.transform.position;
    }

    protected virtual void Spawn(Vector3 target, System.Action<GameObject> callback)
    {
        ObjectPool.GetObjectAsync<GameObject>(toy.GetPrefabName(), (toyObject) => 
        {
            SoundManager.instance.Play("throw");
            Rigidbody rigidbody = toyObject.GetComponent<Rigidbody>();
            rigidbody.interpolation = RigidbodyInterpolation.Extrapolate;

            StartCoroutine(CalculateThrowTrajectory(rigidbody, target));
            callback(toyObject);
        });
    }

    /// <summary>
    /// The toy starts 2 units below the camera and stays kinematic on the IgnoreCollisions layer
    /// during the flight.
    /// </summary>
    private IEnumerator CalculateThrowTrajectory(Rigidbody rigidbody, Vector3 target) 
    {
        // 20 degrees above the horizon.
        const float SHOOTING_ANGLE		= 20f;

        // Physics-based equations calculation variables. 
        float m_objectSpeed         = 0f;
        float m_horizontalSpeed     = 0f;
        float m_verticalSpeed	    = 0f;
        float m_flyTime             = 0f;

        // Constant downward acceleration produced by gravity = 9.8m/s (squared). 
        float acceleration          = 9.81f * rigidbody.mass; 

        rigidbody.isKinematic = true;
        WaitForFixedUpdate wait = new WaitForFixedUpdate();

        rigidbody.transform.position = Camera.main.transform.position + Vector3.down * 2;

        int originalLayer = rigidbody.gameObject.layer;
        rigidbody.gameObject.layer = LayerMask.NameToLayer("IgnoreCollisions");

        yield return wait;

        // With the formul for Distance = (ObjectSpeed^2 * sin(2*SHOOTING_ANGLE)) / Acceleration, 
        // we calculate the speed needed to launch the toy so it falls into the target position.    
        m_objectSpeed               = Vector3.Distance(rigidbody.position, target);
        // Dividing by sin(40°)/acceleration gives distance*acceleration/sin(40°), which is the
        // speed squared. For example, distance 10 and mass 1 give 152.6, so the speed is about
        // 12.35.
        m_objectSpeed              /= Mathf.Sin(2 * SHOOTING_ANGLE * Mathf.Deg2Rad) / acceleration;

        // And with the little trigonometry we calculate the toy speed in each axis
        m_horizontalSpeed           = Mathf.Sqrt(m_objectSpeed) * Mathf.Cos(SHOOTING_ANGLE * Mathf.Deg2Rad);
        // Continuing the example: horizontal speed is 12.35*cos20° ≈ 11.61 and vertical speed is
        // 12.35*sin20° ≈ 4.22.
        m_verticalSpeed             = Mathf.Sqrt(m_objectSpeed) * Mathf.Sin(SHOOTING_ANGLE * Mathf.Deg2Rad);

        // and in our current situation, we try to know at which time will the toy reach the target position.
        m_flyTime                   = Vector3.Distance(rigidbody.position, target);
        m_flyTime                  /= m_horizontalSpeed;

        // Set the toy rotation. This is initial rotation not the same as moving rotation.
        rigidbody.MoveRotation(Quaternion.LookRotation(target - rigidbody.position));

        yield return wait;

        // Since we are going to manipulate the physics engine ourselves, 
        // and we don't need to know the direction, we are using localToWorldMatrix, which make us able to multiply it per our speed vectors instead of using transform.Vector3 each frame.
        Matrix4x4 ingredientSpace   = rigidbody.transform.localToWorldMatrix;

        // Initial downward speed is 0 because of the gravity effect.
        float downwardSpeed         = 0;
             
        // With a two-slot buffer the count is at most 2, so "> 1" means more than one collider
        // within radius 1 of the toy.
        Collider[] colliders        = new Collider[2];
        LayerMask mask              = ~LayerMask.GetMask("Ignore Raycast");

        while(rigidbody.isKinematic) 
        {
            // At that point physics takes over and the original layer is restored.
            if(Physics.OverlapSphereNonAlloc(rigidbody.position, 1, colliders, mask) > 1) 
            {
                rigidbody.isKinematic = false;
                rigidbody.gameObject.layer  = originalLayer;
                break;
            }

            // We multiply our speed vector (the matrix column) per the translation matrix (the toy space).
            Vector3 moveVector          = ingredientSpace.MultiplyVector(new Vector3(0, (m_verticalSpeed - acceleration * downwardSpeed) * Time.fixedDeltaTime,  (m_horizontalSpeed * Time.fixedDeltaTime)));
            rigidbody.MovePosition(rigidbody.position + moveVector);
            rigidbody.MoveRotation(rigidbody.rotation * THROW_ROT);
            downwardSpeed  += Time.fixedDeltaTime;
            yield return wait;
        }
    }

    /// <summary>
    /// OnStateChanged runs before _state is updated, so inside it _state still holds the previous
    /// state. Setting the same state again triggers nothing.
    /// </summary>
    protected void SetState(State state)
    {
        if(_state != state)
        {
            OnStateChanged(state);
        }
        _state = state;
    }

    /// <summary>
    /// Pending Stop and OnPlayFinished timers are cancelled first, so only the new state's timer is
    /// active. DROPPED and NONE only cancel timers.
    /// </summary>
    protected virtual void OnStateChanged(State state)
    {
        CancelInvoke(Stop);
        CancelInvoke(OnPlayFinished);
        switch(state) 
        {
            case State.THROWN:
                Invoke(Stop, GetThrownTimeout());
                break;

            case State.PLAYING:
                _playStartTime = Time.time;
                if(_dispatchEvents)
                {
                    Events.Trigger(GameEvent.Type.PET_PLAY, _toy);
                }
                Invoke(OnPlayFinished, GetPlayTime());
                break;

            case State.ATTENTION:
                // Coming from PLAYING, PET_PLAY was already triggered on entering PLAYING, so it
                // is not triggered twice.
                if(_state != State.PLAYING && _dispatchEvents)
                {
                    Events.Trigger(GameEvent.Type.PET_PLAY, _toy);
                }
                _playEndTime = Time.time;
                _animal.StartAttentionMode(GetAttentionAmount());
                break;
        }
    }

    public void OnPlayFinished()
    {
        _toyComponent.OnPlayFinished();
        SetState(State.ATTENTION);
    }
        
    /// <summary>
    /// A stop during PLAYING ends play normally and moves to ATTENTION; any other state becomes
    /// DROPPED.
    /// </summary>
    public virtual void Stop()
    {
        if(_state == State.PLAYING)
        {
            OnPlayFinished();
        }
        else
        {
            SetState(State.DROPPED);
        }
    }

    public virtual bool IsTrackingToy()
    {
        return _trackingRoutine != null;
    }

    public virtual void Destroy()
    {
        ObjectPool.Dispose(_toyObject);
        Destroy(this);
    }

    public virtual float GetAttentionAmount()
    {
        return Params.GetGeneralGameParam<float> ("ANIMAL_TOY_ATTENTION");
    }

    public virtual float GetThrownTimeout()
    {
        return Params.GetGeneralGameParam<float> ("ANIMAL_TOY_TIMEOUT");
    }
        
    private float GetPlayTime()
    {
        return _toy.GetPlayTime();
    }

    // returns time played in seconds.
    public float timePlayed
    {
        // If play never started, this returns 1. For example, a start of 10 and an end of 14 give
        // 4.
        get { return _playStartTime > 0 ? _playEndTime - _playStartTime : 1; }
    }

    // returns points scored    
    public int pointsScored
    {
        get 
        { 
            int maxPoints = (int)_toy.GetPoints();
            float maxTime = GetPlayTime();
            // Example: 10 max points, 8 s play time and 4 s played give 0.5*10 = 5, clamped to the
            // range 1 to 10. With a play time of 0, the full points are returned instead.
            int pointsScored = (int)Mathf.Clamp((timePlayed / maxTime) * maxPoints, 1, maxPoints);
            return maxTime != 0 ? pointsScored : maxPoints;
        }
    }

    public State state
    {
        get { return _state; }
    }

    public Toy toy
    {
        get { return _toy; }
    }

    /// <summary>
    /// The tracking loop runs only while this is true.
    /// </summary>
    public bool isPlaying
    {
        get { return _state == State.THROWN || _state == State.PLAYING; }
    }
}
