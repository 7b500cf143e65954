/*
 * Shows a smoothed frames-per-second figure in the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime = 0.0f;
    private Text fpsText;

    void Start()
    {
        fpsText = GetComponent<Text>();
    }

    void Update()
    {
        // Each frame moves the stored frame time 10% toward the latest unscaled one, so the figure
        // doesn't flicker and ignores timeScale.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        fpsText.text = "FPS:" + fps.ToString("f0");
    }
}
