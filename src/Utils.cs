using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Reflection;
using FullSerializer;
using UnityEngine.Events;
using System.Globalization;
using System.Linq;
using SmartLocalization;
using VoxelBusters.NativePlugins;
using System.IO;

public static class Utils {
    private static readonly DateTime TOS_EFFECTIVE_DATE = new DateTime(2018, 5, 25);

    // Debug mode
    public static bool DEBUG_MODE { get { return Debug.isDebugBuild; } } // Easier to write
    public static bool BACKEND_LOGS { get { return consoleEnabled || DEBUG_MODE; } }
    public static bool consoleEnabled { get { return DEBUG_MODE || Application.isEditor; } }
    public static bool NO_GOOGLE_API { get { return UNITY_CHINA; } }
    public static bool UNITY_CHINA { get {
            string region = PreciseLocale.GetRegion().ToLowerInvariant();
            return region == "cn";
        } }
    public static bool FACEBOOK_AVAILABLE { get { return !UNITY_CHINA; } }
    public static bool ALLOW_LANGUAGE_SELECT { get { return true; } }
    public static bool REPORTING_PLAYERS_ENABLED { get { return false; } }

    public static float rigidbodyForceFactor { get { return 0.02f / Time.fixedDeltaTime; } }
    
    // Links
    public static string PRIVACY_POLICY = "http://www.game-site.example/pp.html";
    public static string TERMS_OF_SERVICE = "http://www.game-site.example/tos.html";
    public static string FACEBOOK_PAGE = "https://www.facebook.com/samplegamepage/";
    public static string INSTAGRAM_PAGE = "https://www.instagram.com/samplegamepage";
    public static string TWITTER_PAGE = "https://twitter.com/samplestudio";
    public static string REDDIT_PAGE = "https://reddit.com/r/samplegamepage";
    public static string DISCORD_PAGE = "https://discord.gg/INVITE_CODE";
    public static string SUPPORT_EMAIL = "support@studio.example";

    public static readonly bool CHRISTMAS_DECORATIONS = false;

    // Storage versions
    public static int GetCurrentStateVersion() {
        return VERSION_FRIENDS_UPDATE;
    }

    public static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    
    // Common values
    public const int MINUTE = 60;
    public const int HOUR = MINUTE * 60;
    public const int DAY = HOUR * 24;
    public const int WEEK = DAY * 7;

    // State version history:
    // See Version History.txt

    public const int VERSION_DIARY_UPDATE = 1141;
    public const int VERSION_MAP_DATA_VERIFICATION = 1143;
    public const int VERSION_GEMS_USAGE_CONFIRMATION = 1145;
    public const int VERSION_STATE_SIGNATURE_VERIFICATION = 1146;
    public const int VERSION_3_NEW_PRODUCTION_BUILDINGS_UPDATE = 1149;
    public const int VERSION_BUG_FIXES_CINEMA_CHEST_UPDATE = 1150;
    public const int VERSION_WATER_WELL_FIX_UPDATE = 1151;
    public const int VERSION_FISHING_UPDATE = 1252;
    public const int VERSION_NET_FISHING_AND_PRODUCTS_UPDATE = 1255;
    public const int VERSION_CHRISTMAS_AND_CONTENT_UPDATE = 1263;
    public const int VERSION_CHRISTMAS_AND_CONTENT_UPDATE_FINAL = 1264;
    public const int VERSION_PURCHASE_PROFILING = 1265;
    public const int VERSION_FRIENDS_UPDATE = 1267;


    // Common timeout values
    public const int LONG_ABSENCE_TIME = 6; // hours

    public static string ToJson(object value) {
        fsData data;
        _jsonFactory.GetInstance().TrySerialize(value.GetType(), value, out data).AssertSuccessWithoutWarnings();
        return fsJsonPrinter.CompressedJson(data);
    }

    public static T FromJson<T>(string serializedState) {
        try {
            fsData parsed = fsJsonParser.Parse(serializedState);
            T t = default(T);
            _jsonFactory.GetInstance().TryDeserialize(parsed, ref t).AssertSuccessWithoutWarnings();
            if (t == null) {
                t = Activator.CreateInstance<T>();
            }
            return t;
        } catch (Exception e) {
            Debug.LogErrorFormat("Unable to parse JSON\n{0}", serializedState);
            throw e;
        }
    }

    public static object FromJson(string serializedState, Type type) {
        try {
            fsData parsed = fsJsonParser.Parse(serializedState);
            object t = null;
            _jsonFactory.GetInstance().TryDeserialize(parsed, type, ref t).AssertSuccessWithoutWarnings();
            return t;
        } catch (Exception e) {
            Debug.LogErrorFormat("Unable to parse JSON\n{0}", serializedState);
            throw e;
        }
    }

    // Mapping from time to rush price
    static readonly Dictionary<int, int> _rushPrices = new Dictionary<int, int>() {
        {0, 0},
        {10 * MINUTE, 1},
        {20 * MINUTE, 2},
        {30 * MINUTE, 3},
        {1 * HOUR, 4},
        {2 * HOUR, 5},
        {3 * HOUR, 6},
        {4 * HOUR, 7},
        {5 * HOUR, 8},
        {6 * HOUR, 9},
        {8 * HOUR, 10},
        {10 * HOUR, 11},
        {12 * HOUR, 12},
        {15 * HOUR, 14},
        {18 * HOUR, 16},
        {21 * HOUR, 18},
        {24 * HOUR, 20},
        {27 * HOUR, 22},
        {30 * HOUR, 24},
    };

    public static int GetRushPrice(int seconds)
    {
        if (seconds == 0)
        {
            return 0;
        }

        foreach (KeyValuePair<int, int> entry in _rushPrices)
        {
            if (seconds <= entry.Key)
            {
                return entry.Value;
            }
        }
        return 20;
    }

    #region Colors
    
    private static List<Color> _cheerfulColors;

