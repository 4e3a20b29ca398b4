/*
 * Unity component bridging the game and a native Android Java class: Start registers this object's
 * name with the Java side, then native code reports ad results and rewards back through the public
 * single-string methods, which match the one-string shape Unity's UnitySendMessage calls need. Gem
 * rewards update the store, raise events and animate the HUD, while ad requests go out through
 * showads, optionally rate-limited.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;



public class MelvoNorCall: MonoBehaviour
{
    public static  MelvoNorCall instance = null;
    /// <summary>
    /// Starts 20000 ticks after year one, so the first showadsInterval call always passes the
    /// interval check.
    /// </summary>
    DateTime mlastTime = new DateTime(20000, DateTimeKind.Local);
    int mMaxAdsInterval = 10;//10秒之内的广告调用忽略，增加原生自定义广告投放只能投放1个格子的广告的情况
    void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
        // Keeps the object alive across scene loads, so the name registered below keeps pointing
        // at a live receiver.
        GameObject.DontDestroyOnLoad(this.gameObject);
        Debug.Log("yyxx: "+"MelvoNorCall Start gamename:" + this.gameObject.name);
        AndroidJavaClass jc = new AndroidJavaClass("com.yyxx.infa.u2jgame");
        jc.CallStatic("setRewardObjName", this.gameObject.name,"MelvoNorCall Start setRewardObjName  log  dsfjs88099");

    }
    /// <summary>
    /// 激励广告视频播放完成
    /// </summary>
    /// <param name="param"></param>
    public void RewardPlaySuccess(string param)
    {
        Debug.Log("yyxx: MelvoNorCall RewardPlaySuccess");
    }
    /// <summary>
    /// 激励广告视频播放失败
    /// </summary>
    /// <param name="param"></param>
    public void RewardPlayFail(string param)
    {
        Debug.Log("yyxx: MelvoNorCall RewardPlayFail");
    }
    /// <summary>
    /// 完成充值,参数单位为分，如value=100为1元
    /// </summary>
    /// <param name="money"></param>
    public void chargeMoney(string money)
    {
        Debug.Log("yyxx: MelvoNorCall chargeMoney   money:"+money);
        // The amount goes to gems one to one, so a value of 100 adds 100 gems.
        yx_addreward_t1(money);
    }
    //金币 或 宝石
    public void yx_addreward_t1(string strcount)
    {

        Debug.Log("yyxx: MelvoNorCall yx_addreward_t1  df43h54");
        int value = 0;
        // Input that does not parse as an integer, such as "abc" or an empty string, grants
        // nothing and raises no events.
        if (Int32.TryParse(strcount, out value))
        {
            Debug.Log("yyxx: MelvoNorCall yx_addreward_t1 22 dsf3 value:" + value );
            GameController.store.gems += value;
            Events.Trigger(GameEvent.Type.GEMS_COLLECTED, value);
            ProductCount product = new ProductCount(new Gems(), value);
            Events.Trigger(GameEvent.Type.PRODUCT_REMOVED, product);
            UIController.hud.gemsIndicator.Animate(product);
        }
    }
    //道具1
    public void yx_addreward_t2(string strcount)
    {
        Debug.Log("yyxx: MelvoNorCall yx_addreward_t2   dft4");
        int value = 0;
        if (Int32.TryParse(strcount, out value))
        {
            Debug.Log("yyxx MelvoNorCall yx_addreward_t2 22 adf value:" + value );
        }
    }
    //道具2
    public void yx_addreward_t3(string strcount)
    {
        Debug.Log("yyxx: MelvoNorCall yx_addreward_t3  df4tsd");
    }

    //激励广告购买 失败
    public void yx_rewardFail_t3(string strcount)
    {
        Debug.Log("yyxx: MelvoNorCall yx_rewardFail_t3 dgfdg4");
    }

    public void  showads(string posname, string log)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.yyxx.infa.u2jgame");
        jc.CallStatic("showPosAds",posname,log);
    }

    public void showadsInterval(string posname, string log)
    {
        DateTime now = DateTime.Now;
        double timeCompare = (now - mlastTime).TotalSeconds;
        // Strictly greater than, so with calls at 0 s, 5 s and 11 s only the first and last show
        // ads, and a call exactly 10 s later is skipped.
        if (timeCompare > mMaxAdsInterval)
        {
            mlastTime = now;
            showads(posname,log);
        }
    }

    public void logi(string log)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.yyxx.infa.u2jgame");
        jc.CallStatic("logi", log);
    }
    public static MelvoNorCall GetInstance()
    {
        // Only this method assigns instance; the first call creates a persistent GameObject and
        // later calls return that same component.
        if (instance == null)
        {
            GameObject gameObj = new GameObject("MelvoNorCall");
            GameObject.DontDestroyOnLoad(gameObj);
            instance = gameObj.AddComponent<MelvoNorCall>();
        }
        return instance;        
    }
}
