using System.Linq;
using UnityEngine;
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
}
