/*
 * Runs one fishing attempt as a state machine driven by a delayed callback and coroutines. A throw
 * schedules a bite; the bite loads the fish object from the pool and waits for the rod's strain to
 * pass a threshold; then a per-frame fight loop moves a resistance value around 0.5. Catch
 * progress rises while that value stays inside the rod's catch zone, and break progress builds
 * while catch sits low. The loop ends either in a catch, which builds an experience reward scaled
 * by accuracy, or in a broken line. Player input enters through ApplyResistanceVelocity and is
 * consumed once per frame by TakeResistanceVelocity.
 */
using System.Collections;
using UnityEngine;

public class FishingController : LazyMonoBehaviour
{
    /// <summary>
    /// Fish strength is multiplied by this to get the top speed the resistance value can drift at.
    /// </summary>
    private const float FISH_STRENGTH_SCALE = 0.7f;

    /// <summary>
    /// Seconds spent out of zone with catch at zero needed to raise _break from 0 to 1.
    /// </summary>
    private const float BREAK_TIME = 3;

    public enum State
    {
        Idle = 0,
        Thrown,
        BaitTaken,
        FishTaken,
        FishCaught
    }

    private State _state;

    public event System.Action<Fish> onBaitTaken = (a => {});
    public event System.Action<Fish> onFishTaken = (a => {});
    public event System.Action<Fish> onLineBroken = (a => {});
    public event System.Action<Fish, FishMovementController> onFishCaught = ((a, b) => {});
    public event System.Action<Fish> onFishClaimed = (a => {});
    public event System.Action<Fish, float> onWillBreak = ((a, b) => {});

    /// <summary>
    /// Drift rate of _fishResistance per second; its sign is kept between changes unless a flip is
    /// rolled.
    /// </summary>
    private float _currentVelocity;

    private float _lastChangeTime;
    /// <summary>
    /// Starts at 0, which forces a direction flip on the first velocity change.
    /// </summary>
    private float _nextVelocityChangeInterval;

    private Fish _fish;
    private FishMovementController _fishObject;
    private FishingRodComponent _fishingRod;
    private FishingSector _sector;

    /// <summary>
    /// Both _catch and _break run from 0 to 1, and reaching 1 ends the fight.
    /// </summary>
    private float _catch;
    private float _break;
    private float _fishResistance;

    private float _positiveAccuracyTime;
    private float _negativeAccuracyTime;

    /// <summary>
    /// Player input accumulated between frames, scaled by _resistanceIntensity.
    /// </summary>
    private float _currentResistanceVelocity;
    private float _resistanceIntensity = 0.03f;
    private float _currentStrain;

    private Reward _reward;

    public void OnFishingRodThrown(FishingRodComponent rod, Lure lure, FishingSector sector)
    {
        _fishingRod = rod;
        _sector = sector;
        _state = State.Thrown;

        // After a delay of 6, the sector picks the fish from the rod and lure.
        InvokeScaled(() =>
        {
            OnBaitTaken(sector.GetFish(rod.fishingRod, lure));
        }, 6);
    }

    private void OnBaitTaken(Fish fish)
    {
        _fish = fish;
        _state = State.BaitTaken;

        onBaitTaken(fish);

        StartCoroutine(WaitForRodTake());

        // The prefab is chosen by the fish's runtime type name, and the last lambda tests whether
        // the state is still BaitTaken.
        ObjectPool.GetObjectAsync("Prefabs/Buildings/Fisherman/" + fish.GetType().Name, go =>
        {

            _fishObject = go.GetComponent<FishMovementController>();
            _fishObject.transform.position = _fishingRod.lurePosition;
            Utils.PhysicsSyncTransforms();

            _fishObject.SetVisible(false);
            _fishObject.MoveAround(_fishingRod.catchPoint);
            _fishingRod.AttachToObject(() => _fishObject.transform.position);
           
            
        }, go => _state == State.BaitTaken);

        Debug.LogFormat("Bait taken by {0}", fish.GetType().Name);
    }

    private IEnumerator WaitForRodTake()
    {
        // Polls once per frame until the rod's strain reaches 0.4.
        while (_fishingRod.currentStrain < 0.4f)
        {
            yield return null;
        }

        OnFishTaken();
    }

    private void OnFishTaken()
    {
        _state = State.FishTaken;

        onFishTaken(_fish);

        // reset resistance velocity
        TakeResistanceVelocity();

        StartCoroutine(UpdateFishTake());
    }

