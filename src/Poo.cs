/*
 * A clickable item that grants experience from the POO_EXPERIENCE parameter, tells the controller
 * it was collected, and returns its object to the pool.
 */
using UnityEngine.EventSystems;

public class Poo : ClickableComponent {

    public override bool OnClick(PointerEventData eventData) { 
        Collect();
        return true;
    }

    /// <summary>
    /// The controller is notified before the object goes back to the pool; the method always
    /// returns true.
    /// </summary>
    public bool Collect() {
        Reward r = new Reward();
        r.SetExperience(Params.GetGeneralGameParam<int>("POO_EXPERIENCE"));
        r.Collect();
        GameController.pooController.CollectPoo(this);
        ObjectPool.Dispose(gameObject);
        
        return true;
    }
}
