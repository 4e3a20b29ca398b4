using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The engine stand-in as the game leans on it: instantiated copies, physics queries and contacts, bodies, wheels and touches.</summary>
public class EngineTests
{
    /// <summary>Each notification toggle is a copy of one prefab: turning one kind off leaves the others on (copies shared their listeners).</summary>
    [Fact]
    public void CopiesOfOnePrefabKeepTheirOwnListeners()
    {
        using (var game = LoadedGame.Start())
        {
            UIController.instance.ShowSettingsPanel();
            game.RunFrames(5);
            Object.FindObjectOfType<SettingsView>().Show(1);
            game.RunFrames(2);
            Toggle[] toggles = Object.FindObjectOfType<NotificationsPanel>().GetComponentsInChildren<Toggle>();
            Assert.Equal(5, toggles.Length);
            toggles[(int)Notifications.NOTIF_TYPE.EVENTS].isOn = false;
            Assert.False(GameController.notifications.GetNotificationsActive(Notifications.NOTIF_TYPE.EVENTS));
            Assert.True(GameController.notifications.GetNotificationsActive(Notifications.NOTIF_TYPE.CROPS));
        }
    }

    /// <summary>A finger put down and lifted on the tractor, handed to Headless, reaches its OnClick through the camera's ray: its engine starts.</summary>
    [Fact]
    public void TapReachesAMapObjectsOnClick()
    {
        using (var game = LoadedGame.Start())
        {
            Assert.True(game.RunUntil(() => GameController.tractor != null, 60));
            TractorController tractor = GameController.tractor;
            Vector2 point = Camera.main.WorldToScreenPoint(tractor.transform.Find("Body").GetComponent<Collider>().bounds.center);
            Headless.TouchDown(0, point);
            game.RunFrames(2);
            Assert.False(tractor.engineOn);
            Headless.TouchUp(0);
            game.RunFrames(2);
            Assert.True(tractor.engineOn);
        }
    }

    /// <summary>The tractor, started, harrows down and Forward held by a finger, rolls onto a ready field ahead: its crop is harvested into the storage.</summary>
    [Fact]
    public void TractorDrivenOntoAReadyFieldWithHarrowsDownHarvestsIt()
    {
        using (var game = LoadedGame.Start())
        {
            Assert.True(game.RunUntil(() => GameController.tractor != null, 60));
            TractorController tractor = GameController.tractor;
            Field field = (Field)ES2UserTypeSupport.CreateComponent(typeof(Field));
            field.transform.position = tractor.transform.position + tractor.transform.forward * 8f;
            field.StartConstruction(true);
            Recipe recipe = field.GetRecipes().First();
            field.productionController.StartProduction(recipe);
            field.productionController.RushProduction(new ProductCount(typeof(Gems), 0));
            game.RunFrames(2);
            Assert.True(field.productionController.IsProductReady());
            System.Type crop = recipe.reward.items.First(pc => typeof(FieldProduct).IsAssignableFrom(pc.type)).type;
            int stored = Storage.GetCount(crop);

            Assert.True(tractor.OnClick(null));
            UIController.tractorPanel.Find("HarvestButton").GetComponent<Button>().onClick.Invoke();
            Headless.TouchDown(1, new Vector2(1200f, 100f));
            game.RunFrames(1);
            ExecuteEvents.Execute(UIController.tractorPanel.Find("ForwardButton").gameObject, new PointerEventData(EventSystem.current) { pointerId = 1 }, ExecuteEvents.pointerDownHandler);
            Assert.True(game.RunUntil(() => !field.productionController.IsProductReady(), 150));
            Headless.TouchUp(1);
            Assert.True(tractor.transform.position.z > field.transform.position.z - 2f);
            Assert.True(Storage.GetCount(crop) > stored);
        }
    }

    /// <summary>In a development build, a flurry of taps (two fingers a frame, more than 24 new touches within 0.6 s) opens the developer console.</summary>
    [Fact]
    public void FlurryOfTouchesOpensTheConsole()
    {
        Headless.DevelopmentBuild = true;
        try
        {
            using (var game = LoadedGame.Start())
            {
                var console = GameObject.Find("Canvas/Console").GetComponent<Wenzil.Console.ConsoleUI>();
                Assert.False(console.isConsoleOpen);
                for (int frame = 0; frame < 12 && !console.isConsoleOpen; frame++)
                {
                    Headless.TouchDown(2 * frame, new Vector2(100f, 600f));
                    Headless.TouchDown(2 * frame + 1, new Vector2(200f, 600f));
                    game.RunFrames(1);
                    Headless.TouchUp(2 * frame);
                    Headless.TouchUp(2 * frame + 1);
                }
                Assert.True(console.isConsoleOpen);
            }
        }
        finally
        {
            Headless.DevelopmentBuild = false;
        }
    }
}
