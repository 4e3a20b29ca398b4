/// <summary>
/// A sound animals notice: every animal listener in range turns its attention to the source.
/// </summary>
public abstract class AnimalAwareSound : Sound<AnimalAwareSound.Listener> {

    /// <summary>
    /// Implemented by animals that react to sounds.
    /// </summary>
    public interface Listener {
        void OnSoundHeard(AnimalAwareSound sound);
    }

    protected override void Notify(Listener listener) {
        listener.OnSoundHeard(this);
    }
}
