/*
 * Show activates the object and restarts one Fade coroutine, which sets the Graphic's alpha each
 * frame and deactivates the object after fading to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the full-screen intro image: Show(true) fades it in, Show(false) shows it at once and
/// fades it out, then hides it.
/// </summary>
public class IntroImageFadeInOutEffect : MonoBehaviour {

    private const float FADE_SECONDS = 1f;

    private Graphic _graphic;
    private Coroutine _fade;

    private void Awake() {
        _graphic = GetComponent<Graphic>();
    }

    public void Show(bool fadeIn) {
        gameObject.SetActive(true);
        // Stopping the running fade keeps two coroutines from writing alpha at once.
        if (_fade != null) {
            StopCoroutine(_fade);
        }
        _fade = StartCoroutine(Fade(fadeIn ? 0f : 1f, fadeIn ? 1f : 0f));
    }

    private IEnumerator Fade(float from, float to) {
        float elapsed = 0;
        while (elapsed < FADE_SECONDS) {
            SetAlpha(Mathf.Lerp(from, to, elapsed / FADE_SECONDS));
            yield return null;
            // Time is added after the yield, so the first frame draws the start alpha; at 0.5
            // seconds a fade-in sets 0.5.
            elapsed += Time.deltaTime;
        }
        // The loop ends below FADE_SECONDS, so the end alpha is set here.
        SetAlpha(to);
        _fade = null;
        if (to <= 0) {
            gameObject.SetActive(false);
        }
    }

    private void SetAlpha(float alpha) {
        if (_graphic != null) {
            Color color = _graphic.color;
            color.a = alpha;
            _graphic.color = color;
        }
    }
}
