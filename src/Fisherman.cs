/// <summary>
/// The fisherman's hut: a queued production building that turns the catch into fish goods.
/// </summary>
public class Fisherman : QueuedProductionBuilding {

    public Fisherman() {}
}