    private static void InitColors() {
        List<Color> colors = new List<Color>();
        
        colors.Add(new Color(0f / 255f, 71f / 255f, 192f / 255f));
        colors.Add(new Color(0f / 255f, 136f / 255f, 216f / 255f));
        colors.Add(new Color(8f / 255f, 185f / 255f, 252f / 255f));
        colors.Add(new Color(0f / 255f, 148f / 255f, 66f / 255f));
        colors.Add(new Color(0f / 255f, 172f / 255f, 58f / 255f));
        colors.Add(new Color(153f / 255f, 240f / 255f, 0f / 255f));
        colors.Add(new Color(255f / 255f, 182f / 255f, 126f / 255f));
        colors.Add(new Color(255f / 255f, 205f / 255f, 128f / 255f));
        colors.Add(new Color(255f / 255f, 231f / 255f, 58f / 255f));
        colors.Add(new Color(233f / 255f, 231f / 255f, 50f / 255f));
        colors.Add(new Color(255f / 255f, 72f / 255f, 4f / 255f));
        colors.Add(new Color(255f / 255f, 128f / 255f, 40f / 255f));
        colors.Add(new Color(128f / 255f, 0f / 255f, 172f / 255f));
        colors.Add(new Color(181f / 255f, 15f / 255f, 188f / 255f));
        colors.Add(new Color(205f / 255f, 112f / 255f, 246f / 255f));

        _cheerfulColors = colors;
    }

    public static Color GetCheerfulColor() {
        if (_cheerfulColors == null || _cheerfulColors.Count == 0) {
            InitColors();
        }
        int n = UnityEngine.Random.Range(0, _cheerfulColors.Count);
        Color c = _cheerfulColors[n];
        _cheerfulColors.RemoveAt(n);
        return c;
    }

    #endregion

    #region Vector functions

    public static Vector3 RotateAroundPivot(this Vector3 Point, Vector3 Pivot, Quaternion Angle) {
        return Angle * (Point - Pivot) + Pivot;
    }

    public static bool Equals(this Vector3 vector1, Vector3 vector2) {
        return Vector3.SqrMagnitude(vector1 - vector2) < epsilon;
    }

    #endregion

    #region Time functions

    public static string FormatTime(long timeInSeconds) {
        int hours = Mathf.FloorToInt((float) (timeInSeconds / HOUR));
        int minutes = Mathf.FloorToInt((float) ((timeInSeconds % HOUR) / MINUTE));
        int seconds = (int) (timeInSeconds % MINUTE);

        if (hours > 0) {
            return string.Format("{0:D1}{1} {2:D2}{3} {4:D2}{5}",
                hours, GetLocalized("TimeFormat.Hour"),
                minutes, GetLocalized("TimeFormat.Minute"), 
                seconds, GetLocalized("TimeFormat.Second"));
        } else {
            return string.Format("{0:D1}{1} {2:D2}{3}", 
                minutes, GetLocalized("TimeFormat.Minute"), seconds, GetLocalized("TimeFormat.Second"));
        }
    }

    public static string FormatHeaderText(string key) {
        return string.Format("· {0} ·", GetLocalized(key).ToUpper());
    }

    public static float Percent(int part, int total) {
        return part / (float) total;
    }

    public static readonly DateTime FUTURE = DateTime.MaxValue;
    public static readonly DateTime NEVER = DateTime.MinValue;

    public static DateTime CurrentTimeUtc() {
        return GameController.unbiasedTime != null ? GameController.unbiasedTime.UtcNow : DateTime.UtcNow;
    }

    public static DateTime CurrentTime() {
        return GameController.unbiasedTime != null ? GameController.unbiasedTime.Now : DateTime.Now;
    }

    public static double CurrentTimeSeconds() {
        return CurrentTimeUtc().Subtract(EPOCH).TotalSeconds;
    }

    public static DateTime SecondsToTime(double seconds) {
        return EPOCH.AddSeconds(seconds);
    }

    public static double UnixTimeSeconds() {
        return DateTime.UtcNow.Subtract(EPOCH).TotalSeconds;
    }

    public static long ToUnixTimestamp(this DateTime dt) {
        return (long) dt.Subtract(EPOCH).TotalMilliseconds;
    }

    // Daily Reward time

    private static readonly string DAILY_REWARDS_LAST_PLAY_DATE = "dailyRewardsLastPlayDate";

    public static void SaveLastDailyRewardDate(string lastDailyRewardDate) {
        PlayerPrefs.SetString(DAILY_REWARDS_LAST_PLAY_DATE, lastDailyRewardDate);
    }

    public static DateTime GetLastDailyRewardDate() {
        return GetSavedDate(DAILY_REWARDS_LAST_PLAY_DATE);
    }

    private static DateTime GetSavedDate(string key) {
        string savedDate = PlayerPrefs.GetString(key);
        if (savedDate == string.Empty) {
            savedDate = EPOCH.ToString();
        }
        DateTime date;
        DateTime.TryParse(savedDate, out date);
        return date;
    }

    #endregion

    #region Ray tracing

    public static Vector3 PointToGround(Vector3 screenPoint) {
        Vector3 groundPoint;
        PointToGround(screenPoint, out groundPoint);
        return groundPoint;
    }

