/*
 * Drives a wheeled tractor that plows and harvests fields with a harrow attachment and carries
 * cargo tracked by a CargoController. Panel buttons feed movement and the harrow toggle. Touching
 * crops with the engine on and the harrows shown can harvest ready produce and plow idle fields.
 * Cargo step changes pass through OnCargoStateChanged, which swaps the cargo visuals, hides the
 * harrows and refreshes the penalty bar, while Update points the guidance arrow at the cargo
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using CalroRix.Unity;

using Random = UnityEngine.Random;

public class TractorController : WheelVehicle {

    // Field bonus experience coefficient
    private float _fieldExpBonus;

    /// <summary>
    /// Set by Tractor.SetupVehicle; OnClick will not start the engine while it is null or not
    /// repaired.
    /// </summary>
    public Tractor building;

    /// <summary>
    /// One controller per tractor, saved and loaded together with the tractor's own state.
    /// </summary>
    private CargoController _cargoController = new CargoController();

    private GameObject _harrows;
    private Button _harrowsButton;

    private Button _infoButton;

    private GameObject _cargo;
    private GameObject _cargoBoxes;
    private GameObject _cargoReward;

    private GameObject _rewardCondition;
    private ProgressBar _penaltyIndicator;

    private int _cropsLayer;

    private Transform _arrow;
    private Quaternion _targetArrowRotation;

    private ParticleSystem _coinParticles;

    private RendererVisibilityCallback _visibilityCallback;

    // When player started current session using engine
    private System.DateTime _engineStartedTime;

    /// <summary>
    /// Children are found by fixed names. The harrows, cargo and arrow start hidden until the cargo
    /// state or the intro shows them.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        Events.Register<GameEvent>(OnIntroStarted, GameEvent.Type.INTRO_STARTED);
        Events.Register<GameEvent>(OnIntroFinished, GameEvent.Type.INTRO_FINISHED);

        _cropsLayer = LayerMask.NameToLayer("Crops");

        _harrows = transform.Find("Harrows").gameObject;
        _harrows.SetActive(false);

        _cargo = transform.Find("Cargo").gameObject;
        _cargo.transform.GetChild(0).localPosition = Vector3.zero;

        _cargoBoxes = _cargo.transform.Find("DeliveryBoxes").gameObject;
        _cargoBoxes.transform.GetChild(0).localPosition = Vector3.zero;

        _cargoReward = _cargo.transform.Find("DeliveryReward").gameObject;
        _cargoReward.transform.GetChild(0).localPosition = Vector3.zero;

        _cargo.SetActive(false);

        _arrow = transform.Find("Arrow");
        _arrow.gameObject.SetActive(false);

        _coinParticles = _cargo.transform.Find("DeliveryReward/Particles").GetComponent<ParticleSystem>();

        _visibilityCallback = gameObject.GetComponentInChildren<MeshRenderer>().gameObject.GetOrAddComponent<RendererVisibilityCallback>();
        _visibilityCallback.onVisibilityChanged += OnVisibilityChanged;
    }

    protected override void InitRemoteProperties() {
        base.InitRemoteProperties();
        _fieldExpBonus = Params.GetGeneralGameParam<float>("TRACTOR_FIELD_EXP_BONUS");
    }

    private void OnVisibilityChanged(Renderer renderer, bool visible) {
        // While that renderer is off-screen the tractor uses the Ignore Raycast layer, and it
        // returns to currentCollisionLayer once seen again.
        SetCollisionLayer(!visible ? LayerMask.NameToLayer("Ignore Raycast") : currentCollisionLayer);
    }

    private void OnIntroStarted(GameEvent ev) {
        inputEnabled = false;

        // Collects the first child of each axle's left and right wheel, giving two entries per
        // axle.
        _wheels = new List<Transform>();

        foreach (AxleInfo axleInfo in axleInfos) {
            _wheels.Add(axleInfo.leftWheel.transform.GetChild(0));
            _wheels.Add(axleInfo.rightWheel.transform.GetChild(0));
        }

        SetHarvesterEnabled(true);
    }

    private void OnIntroFinished(GameEvent ev) {
        inputEnabled = true;

        _wheels = null;

        // After the first intro finishes, this tractor no longer reacts to intro events.
        Events.Unregister<GameEvent>(OnIntroStarted, GameEvent.Type.INTRO_STARTED);
        Events.Unregister<GameEvent>(OnIntroFinished, GameEvent.Type.INTRO_FINISHED);

        SetHarvesterEnabled(false);
    }

    protected override void OnGameLoaded() {
        base.OnGameLoaded();

        Rect areaBounds = CameraController.instance.areaBounds;
        Vector2 position = new Vector2(transform.position.x, transform.position.z);
        // Area bounds are tested in x and z, and a tractor loaded outside them is moved to the
        // home mission marker.
        if (!areaBounds.Contains(position)) {
            Transform homeMarkerTransform = GameController.home.GetComponentInChildren<MissionMarker>().transform;
            transform.position = homeMarkerTransform.position;
        }
    }

    public override void AttachToInputPanel(Transform inputPanel) {
        base.AttachToInputPanel(inputPanel);

        // Assigning rather than adding replaces any handlers left by an earlier vehicle; both
        // drive buttons end with Release.
        TouchInputButton inputButton = inputPanel.Find("ForwardButton").GetComponent<TouchInputButton>();
        inputButton.onTouchInput = MoveForward;
        inputButton.onTouchEnd = Release;

        inputButton = inputPanel.Find("ReverseButton").GetComponent<TouchInputButton>();
        inputButton.onTouchInput = MoveBackward;
        inputButton.onTouchEnd = Release;

        _harrowsButton = inputPanel.Find("HarvestButton").GetComponent<Button>();
        _harrowsButton.onClick.SetListener(OnHarvesterToggle);

        _infoButton = inputPanel.Find("InfoButton").GetComponent<Button>();
        _infoButton.onClick.SetListener(() => UIController.instance.ShowTractorHintPanel());

        _rewardCondition = inputPanel.Find("RewardCondition").gameObject;
        _penaltyIndicator = inputPanel.Find("RewardCondition/PenaltyIndicator").GetComponent<ProgressBar>();
        _penaltyIndicator.SetFormatter(new ProgressBar.PercentFormatter());
        _rewardCondition.SetActive(false);
    }

    public override Transform GetInputPanel() {
        return UIController.tractorPanel;
    }

    public override bool OnClick(PointerEventData eventData) {
        // Returns false without a repaired building. Otherwise it returns true and starts the
        // engine only if it is off.
        if (building == null || !building.IsRepaired()) {
            return false;
        }

        if (!engineOn) {
            // The body is made non-kinematic before the engine starts so physics can move it.
            _rigidbody.isKinematic = false;
            StartEngine();
        }

        return true;
    }

    private void OnHarvesterToggle() {
        SetHarvesterEnabled(!_harrows.activeSelf);
    }

    public void SetHarvesterEnabled(bool enabled) {
        _harrows.SetActive(enabled);
        // Center of mass is recomputed whenever the harrows are shown or hidden.
        ResetCenterOfMass();
    }

    public void OnCargoStateChanged(CargoController.Step currentStep) {
        OnTransportCargo(currentStep);

        // The bar shows what remains of the reward, so a penalty of 0.25 gives 0.75.
        if (currentStep == CargoController.Step.COLLECT_REWARD && _rewardCondition.activeInHierarchy) {
            _penaltyIndicator.SetProgress(1.0f - _cargoController.penalty);
        }

        ResetCenterOfMass();

        UpdateStablePosition();
    }

    private void OnTransportCargo(CargoController.Step currentStep) {
        // Any step except NONE means cargo is carried. The harrows are hidden in every case, and
        // their button stays hidden while cargo is on board.
        bool enabled = currentStep != CargoController.Step.NONE;

        _cargo.SetActive(enabled);
        _harrows.SetActive(false);

        // Skipped before AttachToInputPanel, while _harrowsButton is still null.
        if (attachedToInputPanel) {
            _harrowsButton.gameObject.SetActive(!enabled);
        }

        _cargoBoxes.SetActive(currentStep == CargoController.Step.DELIVER);
        _cargoReward.SetActive(currentStep == CargoController.Step.COLLECT_REWARD);

        // The arrow also needs a running engine, which is why StartEngine runs this again through
        // OnCargoStateChanged.
        _arrow.gameObject.SetActive(currentStep != CargoController.Step.NONE && engineOn);
    }

    protected override void Update() {
        base.Update();

        if (engineOn && _cargoController.hasCargo) {
            // Within 5 units of the target the arrow aims from its own position, otherwise from
            // the tractor's.
            if (Vector3.Distance(transform.position, _cargoController.currentTarget) < 5) {
                _targetArrowRotation = Quaternion.LookRotation(_cargoController.currentTarget - _arrow.transform.position);
            } else {
                _targetArrowRotation = Quaternion.LookRotation(_cargoController.currentTarget - transform.position);
            }
            // A rate of 8 per second covers about 13% of the remaining turn per frame at 60 fps.
            _arrow.rotation = Quaternion.Lerp(_arrow.rotation, _targetArrowRotation, Time.deltaTime * 8);
        }

        if (engineOn && !GameController.introMode) {
            // Outside the intro, hiding the tractor panel or leaving the follow camera state stops
            // the engine, and stopping also triggers a save.
            if (!UIController.tractorPanel.gameObject.activeSelf || CameraController.instance.state != CameraController.State.FOLLOW) {
                StopEngine();
            }
        }
    }

    private void OnDrawGizmos() {
        Bounds bounds = GetBounds();
        Utils.DrawDebugBounds(bounds);
    }

    private WaypointInfo FindClosestOnPath(List<WaypointInfo> path) {
        // Distances are truncated to whole units before comparing, so 4.2 and 4.9 rank equal.
        WaypointInfo closestInfo = Utils.MinT(path, (i) => (decimal)((int)i.distanceToPlayer));

        // The last waypoint has no next and is returned unchanged.
        if (closestInfo.next != null) {
            if (!closestInfo.hasClearPath || IsWaypointPassed(closestInfo)) {
                // skip passed waypoints
                closestInfo = closestInfo.next;
            }
        }

        return closestInfo;
    }

    /// <summary>
    /// Needs info.next, which FindClosestOnPath checks before calling.
    /// </summary>
    private bool IsWaypointPassed(WaypointInfo info) {
        float distance = Vector3.Distance(info.waypoint.transform.position, transform.position);

        // the player is close to the waypoint, treat it as passed
        if (distance < 5.0f) {
            return true;
        }

        Vector3 a = info.next.waypoint.transform.position - info.waypoint.transform.position;
        Vector3 b = transform.position - info.waypoint.transform.position;

        // Positive when the tractor lies ahead of the waypoint along the path. With the waypoint
        // at the origin and next at (10,0,0), a tractor at (6,0,0) gives 60 and counts as passed;
        // at (-6,0,0) it gives -60 and does not.
        return Vector3.Dot(a, b) > 0;
    }

    /// <summary>
    /// Coroutine that walks the waypoint chain toward destination one step per frame, so output
    /// stays partial until it finishes.
    /// </summary>
    private IEnumerator Gather(Waypoint start, Waypoint.Destination destination, List<WaypointInfo> output) {
        var waypoint = start;
        var ignoreMask = ~LayerMask.GetMask("Ground", "Ignore Raycast", "Vehicle", "Animals", "Crops");

        output.Clear();

        output.Add(CreateWaypointInfo(waypoint, ignoreMask));

        while (waypoint != null) {
            var next = waypoint.Next(destination);

            if (next != null) {
                var nextInfo = CreateWaypointInfo(next, ignoreMask);
                // Links the previous entry to the new one, forming the chain that
                // FindClosestOnPath follows.
                output[output.Count - 1].next = nextInfo;

                float distance = Vector3.Distance(waypoint.transform.position, next.transform.position);
                output.Add(nextInfo);

                // Adds each new segment length to every earlier entry, so each entry ends with the
                // path length to the last waypoint; segments of 3 then 4 give [3,0] then [7,4,0].
                for (int i = output.Count - 2; i >= 0; i--) {
                    output[i].distanceToTarget += distance;
                }
            }

            waypoint = next;

            yield return null;
        }
    }

    private WaypointInfo CreateWaypointInfo(Waypoint waypoint, LayerMask mask) {
        float distanceToPlayer = Vector3.Distance(transform.position, waypoint.transform.position);

        bool hasClearPath = true;

        return new WaypointInfo() {
            waypoint = waypoint,
            distanceToPlayer = distanceToPlayer,
            hasClearPath = hasClearPath,
        };
    }

    protected override void OnTriggerEnter(Collider collider) {
        base.OnTriggerEnter(collider);

        int layer = collider.gameObject.layer;
        if (layer == _cropsLayer && engineOn && _harrows.activeSelf) {
            Field field = collider.GetComponentInParent<Field>();

            // Only crop colliders overlapping the harrows' bounds count, not ones touching just
            // the body, and harvesting is tried before plowing.
            if (collider.bounds.Intersects(_harrows.GetBounds())) {
                OnCrops(field);
                OnField(field);
            }
        }
    }

    protected override void HandleCollision(Collision collision, float energy) {
        base.HandleCollision(collision, energy);

        if (_cargoController.step == CargoController.Step.COLLECT_REWARD) {
            // Applies only while the reward is carried; for example, energy 2000 and mass 1000
            // give force 2 and add a penalty of 0.02.
            float force = energy / _rigidbody.mass;
            _cargoController.AddPenalty(force / 100.0f);
        }
    }

    private void OnCrops(Field f) {
        if (f.productionController.IsProductReady()) {
            Recipe currentRecipe = f.productionController.currentRecipe;

            if (currentRecipe.reward.CanCollect()) {
                // Adds bonus experience of at least 1. For 10 experience and a bonus of 0.2 it
                // adds 2, while 2 experience gives 0.4, which rounds to 0 and is raised to 1.
                f.productionController.currentRecipe.reward.Increment(new ProductCount(typeof(Experience), Mathf.Max(1, Mathf.RoundToInt(currentRecipe.reward.Count<Experience>() * _fieldExpBonus))));
                f.CollectProducedGood();
            } else {
                // A full silo leaves the product uncollected and shows a localized toast at the
                // tractor.
                UIController.ShowToastMessage(Utils.GetLocalized("UI.SiloIsFull"), transform.position);
            }
        }
    }

    private void OnField(Field f) {
        if (f.productionController.IsIdle() && f.IsUnplowed()) {
            f.Plow();
        }
    }

    public override void StartEngine() {
        base.StartEngine();

        _cargoController.OnEngineStarted();
        
        // Reapplies the current cargo step so the visuals and the arrow match the running engine.
        OnCargoStateChanged(_cargoController.step);
        
        if (_penaltyIndicator != null && _rewardCondition.activeSelf) {
            _penaltyIndicator.SetProgress(1.0f - _cargoController.penalty);
        }

        if (!GameController.introMode) {
            // Intro drives do not set the session start time.
            _engineStartedTime = System.DateTime.Now;
        }
    }

    public override void StopEngine() {
        base.StopEngine();

        // Keeps only the yaw, leveling any pitch or roll left when the engine stops.
        transform.rotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, 0);

        _cargoController.OnEngineStopped();

        GameSerializer.TriggerSave();
    }

    protected override float CalculateEnginePitch(float rpm) {
        // Scales rpm down by 1.5 and clamps it to the sound data's range, so rpm 3 gives 2 before
        // clamping.
        return Mathf.Clamp(rpm / 1.5f, _engineSoundData.pitchMin, _engineSoundData.pitchMax);
    }

    protected override float GetMaxMotorPower() {
        return 3.0f;
    }

    protected override string GetSoundKey() {
        return "tractorEngine";
    }

    public override void WriteState(ES2Writer writer) {
        _cargoController.WriteState(writer);
        // Harrow visibility is written after the cargo state, and ReadState reads them in the same
        // order.
        writer.Write(_harrows.activeSelf);
    }

    public override void ReadState(StateReader reader) {
        _cargoController.ReadState(reader);
        OnCargoStateChanged(_cargoController.step);

        // Applied after OnCargoStateChanged, which hides the harrows, so the saved value wins.
        _harrows.SetActive(reader.Read<bool>());
    }

    public CargoController cargo {
        get {
            return _cargoController;
        }
    }

    public Vector3 cargoPosition {
        get {
            return _cargoBoxes.transform.position;
        }
    }

    private bool attachedToInputPanel {
        get {
            return _harrowsButton != null;
        }
    }

    /// <summary>
    /// Node in a singly linked waypoint path built by Gather. distanceToTarget holds the remaining
    /// path length, and distanceToPlayer holds the distance measured when the node was created.
    /// </summary>
    private class WaypointInfo {
        public Waypoint waypoint;
        public WaypointInfo next;

        public float distanceToTarget;
        public float distanceToPlayer;

        public bool hasClearPath;
    }
}
