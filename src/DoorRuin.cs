/*
 * A two-leaf sliding door. Interacting opens it, and while it is open a watcher closes it once the
 * player is at least closeAtDistance away. Each move slides both leaves along local x over
 * doorSpeed seconds. It plays a start clip, then a looping middle clip when the start clip is
 * almost done, then an end clip. The isHandling flag makes any move requested during another move
 * do nothing.
 */
using System.Collections;
using UnityEngine;

public class DoorRuin : MonoBehaviour, IInteractable {
    public AudioClip[] sfxOpen = new AudioClip[3], sfxShut = new AudioClip[3];
    public float openDistance, doorSpeed, closeAtDistance;

    private AudioSource aS;
    private Transform[] door = new Transform[2];
    private Vector3[] doorShut = new Vector3[2], doorOpen = new Vector3[2];
    private bool open, isHandling;

    void Awake() {
        aS = GetComponent<AudioSource>();
        for (int i = 0; i < door.Length; i++) {
            door[i] = transform.Find("Door" + i);
            doorShut[i] = door[i].localPosition;
            doorOpen[i] = doorShut[i];
        }
        // Leaf 0 slides toward negative x and leaf 1 toward positive x, so with openDistance 2
        // they part by 4 units in total.
        doorOpen[0].x -= openDistance;
        doorOpen[1].x += openDistance;
    }
    public void Interact() {
        if (!open) {
            StartCoroutine(HandleDoor(true, doorSpeed));
            StartCoroutine(CheckToClose());
        }
    }
    IEnumerator CheckToClose() {
        // Polls every 0.1 s. A closeAtDistance of zero or less means the door never closes itself.
        // The loop ends once a close sets open to false.
        while (open) {
            yield return new WaitForSeconds(0.1f);
            if (closeAtDistance > 0f && Vector3.Distance(transform.position, Player.trans.position) >= closeAtDistance) {
                StartCoroutine(HandleDoor(false, doorSpeed));
            }
        }
    }
    IEnumerator HandleDoor(bool oc, float lerpTime) {
        if (isHandling) {
            yield break;
        }
        // open is set before the move so PlaySound picks the open or shut clip set and the lerp
        // picks its direction.
        open = oc;
        isHandling = true;
        PlaySound(0, false);
        // The loop clip starts at 96% of the start clip's length, and only if the move is still
        // running then.
        StartCoroutine(LoopSoundAfter(aS.clip.length));
        float elapsedTime = 0f;
        while (elapsedTime < lerpTime) {
            for (int i = 0; i < door.Length; i++) {
                door[i].localPosition = Vector3.Lerp(open ? doorShut[i] : doorOpen[i], 
                                                     open ? doorOpen[i] : doorShut[i], elapsedTime / lerpTime);
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < door.Length; i++) {
            door[i].localPosition = open ? doorOpen[i] : doorShut[i];
        }
        PlaySound(2, false);
        isHandling = false;
    }
    void PlaySound(int index, bool lp) {
        aS.clip = open ? sfxOpen[index] : sfxShut[index];
        aS.loop = lp;
        aS.Play();
    }
    IEnumerator LoopSoundAfter(float t) {
        yield return new WaitForSeconds(t * 0.96f);
        if (isHandling) {
            PlaySound(1, true);
        }
    }
}
