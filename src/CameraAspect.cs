/*
 * Letterboxes or pillarboxes the camera to keep a 16:9 view at any window size, and clears the
 * whole screen to black before culling so the bars are black. RescaleCamera runs in Start and in
 * every Update, but returns early until the window size changes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))] 
public class CameraAspect : MonoBehaviour
{

    int ScreenSizeX;
    int ScreenSizeY;

    void RescaleCamera()
    {
        if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY)
            return;

        float targetaspect = 16.0f / 9.0f;

        float windowaspect = (float)Screen.width / Screen.height;

        // Example: a 4:3 window gives 1.333 / 1.778 = 0.75, so the view is 75% tall with 12.5%
        // bars above and below.
        float scaleheight = windowaspect / targetaspect;

        Camera camera = GetComponent<Camera>();

        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // добавляем полосы по бокам
        {
            // Example: a 21:9 window gives about 1.31, so the width is 0.76 with side bars of
            // about 0.12.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }

        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }

    void OnPreCull()
    {
        if (Application.isEditor) return;
        Rect savedRect = Camera.main.rect;

        // The rect is widened to the full screen only for the clear, then restored.
        Camera.main.rect = new Rect(0, 0, 1, 1);
        GL.Clear(true, true, Color.black);

        Camera.main.rect = savedRect;
    }

    // Use this for initialization
    void Start()
    {
        RescaleCamera();
    }

    void Update()
    {
        RescaleCamera();
    }
}
