/*
 * Smooths frames per second by moving 10 percent of the way toward 1 / deltaTime each frame; at a
 * steady 60 fps, starting from 0, the value goes 6, 11.4, 16.3 and so on. Frames with zero delta
 * time are skipped, so no division by zero happens.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public float smoothFps = 0.0f;

    void Update()
    {
        if (Time.deltaTime > 0.0f)
            smoothFps = Mathf.Lerp(smoothFps, 1.0f / Time.deltaTime, 0.1f);
    }
}