    public static bool PointToGround(Vector3 screenPoint, out Vector3 groundPoint) {
        var ray = Camera.main.ScreenPointToRay(screenPoint);
        var raymask = LayerMask.GetMask(new string[] { "Ground", "WaterBottom" });
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane, raymask)) {
            groundPoint = hit.point;
            return true;
        }
        groundPoint = Vector3.zero;
        return false;
    }

    #endregion

    #region Helpers

    public static bool Equal(float l, float r, float precision) {
        return Math.Abs(l - r) <= precision;
    }

    public static bool Contains<T>(T[,] arr, T o) {
        foreach (T t in arr) {
            if (t.Equals(o)) {
                return true;
            }
        }
        return false;
    }

    public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action) {
        foreach(T t in enumerable) {
            action.Invoke(t);
        }
    }

    public static void ForEach(this Transform transform, Action<Transform> action) {
        foreach (Transform t in transform) {
            action.Invoke(t);
        }
    }

    public static void Shuffle<T>(this List<T> list) {
        int n = list.Count;
        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    
    public static T FindComponentInAncestors<T>(GameObject obj) {
        T component = default(T);
        Transform parent = obj.transform;
        while (parent != null) {
            if((component = parent.GetComponent<T>()) != null) {
                break;
            }
            parent = parent.parent;
        }
        return component;
    }
    
    public static T FindComponentInChildren<T>(Transform transform) {
        foreach (Component t in transform) {
            if (t.GetComponent<T>() != null) {
                return t.GetComponent<T>();
            }
        }
        return default(T);
    }

    public static T FindComponentInAllChildren<T>(Transform transform) {
        return FindComponentInAllChildren(transform, (T c) => true);
    }

    public static T FindComponentInAllChildren<T>(Transform transform, Func<T, bool> filter) {
        var component = transform.GetComponent<T>();
        if (component != null && !component.Equals(null) && filter(component)) {
            return component;
        } else {
            foreach (Transform child in transform) {
                component = child.GetComponent<T>();
                if (component != null && !component.Equals(null) && filter(component)) {
                    return component;
                }

                component = FindComponentInAllChildren<T>(child, filter);
                if (component != null && !component.Equals(null) && filter(component)) {
                    return component;
                }
            }
            return default(T);
        }
    }

    public static T GetComponentInParent<T>(this Component go, bool includeInactive) {
        var components = go.GetComponentsInParent<T>(includeInactive);
        return (components != null && components.Length > 0) ? components[0] : default(T);
    }

    public static T Cast<T> (this object o) {
        if (o is T) {
            return (T) o;
        }
        return (T) Convert.ChangeType(o, typeof(T));
    }

    public static Vector3 Multiply(params Vector3[] vectors) {
        Vector3 result = Vector3.one;
        foreach (Vector3 v in vectors) {
            result.x *= v.x;
            result.y *= v.y;
            result.z *= v.z;
        }
        return result;
    }

    public static Bounds GetBounds(this GameObject obj) {
        var colliders = obj.GetComponentsInChildren<Collider>();
        var bounds = new Bounds(obj.transform.position, Vector3.zero);
        foreach (var col in colliders) {
            bounds.Encapsulate(col.bounds);
        }
        if (bounds.size.magnitude == 0) {  // Mesh isn't gonna have a collider until it's selected
            var renderer = obj.GetComponentInChildren<MeshRenderer>();
            if (renderer != null) {
                bounds = renderer.bounds;
            }
        }
        return bounds;
    }

    public static void ResetPosition(this Transform t) {
        t.position = Vector3.zero;
        t.localPosition = Vector3.zero;
    }

    public static bool ContainsXZ(this Bounds bounds, Vector3 position) {
        return bounds.ContainsXZ(position.x, position.z);
    }

    public static bool ContainsXZ(this Bounds bounds, float x, float z) {
        return bounds.min.x <= x && x <= bounds.max.x && bounds.min.z <= z && z <= bounds.max.z;
    }

    public static bool ContainsXZ(this Rect rect, Vector3 position) {
        return rect.ContainsXZ(position.x, position.z);
    }

    public static bool ContainsXZ(this Rect rect, float x, float z) {
        return rect.min.x <= x && x <= rect.max.x && rect.min.y <= z && z <= rect.max.y;
    }

    public static int RandomSign() {
        return UnityEngine.Random.value < 0.5f ? -1 : 1;
    }

    public static int GetSign(decimal value) {
        return value >= 0 ? 1 : -1;
    }

    public static int GetSign(float value) {
        return value >= 0 ? 1 : -1;
    }

    public static bool SignEquals(float first, params float[] values) {
        float result = first;
        foreach (float v in values) {
            result *= v;
        }
        return result >= 0;
    }

    public static bool RandomBool() {
        return UnityEngine.Random.value < 0.5f ? false : true;
    }

    public static T RemoveAndGet<T>(this List<T> list, int index) {
        T obj = list[index];
        list.RemoveAt(index);
        return obj;
    }

    public static T RemoveAndGet<T>(this List<T> list, Predicate<T> predicate) {
        var index = list.IndexOf(predicate);
        return index >= 0 ? list.RemoveAndGet(index) : default(T);
    }

    public static IEnumerable<T> Reversed<T>(this IEnumerable<T> input) {
        return new Stack<T>(input);
    }

    public static float Diagonal(this Bounds bounds) {
        return Diagonal(bounds.size.y, Diagonal(bounds.size.x, bounds.size.z));
    }

    public static float Diagonal(float x, float y) {
        return Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));
    }

    // Disco Hummer
    private static readonly string DISCO_HUMMER_LEAVE_DATE = "discoHummerLeaveDate";

    public static void SaveDiscoHummerLeaveDate(string hummerLeaveDate) {
        PlayerPrefs.SetString(DISCO_HUMMER_LEAVE_DATE, hummerLeaveDate);
    }

    public static DateTime GetDiscoHummerLeaveDate() {
        return GetSavedDate(DISCO_HUMMER_LEAVE_DATE);
    }

    //Oculus Particles
    private static System.Random rng = new System.Random();
    
    public static float Energy(this Collision collision) {
        Rigidbody body = collision.rigidbody;
        if (body == null) {
            return collision.impulse.magnitude;
        } else {
            return Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.rigidbody.mass;
        }
    }

    //Particle System Extension

    public static void SetEmissionRate(this ParticleSystem ps, float rate) {
        ParticleSystem.EmissionModule em = ps.emission;
        ParticleSystem.MinMaxCurve rateCurve = em.rate;
        rateCurve.constantMax = rate;
        em.rate = rateCurve;
    }

    public static void SetEmissionRadius(this ParticleSystem ps, float radius) {
        ParticleSystem.ShapeModule shapeModule = ps.shape;
        shapeModule.radius = radius;
    }


    public static float Energy(this Rigidbody rigidbody) {
        return rigidbody.mass * Mathf.Pow(Mathf.Max(rigidbody.velocity.sqrMagnitude, rigidbody.angularVelocity.sqrMagnitude), 2) / 2;
    }

    public static float SqrVelocity(this Rigidbody rigidbody) {
        return Mathf.Max(rigidbody.velocity.sqrMagnitude, rigidbody.angularVelocity.sqrMagnitude);
    }

    //Common Extensions both Oculus and Utils
    public static List<T> ToList<T> (this IEnumerable enumerable) {
        var list = new List<T>();
        var enumerator = enumerable.GetEnumerator();
        while (enumerator.MoveNext()) {
            list.Add(enumerator.Current.Cast<T>());
        }
        return list;
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component {
        T component = go.GetComponent<T>();
        if (component == null) {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static T GetValue<K, T>(this Dictionary<K, T> dict, K key, T defaultValue) {
        return dict.ContainsKey(key) ? dict[key] : defaultValue;
    }

    public static void SetListener(this Button.ButtonClickedEvent ev, UnityAction action) {
        ev.RemoveAllListeners();
        ev.AddListener(SoundManager.instance.PlayClick);
        ev.AddListener(action);
    }

    #endregion

    #region Time formatting

    public static string DaysHoursAndMinutes(this TimeSpan span) {
        return string.Format("{0:D1}{1} {2:D2}{3} {4:D2}{5}",
                span.Days, GetLocalized("TimeFormat.Day"),
                span.Hours, GetLocalized("TimeFormat.Hour"),
                span.Minutes, GetLocalized("TimeFormat.Minute"));
    }

    public static string DaysAndHours(this TimeSpan span) {
        return string.Format("{0:D1}{1} {2:D2}{3}",
                span.Days, GetLocalized("TimeFormat.Day"),
                span.Hours, GetLocalized("TimeFormat.Hour"));
    }

    public static string HoursMinutesAndSeconds(this TimeSpan span) {
        return string.Format("{0:D1}{1} {2:D2}{3} {4:D2}{5}",
                span.Hours, GetLocalized("TimeFormat.Hour"),
                span.Minutes, GetLocalized("TimeFormat.Minute"),
                span.Seconds, GetLocalized("TimeFormat.Second"));
    }

    public static string HoursAndMinutes(this TimeSpan span) {
        return string.Format("{0:D1}{1} {2:D2}{3}",
                span.Hours, GetLocalized("TimeFormat.Hour"), 
                span.Minutes, GetLocalized("TimeFormat.Minute"));
    }

    public static string MinutesAndSeconds(this TimeSpan span) {
        return string.Format("{0:D1}{1} {2:D2}{3}",
                span.Minutes, GetLocalized("TimeFormat.Minute"), 
                span.Seconds, GetLocalized("TimeFormat.Second"));
    }

    public static string FormatCompact(this TimeSpan span) {
        if (span.TotalDays >= 1) {
            if (span.Hours > 0) {
                return DaysAndHours(span);
            }
            return string.Format("{0}{1}", span.Days, GetLocalized("TimeFormat.Day"));
        } else if (span.TotalHours >= 1) {
            if (span.Minutes > 0) {
                return HoursAndMinutes(span);
            }
            return string.Format("{0}{1}", span.Hours, GetLocalized("TimeFormat.Hour"));
        } else {
            if (span.Seconds > 0) {
                return MinutesAndSeconds(span);
            }
            return string.Format("{0}{1}", span.Minutes, GetLocalized("TimeFormat.Minute"));
        }
    }

    public static string FormatLong(this TimeSpan span) {
        if (span.TotalDays >= 1) {
            return DaysHoursAndMinutes(span);
        } else if (span.TotalHours >= 1) {
            return HoursMinutesAndSeconds(span);
        } else {
            return MinutesAndSeconds(span);
        }
    }

    public static string FormatShort(this TimeSpan span) {
        if (span.TotalHours >= 1) {
            return string.Format("{0:D1}:{1:D2}", span.Hours, span.Minutes);
        } else {
            return string.Format("{0:D1}:{1:D2}", span.Minutes, span.Seconds);
        }
    }

    public static string FormatVeryShort(this TimeSpan span) {
        if (span.TotalDays >= 1) {
            return string.Format("{0}{1}", span.Days, GetLocalized("TimeFormat.Day"));
        } else if (span.TotalHours >= 1) {
            return string.Format("{0}{1}", span.Hours, GetLocalized("TimeFormat.Hour"));
        } else if(span.TotalMinutes >= 1) {
            return string.Format("{0}{1}", span.Minutes, GetLocalized("TimeFormat.Minute"));
        } else {
            return string.Format("{0:D2}s", span.Seconds);
        }
    }

    public static DateTime ParseDate(string date) {
        return DateTime.ParseExact(date, "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
    }
    
    public static DateTime ParseDateUtc(string date) {
        return ParseDate(date).ToUniversalTime();
    }

    public static string FormatDate(DateTime date) {
        return date.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
    }

    #endregion

    #region 

    public static float SigmoidalRange(float amp, float value) {
        return SigmoidalRange(amp, value, 7);
    }

    public static float SigmoidalRange(float amp, float value, float xOffset) {
        value *= 100;
        return amp / (1 + Mathf.Exp(-0.12f * value + xOffset));
    }

    #endregion

    public static T Random<T>(this IList<T> elements) {
        return elements.Random(elements.Count);
    }

    public static T Random<T>(this IList<T> elements, int count) {
        if (count == 0) {
            return default(T);
        }
        return elements[UnityEngine.Random.Range(0, Mathf.Min(count, elements.Count))];
    }

    public static T RandomWithWeight<T>(this IEnumerable<T> elements, Func<T, float> weightSelector) {
        return elements.RandomWithWeight(elements.Sum(weightSelector), weightSelector);
    }

    public static T RandomWithWeight<T>(this IEnumerable<T> elements, float weightSum, Func<T, float> weightSelector) {
        float random = UnityEngine.Random.Range(0, weightSum);
        float current = -epsilon;
        foreach (T element in elements) {
            current += weightSelector(element); 
            if (random <= current) {
                return element;
            }
        }
        // A draw within epsilon of the sum passes every element: it falls to the last one that can be drawn.
        return elements.LastOrDefault(e => weightSelector(e) > 0);
    }

    #region Object extension

    public static bool NullEquals(this object o, object other) {
        return o == null ? (other == null || other.Equals(o)) : o.Equals(other);
    }

    //should work both for MonoBehaviours and ScriptableObjects
    public static bool IsDestroyed(this UnityEngine.Object o) {
        return o == null || o.Equals(null);
    }

    #endregion

    public static string XOR(this string str) {
        var strChars = str.ToCharArray();
        for (int i = 0; i < strChars.Length; i++) {
            strChars[i] = (char)(strChars[i] ^ 7);
        }
        return new string(strChars);
    }

    public static Rect GetScreenRect(this RectTransform transform, Canvas canvas = null) {
        if (canvas == null) {
            canvas = UIController.canvas;
        }
        Camera camera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ?
            null : canvas.worldCamera;
        var worldCorners = new Vector3[4];
        transform.GetWorldCorners(worldCorners);
        var screenCenter = new Vector2[2];
        screenCenter[0] = RectTransformUtility.WorldToScreenPoint(camera, worldCorners[0]);
        screenCenter[1] = RectTransformUtility.WorldToScreenPoint(camera, worldCorners[2]);
        var result = new Rect(screenCenter[0], 
            new Vector2(Mathf.Abs(screenCenter[1].x - screenCenter[0].x), Mathf.Abs(screenCenter[1].y - screenCenter[0].y)));
        return result;
    }

    public static Rect GetWorldRect(this RectTransform transform) {
        var worldCorners = new Vector3[4];
        transform.GetWorldCorners(worldCorners);
        for(int i = 0; i < worldCorners.Length; i++) {
            worldCorners[i] = Camera.main.ScreenToWorldPoint(worldCorners[i]);
        }
        return new Rect(worldCorners[0],
            new Vector2(Vector3.Distance(worldCorners[0], worldCorners[1]), Vector3.Distance(worldCorners[1], worldCorners[2])));
    }

    /**
     * Hack: currently worksonly in case worldScale == 1
     */
    public static Rect GetWorldRect(this Canvas canvas) {
        if(canvas.renderMode == RenderMode.ScreenSpaceOverlay || canvas.worldCamera == null) {
            return canvas.pixelRect;
        }
        var worldCorners = new Vector3[4];
        (canvas.transform as RectTransform).GetWorldCorners(worldCorners);
        return new Rect(0, 0, 
                    Vector3.Distance(worldCorners[0], worldCorners[1]), Vector3.Distance(worldCorners[1], worldCorners[2]));
    }

    public static void FitInRect(this RectTransform transform, Rect container) {
        FitInRect(transform, container, transform.GetScreenRect());
    }

    public static void FitInRect(this RectTransform transform, Rect container, Rect objectRect) {
        var canvasScale = UIController.canvas.scaleFactor;
        if (objectRect.xMin < container.xMin) {
            transform.anchoredPosition += new Vector2((container.xMin - objectRect.xMin) / canvasScale, 0);
        } else if (objectRect.xMax > container.xMax) {
            transform.anchoredPosition -= new Vector2((objectRect.xMax - container.xMax) / canvasScale, 0);
        }
        // Note the difference: the height could JUST not fit the container
        if (objectRect.height > container.height) { // Put the target base at the bottom of container
            transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, (container.height / canvasScale) * transform.pivot.y);
        } else if (objectRect.yMin < container.yMin) {
            transform.anchoredPosition += new Vector2(0, (container.yMin - objectRect.yMin) / canvasScale);
        } else if (objectRect.yMax > container.yMax) {
            transform.anchoredPosition -= new Vector2(0, (objectRect.yMax - container.yMax) / canvasScale);
        }
    }
    
    public static T MaxT<T>(this IEnumerable<T> enumerable, Func<T, decimal> transform) {
        return FindBest(enumerable, transform, GreaterThan, decimal.Zero);
    }

    public static T MinT<T>(this IEnumerable<T> enumerable, Func<T, decimal> transform) {
        return FindBest(enumerable, transform, LessThan, decimal.MaxValue);
    }

    private static T FindBest<T>(IEnumerable<T> enumerable, Func<T, decimal> transform, Func<decimal, decimal, bool> comparer, decimal initialValue) {
        T bestElement = default(T);
        decimal bestValue = initialValue;
        foreach (var element in enumerable) {
            decimal currentValue = transform(element);
            if (comparer(currentValue, bestValue)) {
                bestElement = element;
                bestValue = currentValue;
            }
        }
        return bestElement;
    }

    public static IEnumerable<T> DistinctBy<T, DistinctT>(this IEnumerable<T> enumerable, Func<T, DistinctT> selector) {
        return enumerable.GroupBy(selector).Select(t => t.First());
    }

    public static bool TrueForAllNotEmpty<T>(this IEnumerable<T> enumerable, Predicate<T> predicate) {
        bool result = false;
        foreach(var element in enumerable) {
            var success = predicate(element);
            if (success) {
                result = true;
            } else {
                result = false;
                break;
            }
        }
        return result;
    }

    private static bool LessThan(decimal l, decimal r) => l <= r;
    private static bool GreaterThan(decimal l, decimal r) => l >= r;

    public static int IndexOf<T>(this IEnumerable<T> enumerable, Predicate<T> predicate) {
        int index = -1;
        foreach (var element in enumerable) {
            index++;
            if(predicate(element)) {
                return index;
            }
        }
        return -1;
    }

    public static void SetAlpha(this UnityEngine.UI.Graphic graphic, float alpha) {
        var tempColor = graphic.color;
        tempColor.a = alpha;
        graphic.color = tempColor;
    }

    public static int GetBitCount(int i) {
        i -= ((i >> 1) & 0x55555555);
        i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
        return (((i + (i >> 4)) & 0x0F0F0F0F) * 0x01010101) >> 24;
    }

    public static float CmToPx(float cm) {
        var dpi = 72f;
        float inch = cm / 2.54f;
        return (ScreenHelper.dpi != 0 ? ScreenHelper.dpi : dpi) * inch;
    }

    public static float GetTouchSlopTolerance() {
        return Utils.CmToPx(0.25f);
    }

    public static bool HasParameter(this Animator animator, string name) {
        if (!animator.gameObject.activeSelf || !animator.isActiveAndEnabled) {
            return false;
        }

        var hash = Animator.StringToHash(name);
        for (int i = 0; i < animator.parameterCount; i++) {
            if (animator.GetParameter(i).nameHash == hash) {
                return true;
            }
        }
        return false;
    }

    public static bool MatchesLayerMask(this GameObject go, int mask) {
        return (mask & 1 << go.layer) != 0;
    }

    public static TimeSpan TimeSpanFromSeconds(int totalSeconds) {
        int seconds = totalSeconds % MINUTE;
        int minutes = (totalSeconds % HOUR) / MINUTE;
        int hours = totalSeconds / HOUR;
        return new TimeSpan(hours, minutes, seconds);
    }


    public static Vector3 Round(this Vector3 vector) {
        vector.x = Mathf.RoundToInt(vector.x);
        vector.y = Mathf.RoundToInt(vector.y);
        vector.z = Mathf.RoundToInt(vector.z);
        return vector;
    }

    public static bool IsEmpty(this string s) {
        return s == null || s.Length == 0;
    }

    public static Sprite AsSprite(this Texture2D texture) {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }

    public static string GetTypeName(Type type) {
        if (typeof(Product).IsAssignableFrom(type)) {
            return Product.GetName(type);
        }
        string typeName;
        if (typeof(Decoration).IsAssignableFrom(type)) {
            typeName = "Decoration";
        } else if (typeof(Building).IsAssignableFrom(type)) {
            typeName = "Building";
        } else if (typeof(Animal).IsAssignableFrom(type)) {
            typeName = "Animal";
        } else if (typeof(TreasureChest).IsAssignableFrom(type)) {
            return GetLocalized(type.Name);
        } else {
            return type.Name;
        }
        var result = LanguageManager.Instance.GetTextValue(string.Format("{0}.{1}", typeName, type.Name));
        if (result.IsEmpty()) result = type.Name;
        return result;
    }

    public static string GetTypeDescription(Type type) {
        string result;
        string key = string.Empty;
        string param = string.Empty;
        if (typeof(Product).IsAssignableFrom(type)) {
            return Product.GetDescription(type);
        } else if (typeof(Building).IsAssignableFrom(type)) {
            if (typeof(Well).IsAssignableFrom(type)) {
                key = "Feature.Well.Description";
            } else {
                key = string.Format("Building.{0}.Description", type.Name);
                param = Convert.ToString(GameController.parameters.GetParam<int>("Buildings", type.Name, Params.CAPACITY));
            }
        } else if(typeof(ProducingAnimal).IsAssignableFrom(type)) {
            key = string.Format("ProducingAnimal.{0}.Description", type.Name);
        } else if(typeof(Pet).IsAssignableFrom(type)) {
            key = string.Format("Pet.Description", type.Name);
        } else if(typeof(PetHouse).IsAssignableFrom(type)) {
            key = "Decoration.PetHouse.Description";
        } else if (typeof(Decoration).IsAssignableFrom(type)) {
            key = string.Format("Decoration.{0}.Description", type.Name);
            if(!LanguageManager.Instance.HasKey(key)) {
                key = "Decoration.Description";
            }
        }
        result = LanguageManager.Instance.GetTextValue(key);
        if (result.IsEmpty()) {
            Debug.LogErrorFormat("No localization for key {0}", key);
            result = type.Name;
        }
        if (result.Contains("{0}")) {
            result = string.Format(result, param);
        }
        return result;
    }

    // Returns true if position of point is out of camera
    public static bool IsOutOfCamera(Vector3 worldPosition) {
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
        return viewportPosition.x < 0 || viewportPosition.x > 1 || viewportPosition.y < 0 || viewportPosition.y > 1;
    }

    // Returns true if position of point in camera view
    public static bool IsPointVisible(Vector3 worldPoint) {
        return !IsOutOfCamera(worldPoint);
    }

    // Trick to make every particle SimulationSpace.Local system appears differently
    public static void RefreshRandomSeed(this ParticleSystem ps) {
        if (ps) {
            if (ps.isPlaying) {
                ps.Stop();
            }
            ps.randomSeed = unchecked((uint) UnityEngine.Random.Range(0, 10000));
            ps.Simulate(0, true, true);
            if (ps.main.playOnAwake) {
                ps.Play();
            }
        }
    }

    public static void ApplyStaticShadow(Transform root, string shadowName) {
        if(root != null && root.childCount == 0) {
            ObjectPool.GetObjectAsync<GameObject>(shadowName, (o) => {
                    o.transform.localPosition = new Vector3(0, 0.02f, 0);
                    o.transform.SetParent(root, false);
                });
        }
    }

    public static Rect Encapsulate(this Rect rect, Rect other) {
        rect.xMin = Mathf.Min(rect.xMin, other.xMin);
        rect.xMax = Mathf.Max(rect.xMax, other.xMax);
        rect.yMin = Mathf.Min(rect.yMin, other.yMin);
        rect.yMax = Mathf.Max(rect.yMax, other.yMax);
        return rect;
    }

    public static string GetLocalized(this string key) {
        return LanguageManager.Instance.HasKey(key) ? LanguageManager.Instance.GetTextValue(key) : string.Empty;
    }

    public static string GetLocalized(this string key, object arg0) {
        var result = GetLocalized(key);
        return !result.IsEmpty() ? string.Format(result, arg0) : result;
    }

    public static string GetLocalized(this string key, object arg0, object arg1) {
        var result = GetLocalized(key);
        return !result.IsEmpty() ? string.Format(result, arg0, arg1) : result;
    }

    public static string FirstCharToLower(this string text) {
        return char.ToLowerInvariant(text[0]) + text.Substring(1);
    }

    public static string FirstCharToUpper(this string text) {
        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }

    public static void StopNull(this ValueInterpolator interpolator) {
        if (interpolator != null && interpolator.isTransforming) {
            interpolator.Stop();
        }
    }

    public static SmartCultureInfo GetDeviceCultureOrDefault(this LanguageManager lm) {
        SmartCultureInfo result = null;
        if (ALLOW_LANGUAGE_SELECT) {
            var languageCode = PlayerPrefs.GetString("language");
            if (languageCode != null) {
                result = lm.GetCultureInfo(languageCode);
            }
        }
        if (result == null) {
            var systemLocale = GetCurrentLocale();
            Debug.LogFormat("Current locale is {0}", systemLocale);
            result = lm.GetCultureInfo(systemLocale);
            if (result == null) { // fallback: second
                var languagePart = systemLocale.Split('-')[0];
                result = lm.GetCultureInfo(languagePart);
            }
            if (result == null) {
                if (Application.systemLanguage == SystemLanguage.Chinese) {
                    result = lm.GetCultureInfo("zh-CN");
                } else if (Application.systemLanguage == SystemLanguage.Portuguese && systemLocale.ToLower() == "pt-br") {
                    result = lm.GetCultureInfo("pt-BR");
                }
            }
        }
        if (result == null) {
            Debug.LogFormat("System language not supported: {0}, defaulting to English", Application.systemLanguage);
            result = lm.GetCultureInfo("en");
        } else {
            Debug.LogFormat("System language is supported: {0}, {1}", result.englishName, result.languageCode);
        }
        return result;
    }

    public static SmartCultureInfo GetCurrentCulture(this LanguageManager lm) {
        SmartCultureInfo result = null;
        var languageCode = PlayerPrefs.GetString("language");
        if (languageCode != null) {
            result = lm.GetCultureInfo(languageCode);
        }
        if(result == null) { //use of default values
            result = lm.CurrentlyLoadedCulture;
        }
        return result;
    }

    // PreciseLocale is a wrapper around native code
    // Current locale with dash "-" in place of underscores "_" (ex. zh-CN), for compatibility with existing code
    public static string GetCurrentLocale() {
        var languageCode = PreciseLocale.GetLanguageID();
        languageCode = languageCode.Replace('_', '-');
        return languageCode;
    }

    // May return true even in packed atlas!
    public static bool IsPacked(this Sprite sprite) {
        //the "name" is not reliable during packing
        return (sprite.packed || !sprite.name.Contains("/"));
    }

    #region Etc

    public static void AskForReview() {
        AppHelper.OpenURL(Params.GetGeneralGameParam<string>("RATE_GAME_ANDROID"));
    }

    public static void SendEmail(bool fromStateError, Exception e) {
        int playerLevel = GameController.farmLevel;
        if(playerLevel == 0) {
            playerLevel = GameController.playerManager.player.level;
        }
        if(playerLevel == 0) {
            playerLevel = PlayerPrefs.GetInt("level");
        }
        var flag = new string[] { "None", "Black", "Yellow", "Red" }[(int)PlayerStateMarker.ResolveState(GameController.playerManager.player, e)];

        var address = SUPPORT_EMAIL;
        var subject = EscapeURL((fromStateError ? "[State Error]" : "[Support]") + " Blocky Farm");
        var body = EscapeURL("Hi Sample Studio Team,\n\n\n\n\n\n\n\n\n\n\n\n=== [Please do not edit anything below] ===\nVersion: "
            + GameController.GetVersionString() + "\nID: " + GameController.playerManager.playerId + "\nLevel: " + playerLevel 
            + "\nFlag: " + flag + "\nLanguage: " + PreciseLocale.GetLanguage() + " (" + PreciseLocale.GetRegion() + ")"
            + "\nDevice: " + SystemInfo.deviceModel + "\n");
        if(e != null) {
            body += e.ToString();
        }
        AppHelper.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
    }

    public static void SendEmailWithState() {
        var composer = new MailShareComposer
        {
            Subject = "Blocky Farm State",
            ToRecipients = new[] { SUPPORT_EMAIL },
        };

        var data = GameController.serializer.saveData;
        composer.AddAttachment( data.controllersData, data.controllersDataName, "text/plain" );
        composer.AddAttachment( data.mapData, data.mapDataName, "text/plain" );
        NPBinding.Sharing.ShowView(composer, (result) => { });
    }

    public static string EscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static void OpenURL(string url) {
        MyGameAnalytics.LogDesign("OPEN_URL", url);
        AppHelper.OpenURL(url);
    }

    public static int RoundOff(this int i, int precision = 10) {
        return (int)Math.Round(i * 1.0 / precision) * precision;
    }

    public static float RoundPrice99(float price) {
        return price < 100 ? Mathf.Ceil(price) - 0.01f : Mathf.RoundToInt(price);
    }

    public static DateTime GetDateTimeForLast(DayOfWeek dayOfWeek) {
        var date = CurrentTime();
        while(date.DayOfWeek != dayOfWeek) {
            date = date.AddDays(-1);
        }
        return date;
    }

    public static DateTime GetDateTimeForNext(DayOfWeek dayOfWeek) {
        var date = CurrentTime();
        while (date.DayOfWeek != dayOfWeek) {
            date = date.AddDays(1);
        }
        return date;
    }

    public static DayOfWeek GetDayOfWeek(string name) {
        return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), name);
    }

    public static void SetLayerRecursively(this GameObject obj, int layer) {
        obj.layer = layer;
        foreach (Transform child in obj.transform) {
            child.gameObject.SetLayerRecursively(layer);
        }
    }

    public static void RemoveDeadObjects<T>(this IList<T> collection) where T : Component{
        for(int i = collection.Count - 1; i >= 0; i--) {
            if (IsDestroyed(collection[i])) {
                collection.RemoveAt(i);
            }
        }
    }

    //From workaround: https://issuetracker.unity3d.com/issues/ui-dot-button-dot-onclick-dot-getpersistenteventcount-is-returning-an-incorrect-value-when-the-button-is-persistent-and-the-unityevent-is-configured-as-editor
    // Thank you, Unity!!!
    public static int GetRuntimeEventCount(this Button.ButtonClickedEvent ev) {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;
        var fieldInfo = ev.GetType().BaseType.BaseType.GetField("m_Calls", flags);
        var invokeCallList = fieldInfo.GetValue(ev);
        var property = invokeCallList.GetType().GetProperty("Count", flags);
        return (int)property.GetValue(invokeCallList, null);
    }

    public static List<T> Distinct<T>(this IEnumerable<T> enumerable, Func<T, T, bool> comparer) {
        List<T> result = new List<T>();
        foreach(T item in enumerable) {
            bool unique = true;
            for (int i = 0; i < result.Count; i++) {
                if(comparer(item, result[i])) {
                    unique = false;
                    break;
                }
            }
            if(unique) {
                result.Add(item);
            }
        }
        return result;
    }

    public static bool IsIpad() {
        return false;
    }

    public static bool IsIphoneX() {
        return false;
    }

    public static bool IsWideScreenAndroid() { // <= Android only
        return IsWideScreen();
    }
    public static bool IsWideScreen() {
        return (Screen.width * 1.0f / Screen.height >= 2); // 2:1, wide screen devices
    }

    public static void MakeIphoneXCompatible(RectTransform rect) {
        if(IsIphoneX()) {
            rect.anchorMax = new Vector2(rect.anchorMax.x - 0.05f, rect.anchorMax.y);
        }
    }

    public static void OverwriteFileIfNewer(string sourcePath, string dstPath) {
        if(sourcePath == null || dstPath == null) {
            return;
        }
        var sourceInfo = new FileInfo(sourcePath);
        if(sourceInfo.Exists && sourceInfo.Length == 0L) {
            throw new IOException(string.Format("Nothing to copy from file {0}, but file exists.", 
                sourcePath));
        }
        var dstInfo = new FileInfo(dstPath);
        if (sourceInfo.LastWriteTime > dstInfo.LastWriteTime) {
            File.Copy(sourcePath, dstPath, true); //overwrite if newer
            dstInfo = new FileInfo(dstPath);
            if (sourceInfo.Length != dstInfo.Length) {
                throw new IOException(string.Format("Unable to copy file {0} to {1}. Not all bytes copied - expected {2}, copied {3}.", 
                    sourceInfo.Name, dstInfo.Name, sourceInfo.Length, dstInfo.Length));
            }
        }
    }

    public static void DeleteFile(string path) {
        if(path != null && File.Exists(path)) {
            File.Delete(path);
        }
    }

    public static void DeleteFiles(params string[] paths) {
        foreach (string path in paths) {
            DeleteFile(path);
        }
    }

    //will overwrite if overwrite=true (overwrite is by default)
    public static void MoveFile(string sourcePath, string dstPath, bool overwrite = true) {
        if (sourcePath == null || dstPath == null) {
            return;
        }
        var sourceInfo = new FileInfo(sourcePath);
        if (sourceInfo.Exists && sourceInfo.Length > 0L) { //empty files not allowed, may be old data
            var dstInfo = new FileInfo(dstPath);
            if (dstInfo.Exists) {
                if(overwrite) {
                    File.Delete(dstPath);
                    dstInfo = new FileInfo(dstPath);
                } else {
                    return;
                }
            }
            if (dstInfo.Exists) { //bug: Android<->File.Copy, iOS<->File.Delete
                Debug.LogErrorFormat("File.Delete didn't work, file still exists! Is empty: {0}", dstInfo.Length == 0L);
                File.Copy(sourcePath, dstPath, true); //overwrite if newer
                dstInfo = new FileInfo(dstPath);
                if (sourceInfo.Length != dstInfo.Length) {
                    throw new IOException(string.Format("Unable to copy file {0} to {1}. Not all bytes copied - expected {2}, copied {3}.",
                        sourceInfo.Name, dstInfo.Name, sourceInfo.Length, dstInfo.Length));
                }
                File.Delete(sourcePath);
            } else {
                File.Move(sourcePath, dstPath);
                dstInfo = new FileInfo(dstPath);
                if (sourceInfo.Length != dstInfo.Length) {
                    throw new IOException(string.Format("Unable to move file {0} to {1}. Target length: {2}",
                        sourceInfo.Name, dstInfo.Name, dstInfo.Length));
                }
            }
        } else {
            throw new IOException(string.Format("Source file {0} to move is empty. Exists: {1}",
                sourceInfo.Name, sourceInfo.Exists));
        }
    }

    public static void PhysicsSyncTransforms() {
        Physics.SyncTransforms();
    }

    public static string GetCultureInfoCodeFromLanguageCode(string languageCode) {
        switch (languageCode) {
            case "zh-CN":
                return "zh-CN";
            case "en":
                return "en-US";
            case "it":
                return "it-IT";
            case "fr":
                return "fr-FR";
            case "de":
                return "de-DE";
            case "pl":
                return "pl-PL";
            case "pt-BR":
                return "pt-BR";
            case "ru":
                return "ru-RU";
            case "es":
                return "es-ES";
        }
        return "en-US";
    }

    private static DateTime GetTOSAcceptDate() {
        return new DateTime(long.Parse(PlayerPrefs.GetString("tos_date", "0")));
    }

    public static bool IsCurrentTosAccepted() {
        return true;
    }

    public static bool HasTosAcceptedBefore() {
        return GetTOSAcceptDate().Ticks > 0 || PlayerPrefs.GetInt("level", -1) >= 0;
    }

    public static void AcceptCurrentTOS() {
        PlayerPrefs.SetString("tos_date", TOS_EFFECTIVE_DATE.Ticks.ToString());
        PlayerPrefs.Save();
    }

    public static string GetSafePersistentDataPath() {
        //Android
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string path = jo.Call<AndroidJavaObject>("getFilesDir").Call<string>("getAbsolutePath");
        return path;
    }

    //conversions

    public static float KgToLbs(float weight) {
        return weight * POUNDS_IN_KG;
    }

    public static float LbsToKg(float weight) {
        return weight / POUNDS_IN_KG;
    }

    public static float GetLocalizedWeight(float weight) {
        return GameController.settings.imperialUnitSystem ? KgToLbs(weight) : weight;
    }

    public static string GetLocalizedWeightDisplay(float weight, int precision) {
        return GameController.settings.imperialUnitSystem ?
            string.Format("{0} lbs", KgToLbs(weight).ToString("N" + precision)) :
            string.Format("{0} kg", weight.ToString("N" + precision));
    }

    public static string GetLocalizedWeightUnit() {
        return GameController.settings.imperialUnitSystem ? "lbs" : "kg";
    }

    public static float POUNDS_IN_KG = 2.2046225f;

    public static int FloatToInt(float value, int precision) {
        return Mathf.RoundToInt(value * Mathf.Pow(10, precision));
    }

    public static float IntToFloat(this int value, int precision) {
        return value / Mathf.Pow(10, precision);
    }

    #endregion

    //Does not take rotation and other transforms into account
    public static void DrawDebugBounds(Bounds bounds) {
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    public static byte[] HexStringToBytes(string hex) {
        int numChars = hex.Length;
        byte[] bytes = new byte[numChars / 2];
        for (int i = 0; i < numChars; i += 2) {
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }
        return bytes;
    }

    public static string ToHexString(byte[] bytes) {
        return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();
    }

    public static byte[] Base64UrlToBytes(string input) {
        input = input.Replace('_', '/').Replace('-', '+');
        switch (input.Length % 4) {
            case 2: input += "=="; break;
            case 3: input += "="; break;
        }

        return Convert.FromBase64String(input);
    }

    public static string ToBase64UrlString(byte[] bytes) {
        return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    public static void ShareTextMessageUsingShareSheet(string text,
                                         Sharing.SharingCompletion sharingCompletionCallback = null,
                                         eShareOptions[] excludedShareOptions = null)
    {
        ShareSheet shareSheet = new ShareSheet();
        shareSheet.Text = text;
        shareSheet.ExcludedShareOptions = excludedShareOptions;
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(shareSheet, sharingCompletionCallback);
    }

    private static readonly float epsilon = 0.0001f;

    private class JsonFactory : ThreadSafeFactory<fsSerializer> {
        protected override fsSerializer CreateInstance() {
            var serializer = new fsSerializer();
            serializer.Config.CoerceStringsToNumbers = true;
            serializer.Config.Serialize64BitIntegerAsString = true;
            return serializer;
        }
    }
    private static readonly JsonFactory _jsonFactory = new JsonFactory();

}
