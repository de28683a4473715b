/*
 * When interacted with, this starts a Fader transition. Separately, it replays its AudioSource
 * every two seconds of scaled time and resets the timer each time.
 */
using UnityEngine;

public class QUICKTEST : MonoBehaviour, IInteractable
{
    public void Interact()
    {
        Fader.Fade(0.75f, 0.75f, 0f, 0f, Color.clear, true);
    }
    float t = 0f;
    void Update()
    {
        t += Time.deltaTime;
        if(t >= 2f)
        {
            t = 0f;
            GetComponent<AudioSource>().Play();
        }
    }
}