    private IEnumerator UpdateFishTake()
    {
        // The fight starts with resistance at the centre and catch at 0.2, just at the level below
        // which break can grow.
        this._fishResistance = 0.5f;
        this._catch = 0.2f;
        this._break = 0;

        onWillBreak(this._fish, this._break);

        this._positiveAccuracyTime = 0;
        this._negativeAccuracyTime = 0;

        float catchSpeed = this._fishingRod.fishingRod.GetCatchabilitySpeed();
        // Half the catchability, so the zone spans 0.5 ± maxCatchZone.
        float maxCatchZone = this._fishingRod.fishingRod.GetCatchability() / 2;

        float agility = this._fish.GetAgility(); //0 = passive, 1 = aggressive

        float strength = this._fish.GetStrength() * FISH_STRENGTH_SCALE;
        float resistance = Mathf.Min(0.1f, strength); //target fish speed

        while (_catch < 1 && _break < 1)
        {
            // Mathf.Lerp clamps t, so after one second of in-zone time the target speed is the
            // full scaled strength.
            resistance = Mathf.Lerp(resistance, strength, this._positiveAccuracyTime);

            if (Time.time - _lastChangeTime > this._nextVelocityChangeInterval)
            {
                this._lastChangeTime = Time.time;
                // The new magnitude is random in [max(resistance − 0.3, 0.1), resistance] and is
                // then rounded to tenths; with resistance 0.5, a roll of 0.34 gives 0.3.
                this._currentVelocity = Utils.GetSign(this._currentVelocity) * Random.Range(Mathf.Max(resistance - 0.3f, 0.1f),resistance);
                this._currentVelocity = Mathf.Round(this._currentVelocity * 10) / 10;
                if (this._nextVelocityChangeInterval == 0 || Random.value < agility)
                    this._currentVelocity = -this._currentVelocity;
                this._nextVelocityChangeInterval = CalcNextVelocityChange(agility, resistance, this._currentStrain);
            }
            // Player input from this frame is added on top of the fish's drift.
            this._fishResistance += this._currentVelocity * Time.deltaTime + TakeResistanceVelocity();

            float center = 0.5f;
            float distance = Mathf.Abs(_fishResistance - center);

            bool inZone = distance <= maxCatchZone;

            float catchSpeedMultiplier;
            if (inZone)
            {
                // Falls from 1 at the centre to 0.5 at the zone edge; with maxCatchZone 0.2 and
                // distance 0.1 it gives 0.75.
                catchSpeedMultiplier = 1 - distance / maxCatchZone / 2;
                _positiveAccuracyTime += Time.deltaTime;
            }
            else
            {
                // Negative outside the zone: 0 at the edge and −2 at distance 0.5, so catch
                // drains.
                catchSpeedMultiplier = -(distance - maxCatchZone) / (center - maxCatchZone) * 2;
                _negativeAccuracyTime += Time.deltaTime;
            }

            _catch += catchSpeed * catchSpeedMultiplier * Time.deltaTime;
            _catch = Mathf.Clamp(_catch, 0, 1);

            // Break only moves while catch is below 0.2: it drains one unit per second in zone,
            // and out of zone it grows by 1/BREAK_TIME per second. It is capped at 0.3 unless
            // catch is exactly 0, so the line only breaks after 3 seconds at zero catch.
            if (_catch < 0.2f)
            {
                if (inZone)
                {
                    _break = Mathf.Max(0, _break - Time.deltaTime);
                }
                else
                {
                    if (_catch == 0)
                    {
                        _break = Mathf.Min(1, _break + Time.deltaTime / BREAK_TIME);
                    }
                    else
                    {
                        _break = Mathf.Min(0.3f, _break + Time.deltaTime / BREAK_TIME);
                    }
                }

                onWillBreak(this._fish, this._break);
            } else if (_break > 0)
            {
                _break = 0;
                onWillBreak(this._fish, this._break);
            }

            yield return null;
        }

        // The clamp above makes an exact comparison with 1 reliable.
        if (_catch == 1)
        {
            OnFishCaught();
        } else
        {
            OnLineBroken();
        }
    }

