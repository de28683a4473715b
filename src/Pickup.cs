/*
 * A pooled collectible worth energy or zenny. Setup picks the type and a tier index, shows the
 * matching mesh, launches the pickup with a random force, and starts a timer. After six seconds it
 * flickers, and one second later it hides. Touching the player adds the tier's amount to the HUD
 * total, plays a sound and resumes the animator, and AnimationEnd deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class Pickup : MonoBehaviour {
    public enum PickupType {Energy, Zenny}
    public PickupType myType;
    public int value;
    public MeshRenderer[] energyRend, zennyRend;

    /// <summary>
    /// value indexes these tables. An energy value of 1 adds 90, and a zenny value of 3 adds 500.
    /// </summary>
    private int[] energyValue = {30, 90}, zennyValue = {50, 100, 250, 500, 1000};
    private Rigidbody rb;
    private Animator animator;
    private BoxCollider boxCollider;
    private AudioSource[] aS;
    private MeshRenderer currentRend;

    void Awake() {
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        boxCollider = transform.Find("pickups").GetComponent<BoxCollider>();
        aS = GameObject.Find("Canvas/EnergyBar").GetComponents<AudioSource>();
        currentRend = energyRend[0];
    }
    void OnEnable() {
    }
    /// <summary>
    /// Resetting here makes a reused pickup start at normal scale with its last mesh hidden.
    /// </summary>
    void OnDisable() {
        transform.localScale = Vector3.one;
        currentRend.enabled = false;
    }
    void Update() {
        transform.Rotate(0f, 360f * Time.deltaTime, 0f);
    }
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            boxCollider.enabled = false;
            animator.speed = 1f;
            switch (myType) {
                case PickupType.Energy:
                    HUDEnergy.energy += energyValue[value];
                    aS[1].Play();
                    break;
                case PickupType.Zenny:
                    HUDEnergy.zenny += zennyValue[value];
                    aS[2].Play();
                    break;
            }
            // This stops Vanish and Flicker. The renderer is then forced on, since Flicker may
            // have left it off.
            StopAllCoroutines();
            currentRend.enabled = true;
        }
    }

    public void Setup(PickupType typ, int val, Vector3 dir, Vector2 vel) {
        myType = typ;
        value = val;
        animator.speed = 0f;
        boxCollider.enabled = true;
        if (myType == PickupType.Energy) {
            currentRend = energyRend[value];
        }
        if (myType == PickupType.Zenny) {
            currentRend = zennyRend[value];
        }
        currentRend.enabled = true;
        StartCoroutine(Vanish());
        // The upward part is fixed at 1.5, and x and z come from the normalized direction. The
        // vector is scaled by a random magnitude between vel.x and vel.y.
        rb.AddForce(new Vector3(dir.normalized.x, 1.5f, dir.normalized.z) * Random.Range(vel.x, vel.y));
    }
    public void AnimationEnd() {
        gameObject.SetActive(false);
    }
    IEnumerator Vanish() {
        yield return new WaitForSeconds(6f);
        StartCoroutine(Flicker());
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
    IEnumerator Flicker() {
        currentRend.enabled = !currentRend.enabled;
        yield return new WaitForSeconds(0.02f);
        StartCoroutine(Flicker());
    }
}
