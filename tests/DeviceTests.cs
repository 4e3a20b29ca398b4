using System.Linq;
using Firebase.Analytics;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Local notifications, analytics and clipboard on a loaded farm.</summary>
public class DeviceTests
{
    [Fact]
    public void CopyTagButtonPutsThePlayersTagOnTheClipboard()
    {
        using (GameHost game = LoadedGame.Start())
        {
            // The social panel's search tab, with the children it looks up.
            Scenes.Make("Canvas/Invites/Header/SearchButton/Label", typeof(Text));
            Scenes.Make("Canvas/Invites/Header/SearchButton", typeof(Button));
            Scenes.Make("Canvas/Invites/Header/Search/Tag", typeof(InputField));
            Scenes.Make("Canvas/Invites/Header/PlayersTag", typeof(Text));
            Scenes.Make("Canvas/Invites/Header/ShareTag", typeof(Button));
            Scenes.Make("Canvas/Invites/Header/CopyTag", typeof(Button));
            // InvitesView is made last, after the children it looks up.
            Scenes.Make("Canvas/Invites", typeof(InvitesView));

            GameObject.Find("Canvas/Invites/Header/CopyTag").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(GameController.playerManager.playerTag, UniClipboard.GetText());
        }
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheUpcomingNotifications()
    {
        using (GameHost game = LoadedGame.Start())
        {
            var service = NPBinding.NotificationService;
            // Only notifications added after this count belong to the pause below.
            int before = service.scheduledNotifications.Count;
            // Events are off, so the fisherman's notice is the only one expected.
            GameController.notifications.SetNotificationsActive(Notifications.NOTIF_TYPE.EVENTS, false);
            Headless.Pause(true);
            // The fisherman is at work and announced; events are switched off.
            Assert.Equal(new[] { "Fisherman has finished its work!" }, service.scheduledNotifications.Skip(before).Select(n => n.AlertBody));
            // The notice is set for a later time, not fired at once.
            Assert.True(service.scheduledNotifications[before].FireDate > Utils.CurrentTime());

            Headless.Pause(false);
            // Coming back from the background removes what the pause scheduled, leaving the count
            // as before.
            Assert.Equal(before, service.scheduledNotifications.Count);
        }
    }

    [Fact]
    public void LevelUpIsRecordedByBothAnalytics()
    {
        using (GameHost game = LoadedGame.Start())
        {
            // Exactly the experience missing for the next level, so the farm rises one level.
            ProductCount.Exp(GameController.farmLevelController.experienceForNextLevel).Collect();
            // Read after the collect, so this is the new level.
            string level = GameController.farmLevel.ToString();
            Assert.Contains("Design:FARM_LEVEL:" + level, GameAnalytics.recordedEvents);
            // Firebase gets the level as its single parameter, as a string.
            Assert.Contains(FirebaseAnalytics.loggedEvents, e => e.Name == "FARM_LEVEL" && (string)e.Parameters.Single().Value == level);
        }
    }
}
