using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the intro on the intro layer: each child of the layer is one step, shown for
/// STEP_SECONDS or until the player taps. INTRO_STARTED goes out at the start and INTRO_FINISHED
/// at the end, when the layer is removed.
/// </summary>
public class IntroSequenceController : MonoBehaviour {

    private const float STEP_SECONDS = 3f;

    private bool _running;

    public void LaunchIntro() {
        if (_running) {
            return;
        }
        _running = true;
        foreach (Transform step in transform) {
            step.gameObject.SetActive(false);
        }
        Events.Trigger(GameEvent.Type.INTRO_STARTED);
        StartCoroutine(PlaySteps());
    }

    private IEnumerator PlaySteps() {
        // Starts on the next frame, so the game finishes the load step that launched the intro.
        yield return null;
        for (int i = 0; i < transform.childCount; i++) {
            GameObject step = transform.GetChild(i).gameObject;
            step.SetActive(true);
            // The tap that skips a step must start after the step is shown.
            yield return null;
            float end = Time.time + STEP_SECONDS;
            while (Time.time < end && !Input.GetMouseButtonDown(0)) {
                yield return null;
            }
            step.SetActive(false);
        }
        Finish();
    }

    private void Finish() {
        _running = false;
        Events.Trigger(GameEvent.Type.INTRO_FINISHED);
        Destroy(gameObject);
    }
}
