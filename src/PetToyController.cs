using UnityEngine;

/// <summary>
/// The toy controller a pet uses: play starts when the pet reaches the thrown toy.
/// </summary>
public class PetToyController : ToyController
{
    protected override void OnToyCollided(ToyComponent toy, Collision collision)
    {
        if (state == State.THROWN && collision.gameObject.GetComponentInParent<Pet>() == _animal)
        {
            SetState(State.PLAYING);
        }
    }
}
