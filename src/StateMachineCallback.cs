using System;

/// <summary>
/// Describes the callbacks called by the StateMachine for a particular state.
/// </summary>
public interface StateMachineCallback
{
    /// <summary>
    /// Receives only the parameter name; implementers look up the new value themselves.
    /// </summary>
    void OnParemeterValueChanged(string parameterName);

    /// <summary>
    /// Used to return the default value for each parameter the state.
    /// </summary>
    float GetDefaultValueFrequency(String parameterName);
}
