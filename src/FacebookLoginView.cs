/*
 * Shows a Facebook login prompt with two buttons that both run the same click handler. The
 * gem-reward button appears only until the player has ever logged in to Facebook, and the plain
 * button appears after that. Awake looks up the child controls and fills the static labels.
 * OnEnable reads the gem amount and the preference flag each time the view appears, and picks
 * which button shows. A login that returns a user runs the loginCallback set by the owning panel,
 * then grants the gems once and sets the flag.
 */
using UnityEngine.UI;

public class FacebookLoginView : View
{
    /// <summary>
    /// Runs once with the logged-in user and is then set to null. If it is null when login
    /// finishes, neither it nor the gem reward runs.
    /// </summary>
    public System.Action<FacebookUser> loginCallback;

    private Button _loginButtonGems;
    private Button _loginButtonBlue;
    private Image _gemsIcon;
    private Image _fbIcon;

    private int _gemsForLogin;

    protected virtual void Awake()
    {
        _loginButtonGems = transform.Find("FacebookButton").GetComponent<Button>();
        _loginButtonGems.onClick.SetListener(OnLoginClick);
        _loginButtonBlue = transform.Find("FacebookButtonBlue").GetComponent<Button>();
        _loginButtonBlue.onClick.SetListener(OnLoginClick);
        _loginButtonBlue.GetComponentInChildren<Text>().text = Utils.GetLocalized("UI.FacebookLogin");

        _gemsIcon = transform.Find("Gems").GetComponent<Image>();
        _fbIcon = transform.Find("FBIcon").GetComponent<Image>();

        transform.Find("Description/Text").GetComponent<Text>().text = Utils.GetLocalized("Panel.Social.FacebookInfo");
        transform.Find("Disclaimer").GetComponent<Text>().text = Utils.GetLocalized("Panel.Social.Disclaimer");
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Read again on every enable, so the amount shown in the label and the amount granted in
        // OnLoginClick are the same value.
        _gemsForLogin = Params.GetGeneralGameParam<int>("FACEBOOK_GEMS_FOR_LOGIN");
        var prefs = GameController.playerPreferences;
        var fromStart = prefs.wasEverLoggedToFacebook;
        _gemsIcon.gameObject.SetActive(!fromStart);
        _fbIcon.gameObject.SetActive(!fromStart);
        _loginButtonGems.gameObject.SetActive(!fromStart);
        _loginButtonBlue.gameObject.SetActive(fromStart);

        if (!fromStart)
        {
            _loginButtonGems.GetComponentInChildren<Text>().text = Utils.GetLocalized("Panel.Social.GetGems", _gemsForLogin);
        }
    }

    private void OnLoginClick()
    {
        GameController.playerManager.FacebookLogin(user =>
        {
            // The reward is granted only inside this branch, so a login that returns no user, or
            // one with no callback assigned, grants no gems.
            if (user != null && loginCallback != null)
            {
                loginCallback(user);
                loginCallback = null;
                var prefs = GameController.playerPreferences;
                // This flag makes the reward one-time. A later login finds it already true and
                // skips the gems, and later showings of the view use the plain button.
                if (!prefs.wasEverLoggedToFacebook)
                {
                    prefs.wasEverLoggedToFacebook = true;
                    new Reward().SetGems(_gemsForLogin).Collect();
                }
            }
        });

    }

    protected override void ApplyObject(object obj)
    {
        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("UI.FacebookLogin"));
    }
}
