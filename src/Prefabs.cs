/*
 * Holds the Resources paths of prefabs as string constants and builds the paths of building,
 * construction-stage and decoration models from a building's family and level or from a type's
 * name. Every path has the form Prefabs/<folder>/<asset>, relative to a Resources folder and
 * without a file extension, which is the form Unity's Resources loading expects. Nothing here
 * loads or checks an asset, so a path that names no asset only shows up when a caller loads it.
 * Being const, the fixed paths are compiled into the code that uses them.
 */
using System;

/// <summary>
/// Resources paths of the prefabs the game loads through ObjectPool.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// The constants run in ASCII order of their names rather than by folder, so the Buildings, FX,
	/// Objects and Shadows entries are mixed before the UI_ block. An underscore sorts after
	/// letters, so UI_ACHIEVEMENTS_INFO_PANEL comes before UI_ACHIEVEMENT_ITEM. Keeping that order
	/// makes a new entry easy to place and a duplicate easy to spot.
	/// </summary>
	public const string BUILDING_GIFT_BOX = "Prefabs/Buildings/BuildingGiftBox";
	public const string DROP_DUST = "Prefabs/FX/DropDust";
	public const string FIREWORKS = "Prefabs/FX/Fireworks";
	public const string HIGHLIGHT = "Prefabs/FX/Highlight";
	public const string OBJECT_LONG_CLICK_ARROW = "Prefabs/Objects/LongClickArrow";
	public const string OBJECT_WILD_ANIMAL_TREASURE = "Prefabs/Objects/WildAnimalTreasure";
	public const string PARTICLES_AREA_FOR_SALE = "Prefabs/FX/ParticlesAreaForSale";
	public const string POO = "Prefabs/Objects/Poo";
	public const string SCAFFOLDING = "Prefabs/Buildings/Scaffolding";
	/// <summary>
	/// Each value must match the asset's folder and file name exactly, so moving or renaming a
	/// prefab in the project means changing its string here as well.
	/// </summary>
	public const string SHADOW_SQUARE_FLAT = "Prefabs/Shadows/SquareFlat";
	public const string SHADOW_SQUARE_FLAT_BIG = "Prefabs/Shadows/SquareFlatBig";
	public const string SPARKLES = "Prefabs/FX/Sparkles";
	/// <summary>
	/// From here on every path lies in Prefabs/UI, and each constant name follows its asset name
	/// word by word in upper case. The file name of a new UI prefab therefore gives its constant
	/// name.
	/// </summary>
	public const string UI_ACHIEVEMENTS_INFO_PANEL = "Prefabs/UI/AchievementsInfoPanel";
	public const string UI_ACHIEVEMENT_ITEM = "Prefabs/UI/AchievementItem";
	public const string UI_ACHIEVEMENT_UNLOCKED_VIEW = "Prefabs/UI/AchievementUnlockedView";
	public const string UI_ADS_PANEL = "Prefabs/UI/AdsPanel";
	public const string UI_ALERT_DIALOG = "Prefabs/UI/AlertDialog";
	public const string UI_ANIMALS_PANEL = "Prefabs/UI/AnimalsPanel";
	public const string UI_ANIMAL_BUILDING_INFO_PANEL = "Prefabs/UI/AnimalBuildingInfoPanel";
	public const string UI_ANIMAL_PANEL_CONTENT = "Prefabs/UI/AnimalPanelContent";
	public const string UI_AREA_FOR_SALE_PANEL = "Prefabs/UI/AreaForSalePanel";
	public const string UI_BONUS_ITEM_PANEL = "Prefabs/UI/BonusItemPanel";
	public const string UI_BUILDING_CONSTRUCTION_PANEL = "Prefabs/UI/BuildingConstructionPanel";
	public const string UI_BUILDING_INFO_PANEL = "Prefabs/UI/BuildingInfoPanel";
	public const string UI_BUILDING_UPGRADE_PANEL = "Prefabs/UI/BuildingUpgradePanel";
	public const string UI_CHRISTMAS_GIFT_PANEL = "Prefabs/UI/ChristmasGiftPanel";
	public const string UI_CHRISTMAS_GIFT_TREE_PANEL = "Prefabs/UI/ChristmasGiftTreePanel";
	public const string UI_CINEMA_PANEL = "Prefabs/UI/CinemaPanel";
	public const string UI_CLOUD_MESSAGE = "Prefabs/UI/CloudMessage";
	public const string UI_CLOUD_SAVE_CONFLICT_PANEL = "Prefabs/UI/CloudSaveConflictPanel";
	public const string UI_COLLECTIBLES_PANEL = "Prefabs/UI/CollectiblesPanel";
	public const string UI_COLLECTIBLE_LIST_ITEM = "Prefabs/UI/CollectibleListItem";
	public const string UI_COMPETITION_REWARD_VIEW = "Prefabs/UI/CompetitionRewardView";
	public const string UI_CURRENCY_PANEL = "Prefabs/UI/CurrencyPanel";
	public const string UI_DECORATIONS_STORAGE_PANEL = "Prefabs/UI/DecorationsStoragePanel";
	public const string UI_DIALOG = "Prefabs/UI/Dialog";
	public const string UI_DISCO_LAYER = "Prefabs/UI/DiscoLayer";
	public const string UI_DISCO_PANEL = "Prefabs/UI/DiscoPanel";
	public const string UI_EVENTS_PANEL = "Prefabs/UI/EventsPanel";
	public const string UI_FACEBOOK_FRIENDS_VIEW = "Prefabs/UI/FacebookFriendsView";
	public const string UI_FACEBOOK_LOGIN_VIEW = "Prefabs/UI/FacebookLoginView";
	public const string UI_FARMERS_DIARY_ATLAS_PAGE = "Prefabs/UI/FarmersDiaryAtlasPage";
	public const string UI_FARMERS_DIARY_DUTIES_PAGE = "Prefabs/UI/FarmersDiaryDutiesPage";
	public const string UI_FARMERS_DIARY_FRONT = "Prefabs/UI/FarmersDiaryFront";
	public const string UI_FARMERS_DIARY_PANEL = "Prefabs/UI/FarmersDiaryPanel";
	public const string UI_FARMERS_DIARY_PLAYER_PAGE = "Prefabs/UI/FarmersDiaryPlayerPage";
	public const string UI_FARMERS_DIARY_STATS_PAGE = "Prefabs/UI/FarmersDiaryStatsPage";
	public const string UI_FARMERS_DIARY_WEATHER_PAGE = "Prefabs/UI/FarmersDiaryWeatherPage";
	public const string UI_FARM_LEVEL_TRESHOLD_VIEW = "Prefabs/UI/FarmLevelTresholdView";
	public const string UI_FISHING_BOOK_PANEL = "Prefabs/UI/FishingBookPanel";
	public const string UI_FISHING_SCORE_ITEM = "Prefabs/UI/FishingScoreItem";
	public const string UI_FISHING_SECTOR_UPGRADE_PANEL = "Prefabs/UI/FishingSectorUpgradePanel";
	public const string UI_FISH_CAUGHT_PANEL = "Prefabs/UI/FishCaughtPanel";
	public const string UI_GAMECENTER_LOGIN_VIEW = "Prefabs/UI/GamecenterLoginView";
	public const string UI_GATE_VIEW = "Prefabs/UI/GateView";
	public const string UI_GLOBAL_BONUS_PANEL = "Prefabs/UI/GlobalBonusPanel";
	public const string UI_GLOBAL_BONUS_VIEW = "Prefabs/UI/GlobalBonusView";
	public const string UI_GLOBAL_EVENT_STARTED_VIEW = "Prefabs/UI/GlobalEventStartedView";
	public const string UI_GLOBAL_LEADERBOARD_VIEW = "Prefabs/UI/GlobalLeaderboardView";
	public const string UI_HINTS_ANIMAL_FEED_INFO_VIEW = "Prefabs/UI/HintsAnimalFeedInfoView";
	public const string UI_HINTS_ANIMAL_GADGETS_INFO_VIEW = "Prefabs/UI/HintsAnimalGadgetsInfoView";
	public const string UI_HINTS_BUILDINGS_INFO_VIEW = "Prefabs/UI/HintsBuildingsInfoView";
	public const string UI_HINTS_FIELDS_INFO_VIEW = "Prefabs/UI/HintsFieldsInfoView";
	public const string UI_HINTS_FIELDS_SOW_INFO_VIEW = "Prefabs/UI/HintsFieldsSowInfoView";
	public const string UI_HINTS_FISHING_INFO_VIEW = "Prefabs/UI/HintsFishingInfoView";
	public const string UI_HINTS_FISHIN_RODS_INFO_VIEW = "Prefabs/UI/HintsFishinRodsInfoView";
	public const string UI_HINTS_LOVE_INFO_VIEW = "Prefabs/UI/HintsLoveInfoView";
	public const string UI_HINTS_NET_FISHING_INFO_VIEW = "Prefabs/UI/HintsNetFishingInfoView";
	public const string UI_HINTS_PANEL = "Prefabs/UI/HintsPanel";
	/// <summary>
	/// The constant ends in _3D while the asset name ends in 3d; only the string value has to match
	/// the asset.
	/// </summary>
	public const string UI_HINTS_PANEL_3D = "Prefabs/UI/HintsPanel3d";
	public const string UI_HINTS_RELATIONSHIP_BONUS_INFO_VIEW = "Prefabs/UI/HintsRelationshipBonusInfoView";
	public const string UI_HINTS_TOOLS_INFO_VIEW = "Prefabs/UI/HintsToolsInfoView";
	public const string UI_HINTS_TRACTOR_INFO_VIEW = "Prefabs/UI/HintsTractorInfoView";
	public const string UI_HINTS_TRAIN_STATION_INFO_VIEW = "Prefabs/UI/HintsTrainStationInfoView";
	public const string UI_HINTS_WELL_INFO_VIEW = "Prefabs/UI/HintsWellInfoView";
	public const string UI_HOME_PANEL = "Prefabs/UI/HomePanel";
	public const string UI_IAPS_ADDITIONAL_VIEW = "Prefabs/UI/IapsAdditionalView";
	public const string UI_IAPS_SPECIAL_OFFER_VIEW = "Prefabs/UI/IapsSpecialOfferView";
	public const string UI_IAPS_SPECIAL_PACK_VIEW = "Prefabs/UI/IapsSpecialPackView";
	public const string UI_IAP_SALE_VIEW = "Prefabs/UI/IapSaleView";
	public const string UI_INGREDIENTS_VIEW = "Prefabs/UI/IngredientsView";
	public const string UI_INVITE_PLAYER_VIEW = "Prefabs/UI/InvitePlayerView";
	public const string UI_LANGUAGE_BUTTON = "Prefabs/UI/LanguageButton";
	public const string UI_LAST_INGREDIENT_DIALOG = "Prefabs/UI/LastIngredientDialog";
	public const string UI_LEADERBOARDS_PANEL = "Prefabs/UI/LeaderboardsPanel";
	public const string UI_LIKES_LEADERBOARD_VIEW = "Prefabs/UI/LikesLeaderboardView";
	public const string UI_LIKE_SCORE_ITEM = "Prefabs/UI/LikeScoreItem";
	public const string UI_MANAGE_SOCIAL_FOLLOWERS_VIEW = "Prefabs/UI/ManageSocialFollowersView";
	public const string UI_MANAGE_SOCIAL_FRIEND_ITEM = "Prefabs/UI/ManageSocialFriendItem";
	public const string UI_MANAGE_SOCIAL_INGAME_FRIENDS_VIEW = "Prefabs/UI/ManageSocialIngameFriendsView";
	public const string UI_MANAGE_SOCIAL_INVITES_VIEW = "Prefabs/UI/ManageSocialInvitesView";
	public const string UI_MANAGE_SOCIAL_PANEL = "Prefabs/UI/ManageSocialPanel";
	public const string UI_MEDALS_LEADERBOARD_VIEW = "Prefabs/UI/MedalsLeaderboardView";
	public const string UI_MEDAL_RECEIVED_VIEW = "Prefabs/UI/MedalReceivedView";
	public const string UI_MEDAL_SCORE_ITEM = "Prefabs/UI/MedalScoreItem";
	public const string UI_NECTAR_SOURCE_INFO_PANEL = "Prefabs/UI/NectarSourceInfoPanel";
	public const string UI_NET_FISHING_FINISHED_PANEL = "Prefabs/UI/NetFishingFinishedPanel";
	public const string UI_NEWSPAPER_SHEET = "Prefabs/UI/NewspaperSheet";
	public const string UI_NEW_DAY_PANEL = "Prefabs/UI/NewDayPanel";
	public const string UI_NEW_FARM_LEVEL_PANEL = "Prefabs/UI/NewFarmLevelPanel";
	public const string UI_NOTIFICATION_PANEL = "Prefabs/UI/NotificationPanel";
	public const string UI_NO_EVENT_VIEW = "Prefabs/UI/NoEventView";
	public const string UI_ORDERS_BOARD_PANEL = "Prefabs/UI/OrdersBoardPanel";
	public const string UI_PAGED_HINTS_PANEL = "Prefabs/UI/PagedHintsPanel";
	public const string UI_PETS_UPCOMING_FEATURE_PANEL = "Prefabs/UI/PetsUpcomingFeaturePanel";
	public const string UI_PET_INFO_PANEL = "Prefabs/UI/PetInfoPanel";
	public const string UI_PET_PANEL_CONTENT = "Prefabs/UI/PetPanelContent";
	public const string UI_PET_SELECTION_PANEL = "Prefabs/UI/PetSelectionPanel";
	public const string UI_PRODUCING_ANIMAL_INFO_PANEL = "Prefabs/UI/ProducingAnimalInfoPanel";
	public const string UI_PRODUCTION_BUILDING_PANEL = "Prefabs/UI/ProductionBuildingPanel";
	public const string UI_PROMO_GUY_PANEL = "Prefabs/UI/PromoGuyPanel";
	public const string UI_QUEST_PANEL = "Prefabs/UI/QuestPanel";
	public const string UI_QUEUED_PRODUCTION_BUILDING_PANEL = "Prefabs/UI/QueuedProductionBuildingPanel";
	public const string UI_RATE_US_PANEL = "Prefabs/UI/RateUsPanel";
	public const string UI_RATE_US_TOWN_PANEL = "Prefabs/UI/RateUsTownPanel";
	public const string UI_RECOVERY_CODE_VIEW = "Prefabs/UI/RecoveryCodeView";
	public const string UI_REDEEM_CODE_VIEW = "Prefabs/UI/RedeemCodeView";
	public const string UI_REPORT_PLAYER_VIEW = "Prefabs/UI/ReportPlayerView";
	public const string UI_ROADSIDE_SHOP_PANEL = "Prefabs/UI/RoadsideShopPanel";
	public const string UI_SALE_CREATOR_PANEL = "Prefabs/UI/SaleCreatorPanel";
	public const string UI_SCORE_ITEM = "Prefabs/UI/ScoreItem";
	public const string UI_SETTINGS_VIEW = "Prefabs/UI/SettingsView";
	public const string UI_SHOP_ITEM = "Prefabs/UI/ShopItem";
	public const string UI_SHOP_PANEL = "Prefabs/UI/ShopPanel";
	public const string UI_SOCIAL_LIST_ITEM = "Prefabs/UI/SocialListItem";
	public const string UI_SOCIAL_PANEL = "Prefabs/UI/SocialPanel";
	public const string UI_SPECIAL_OFFER_PANEL = "Prefabs/UI/SpecialOfferPanel";
	public const string UI_STATS_VIEW = "Prefabs/UI/StatsView";
	public const string UI_STORAGE_BUILDING_UPGRADE_PANEL = "Prefabs/UI/StorageBuildingUpgradePanel";
	public const string UI_STORAGE_INFO_PANEL = "Prefabs/UI/StorageInfoPanel";
	public const string UI_STORAGE_LIST_ITEM = "Prefabs/UI/StorageListItem";
	public const string UI_SYRANOR_LOGIN_PANEL = "Prefabs/UI/SyranorLoginPanel";
	public const string UI_TOGGLE = "Prefabs/UI/Toggle";
	public const string UI_TOS_ACCEPT_PANEL = "Prefabs/UI/TosAcceptPanel";
	public const string UI_TRAIN_STATION_PANEL = "Prefabs/UI/TrainStationPanel";
	/// <summary>
	/// New fixed paths go into this list in name order. Paths that depend on a building or a type
	/// are built by the methods below instead.
	/// </summary>
	public const string UI_UPCOMING_FEATURE_PANEL = "Prefabs/UI/UpcomingFeaturePanel";

	/// <summary>
	/// The model of a building at a level: "Prefabs/Buildings/&lt;family&gt;/&lt;family&gt;Level&lt;n&gt;". Buildings
	/// with a single model use level 1 for every level; others stop at their last model.
	/// </summary>
	public static string GetBuildingLevel(Building building, int level)
	{
		// The family string names both the folder and the start of the file name; the level or
		// stage then picks one prefab within that family.
		string family = building.GetFamily();
		// Buildings with several models have the level clamped to 1..GetMaxModelLevel(). With a
		// maximum of 3, level 5 gives Min(5, 3) = 3 and level 0 gives Max(1, 0) = 1, so a level
		// past the last model reuses that model and no level yields Level0. Single-model buildings
		// get 1 whatever level is asked for, so only their Level1 prefab needs to exist.
		int modelLevel = building.HasMultipleModels() ? Math.Max(1, Math.Min(level, building.GetMaxModelLevel())) : 1;
		// {0} appears twice, so for family <family> and model level 2 the result is
		// Prefabs/Buildings/<family>/<family>Level2.
		return string.Format("Prefabs/Buildings/{0}/{0}Level{1}", family, modelLevel);
	}

	/// <summary>
	/// The model of a building under construction at a stage: "Prefabs/Buildings/&lt;family&gt;/&lt;family&gt;Stage&lt;n&gt;".
	/// </summary>
	public static string GetConstructionStage(Building building, int stage)
	{
		// Unlike the level, the stage goes into the path unchanged, so only stages that have a
		// prefab should be passed; stage 1 gives Prefabs/Buildings/<family>/<family>Stage1.
		return string.Format("Prefabs/Buildings/{0}/{0}Stage{1}", building.GetFamily(), stage);
	}

	/// <summary>
	/// The model of a decoration type: "Prefabs/Decorations/&lt;type&gt;".
	/// </summary>
	public static string GetDecoration(Type type)
	{
		// Type.Name has no namespace, so the prefab's file name must equal the class name, and
		// renaming a decoration class changes its expected path. Two classes with the same name in
		// different namespaces would share one path.
		return "Prefabs/Decorations/" + type.Name;
	}
}
