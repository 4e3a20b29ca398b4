using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes a text into its Text letter by letter, like speech.
/// </summary>
public class TextSpeechAnimator : MonoBehaviour {

    private const float LETTERS_PER_SECOND = 40f;

    private Text _text;
    private Coroutine _animation;

    public Text text {
        get {
            if (_text == null) {
                _text = GetComponent<Text>();
            }
            return _text;
        }
    }

    /// <summary>
    /// Starts writing the message from its first letter; a message still being written is
    /// replaced.
    /// </summary>
    public void Animate(string message) {
        if (_animation != null) {
            StopCoroutine(_animation);
        }
        if (!gameObject.activeInHierarchy) {
            text.text = message;
            return;
        }
        _animation = StartCoroutine(Write(message));
    }

    private IEnumerator Write(string message) {
        float shown = 0;
        text.text = string.Empty;
        while (shown < message.Length) {
            shown += LETTERS_PER_SECOND * Time.deltaTime;
            text.text = message.Substring(0, Mathf.Min(message.Length, Mathf.FloorToInt(shown)));
            yield return null;
        }
        text.text = message;
        _animation = null;
    }

    private void OnDisable() {
        _animation = null;
    }
}
