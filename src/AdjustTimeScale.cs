/*
 * Lets the mouse scroll wheel raise or lower game time in 0.1 steps, keeps the physics step
 * proportional, and shows the rounded scale on a TextMeshPro label on the same object; quitting
 * restores normal time.
 */
using UnityEngine;
using TMPro;
using System;

public class AdjustTimeScale : MonoBehaviour
{
    private TextMeshProUGUI textMesh;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            if (Time.timeScale < 1f)
            {
                Time.timeScale += 0.1f;
            }

            // Scaling fixedDeltaTime with time, e.g. 0.01 at half speed, keeps the number of
            // physics steps per game second the same.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + Math.Round(Time.timeScale, 2);
            }
        }
        else if(Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            if (Time.timeScale >=0.15f)
            {
                Time.timeScale -= 0.1f;
            }

            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            if(textMesh !=null)
            {
                textMesh.text = "Time Scale : " + Math.Round(Time.timeScale,2);
            }
        }
    }

    void OnApplicationQuit()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
    }
}
