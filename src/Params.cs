using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Game parameter sheets. Each sheet maps a row key (a class name, a parameter name or a level) to
/// a row of named values. The shipped sheets are JSON files under Resources/Params/&lt;Sheet&gt;;
/// the backend may hand a newer set of sheets through FetchRemoteParams.
/// </summary>
public class Params : MonoBehaviour
{
    // Column names
    public const string VALUE = "VALUE";
    public const string ID = "ID";
    public const string IAP_ID = "IAP_ID";
    public const string ITEMS = "ITEMS";
    public const string DURATION = "DURATION";
    public const string DISCOUNT = "DISCOUNT";
    public const string COUNT = "COUNT";
    public const string PRODUCTION_TIME = "PRODUCTION_TIME";
    public const string INGREDIENTS = "INGREDIENTS";
    public const string PRICE = "PRICE";
    public const string CAPACITY = "CAPACITY";
    public const string LEVEL_BONUS = "LEVEL_BONUS";
    public const string EXPERIENCE = "EXPERIENCE";
    public const string CONSTRUCTION_TIME = "CONSTRUCTION_TIME";
    public const string MAX_LEVEL = "MAX_LEVEL";
    public const string MIN_FARM_LEVEL = "MIN_FARM_LEVEL";
    public const string QUANTITY_MAX = "QUANTITY_MAX";
    public const string SELL_PRICE = "SELL_PRICE";
    public const string DRAW_CHANCE = "DRAW_CHANCE";
    public const string POINTS = "POINTS";
    public const string GEMS = "GEMS";
    public const string AGILITY = "AGILITY";
    public const string STRENGTH = "STRENGTH";
    public const string QUALITY = "QUALITY";
    public const string MAX_MASS = "MAX_MASS";
    public const string MIN_MASS = "MIN_MASS";
    public const string BONUS_CHANCE = "BONUS_CHANCE";

    /// <summary>
    /// Sheets shipped with the game, loaded from Resources/Params.
    /// </summary>
    public static readonly string[] SHEETS = {
        "General", "Products", "Buildings", "Fish", "Recipes", "SpecialOffers", "Promotions",
        "PromoGuy", "QuestVisitorDescriptions", "LevelRewards"
    };

    private const string RESOURCES_PATH = "Params/";

    private Dictionary<string, Dictionary<string, object>> _sheets;

    private void Awake()
    {
        LoadLocalSheets();
    }

    private void LoadLocalSheets()
    {
        _sheets = new Dictionary<string, Dictionary<string, object>>();
        foreach (string sheet in SHEETS)
        {
            TextAsset asset = Resources.Load<TextAsset>(RESOURCES_PATH + sheet);
            if (asset == null)
            {
                Debug.LogWarning("Missing parameter sheet " + sheet);
                _sheets[sheet] = new Dictionary<string, object>();
                continue;
            }
            _sheets[sheet] = (Dictionary<string, object>)FromToken(JToken.Parse(asset.text));
        }
    }

    private Dictionary<string, Dictionary<string, object>> sheets
    {
        get
        {
            if (_sheets == null)
            {
                LoadLocalSheets();
            }
            return _sheets;
        }
    }

    /// <summary>
    /// Asks the backend for the current sheets. A reply holding sheets replaces the matching local
    /// ones and raises PARAMS_UPDATED; an empty reply keeps the shipped ones. The callback always
    /// runs once the reply is in.
    /// </summary>
    public void FetchRemoteParams(Action callback)
    {
        Backend.instance.GetGameParameters(json =>
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    ApplySheets(json);
                    Events.Trigger(GameEvent.Type.PARAMS_UPDATED);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            callback();
        });
    }

    /// <summary>
    /// Replaces the sheets named in a JSON object of sheets, e.g. {"General": {...}}.
    /// </summary>
    public void ApplySheets(string json)
    {
        var remote = (Dictionary<string, object>)FromToken(JToken.Parse(json));
        foreach (var pair in remote)
        {
            sheets[pair.Key] = (Dictionary<string, object>)pair.Value;
        }
    }

    /// <summary>
    /// The rows of a sheet by row key; an unknown sheet gives an empty dictionary.
    /// </summary>
    public Dictionary<string, object> GetSheet(string sheet)
    {
        Dictionary<string, object> rows;
        return sheets.TryGetValue(sheet, out rows) ? rows : new Dictionary<string, object>();
    }

    public bool HasParam(string sheet, string row, string column)
    {
        return GetValue(sheet, row, column) != null;
    }

    /// <summary>
    /// The value in the given row and column, converted to T; a missing row or column gives
    /// default(T), e.g. 0 or null.
    /// </summary>
    public T GetParam<T>(string sheet, string row, string column)
    {
        object value = GetValue(sheet, row, column);
        if (value == null)
        {
            return default(T);
        }
        if (value is T)
        {
            return (T)value;
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    private object GetValue(string sheet, string row, string column)
    {
        object rowData;
        if (!GetSheet(sheet).TryGetValue(row, out rowData))
        {
            return null;
        }
        var columns = rowData as Dictionary<string, object>;
        object value;
        if (columns == null || !columns.TryGetValue(column, out value))
        {
            return null;
        }
        return value;
    }

    /// <summary>
    /// A value of the General sheet, e.g. GetGeneralGameParam&lt;int&gt;("START_AMOUNT_COINS").
    /// </summary>
    public static T GetGeneralGameParam<T>(string key)
    {
        return GameController.parameters.GetParam<T>("General", key, VALUE);
    }

    /// <summary>
    /// Turns parsed JSON into the plain values the callers cast: nested objects become
    /// Dictionary&lt;string, object&gt; (keeping key order), arrays List&lt;object&gt;, integers
    /// long, other numbers double.
    /// </summary>
    private static object FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var dict = new Dictionary<string, object>();
                foreach (var property in ((JObject)token).Properties())
                {
                    dict[property.Name] = FromToken(property.Value);
                }
                return dict;
            case JTokenType.Array:
                return token.Select(FromToken).ToList();
            case JTokenType.Integer:
                return token.Value<long>();
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.Boolean:
                return token.Value<bool>();
            case JTokenType.Null:
                return null;
            default:
                return token.Value<string>();
        }
    }
}
