/*
 * A trigger sphere on an enemy that spots the player by raycast inside a forward cone, then widens
 * its radius so the player must move farther away to be lost. Spotting and losing are announced
 * through the static OnRadar event and forwarded to the parent Enemy. The player is lost on
 * leaving the trigger or when the radar is disabled.
 */
using UnityEngine;

public class EnemyRadar : MonoBehaviour {
    public delegate void RadarAction(bool tf, bool playSfx);
    public static event RadarAction OnRadar;
    public float expandedRadius;
    public float raycastAngle = 140f;
    public float raycastSourceHeight = 1f, raycastTargetHeight = 5f;
    public bool playSound = true;

    private SphereCollider sc;
    private Transform trans, playerTrans;
    private Enemy enemy;
    private float originalRadius;
    private bool spotted;
    
    private void Awake() {
        sc = GetComponent<SphereCollider>();
        trans = GetComponent<Transform>();
        playerTrans = GameObject.Find("Player").GetComponent<Transform>();
        enemy = trans.parent.GetComponent<Enemy>();
        originalRadius = sc.radius;
    }
    private void OnDisable() {
        RadarOff();
    }
    private void FixedUpdate() {
        Vector3 raySource = trans.position + Vector3.up * raycastSourceHeight;
        Vector3 rayDir = (playerTrans.position + Vector3.up * raycastTargetHeight - raySource).normalized;
        RaycastHit hit;
        // raycastAngle is the full cone width, so 140 allows 70 degrees on either side of forward.
        if (Vector3.Angle(rayDir, trans.forward) < (raycastAngle / 2f)) {
            // The ray length stays at the original radius. The spotted check keeps the found event
            // from firing on every physics step.
            if (Physics.Raycast(raySource, rayDir, out hit, originalRadius) 
                && !spotted && hit.transform.tag == "Player") 
            {
                sc.radius = expandedRadius;
                if (OnRadar != null) {
                    OnRadar(true, playSound);
                }
                spotted = true;
                if (enemy != null) {
                    enemy.PlayerFound();
                }
            }
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            RadarOff();
        }
    }
    private void RadarOff() {
        if (spotted) {
            sc.radius = originalRadius;
            if (OnRadar != null) {
                OnRadar(false, false);
            }
            spotted = false;
            if (enemy != null) {
                enemy.PlayerLost();
            }
        }
    }
}
