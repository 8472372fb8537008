/*
 * Controls joining a password-protected room. The room password arrives through SetPassword, and
 * the typed text is stored when the input field finishes editing. CheckPassword either asks
 * NetworkLauncher to join or flashes the field, and activation clears both strings and the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerUIPasswordCheck : UISingleScreenBase {

    public InputField passwordInputField;

    private string roomPassword;
    private string enteredPassword;
    private NetworkLauncher networkLauncher;
    private Image inputFieldImage;
    private Color defaultColor;
    private Color wrongPasswordColor = new Color(255, 0, 0);
    private float flasMaxShowTime = 0.5f;
    private float flasShowTime;
    
    /// <summary>
    /// Reads inputFieldImage and defaultColor, so FindComponents must have run before the first
    /// activation.
    /// </summary>
    protected override void ActionsOnActivation()
    {
        inputFieldImage.color = defaultColor;
        passwordInputField.text = null;
        roomPassword = null;
        enteredPassword = null;
    }

    protected override void ActionsOnDeactivation()
    {
        
    }

    public void SetPassword(string newPassWord)
    {
        roomPassword = newPassWord;
    }

    public void EnterPassword(string passWord)
    {
        enteredPassword = passWord;
    }

    public void CheckPassword()
    {
        if (enteredPassword == roomPassword)
        {
            networkLauncher.JoinRoomWithPassword();
        }
        else
        {
            StartCoroutine(WrongPasswordVisualisationCor());
        }
    }

    protected IEnumerator WrongPasswordVisualisationCor()
    {
        flasShowTime = 0f;
        while(flasShowTime < flasMaxShowTime)
        {
            // Fades from the warning colour back to the default over flasMaxShowTime; at 0.25 s of
            // 0.5 s the colour is halfway between the two.
            inputFieldImage.color = Color.Lerp(wrongPasswordColor, defaultColor, flasShowTime / flasMaxShowTime);
            flasShowTime += Time.deltaTime;
            yield return null;
        }
        inputFieldImage.color = defaultColor;
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        InputField.SubmitEvent se = new InputField.SubmitEvent();
        se.AddListener(EnterPassword);
        // Assigning a new event replaces the field's existing end-edit event, so only
        // EnterPassword receives the typed text.
        passwordInputField.onEndEdit = se;

        networkLauncher = FindObjectOfType<NetworkLauncher>();

        inputFieldImage = passwordInputField.GetComponent<Image>();
        defaultColor = inputFieldImage.color;

    }
}
