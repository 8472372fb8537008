/*
 * On activation, asks the TutorialUIManager that FindComponents located among its children to show
 * the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIScreenTutorial : UIScreen
{

    private TutorialUIManager tutorialUiManager;

    protected override void ActionsOnActivation()
    {
        tutorialUiManager.ShowTutorial();
    }

    protected override void ActionsOnDeactivation()
    {
    }

    protected override void FindComponents()
    {
        base.FindComponents();
        tutorialUiManager = GetComponentInChildren<TutorialUIManager>();

    }
}
