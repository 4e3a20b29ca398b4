// The start: the game's scenes as the least object graph its scripts look up by name on their way through start-up, with the real components on it (no art, no layout).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string LOAD_SCENE = "LoadScene";
    public const string NEW_SCENE = "NewScene";

    /// <summary>Registers the scenes in build order: LoadScene 0, NewScene 1, the demo farm 2, the intro farm 3.</summary>
    public static void Register()
    {
        Headless.RegisterScene(LOAD_SCENE, BuildLoadScene);
        Headless.RegisterScene(NEW_SCENE, BuildNewScene);
        Headless.RegisterScene("DemoScene", BuildDemoScene);
        Headless.RegisterScene("IntroScene", BuildIntroScene);
    }

    /// <summary>Creates the object at a "/"-separated path (with its missing parents) and adds the components.</summary>
    public static GameObject Make(string path, params Type[] components)
    {
        Transform parent = null;
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = parent == null ? GameObject.Find("/" + name)?.transform : parent.Find(name);
            go = found != null ? found.gameObject : new GameObject(name);
            if (found == null && parent != null)
            {
                // Objects under a UI object are UI objects too.
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
                go.transform.SetParent(parent, false);
            }
            parent = go.transform;
        }
        foreach (Type type in components)
        {
            // A building is built through the construction controller beside it.
            if (typeof(Building).IsAssignableFrom(type) && go.GetComponent<BuildingConstructionController>() == null)
            {
                go.AddComponent<BuildingConstructionController>();
            }
            // A map object has the box collider of its prefab: taps reach it through the camera's ray; vehicles drive through a field's.
            if (typeof(MapObject).IsAssignableFrom(type) && go.GetComponent<Collider>() == null)
            {
                go.AddComponent<BoxCollider>();
                if (typeof(Field).IsAssignableFrom(type))
                {
                    go.layer = LayerMask.NameToLayer("IgnoringVehicles");
                }
            }
            if (go.GetComponent(type) == null)
            {
                go.AddComponent(type);
            }
        }
        return go;
    }

    private static void BuildLoadScene()
    {
        Make("LoaderCanvas", typeof(RectTransform), typeof(Canvas));
        Make("LoaderCanvas/Loader", typeof(RectTransform));
        Make("LoaderCanvas/Loader/Footer/Bottom/HintsText", typeof(RectTransform), typeof(Text), typeof(Animator));
        Make("LoaderCanvas/Loader/Footer/Bottom/ProgressBar", typeof(RectTransform), typeof(ProgressBar));
        Make("LoaderCanvas/Loader/Image", typeof(RectTransform));
        Make("LoaderCanvas/Loader/Logo/Default", typeof(RectTransform));
        Make("LoaderCanvas/Loader", typeof(RectTransform), typeof(Loader));
    }

    private static void BuildNewScene()
    {
        // The game controller wakes first: the others read its parameters in their Awake.
        Make("GameController", typeof(GameController), typeof(DutyController), typeof(TimeLimitedOffersManager), typeof(DailyRewards),
            typeof(StoreInventory), typeof(PooController), typeof(Notifications), typeof(GameSettings),
            typeof(SocialListManager), typeof(TrafficController), typeof(WeatherController), typeof(Quests));
        Make("GameController", typeof(MyGameAnalytics));
        Make("Directional Light", typeof(Light));
        GameObject camera = Make("Main Camera", typeof(Camera), typeof(CameraController));
        camera.tag = "MainCamera";
        // The farm camera looks down on the ground at 45 degrees, orthographic (its zoom is the orthographic size); taps are cast from it.
        camera.transform.position = new Vector3(0f, 20f, -20f);
        camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        camera.GetComponent<Camera>().orthographic = true;
        Make("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        // The ground: a wide box on the Ground layer with its top at y = 0 (drags point at it, falling bodies stop on it).
        GameObject ground = Make("Ground", typeof(BoxCollider));
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
        ground.GetComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
        Make("InputModule", typeof(InputModule));
        Make("DynamicResources", typeof(DynamicResources));
        Make("WildLife", typeof(WildLifeController));
        // A wild bird above the farm, with the point its treasure hangs from.
        Make("WildLife/Bird/BirdWrapper/ItemSpawnPoint");
        GameObject bird = Make("WildLife/Bird", typeof(BoxCollider), typeof(WildAnimal));
        bird.layer = LayerMask.NameToLayer("Animals");
        bird.transform.position = new Vector3(-10f, 5f, 10f);
        Make("PlayArea", typeof(Map));
        // A piece of land for sale (6 x 6, ringed by fences), as the scene's designer sizes it.
        Make("Areas/Fences");
        GameObject area = Make("Areas/AreaForSale", typeof(BoxCollider));
        area.transform.position = new Vector3(30f, 0f, 30f);
        typeof(AreaForSale).GetField("_areaBounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(area.AddComponent<AreaForSale>(), new Bounds(Vector3.zero, new Vector3(6f, 1f, 6f)));

        Make("Buildings/Home", typeof(Home));
        // The tractor's delivery marker: a trigger out of the taps' way that sees the vehicles.
        GameObject marker = Make("Buildings/Home/HomeMarker", typeof(MissionMarker), typeof(BoxCollider));
        marker.layer = LayerMask.NameToLayer("Ignore Raycast");
        marker.GetComponent<BoxCollider>().isTrigger = true;
        marker.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
        marker.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
        typeof(MissionMarker).GetField("_layerMask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(marker.GetComponent<MissionMarker>(), (LayerMask)LayerMask.GetMask("Vehicle"));
        Make("Buildings/OrdersBoard", typeof(OrdersBoard));
        Make("Buildings/Train Station", typeof(TrainStation));
        Make("Buildings/Silo", typeof(Silo));
        Make("Buildings/Barn", typeof(Barn));
        Make("Buildings/FishingStorage", typeof(FishingStorage));
        Make("Buildings/Market/MyShop", typeof(MyRoadsideShop));
        Make("Buildings/Market/ForeignShop", typeof(ForeignRoadsideShop));
        // The farm's bridge starts broken (level 0), in view of the farm, a ruin under it, to be repaired for coins; the
        // ruin's collider stands round the bridge's, so a tap on the broken bridge reaches the ruin.
        Bridge bridge = Make("Buildings/Bridge", typeof(Bridge)).GetComponent<Bridge>();
        bridge.transform.position = new Vector3(-6f, 0f, 6f);
        typeof(Building).GetField("_initialLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(bridge, 0);
        Make("Buildings/Bridge/Abandoned", typeof(BoxCollider), typeof(AbandonedBuilding), typeof(Animator)).GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        Make("Buildings/Well", typeof(Well));
        Make("Buildings/Fisherman", typeof(Fisherman));
        Make("Buildings/Boat", typeof(FishingBoat), typeof(Boat));
        Make("Lake/Sectors/Sector1", typeof(FishingSector));
        Make("Buildings/PostBox", typeof(AdsPoint));
        Make("Buildings/Tractor", typeof(Tractor));
        Make("Buildings/DiscoHummer/Model");
        Make("Buildings/DiscoHummer", typeof(Animator), typeof(AudioSource), typeof(DiscoHummer));

        Make("Lake/EventsBoard", typeof(FishingEventController), typeof(FishingEventsBoard));
        Make("City/City/EventsBoard", typeof(GlobalEventController), typeof(EventsBoard));
        Make("City/City/Cinema/CinemaGlow");
        Make("City/City/Cinema", typeof(Cinema));
        Make("City/City/ChristmasGiftTree", typeof(ChristmasGiftTree));
        // One visitor object per row of the QuestVisitorDescriptions sheet.
        string sheet = System.IO.File.ReadAllText(System.IO.Path.Combine(Headless.ResourcesPath, "Params", "QuestVisitorDescriptions.json"));
        foreach (string visitor in System.Text.Json.Nodes.JsonNode.Parse(sheet).AsObject().Select(p => p.Key))
        {
            Make("City/Visitors/Visitor" + visitor, typeof(FarmVisitor));
            ParkingSlot slot = Make("Board/Parking/Slot" + visitor, typeof(ParkingSlot)).GetComponent<ParkingSlot>();
            slot.visitorName = visitor;
            slot.outgoing = Make("Board/Parking/Slot" + visitor + "/Out", typeof(Waypoint)).GetComponent<Waypoint>();
        }
        // City traffic: a car that the traffic controller starts from the spawn onto a loop of road.
        GameObject car = Make("City/Traffic/Car", typeof(Rigidbody), typeof(BoxCollider), typeof(WaypointMovementController));
        car.layer = LayerMask.NameToLayer("Vehicle");
        // Vehicles, visitors and animals are moved along their way by their controllers, not by gravity.
        car.GetComponent<Rigidbody>().isKinematic = true;
        Waypoint spawn = Make("City/Traffic/Spawns/Spawn", typeof(Waypoint)).GetComponent<Waypoint>();
        spawn.transform.position = new Vector3(60f, 0f, 0f);
        Waypoint[] road = new[] { new Vector3(60f, 0f, 20f), new Vector3(80f, 0f, 20f), new Vector3(80f, 0f, 0f) }.Select((position, i) =>
        {
            Waypoint waypoint = Make("City/Traffic/Road/Waypoint" + i, typeof(Waypoint)).GetComponent<Waypoint>();
            waypoint.transform.position = position;
            return waypoint;
        }).ToArray();
        spawn.next.Add(road[0]);
        for (int i = 0; i < road.Length; i++)
        {
            road[i].next.Add(road[(i + 1) % road.Length]);
        }
        // A visitor walking about the city.
        Make("City/Walkers/Walker", typeof(Rigidbody), typeof(VisitorWalkController)).GetComponent<Rigidbody>().isKinematic = true;
        Make("Board/Parking", typeof(FarmVisitorParking));
        Make("Board/Gate/Model", typeof(TextMesh));
        Make("Board/Gate", typeof(Gate));
        Make("Board/PromoGuyStand", typeof(PromoGuyStand));
        Make("Board/PromoGuy", typeof(FarmVisitor));

        Make("Canvas", typeof(RectTransform), typeof(Canvas));
        Make("Canvas3D", typeof(RectTransform), typeof(Canvas));
        Make("Canvas/Dim", typeof(RectTransform), typeof(CanvasDim));
        Make("Canvas3D/Dim", typeof(RectTransform), typeof(CanvasDim));
        // The developer console: kept in a development build, destroyed by the game controller otherwise.
        Make("Canvas/Console", typeof(RectTransform), typeof(Wenzil.Console.ConsoleUI), typeof(Wenzil.Console.DefaultCommands));
        Make("Canvas/Console/InputField", typeof(RectTransform), typeof(InputField));
        Make("Canvas/TractorInputPanel", typeof(RectTransform));
        Make("Canvas/TractorInputPanel/ForwardButton", typeof(TouchInputButton));
        Make("Canvas/TractorInputPanel/ReverseButton", typeof(TouchInputButton));
        Make("Canvas/TractorInputPanel/HarvestButton", typeof(Button));
        Make("Canvas/TractorInputPanel/InfoButton", typeof(Button));
        Make("Canvas/TractorInputPanel/SteeringWheel", typeof(SteeringWheel));
        Make("Canvas/TractorInputPanel/RewardCondition/PenaltyIndicator", typeof(ProgressBar));
        Make("Canvas/FishingInputPanel", typeof(RectTransform), typeof(TouchInputButton));
        Make("Canvas/IntroImage", typeof(RectTransform), typeof(IntroImageFadeInOutEffect)).SetActive(false);
        Make("Canvas3D", typeof(RectTransform), typeof(Canvas));
        Make("Canvas3D/HUD/FarmLevelIndicator", typeof(FarmLevelController));
        Make("Canvas3D/HUD/FarmLoveIndicator", typeof(FarmLoveController));
        Make("Canvas3D/HUD", typeof(RectTransform), typeof(HUD));

        Make("Backend", typeof(Backend));
        Make("UIController", typeof(UIController), typeof(HUDItemAnimator));
    }

    /// <summary>The intro farm: one of each kind the intro starts that the game scene lacks (a producing animal, a fruit tree, a field with its default crop; the fisherman is its built production building).</summary>
    private static void BuildIntroScene()
    {
        BuildModeFarm();
    }

    /// <summary>The demo farm: what the demo starts, and the workshop it parks the tractor beside.</summary>
    private static void BuildDemoScene()
    {
        BuildModeFarm();
        Make("Workshop", typeof(Workshop)).transform.position = new Vector3(-12f, 0f, 12f);
    }

    /// <summary>A mode's farm objects stand at the scene's root: they join the map when placed.</summary>
    private static void BuildModeFarm()
    {
        Make("Henhouse", typeof(Henhouse)).transform.position = new Vector3(-12f, 0f, -12f);
        GameObject chicken = Make("Henhouse/Chicken", typeof(Rigidbody), typeof(BoxCollider), typeof(Chicken));
        chicken.tag = "Animal";
        chicken.layer = LayerMask.NameToLayer("Animals");
        chicken.GetComponent<Rigidbody>().isKinematic = true;
        Make("AppleTree", typeof(AppleTree)).transform.position = new Vector3(-20f, 0f, -4f);
        GameObject field = Make("Field", typeof(Field));
        field.transform.position = new Vector3(-12f, 0f, -4f);
        field.GetComponent<Field>().defaultTypeIndex = 0;
    }
}
