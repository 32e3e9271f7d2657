/*
 * Shows a frame rate on a UI Text. Frames are counted, and once more than updateInterval real
 * seconds pass, the count is divided by the elapsed time, so 30 frames in 0.5 s shows 60.00.
 */
using UnityEngine;
using UnityEngine.UI;

public class example : MonoBehaviour
{
    public Text text;
    public float updateInterval = 0.5F;
    private double lastInterval;
    private int frames = 0;
    private float fps;
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
    void OnGUI()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Until the first interval ends, the text reads FPS:0.00.
        text.text = "FPS:" + fps.ToString("f2");
        ++frames;
        float timenow = Time.realtimeSinceStartup;
        if (timenow > lastInterval + updateInterval)
        {
            fps = (float)(frames / (timenow - lastInterval));
            frames = 0;
            lastInterval = timenow;
        }
    }

}
