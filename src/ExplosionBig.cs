/*
 * A big explosion effect that replays its audio every wfs interval, 0.1 s by default, from enable
 * until it is disabled or CanPlaySound is cleared. Setup sets its uniform scale and, when newWfs
 * is positive, a new interval.
 */
using System.Collections;
using UnityEngine;

public class ExplosionBig : MonoBehaviour {
    public bool CanPlaySound { get; set; }

    private AudioSource aS;
    private WaitForSeconds wfs = new WaitForSeconds(0.1f);
    

    void Awake() {
        aS = GetComponent<AudioSource>();
    }
    public void Setup(float scale, float newWfs = 0f) {
        transform.localScale = Vector3.one * scale;
        if (newWfs > 0f) {
            wfs = new WaitForSeconds(newWfs);
        }
    }
    void OnEnable() {
        CanPlaySound = true;
        StartCoroutine(PlaySound());
    }
    void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator PlaySound() {
        while (gameObject.activeSelf && CanPlaySound) {
            yield return wfs;
            aS.Play();
        }
    }
}
