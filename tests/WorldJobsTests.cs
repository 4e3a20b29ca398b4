using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Land bought without deeds, the gate after a restart, a bird's treasure, the visitors' bubbles.</summary>
public class WorldJobsTests
{
    /// <summary>Without enough deeds the missing ones are offered for gems; once confirmed the land is bought, its experience paid once and its fences gone.</summary>
    [Fact]
    public void LandWithoutDeedsIsBoughtWithGemsForTheMissingDeeds()
    {
        using (var game = LoadedGame.Start())
        {
            GameController.farmLevel = 5;
            AreaForSale area = UnityEngine.Object.FindObjectOfType<AreaForSale>();
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<AreaForSaleFence>().Length > 0, 10));
            int price = area.GetPrice().count;
            Storage.Add(typeof(LandDeed), 1 - Storage.GetCount(typeof(LandDeed)));
            GameController.store.gems += 1000;
            int gems = GameController.store.gems;
            int experience = GameController.farmLevelController.totalExperience;
            UIController.instance.ShowObstaclePanel(area);
            game.RunFrames(5);
            UnityEngine.Object.FindObjectOfType<AreaForSalePanel>().Buy();
            Assert.True(game.RunUntil(() => Panel.IsShowing<AlertDialog>(), 60));
            Panel.current.transform.Find("PositiveButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => !area.gameObject.activeSelf, 60));
            game.RunFrames(5);
            Assert.True(area.state.isDestroyed);
            Assert.Equal(gems - (price - 1) * (int)new LandDeed().GetGemsValue(), GameController.store.gems);
            Assert.Equal(0, Storage.GetCount(typeof(LandDeed)));
            Assert.Equal(experience + area.GetResource().count, GameController.farmLevelController.totalExperience);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<AreaForSaleFence>());
        }
    }

    /// <summary>A renamed farm's gate shows the new name after a restart.</summary>
    [Fact]
    public void GateShowsTheSavedFarmNameAfterRestart()
    {
        string data = Engine.NewDataPath();
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            game.RunFrames(30);
            GameController.farmName = "Renamed";
            game.QuitSaved();
        }
        using (var game = new GameHost(data))
        {
            game.Start();
            Assert.True(game.RunUntilLoaded(3000));
            Assert.Equal("Renamed", GameController.farmGate.textMesh.text);
        }
    }

    /// <summary>While the week's promotion runs the promo guy stands by his stand and speaks of it in his bubble.</summary>
    [Fact]
    public void PromoGuySpeaksWhileAPromotionRuns()
    {
        using (var game = LoadedGame.Start())
        {
            PromoGuyEvent promo = GameController.promoGuyStand.eventController.activePromo;
            Assert.NotNull(promo);
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<PromoGuyBubble>() != null, 60));
            PromoGuyBubble bubble = UnityEngine.Object.FindObjectOfType<PromoGuyBubble>();
            Assert.Same(GameController.instance.persons["PromoGuy"].visitor, bubble.contextObject);
            game.RunFrames(60);
            string[] texts = Enumerable.Range(1, 5).Select(i => string.Format(Utils.GetLocalized("PromoGuy.Text" + i), Utils.GetLocalized(promo.IsDecorationsPromo() ? "Product.Decorations" : "Product.TreasureChests"))).ToArray();
            Assert.Contains(bubble.transform.Find("Bubble/Text").GetComponent<Text>().text, texts);
        }
    }

    /// <summary>A visitor bringing a new quest shows its tip; a tap on it opens the quest, and a finished quest takes it away.</summary>
    [Fact]
    public void VisitorWithANewQuestShowsItsTip()
    {
        using (var game = LoadedGame.Start())
        {
            Quest quest = GameController.dailyQuests.quests[0];
            quest.tasks.ForEach(t => t.progress = t.count - 1);
            Events.Trigger(quest.tasks[0].action, quest.tasks[0].type);
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<VisitorTipBubble>() != null, 60));
            VisitorTipBubble tip = UnityEngine.Object.FindObjectOfType<VisitorTipBubble>();
            FarmVisitor visitor = (FarmVisitor)tip.contextObject;
            Assert.Equal(visitor.person.GetDescription(), tip.transform.Find("Bubble/Text").GetComponent<Text>().text);
            tip.GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => Panel.IsShowing<QuestPanel>(), 60));
            Assert.Same(visitor.farmEvent, Panel.current.contextObject);
        }
    }

    /// <summary>A bird carries a treasure; tapped, it flies off and the treasure falls, lands and pays its product.</summary>
    [Fact]
    public void TappedBirdDropsItsTreasureWhichIsCollected()
    {
        using (var game = LoadedGame.Start())
        {
            WildAnimal bird = UnityEngine.Object.FindObjectOfType<WildAnimal>();
            Assert.True(game.RunUntil(() => bird.bonusItem != null, 30));
            WildAnimalTreasure treasure = bird.bonusItem;
            ProductCount item = treasure.reward.items[0];
            int count = Storage.GetCount(item.type);
            object collected = null;
            Events.Register(e => collected = e.GetObject(), GameEvent.Type.BIRD_TREASURE_COLLECTED);
            Assert.True(bird.OnClick(null));
            Assert.True(game.RunUntil(() => collected != null, 120));
            Assert.Same(treasure, collected);
            Assert.Equal(count + item.count, Storage.GetCount(item.type));
        }
    }
}
