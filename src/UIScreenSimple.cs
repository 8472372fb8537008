/*
 * A screen with no behaviour of its own: each override just defers to the UIScreen base.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIScreenSimple : UIScreen
{

    protected override void FindComponents()
    {
        base.FindComponents();
    }

    protected override void ActionsOnActivation()
    {
        base.ActionsOnActivation();
    }

    protected override void ActionsOnDeactivation()
    {
        base.ActionsOnDeactivation();
    }
}
