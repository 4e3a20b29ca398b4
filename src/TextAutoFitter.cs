/*
 * Shrinks a UI Text's font size one point at a time until its text generator reports every
 * character visible, and rechecks every half second when _isDynamic is set. Awake forces
 * truncation so that overflow shows up as hidden characters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class TextAutoFitter : Handler {

    const int WAIT_FRAMES = 5;

    Text _text;
    int _defaultSize;

    [SerializeField]
    bool _isDynamic;

    [SerializeField]
    bool _restoreDefaultSize = false;

    Coroutine _checkSize;

    void Awake() {
        _text = GetComponent<Text>();
        _defaultSize = _text.fontSize;
        _text.verticalOverflow = VerticalWrapMode.Truncate;
        _text.horizontalOverflow = HorizontalWrapMode.Wrap;
    }

    void OnEnable() {
        if (_restoreDefaultSize) {
            _text.fontSize = _defaultSize;
        }
        _checkSize = StartCoroutine(CheckSize());
    }

    void OnDisable() {
        StopCoroutine(_checkSize);
    }

    IEnumerator CheckSize() {
        yield return null;

        var generator = _text.cachedTextGenerator;
        var delay = new WaitForSeconds(0.5f);

        while (true) {
            int waitFrames = 0;
            int setLength = _text.text.Length;
            // Multiline text may have one character hidden; empty generator output ends the loop.
            while (generator.characterCount > 0 && generator.characterCountVisible < setLength - (generator.lineCount > 1 ? 1 : 0)) { // one char less for multiline strings
                // waitFrames starts at 0, so the first shrink happens at once and later ones every
                // WAIT_FRAMES frames, giving the generator time to lay the text out again; if the
                // text length has changed, the shrink is skipped.
                if ((--waitFrames) <= 0) {
                    if (_text.text.Length == setLength) {
                        --_text.fontSize;
                    }
                    waitFrames = WAIT_FRAMES;
                }
                yield return null;
            }

            if (_isDynamic) {
                yield return delay;
            } else {
                break;
            }
        }
    }
}
