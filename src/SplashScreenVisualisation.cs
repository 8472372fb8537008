/*
 * Keeps a splash screen fully visible, then fades its CanvasGroup out and deactivates it. With the
 * defaults it holds for 0.3 s and fades over the last 0.2 s of 0.5 s.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenVisualisation : MonoBehaviour {
    public float totalLifeTime = 0.5f;
    public float fadeTime = 0.2f;

    private float lifetime;

    private CanvasGroup canvasGroup;
    private GameObject splashGameobject;

    private void Start() {
        canvasGroup = GetComponent<CanvasGroup>();
        splashGameobject = gameObject;
        StartCoroutine(SplashCoroutine());
    }

    private IEnumerator SplashCoroutine() {
        lifetime = 0.0f;
        // Counts scaled frame time, so the splash lasts longer when Time.timeScale is below 1.
        while (lifetime < totalLifeTime - fadeTime) {
            lifetime += Time.deltaTime;
            yield return null;
        }
        lifetime = 0;
        while (lifetime < fadeTime) {
            canvasGroup.alpha = 1.0f - lifetime / (fadeTime);
            lifetime += Time.deltaTime;
            yield return null;
        }
        splashGameobject.SetActive(false);
    }

    private void OnDisable() {
        StopAllCoroutines();
    }
}
