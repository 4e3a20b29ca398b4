using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Defines an object responsible for loving a game objects that are responsive to the car behaviours.
/// </summary>
public interface Lover
{
    /// <summary>
    /// No range is set on amount by this contract.
    /// </summary>
    void OnLove(int amount);
    bool HasLoveCloudMessage();
}

/// <summary>
/// Defines an object responsible for mining a game object that can extract any product according to some 
/// particular behaviour.
/// </summary>
public interface Miner
{
    int GetProductCount();
    /// <summary>
    /// Returns types, not instances, so callers compare product kinds rather than objects.
    /// </summary>
    IEnumerable<System.Type> GetExtractedTypes(); // Return any product the miner extracted.
}
