using System;
using UnityEngine;

/// <summary>
/// Defines a strategy class that knows how to determine the products required in the job.
/// </summary>
public interface DemandAnalyzer
{
    /// <summary>
    /// Reports each required product type with its needed count through the callback.
    /// </summary>
    void Calculate(Action<Type, int> callback);
}
