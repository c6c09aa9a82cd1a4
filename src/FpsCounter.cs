using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    private float timeA;
    public int fps = 0;
    public int lastFPS = 0;
    public GUIStyle textStyle;

    // Use this for initialization
    void Start()
    {
        timeA = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    void Update()
    {
        // Frames are counted over windows of one second. The frame that closes a window is the
        // first of the next, so 60 frames a second give 60.
        if (Time.timeSinceLevelLoad - timeA < 1)
        {
            fps++;
        }
        else
        {
            lastFPS = fps;
            timeA = Time.timeSinceLevelLoad;
            fps = 1;
        }
    }

    void OnGUI()
    {
        // The style is reset on every OnGUI call, so changes in the inspector are overridden.
        textStyle.fontSize = 60;
        textStyle.normal.textColor = Color.red;
        GUI.Label(new Rect(5, 5, 30, 30), "" + lastFPS, textStyle);
    }
}
