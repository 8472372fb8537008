/*
 * Reports this renderer's camera visibility to the character's PlayerAnimationControl, found
 * through the parent ComponentFinder. Hiding is reported at once, and showing one frame later
 * through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class VisibilityChecker : MonoBehaviour
{
    private PlayerAnimationControl pac;
    private Renderer rend;

    private void Start()
    {
        pac = GetComponentInParent<ComponentFinder>()._PlayerAnimationControl();
        rend = GetComponent<Renderer>();

        // OnBecameInvisible fires only on a change, so a renderer already hidden at start is
        // reported here.
        if (!rend.isVisible) { OnBecameInvisible(); }
    }

    private void OnBecameInvisible()
    {
        if (pac == null)
        {
            pac = GetComponentInParent<ComponentFinder>()._PlayerAnimationControl();
        }
        pac.SetVisible(false);
    }

    private void OnBecameVisible()
    {
        StartCoroutine(SetVisible());
    }

    private IEnumerator SetVisible()
    {
        yield return null;

        if (pac == null)
        {
            pac = transform.GetComponentInParent<ComponentFinder>()._PlayerAnimationControl();
        }
        pac.SetVisible(true);
    }
}
