/*
 * Shows a login prompt whose button starts the gaming platform login and passes the first
 * authenticated user to loginCallback. Awake wires the button, the localized texts and the icon.
 * ApplyObject only sets the parent panel's title.
 */
using System;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class GameCenterLoginView : View {
    public Action<User> loginCallback;

    private Button _loginButton;
    private Text _label;

    protected virtual void Awake() {
        _loginButton = transform.Find("LoginButton").GetComponent<Button>();
        _loginButton.onClick.SetListener(OnLoginClick);
        _label = transform.Find("Text").GetComponent<Text>();
        _loginButton.GetComponentInChildren<Text>().text = Utils.GetLocalized("UI.PlayGamesLogin");
        _label.text = Utils.GetLocalized("Panel.Social.PlayGamesInfo");
        UIController.DisplaySprite("play_games", _loginButton.transform.Find("Icon").GetComponent<Image>());
    }

    private void OnLoginClick() {
        GameController.playerManager.GamingPlatformLogin(
            user => {
                // The callback is cleared after the first authenticated result so later logins do
                // not fire it again; a result that is not authenticated leaves it set for a retry.
                if(user.IsAuthenticated && loginCallback != null) {
                    loginCallback(user);
                    loginCallback = null;
                }
            },
            true
        );
    }

	protected override void ApplyObject (object obj) {
        GetComponentInParent<Panel>().SetTitle(Utils.GetLocalized("UI.PlayGamesLogin"));
    }
}
