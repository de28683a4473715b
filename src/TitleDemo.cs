/*
 * Runs the title screen. Start resets materials, energy, zenny and play time. Input is accepted
 * only after a fade has ended: Start launches the fade into the main scene, and Jump toggles the
 * controls image with a sound. Fader events open and close the canGo gate and play a sound once
 * when the exit fade begins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TitleDemo : MonoBehaviour {
    public Image controls;
    public AudioClip[] sfx;

    /// <summary>
    /// This is the input gate. Only EndFade sets it, and StartFade clears it.
    /// </summary>
    private bool canGo;
    private bool controlsFading;
    private InputController input;
    private AudioSource aS;
    public Material[] mat;

    // Start is called before the first frame update
    void Start() {
        input = GetComponent<InputController>();
        aS = GetComponent<AudioSource>();
        for (int i = 0; i < mat.Length; i++) {
            mat[i].mainTextureOffset = new Vector2(0, 0);
        }
        HUDEnergy.energy = 150;
        HUDEnergy.zenny = 0;
        PlayTime.Reset();
    }
    private void OnEnable() {
        Fader.FadeStart += StartFade;
        Fader.FadeMid += MidFade;
        Fader.FadeEnd += EndFade;
    }
    private void OnDisable() {
        Fader.FadeStart -= StartFade;
        Fader.FadeMid -= MidFade;
        Fader.FadeEnd -= EndFade;
    }

    void Update() {
        if (canGo) {
            if (input.Start(1)) {
                MenuStart();
            }
            if (input.Jump(1)) {
                MenuControls();
            }
        }
    }

    public void MenuStart() {
        Fader.Fade(1.5f, 0.75f, 0f, 0f, default(Color), true);
        SceneHandler.ChangeScene("demoMain", -1);
    }
    public void MenuControls() {
        StartCoroutine(FadeControls());
    }
    IEnumerator FadeControls() {
        // Presses during a running toggle are ignored.
        if (controlsFading) {
            yield break;
        }
        controlsFading = true;
        float elapsedTime = 0f, sp = 0.3f;
        aS.clip = sfx[1];
        Color start = Color.clear, end = Color.white;
        // Exactly full alpha counts as shown, so the fade runs the other way with a different
        // clip.
        if (controls.color.a == 1f) {
            aS.clip = sfx[2];
            start = Color.white; end = Color.clear;
        }
        aS.Play();
        while (elapsedTime < sp) {
            elapsedTime += Time.deltaTime;
            controls.color = Color.Lerp(start, end, elapsedTime / sp);
            yield return null;
        }
        controlsFading = false;
    }
    void StartFade() {
        if (canGo) {
            canGo = false;
            aS.clip = sfx[3];
            aS.Play();
        }
    }
    void MidFade() {
        // This runs only while input is locked, such as during the exit fade started by MenuStart.
        if (!canGo) {
            PlayTime.Calculate(true);
        }
    }
    void EndFade() {
        canGo = true;
    }
}
