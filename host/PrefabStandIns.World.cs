// The start: the least object graph of the world's prefabs (buildings' parts, tractor, fish, disco layer) the game instantiates on a job's path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    static partial void RegisterWorld()
    {
        Prefab(Prefabs.BUILDING_GIFT_BOX, null, typeof(BuildingGiftBox));
        Prefab(Prefabs.SCAFFOLDING, null, typeof(Scaffolding));
        Prefab(Prefabs.DROP_DUST, null, typeof(ParticleSystem));
        Prefab("Prefabs/FX/RepairDust", p => Part(p, "Dust", typeof(ParticleSystem)));
        Prefab("Prefabs/AreaForSaleFence", null, typeof(AreaForSaleFence));
        Prefab(Prefabs.UI_DISCO_LAYER, p => Part(p, "DiscoBall", typeof(Image), typeof(Animator)), typeof(RectTransform), typeof(DiscoLayer));
        Prefab(Prefabs.UI_CINEMA_PANEL, p =>
        {
            Part(p, "Wrapper/CurtainPanel/AdImage", typeof(Image));
            Part(p, "Wrapper/CurtainPanel/CurtainRight", typeof(Animator));
            Part(p, "Wrapper/CurtainPanel/CurtainLeft", typeof(Animator));
            Part(p, "Wrapper/Ticket", typeof(Image), typeof(Animator));
            Part(p, "Wrapper/Ticket/TicketAvailable/Reward", typeof(Text));
            Part(p, "Wrapper/Ticket/TicketAvailable/RewardText", typeof(Text));
            Part(p, "Wrapper/Ticket/TicketAvailable/WatchButton", typeof(Button), typeof(ButtonTransitionAnimator));
            Part(p, "Wrapper/Ticket/TicketUnavailable/Text", typeof(Text));
            Part(p, "Wrapper/BonusRewardPanel/ProgressBar", typeof(ProgressBar));
            Part(p, "Wrapper/BonusRewardPanel/Description", typeof(Text));
            p.AddComponent<CinemaPanel>();
        }, typeof(RectTransform));
        Prefab(Prefabs.UI_CHRISTMAS_GIFT_TREE_PANEL, p =>
        {
            foreach (string text in new[] { "Description", "Counter", "Timer", "AdButton/Text", "GiftWrapper/Count" })
            {
                Part(p, "Content/" + text, typeof(Text));
            }
            // The panel wakes before its buttons: their animators hold their button as the prefab saved it.
            foreach (string button in new[] { "Content/AdButton", "Content/ClaimButton" })
            {
                GameObject part = Part(p, button, typeof(Button), typeof(ButtonTransitionAnimator));
                Serialized(part.GetComponent<ButtonTransitionAnimator>(), "_button", part.GetComponent<Button>());
            }
            Part(p, "Content/GiftWrapper/Icon", typeof(Image), typeof(Button));
            p.AddComponent<ChristmasGiftTreePanel>();
        }, typeof(RectTransform));
        // The tractor: a 2 x 1.5 x 3 body on four wheels (rear axle driven, front one steering), harrows behind; parked, its body is kinematic.
        Prefab("Prefabs/Vehicles/Tractor", tractor =>
        {
            tractor.tag = "Player";
            BoxCollider body = Part(tractor, "Body", typeof(MeshRenderer), typeof(BoxCollider)).GetComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.75f, 0f);
            body.size = new Vector3(2f, 1.5f, 3f);
            BoxCollider harrows = Part(tractor, "Harrows", typeof(BoxCollider)).GetComponent<BoxCollider>();
            harrows.transform.localPosition = new Vector3(0f, 0.25f, -2.25f);
            harrows.size = new Vector3(2.4f, 0.5f, 1f);
            harrows.isTrigger = true;
            Part(tractor, "Cargo/DeliveryBoxes/Boxes");
            Part(tractor, "Cargo/DeliveryReward/Particles", typeof(ParticleSystem));
            Part(tractor, "Arrow");
            var axles = new List<WheelVehicle.AxleInfo>();
            foreach (float z in new[] { 1f, -1f })
            {
                var axle = new WheelVehicle.AxleInfo { steering = z > 0f, motor = z < 0f };
                axle.leftWheel = Wheel(tractor, (z > 0f ? "Front" : "Rear") + "LeftWheel", new Vector3(-1f, 0.5f, z));
                axle.rightWheel = Wheel(tractor, (z > 0f ? "Front" : "Rear") + "RightWheel", new Vector3(1f, 0.5f, z));
                axle.leftParticle = axle.leftWheel.transform.Find("Dust").GetComponent<ParticleSystem>();
                axle.rightParticle = axle.rightWheel.transform.Find("Dust").GetComponent<ParticleSystem>();
                axles.Add(axle);
            }
            tractor.GetComponent<TractorController>().axleInfos = axles;
            foreach (Transform part in tractor.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.layer = LayerMask.NameToLayer("Vehicle");
            }
            Rigidbody rigidbody = tractor.GetComponent<Rigidbody>();
            rigidbody.isKinematic = true;
            rigidbody.mass = 400f;
            rigidbody.drag = 0.5f;
        }, typeof(Rigidbody), typeof(TractorController));
        // A pet's toys fly as bodies and land on what they touch; a toy is smaller than the pet (a tap on the pet playing with it finds the pet).
        foreach (Type toy in typeof(Toy).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Toy)) && !t.IsAbstract))
        {
            Prefab("Prefabs/Toys/" + toy.Name, p => p.GetComponent<BoxCollider>().size = Vector3.one * 0.5f, typeof(Rigidbody), typeof(BoxCollider));
        }
        Prefab(Prefabs.OBJECT_WILD_ANIMAL_TREASURE, p => { Part(p, "CasketClosed"); Part(p, "CasketOpened"); }, typeof(Rigidbody), typeof(BoxCollider), typeof(WildAnimalTreasure));
        Prefab("Prefabs/UI/PromoGuyBubble", p => Part(p, "Bubble/Text", typeof(Text), typeof(TextSpeechAnimator)), typeof(RectTransform));
        Prefab("Prefabs/UI/VisitorTipBubble", p => Part(p, "Bubble/Text", typeof(Text), typeof(Button)), typeof(RectTransform));
        // A field's model: its crops, a 4 x 4 trigger on the Crops layer that the tractor's harrows pass over.
        Prefab("Prefabs/Buildings/Field/FieldLevel1", p =>
        {
            GameObject crops = Part(p, "Crops", typeof(BoxCollider));
            crops.layer = LayerMask.NameToLayer("Crops");
            crops.GetComponent<BoxCollider>().center = new Vector3(0f, 0.25f, 0f);
            crops.GetComponent<BoxCollider>().size = new Vector3(4f, 0.5f, 4f);
            crops.GetComponent<BoxCollider>().isTrigger = true;
        });
        // One hooked-fish model per row of the Fish sheet.
        string sheet = File.ReadAllText(Path.Combine(Headless.ResourcesPath, "Params", "Fish.json"));
        foreach (string fish in System.Text.Json.Nodes.JsonNode.Parse(sheet).AsObject().Select(p => p.Key))
        {
            Prefab("Prefabs/Buildings/Fisherman/" + fish, null, typeof(FishComponent), typeof(FishMovementController));
        }
    }

    /// <summary>A wheel collider at a local position, with its visual wheel as first child and its dust.</summary>
    static WheelCollider Wheel(GameObject vehicle, string name, Vector3 position)
    {
        GameObject wheel = Part(vehicle, name, typeof(WheelCollider));
        wheel.transform.localPosition = position;
        Part(wheel, "Model");
        Part(wheel, "Dust", typeof(ParticleSystem));
        return wheel.GetComponent<WheelCollider>();
    }
}
