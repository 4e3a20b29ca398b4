using UnityEngine;
using System.Collections;


public class ThrowSimulation : MonoBehaviour {

    Transform myTransform;
    private Rigidbody _rigidBody;
    private Coroutine _throwRoutine;

    public Transform Target;
    public Transform Projectile;

    /// <summary>
    /// Firing angle.
    /// </summary>
    public float firingAngle = 45f; // the angle at which the object is fire. We keep it constant

    /// <summary>
    /// Gravity.
    /// </summary>
    public float gravity = 9.8f; // gravity constant

    /// <summary>
    /// Force.
    /// </summary>
    public float force = 10f;
    	
    void Awake(){
        myTransform = this.transform;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            if (_throwRoutine != null) {
                StopCoroutine(_throwRoutine);
            }
            _throwRoutine = StartCoroutine(SimulateProjectile ());
        }
    }

    IEnumerator SimulateProjectile(){
		WaitForFixedUpdate wait = new WaitForFixedUpdate();

		// Move projectile to the position of throwing object + add some offset if need.
		_rigidBody = Projectile.GetComponent<Rigidbody>();
		// Kinematic, so MovePosition places the body without physics forces acting on it.
		_rigidBody.isKinematic = true;
		_rigidBody.MovePosition(myTransform.position);

		// Waits a physics step so the moved position is applied before the distance is measured.
		yield return wait;

		// Calculate distance to target
		float target_Distance  = Vector3.Distance (_rigidBody.position, Target.position);

		// Calculate the velocity needed to throw the object to the target at specified angle.
		float projectile_Velocity = target_Distance / (Mathf.Sin (2 * firingAngle * Mathf.Deg2Rad) / gravity);

		// Extract the X  Y componenent of the velocity
		float Vx = Mathf.Sqrt (projectile_Velocity) * Mathf.Cos (firingAngle * Mathf.Deg2Rad);
		// Taking the root of v squared gives v ≈ 9.9, so Vx = Vy ≈ 7. The flight time is then 10 /
		// 7 ≈ 1.43 s.
		float Vy = Mathf.Sqrt (projectile_Velocity) * Mathf.Sin (firingAngle * Mathf.Deg2Rad);

		// flight duration
		float flightDuration = target_Distance / Vx;

		_rigidBody.MoveRotation(Quaternion.LookRotation (Target.position - _rigidBody.position));
        // rotate projectile to face the target.

        Vector3 projectileVelocity = Projectile.forward;

		// Variable used as increment to the time looping below
		float count = 0f;

		yield return wait;

		// Convert local space to world space matrix. 
        // Example translation (2,0,0) which is 2 unit to the right will be converted to global translation depending on rotation. 
        // If the object is rotate 90 degree the to right it will be (0, 0, 2)
        // We need to convert since we need to pass - Velocity * time
        // Distance is velocity times second 
        Matrix4x4 localToWorld = Projectile.localToWorldMatrix;

        // Keep looping until the - Velocity * time hits the target flight duration. 
		while (count < flightDuration ) {

			//// Instead y we will use Vy - gravity * count
			Vector3 translation = localToWorld.MultiplyVector( new Vector3(0, (Vy - gravity * count) * Time.deltaTime, Vx * Time.deltaTime) );

			_rigidBody.MovePosition(_rigidBody.position + translation);

			// additional - will make the projectile rotates in the air like bullet.
			_rigidBody.MoveRotation(_rigidBody.rotation * Quaternion.Euler(10f, 10f, 10f));

			// increment count with time.delataTime
			count += Time.deltaTime;

			// check if the projectile is 90% of the way to the destination
			if(count > flightDuration * 0.9f)
			{
				// enable rigidbody
				_rigidBody.isKinematic = false;
				break;
			}

			// loop the code again in the next frame
			yield return wait;
		}

	}

    void Launch() {
        _rigidBody = Projectile.GetComponent<Rigidbody>();

        // Move projectile to the position of throwing object + add some offset if needed.
        Projectile.position = transform.position;

        Vector3 origin = transform.position;
        Vector3 target = Target.position;
        float distance = Vector3.Distance(origin, target);

        Projectile.LookAt(target);
        // Same range formula as above, but the speed is given to the Rigidbody directly, so the
        // physics engine flies the arc.
        float velocity = Mathf.Sqrt((float)(distance * gravity / Mathf.Sin(2 * (Mathf.PI / 180) * firingAngle)));

        float Vy = velocity * Mathf.Sin((Mathf.PI / 180) * firingAngle);
        float Vz = velocity * Mathf.Cos((Mathf.PI / 180) * firingAngle);

        Vector3 velocityLocal = new Vector3(0, Vy, Vz);
        Vector3 velocityGlobal = Projectile.TransformVector(velocityLocal);

        // Apply velocity
        _rigidBody.velocity = velocityGlobal;
    }
}
