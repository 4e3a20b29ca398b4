// The start: the least object graph of the farm's prefabs (panels of production, animals, storage, pets and collectibles) the game instantiates on a job's path.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class PrefabStandIns
{
    static partial void RegisterFarm()
    {
        // Preloaded panels keep their component on the prefab (a component added to a pooled, inactive copy would wake too late).
        Prefab(Prefabs.UI_ALERT_DIALOG, null, typeof(RectTransform), typeof(AlertDialog));
        Prefab(Prefabs.UI_PET_INFO_PANEL, p =>
        {
            // The pet's panel takes the right of the screen (the framed pet stays in the free space on its left);
            // its action rows lie in it, so a press on a row does not dismiss it.
            OnTheRight(p);
            p.AddComponent<PetInfoPanel>();
        }, typeof(RectTransform));

        // An animal building's panel takes the right of the screen like the pet's; its action rows (feed, collect) lie in it.
        Prefab(Prefabs.UI_ANIMAL_BUILDING_INFO_PANEL, p =>
        {
            OnTheRight(p);
            p.AddComponent<AnimalBuildingInfoPanel>();
        }, typeof(RectTransform));
        // An action row of the floating panels (the panel adds its icon and badge): a rectangle without size, as the overlay
        // canvas here measures in pixels and a swipe from the row takes its width for world units.
        Prefab(RecyclerAdapter.ACTION_ROW_PREFAB, p => ((RectTransform)p.transform).sizeDelta = Vector2.zero, typeof(RectTransform));

        // A farm animal's panel content: name, hearts, the hats and glasses switches; a pet's also its four need bars.
        Prefab(Prefabs.UI_PET_PANEL_CONTENT, p =>
        {
            AnimalPanelContent(p);
            foreach (string need in new[] { "FunStatus", "FeedStatus", "HealthStatus", "EnergyStatus" })
            {
                Part(p, need + "/Image", typeof(Image));
                Part(p, need, typeof(CheckableButton), typeof(ProgressButton), typeof(ProgressBarIndicator));
            }
        }, typeof(RectTransform));

        // A new collectible card: it is revealed with a tap on the panel.
        Prefab(Prefabs.UI_BONUS_ITEM_PANEL, p =>
        {
            Part(p, "Title", typeof(Text));
            Part(p, "Subtitle", typeof(Text));
            Part(p, "Button", typeof(Button));
            GameObject card = Part(p, "ItemSlot/CollectibleListItem", typeof(CollectibleListItem));
            Part(card, "Locked", typeof(Image));
            Part(card, "Unlocked/Bg", typeof(Image));
            Part(card, "Unlocked/ProgressIndicator/ProgressBarFrame", typeof(Image));
            Part(card, "Unlocked/ProgressIndicator", typeof(ProgressBar), typeof(CollectibleItemIndicator));
            Part(card, "Unlocked/Card/Image", typeof(Image));
            Part(card, "Unlocked/Card/Name", typeof(Text));
            Part(p, "ItemSlot", typeof(Animator));
            p.AddComponent<BonusItemPanel>();
        }, typeof(RectTransform));

        // A producing animal's panel: its production status with the rush button.
        Prefab("Prefabs/UI/ProducingAnimalPanel", null, typeof(RectTransform), typeof(ProducingAnimalPanel));
        Prefab(Prefabs.UI_ANIMAL_PANEL_CONTENT, p =>
        {
            // Its switches are feed, hats, glasses (ProducingAnimalPanel's 0, 1, 2).
            Part(p, "ActionSwitch/Feed", typeof(CheckableButton));
            AnimalPanelContent(p);
            Part(p, "StatusBar/Idle/Text", typeof(Text));
            Part(p, "StatusBar/Product/Image", typeof(Image));
            Part(p, "StatusBar/ProgressBar", typeof(ProgressBar));
            Part(p, "StatusBar/RushButton/Text", typeof(Text));
            Part(p, "StatusBar/RushButton", typeof(RushButton));
            Part(p, "HelpButton", typeof(Button));
        }, typeof(RectTransform));

        // The cloud over a map object (a product ready, a need): bubble, icon with its shadow, hovering.
        Prefab(Prefabs.UI_CLOUD_MESSAGE, p =>
        {
            Part(p, "Cloud", typeof(Image));
            Part(p, "Cloud/MessageIcon", typeof(Image), typeof(Shadow));
        }, typeof(RectTransform), typeof(Canvas), typeof(HoveringObject), typeof(ButtonTransitionAnimator), typeof(CloudMessage));

        // Droppings left by the farm animals.
        Prefab(Prefabs.POO, null, typeof(Poo));

        // The beehive's model: finished honey waits on its spawn point.
        Prefab("Prefabs/Buildings/Beehive/BeehiveLevel1", p => Part(p, "SpawnPoint"));

        // Barn and silo upgrade: one row per upgrade resource.
        Prefab(Prefabs.UI_STORAGE_BUILDING_UPGRADE_PANEL, p =>
        {
            Part(p, "Wrapper/Content/UpgradeButton", typeof(Button), typeof(ButtonTransitionAnimator));
            Part(p, "Wrapper/Indicator/Text", typeof(Text));
            Part(p, "Wrapper/Indicator/Stats/Capacity/Label", typeof(Text));
            Part(p, "Wrapper/Indicator/Stats/Capacity/LabelUpgrade", typeof(Text));
            Part(p, "Wrapper/Indicator/Stats/Capacity/Image", typeof(Image));
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Part(p, "Wrapper/Content/Row" + i, typeof(ListItem));
                row.transform.SetSiblingIndex(i);
                Part(row, "Image", typeof(Image));
                Part(row, "Text", typeof(Text));
                Part(row, "Check", typeof(Image));
                Part(row, "RushButton/Text", typeof(Text));
                Part(row, "RushButton", typeof(RushButton));
            }
            p.AddComponent<StorageBuildingUpgradePanel>();
        }, typeof(RectTransform));
    }

    /// <summary>A floating panel takes the right of the screen (the framed object stays in the free space on its left).</summary>
    static void OnTheRight(GameObject p)
    {
        RectTransform rect = (RectTransform)p.transform;
        rect.anchorMin = new Vector2(0.6f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.sizeDelta = Vector2.zero;
    }

    static void AnimalPanelContent(GameObject p)
    {
        Part(p, "Name", typeof(InputField));
        Part(p, "ActionSwitch/Hats/Icon", typeof(Image));
        Part(p, "ActionSwitch/Hats", typeof(CheckableButton));
        Part(p, "ActionSwitch/Glasses/Icon", typeof(Image));
        Part(p, "ActionSwitch/Glasses", typeof(CheckableButton));
        Part(p, "Hearts", typeof(ToggleBar));
        p.AddComponent<CheckableButtonGroup>();
    }
}
