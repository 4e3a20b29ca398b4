using UnityEngine;
using Wenzil;

public interface SerializableObject
{
    /// <summary>
    /// Writes through ES2Writer but reads through StateReader, so the two must agree on layout.
    /// </summary>
    void WriteState(ES2Writer writer);
    void ReadState(StateReader reader);
}
