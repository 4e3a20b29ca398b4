using System;
using UnityEngine;

/// <summary>
/// Every X ads shows, a reward is given!
/// </summary>

public class Cinema : AdBuilding, UnlockableFeature
{    
    /// <summary>
    /// Cinema: each rewarded ad pays coins in the panel, and every _adsForReward ads also spawns a
    /// gold chest.
    /// </summary>
    GameObject _cinemaGlow;

    int _adsWatched; //how many rewarded ads were shown, 
    int _adsForReward; //every how many ads shows a new reward will be given
    Vector3 _initialPosition;

    protected override void Awake()
    {
        base.Awake();

        Town.cinema = this;
        _cinemaGlow = transform.Find("CinemaGlow").gameObject;
        _initialPosition = transform.position;
    }

    protected override void InitRemoteProperties()
    {
        base.InitRemoteProperties();
        // The chest threshold is a remote parameter read when the remote properties are
        // initialised.
        _adsForReward = GameController.parameters.GetParam<int>("General", "CINEMA_ADS_FOR_SPECIAL_REWARD", Params.VALUE);
    }

    protected override void PlayFocusSound()
    {
    }

    protected override void RefreshVisualState()
    {
        _cinemaGlow.SetActive(IsAdAvailable());
    }

    protected override void OnAdWatched()
    {
        base.OnAdWatched();

        _adsWatched++;

        // Threshold test: a saved count at or above a lowered threshold still reaches the chest
        // and resets the counter.
        if (_adsForReward > 0 && _adsWatched >= _adsForReward)
        {
            SpawnTreasureChest(typeof(TreasureChestGold));
            _adsWatched = 0;
        }
    }

    public override Type GetPanelType()
    {
        return typeof(CinemaPanel);
    }

    public override string GetPanelPrefab()
    {
        return Prefabs.UI_CINEMA_PANEL;
    }

    protected override void OnResetState()
    {
        base.OnResetState();
        _adsWatched = 0;
    }

    public override void WriteState(ES2Writer writer)
    {
        base.WriteState(writer);
        writer.Write(_adsWatched);
    }

    public override void ReadState(StateReader reader)
    {
        base.ReadState(reader);

        // Saves from versions 107 to 1011 hold an extra long that is skipped; saves before 107
        // have no ad count.
        reader.IgnoreBetweenVersions<long>(107, 1011);
        _adsWatched = reader.ReadAfterVersion<int>(107);

        // The cinema is fixed, so any saved position is replaced by its scene position.
        transform.position = _initialPosition;
    }

    public override bool IsMovable()
    {
        return false;
    }

    public int adsWatched { get { return _adsWatched; } }
    public int adsForReward { get { return _adsForReward; } }
}
