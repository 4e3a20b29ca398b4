using System;
using UnityEngine;

/// <summary>
/// Reports when the renderer on this object enters or leaves every camera's view.
/// </summary>
public class RendererVisibilityCallback : MonoBehaviour {

    public event Action<Renderer, bool> onVisibilityChanged = (r, visible) => { };

    private Renderer _renderer;

    private void Awake() {
        _renderer = GetComponent<Renderer>();
    }

    private void OnBecameVisible() {
        onVisibilityChanged(_renderer, true);
    }

    private void OnBecameInvisible() {
        onVisibilityChanged(_renderer, false);
    }
}
