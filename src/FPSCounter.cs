/*
 * Every frequency seconds, counts the frames rendered and divides by the real time elapsed, then
 * shows the rounded rate in the required GUIText.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
    public float frequency = 0.5f;      

    public int FramesPerSec {
        get;
        protected set;
    }


    void Start() {
        StartCoroutine(FPS());
    }


    private IEnumerator FPS() {
        for(;;){
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;


            // 30 frames over 0.5 real seconds gives 60.
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            guiText.text = FramesPerSec.ToString() + " fps" ;
        }
    }
}
