using System.Linq;
using UnityEngine;

/// <summary>
/// The visitors' parking by the farm: a visitor bringing a quest takes a free slot (the slot it
/// held before a reload if any) and leaves when the quest ends.
/// </summary>
public class FarmVisitorParking : MonoBehaviour {

    private ParkingSlot[] _slots;

    private void Awake() {
        _slots = GetComponentsInChildren<ParkingSlot>(true);
    }

    /// <summary>
    /// The visitor of the quest's category comes and parks; nothing happens when no such person
    /// exists or no slot is free.
    /// </summary>
    public void StartVisit(Quest quest) {
        Person person;
        if (!GameController.instance.persons.TryGetValue(quest.categoryName, out person)) {
            return;
        }
        FarmVisitor visitor = person.visitor;
        if (visitor.isVisiting) {
            visitor.EndVisit();
        }
        ParkingSlot slot = _slots.FirstOrDefault(s => !s.isOccuppied && s.visitorName == visitor.visitorName)
                           ?? _slots.FirstOrDefault(s => !s.isOccuppied);
        if (slot != null) {
            visitor.StartVisit(quest, slot);
        }
    }

    /// <summary>
    /// The visitor who brought the quest leaves.
    /// </summary>
    public void EndVisit(Quest quest) {
        ParkingSlot slot = _slots.FirstOrDefault(s => s.isOccuppied && s.visitor.farmEvent == quest);
        if (slot != null) {
            slot.visitor.EndVisit();
        }
    }

    public ParkingSlot[] slots { get { return _slots; } }
}