    private float CalcNextVelocityChange(float agility, float strength, float currentStrain)
    {
        // Integer Random.Range(-1, 2) yields −1, 0 or 1, so the interval is agility plus strength²
        // times that factor.
        float res = agility + strength * strength * Random.Range(-1, 2);
        // Projects the strain after moving at the current velocity for res seconds. If it would
        // leave 0..1, the interval is shortened to the time taken to reach the bound; for example,
        // strain 0.8, velocity −0.5 and res 1 give 1.3, so res becomes 0.2 / 0.5 = 0.4.
        float newStrain = currentStrain - _currentVelocity * res;
        if (newStrain < 0)
        {
            res = currentStrain / Mathf.Abs(_currentVelocity);
        } 
        else if (newStrain > 1)
        {
            res = (1 - currentStrain) / Mathf.Abs(_currentVelocity);
        }
        return res;
    }

    public void ApplyResistanceVelocity(float velocity, float currentStrain)
    {
        this._currentResistanceVelocity += velocity * this._resistanceIntensity;
        // The strain is kept for the next interval calculation.
        this._currentStrain = currentStrain;
    }

    /// <summary>
    /// Read-and-clear, so each accumulated input is applied to resistance only once.
    /// </summary>
    public float TakeResistanceVelocity()
    {
        var res = this._currentResistanceVelocity;
        this._currentResistanceVelocity = 0;
        return res;
    }


    private void OnLineBroken()
    {
        onLineBroken(_fish);
        // Returns to Idle, then hands the fish object back to the pool.
        Reset();

        if (_fishObject)
        {
            ObjectPool.Dispose(_fishObject.gameObject);
            _fishObject = null;
        }

        UIController.ShowToastMessage(Utils.GetLocalized("UI.LineBroken"));
    }

    private void OnFishCaught()
    {
        _state = State.FishCaught;

        _fishObject.SetVisible(true);
        
        // The multiplier runs from 1 to 5 according to accuracy.
        _reward = Reward.Experience(_fish.GetExperience() * GetExperienceMultiplier()).SetActive(true);

        // Bonus product
        var bonusProduct = _fishingRod.lure.GetBonusProduct();

        if (bonusProduct != null)
        {
            _reward.Add(bonusProduct);
        }
        

        onFishCaught(_fish, _fishObject);

        FishingRegistry.instance.OnFishCaught(_fish);

        var accuracy = GetExperienceMultiplier();
        // The multiplier 1–5 selects one of the keys UI.Cheers0 to UI.Cheers4.
        CheerfulView.Show(Utils.GetLocalized("UI.Cheers" + (accuracy - 1)), accuracy);
    }

    private int GetExperienceMultiplier()
    {
        // An accuracy of 0.5 gives floor(2.5) + 1 = 3; an accuracy of 1 would give 6, which is
        // capped to 5.
        return Mathf.Min(5, Mathf.FloorToInt(overallAccuracy * 5) + 1);
    }

    /// <summary>
    /// The player closed the fish caught panel: the reward is collected and the fish claimed.
    /// </summary>
    public void ClaimFish()
    {
        // _reward is assigned only in OnFishCaught, so this needs a prior catch.
        _reward.Collect();
        onFishClaimed(_fish);
    }

    public void Reset()
    {
        _state = State.Idle;
    }

    public void Cancel()
    {
        Reset();
        // Stops the waiting and fight coroutines, so neither a catch nor a line break fires
        // afterwards.
        StopAllCoroutines();
        if (_fishObject != null)
        {
            ObjectPool.Dispose(_fishObject.gameObject);
        }
    }

    public Reward reward
    {
        get {
            return _reward;
        }
    }

    //- getters

    public Vector3 fishPosition
    {
        get
        {
            // Vector3.zero stands for having no fish object.
            return _fishObject != null ? _fishObject.transform.position : Vector3.zero;
        }
    }

    public float catchValue
    {
        get
        {
            return _catch;
        }
    }

    public float fishResistance
    {
        get
        {
            return _fishResistance;
        }
    }

    public float overallAccuracy
    {
        get
        {
            // Out-of-zone time counts double; 6 s in zone and 2 s out give 6 / (6 + 4) = 0.6.
            return _positiveAccuracyTime / (_positiveAccuracyTime + _negativeAccuracyTime * 2);
        }
    }

    public State state
    {
        get
        {
            return _state;
        }
    }

    public bool isFishing
    {
        get
        {
            // True from the throw until the fish is caught or the state is reset to Idle.
            return _state != State.Idle && _state != State.FishCaught;
        }
    }
}
