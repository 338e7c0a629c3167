using UnityEngine;

public class TakeScreenshot : MonoBehaviour 
{
    private int screenshotCount;

    public int superSize;

    void Update () 
    {
        if (Input.GetKeyDown (KeyCode.F9)) 
        {
            string time;
            do
            {
                // Counter persists across presses and never resets, so probing resumes after the
                // last name taken; existing files are skipped, never overwritten.
                screenshotCount++;
                time = "screenshot" + screenshotCount + ".png";
            }
            while (System.IO.File.Exists (time));
            Debug.Log ("Took screenshot with name \"" + time + "\" upscaled by " + superSize);
            // Output is screenshot dimensions times superSize.
            Application.CaptureScreenshot(time, superSize);
        }
    }
}
