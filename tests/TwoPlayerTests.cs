using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Two players on one machine: two data folders sharing one server folder and one device
/// cloud folder. (Messages the server publishes reaching the game: OnlineTests.)
/// </summary>
public class TwoPlayerTests
{
    [Fact]
    public void SecondPlayerFindsTheFirstAndIsOfferedItsCloudFarm()
    {
        string server = Engine.NewDataPath(), cloud = Engine.NewDataPath(), first;
        using (var game = new GameHost(Engine.NewDataPath(), server, cloud))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            first = GameController.playerManager.playerId;
            GameController.instance.RenameFarm("First Farm");
            Assert.True(game.RunUntil(() => (string)game.server.Store.FindPlayer(new JsonObject { ["propertyName"] = "id", ["array"] = new JsonArray(first) })["name"] == "First Farm", 300));
            game.QuitSaved();
        }
        using (var game = new GameHost(Engine.NewDataPath(), server, cloud))
        {
            game.Start();
            Assert.True(game.RunUntil(() => GameHost.isLoaded && Panel.current is CloudSaveConflictPanel, 3000));
            Assert.NotEqual(first, GameController.playerManager.playerId);
            Player found = null;
            GameController.socialListsManager.FindPlayerByTag(PlayerManager.PlayerIdToTag(first), p => found = p);
            Assert.True(game.RunUntil(() => found != null, 300));
            Assert.Equal("First Farm", found.name);
            // The player takes the cloud copy (taps in a frame, as input comes): the first player's farm is loaded here.
            var panel = Panel.current.transform;
            Headless.Post(() => {
                panel.Find("Wrapper/Content/CloudStateButton").GetComponent<Button>().onClick.Invoke();
                panel.Find("Wrapper/ConfirmButton").GetComponent<Button>().onClick.Invoke();
            });
            Assert.True(game.RunUntil(() => GameHost.isLoaded && GameController.farmName == "First Farm", 3000));
            Assert.Equal(first, GameController.playerManager.playerId);
        }
    }
}
