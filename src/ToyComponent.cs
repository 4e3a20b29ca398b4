using System;
using UnityEngine;

/// <summary>
/// Sits on a thrown toy object: it reports the toy's collisions to its ToyController and stops
/// the toy when play ends.
/// </summary>
public class ToyComponent : MonoBehaviour
{
    public ToyController toyController;
    public Toy toy;
    public Action<ToyComponent, Collision> onCollisionEvent;

    private void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEvent != null)
        {
            onCollisionEvent(this, collision);
        }
    }

    /// <summary>
    /// The toy comes to rest where it is.
    /// </summary>
    public void OnPlayFinished()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }
}
