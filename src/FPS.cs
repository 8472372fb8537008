/*
 * Draws a smoothed frame time and frame rate in the top-left corner using the immediate-mode GUI.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{


    float deltaTime = 0.0f;
    public int Fontsize = 2;
    public Color TextColor = Color.white;


    void Update()
    {
        // Moves the average 10% toward each new frame time, which damps single-frame spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / (30));
        style.alignment = TextAnchor.UpperLeft;
        // Scales with screen height: at 1080 pixels with Fontsize 2 the font is 72 pixels,
        // matching the 72-pixel label height.
        style.fontSize = h * Fontsize / (30);
        style.normal.textColor = TextColor;
        float ms = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);
        GUI.Label(rect, text, style);
    }


}
