using UnityEngine;

public class FishComponent : MonoBehaviour {

    public FishComponent() {}
}
