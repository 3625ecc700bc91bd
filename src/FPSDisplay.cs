using UnityEngine;

/// <summary>
/// FPS display, add to primary camera in scene
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    /// <summary>
    /// Update fps
    /// </summary>
    void Update()
    {
        // Exponential moving average that moves 10% toward each new frame time, which smooths the
        // readout.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    /// <summary>
    /// Setup style and display
    /// </summary>
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Label height and font size are both 2% of the screen height.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        // Divides by zero on the first frames while deltaTime is still 0.
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
