/*
 * Pressing F9 saves the screen to the first free numbered PNG file, with the resolution multiplied
 * by superSize.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour 
{
    private int screenshotCount;

    public int superSize;

    void Update () 
    {
        if (Input.GetKeyDown (KeyCode.F9)) 
        {
            string fileName;
            // The counter keeps rising past names of files that already exist, so older shots are
            // never overwritten.
            do
            {
                screenshotCount++;
                fileName = "screenshot" + screenshotCount + ".png";
            }
            while (System.IO.File.Exists (fileName));
            Debug.Log ("Took screenshot with name \"" + fileName + "\" upscaled by " + superSize);
            // For example, a superSize of 2 doubles both width and height.
            Application.CaptureScreenshot(fileName, superSize);
        }
    }
}
