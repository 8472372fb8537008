using System.Collections;
using UnityEngine;

/// <summary>
/// The targeting reticle of an ability: it shows for totalLifeTime, the ability's activation
/// time, and then hides.
/// </summary>
public class TargetingSystemEffect : MonoBehaviour
{
    public float totalLifeTime = 1f;

    private void OnEnable()
    {
        StartCoroutine(HideAfterLifeTime());
    }

    private IEnumerator HideAfterLifeTime()
    {
        yield return new WaitForSeconds(totalLifeTime);
        gameObject.SetActive(false);
    }
}
