/*
 * Holds a fish competition over an ordered list of fish types. It keeps the best fixed-point mass
 * for each type, and the total score is the sum of those bests. The type list comes from the event
 * info's bonusType text, or from saved state, where the scores are written before the type names.
 */
using System;
using System.Linq;
using UnityEngine;

public class FishingEvent : Competition{

    /// <summary>
    /// Number of decimal places kept when a mass is stored as an int score.
    /// </summary>
    public const int SCORE_PRECISION = 2;

    private Type[] _fishTypes;
    private int[] _fishScores;

    public int fishTypeCount { get { return _fishTypes.Length; } }

    public FishingEvent(GlobalEventInfo ev) : base(ev) {
        // Strips quotes and backslashes, then splits on commas, so "\"Carp\",\"Pike\"" yields Carp
        // and Pike.
        var types = ev.bonusType.Replace("\"", string.Empty).Replace("\\", string.Empty).Split(',');
        // Type.GetType returns null for a name it cannot resolve.
        _fishTypes = types.Select(type => Type.GetType(type.Trim())).ToArray();
        // One score slot per listed type, in the same order as _fishTypes.
        _fishScores = new int[types.Length];
    }

    public FishingEvent(StateReader reader) : base(reader){}

    public override bool Matches(TimedEvent other) {
        if(other is FishingEvent) {
            var otherEvent = other as FishingEvent;
            // Two events match only with the same types in the same order and the same start time.
            return _fishTypes.SequenceEqual(otherEvent._fishTypes) && startTime == other.startTime;
        }
        return false;
    }

    public override bool CanUpdateScore(GameEvent ev) {
        if (base.CanUpdateScore(ev)) {
            var fish = ev.GetObject<Fish>();
            // An index of -1 means the caught fish is not part of this event.
            var fishOrderIndex = Array.IndexOf(_fishTypes, fish.GetType());
            
            return fishOrderIndex >= 0;
        }
        return false;
    }

    /// <summary>
    /// Callers must pass CanUpdateScore first, because the index here is not checked for -1.
    /// </summary>
    public override void UpdateScore(int score, GameEvent ev) {
        
        var fish = ev.GetObject<Fish>();
        var fishOrderIndex = Array.IndexOf(_fishTypes, fish.GetType());
        // Only a new best for that type counts. For example, bests of 150 and 320 make the score
        // 470.
        if (_fishScores[fishOrderIndex] < score) {
            _fishScores[fishOrderIndex] = score;
            this.score = _fishScores.Sum();
        }
    }

    public float GetFishMass(int index) {
        return _fishScores[index].IntToFloat(SCORE_PRECISION);
    }
    
    public Type GetFishType(int index) {
        return _fishTypes[index];
    }

    public override ScoreUpdate GetScoreData() {
        var stateData = base.GetScoreData();
        // Hands out the live score array itself rather than a copy.
        stateData.detailedScore = _fishScores;
        return stateData;
    }
    
    public override void WriteState(ES2Writer writer) {
        base.WriteState(writer);
        // The order here, scores then type names, must match the order read back in ReadState.
        writer.Write(_fishScores);
        writer.Write(_fishTypes.Select(t => t.Name).ToArray());
    }

    public override void ReadState(StateReader reader) {
        base.ReadState(reader);
        _fishScores = reader.reader.ReadArray<int>();
        var types = reader.reader.ReadArray<string>();
        _fishTypes = types.Select(type => Type.GetType(type.Trim())).ToArray();
    }
}
