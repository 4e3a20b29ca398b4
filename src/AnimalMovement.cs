using UnityEngine;

/// <summary>
/// Moves an animal on the ground: slow walks to random spots around its home point, runs to a
/// given target, and a short hop at the start of every run.
/// </summary>
public class AnimalMovement : MonoBehaviour
{
    private const float WALK_SPEED = 0.5f;
    private const float RUN_SPEED = 1.5f;
    private const float WALK_RADIUS = 1.5f;
    private const float JUMP_TIME = 0.3f;
    private const float ARRIVE_DISTANCE = 0.05f;

    private Vector3 _target;
    private float _speed;
    private bool _isMoving;
    private float _jumpEndTime;
    private Vector3 _home;
    private bool _homeSet;

    /// <summary>
    /// Centre of the area that random walks stay in. Defaults to the first position walked from.
    /// </summary>
    public Vector3 home
    {
        get { return _home; }
        set { _home = value; _homeSet = true; }
    }

    public bool isMoving
    {
        get { return _isMoving; }
    }

    public bool isJumping
    {
        get { return Time.time < _jumpEndTime; }
    }

    /// <summary>
    /// Starts a walk to a random spot after the delay.
    /// </summary>
    public void StartMoving(float delay)
    {
        if (delay <= 0f)
        {
            Walk();
        }
        else
        {
            Invoke("Walk", delay);
        }
    }

    /// <summary>
    /// Walks slowly to a random spot within a small radius of the home point.
    /// </summary>
    public void Walk()
    {
        if (!_homeSet)
        {
            home = transform.position;
        }
        Vector2 offset = Random.insideUnitCircle * WALK_RADIUS;
        MoveTo(new Vector3(_home.x + offset.x, transform.position.y, _home.z + offset.y), WALK_SPEED);
    }

    /// <summary>
    /// Runs to the target, starting with a short hop.
    /// </summary>
    public void RunTo(Vector3 target)
    {
        _jumpEndTime = Time.time + JUMP_TIME;
        MoveTo(new Vector3(target.x, transform.position.y, target.z), RUN_SPEED);
    }

    public void Stop()
    {
        CancelInvoke("Walk");
        _isMoving = false;
    }

    private void MoveTo(Vector3 target, float speed)
    {
        _target = target;
        _speed = speed;
        _isMoving = true;
    }

    private void Update()
    {
        if (!_isMoving)
        {
            return;
        }
        Vector3 position = transform.position;
        Vector3 step = Vector3.MoveTowards(position, _target, _speed * Time.deltaTime);
        Vector3 direction = _target - position;
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
        transform.position = step;
        if (Vector3.Distance(step, _target) <= ARRIVE_DISTANCE)
        {
            _isMoving = false;
        }
    }
}
