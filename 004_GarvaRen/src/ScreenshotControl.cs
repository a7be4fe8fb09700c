using System;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Easier way to take screenshots - look for the files in User/AppData/LocalLow/...
/// </summary>
[AddComponentMenu("GarvaRen/Tools/Screenshot Control")]
public class ScreenshotControl : MonoBehaviour
{
    private int count = 0;

    private void Update()
    {
        // The count keeps file names distinct when several screenshots are taken within the same
        // second.
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Separators are stripped from the local date string so it can be used as a file name;
            // the relative path saves next to the build or project.
            ScreenCapture.CaptureScreenshot(DateTime.Now.ToString().Replace("/", "").Replace(" ", "").Replace(":", "") + "_" + count.ToString("000") +"_low.png");
            count++;
        }
    }
}
