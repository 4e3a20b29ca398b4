using Xunit;

/// <summary>The HUD's shop button toggles the shop: a second tap closes it (its listener was once replaced by a plain "show").</summary>
public class HudTests
{
    [Fact]
    public void ShopButtonOpensAndClosesTheShop()
    {
        using (var game = LoadedGame.Start())
        {
            UIController.hud.shopButton.onClick.Invoke();
            Assert.True(game.RunUntil(() => Panel.IsShowing<ShopPanel>(), 60));
            UIController.hud.shopButton.onClick.Invoke();
            Assert.True(game.RunUntil(() => !Panel.IsShowing<ShopPanel>(), 60));
        }
    }
}
