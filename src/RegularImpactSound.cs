/// <summary>
/// The thud of something hitting the ground or water, heard within the given range.
/// </summary>
public class RegularImpactSound : Sound<WaterImpactListener> {

    private float _range;

    public RegularImpactSound(float range) {
        _range = range;
    }

    public override float GetRange() {
        return _range;
    }

    protected override void Notify(WaterImpactListener listener) {
        listener.OnImpactSound(this);
    }
}
