/*
 * Interacting fades the screen, requests goToScene at entry goToID, and optionally fades the
 * music. A fadeOutDuration of zero or less uses 1.5 seconds.
 */
using UnityEngine;

public class DoorScene : MonoBehaviour, IInteractable {
    public int myID, goToID;
    public string goToScene;
    public float fadeOutDuration;
    public bool fadeOutMusic = true;

    public void Interact() {
        Fader.Fade(2f, 0.75f, 0f, 0f, default(Color), true);
        SceneHandler.ChangeScene(goToScene, goToID);
        if (fadeOutMusic) {
            if (fadeOutDuration > 0f) {
                Music.Instance.FadeOutMusic(fadeOutDuration);
            } else {
                Music.Instance.FadeOutMusic(1.5f);
            }
        }
    }
}
