/*
 * Counts frames over windows of about one second and shows each count as frames per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyFPSCount : MonoBehaviour
{
    float timeleft;
    float fps;
    int frames;
    [SerializeField]
    Text fpsLbl;
     
    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at zero, so the first frame displays 1.
        if (timeleft <= 0.0)
        {
            fps = frames;
            fpsLbl.text = ""+ fps;
            timeleft = 1f;
            frames = 0;
        }
    }
}
