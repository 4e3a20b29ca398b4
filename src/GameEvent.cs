/// <summary>
/// An event of the game's event bus: its type and the object it carries.
/// </summary>
public class GameEvent
{
	/// <summary>
	/// Every kind of event the game raises. The first entries are the start-up phases that
	/// LazyMonoBehaviour objects go through; backend messages are parsed by name into these values.
	/// </summary>
	public enum Type
	{
		NONE,
		LOADER,
		GAME_INIT,
		STATE_LOAD,
		GAME_LOAD,
		GAME_POST_LOAD,
		PARAMS_UPDATED,
		ACHIEVEMENT_REWARDED,
		ADS_AVAILABLE,
		AD_WATCHED,
		ANIMAL_ADDED,
		ANIMAL_FEED,
		ANIMAL_LEVEL_UP,
		ANOTHER_DEVICE_PLAYING,
		BACKEND_ERROR,
		BEGIN_REPAIR_ABANDONED_BUILDING,
		BIRD_TREASURE_COLLECTED,
		BUILDING_CONSTRUCTION_FINISHED,
		BUILDING_CONSTRUCTION_RUSHED,
		BUILDING_CONSTRUCTION_STARTED,
		BUILDING_FINISHED,
		BUILDING_GIFTBOX_OPEN,
		BUILDING_LEVEL_UP,
		COINS_COLLECTED,
		COLLECTIBLE_ITEM_UNLOCKED,
		DISCO_END,
		DISCO_START,
		EXP_COLLECTED,
		FACEBOOK_STATE_CHANGED,
		FARM_LEVEL,
		FARM_RENAMED,
		FISH_CAUGHT,
		GAME_STATE_NOT_SAVED,
		GAME_STATE_SAVED,
		GEMS_COLLECTED,
		IAP_PURCHASED,
		INCOMPATIBLE_VERSION_ERROR,
		INTRO_FINISHED,
		INTRO_STARTED,
		LAND_EXPANDED,
		LOVE_COLLECTED,
		LOVE_COMPLETED,
		MAP_OBJECT_PLACED,
		MEDAL_GIVEN,
		NECTAR_SOURCE_WATERED,
		OBSTACLE_REMOVED,
		PERSONAL_GOAL_REACHED,
		PET_BUILDING_FINISHED,
		PET_CARE,
		PET_CHOSEN,
		PET_ENERGIZE,
		PET_FEED,
		PET_HEAL,
		PET_PLAY,
		PET_PLAY_FINISHED,
		PET_SELECTION_RUSHED,
		PLAYER_LIKED,
		PLAYER_LIKE_CLAIMED,
		POO_COLLECTED,
		PRODUCTION_ENQUEUED,
		PRODUCTION_FINISHED,
		PRODUCTION_RESULT_COLLECTED,
		PRODUCTION_RUSHED,
		PRODUCTION_STARTED,
		PRODUCT_COLLECTED,
		PRODUCT_REMOVED,
		QUEST_FINISHED,
		RELATIONSHIPS_LOADED,
		RELATIONSHIP_CHANGED,
		REPAIR_ABANDONED_BUILDING,
		REPAIR_BUILDING,
		REST_REQUEST_FINISHED,
		REST_REQUEST_STARTED,
		ROADSHOP_ITEM_ON_SALE,
		ROADSHOP_ITEM_PURCHASED,
		ROADSHOP_ITEM_SALE_CANCELLED,
		ROADSHOP_ITEM_SOLD,
		ROADSHOP_SHOP_UPGRADED,
		SAVE_GAME_LOCAL,
		SAVE_GAME_REMOTE,
		SERVER_CONNECTION_INIT,
		SHOP_ITEM_BOUGHT,
		SOUND_STATE_CHANGED,
		SPIN_FORTUNE_WHEEL,
		TRACTOR_ORDER_COMPLETED,
		TRACTOR_ORDER_STARTED,
		TRAIN_CARGO_COMPLETED,
		TREASURE_CHEST_COLLECTED,
		TREASURE_CHEST_RECEIVED,
		TREASURE_CHEST_SPAWNED,
		TRUCK_LEFT,
		TRUCK_ORDER_COMPLETED,
		TRUCK_ORDER_REMOVED,
		WATCH_MOVIE,
		WEARABLE_PUT_OFF,
		WEARABLE_PUT_ON,
	}

	private readonly Type _type;
	private readonly object _object;

	public GameEvent(Type type, object obj = null)
	{
		_type = type;
		_object = obj;
	}

	public Type type { get { return _type; } }

	/// <summary>
	/// The object the event was raised with, or null.
	/// </summary>
	public object GetObject()
	{
		return _object;
	}

	/// <summary>
	/// The object the event was raised with, cast to T; default(T) when there is none.
	/// </summary>
	public T GetObject<T>()
	{
		return _object == null ? default(T) : (T)_object;
	}

	public override string ToString()
	{
		return string.Format("GameEvent({0}, {1})", _type, _object);
	}
}
