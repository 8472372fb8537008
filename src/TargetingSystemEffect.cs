using System.Collections;
using UnityEngine;

/// <summary>
/// The targeting reticle of an ability: it closes in from startScale to its own size over
/// totalLifeTime, the ability's activation time, and then hides.
/// </summary>
public class TargetingSystemEffect : MonoBehaviour
{
    public float totalLifeTime = 1f;
    public float startScale = 3f;

    private Vector3 baseScale;
    private bool baseScaleSaved;

    private void OnEnable()
    {
        if (!baseScaleSaved)
        {
            baseScale = transform.localScale;
            baseScaleSaved = true;
        }
        StartCoroutine(CloseIn());
    }

    private IEnumerator CloseIn()
    {
        float lifetime = 0f;
        while (lifetime < totalLifeTime)
        {
            transform.localScale = baseScale * Mathf.Lerp(startScale, 1f, lifetime / totalLifeTime);
            lifetime += Time.deltaTime;
            yield return null;
        }
        transform.localScale = baseScale;
        gameObject.SetActive(false);
    }
}
