using UnityEngine;

/// <summary>
/// A sound that things around can hear: triggering it at a source tells every listener of type
/// TListener within GetRange() of the source.
/// </summary>
public abstract class Sound<TListener> where TListener : class {

    private GameObject _source;

    public abstract float GetRange();

    /// <summary>
    /// Tells one listener in range about the sound.
    /// </summary>
    protected abstract void Notify(TListener listener);

    /// <summary>
    /// Makes the sound at the source's position.
    /// </summary>
    public void Trigger(GameObject source) {
        _source = source;
        Vector3 origin = source.transform.position;
        float range = GetRange();
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
            TListener listener = behaviour as TListener;
            if (listener != null && behaviour.gameObject != source
                && Vector3.Distance(behaviour.transform.position, origin) <= range) {
                Notify(listener);
            }
        }
    }

    public GameObject source { get { return _source; } }

    public Vector3 position { get { return _source.transform.position; } }
}
