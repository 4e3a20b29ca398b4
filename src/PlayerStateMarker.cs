/*
 * Shows an icon over a background image for a player's integrity state, which ResolveState chooses
 * and SetState applies. The stored state is applied again each time the object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStateMarker : MonoBehaviour {
    [SerializeField]
    private Sprite _modifiedSignatureState;
    [SerializeField]
    private Sprite _saveManipulationState;
    [SerializeField]
    private Sprite _bannedState;
    
    private Image _stateImage;
    private Image _background;
    private State _state;
    
    public enum State {
        None, Banned, SaveManipulated, ModifiedSignature
    }

    /// <summary>
    /// Precedence runs from a modified player, to an AccessViolationException, to a ban; a player
    /// who is both modified and banned shows ModifiedSignature.
    /// </summary>
    public static State ResolveState(Player player, Exception exception) {
        if (player.modified) {
            return State.ModifiedSignature;
        }
        if (exception is AccessViolationException) {
            return State.SaveManipulated;
        }
        if (player.banned) {
            return State.Banned;
        }
        return State.None;
    }

    /// <summary>
    /// Expects an Image on the first child for the icon and an Image on this object for the
    /// background.
    /// </summary>
    void Awake() {
        _stateImage = transform.GetChild(0).GetComponent<Image>();
        _background = GetComponent<Image>();
    }

    void OnEnable() {
        SetState(_state);
    }

    /// <summary>
    /// None hides both images and leaves the last sprite in place.
    /// </summary>
    public void SetState(State state) {
        _state = state;
        _stateImage.enabled = state != State.None;
        _background.enabled = state != State.None;
        switch (state) {
        case State.Banned:
            _stateImage.sprite = _bannedState;
            break;
        case State.SaveManipulated:
            _stateImage.sprite = _saveManipulationState;
            break;
        case State.ModifiedSignature:
            _stateImage.sprite = _modifiedSignatureState;
            break;
        }
    }
}
