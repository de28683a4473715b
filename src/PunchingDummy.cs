/*
 * A target that, when hit, clears its velocity and pushes itself directly away from the player
 * with a force of 30 times the damage.
 */
using UnityEngine;

public class PunchingDummy : MonoBehaviour, IDamageable {
    private Rigidbody rb;
    private Transform player;

    private void Awake() {
        rb = GetComponent<Rigidbody>();
        player = GameObject.Find("Player").transform;
    }

    public void TakeDamage(int damage, bool kb) {
        Vector3 dir = player.position - transform.position;
        dir = -dir.normalized;
        rb.velocity = Vector3.zero;
        rb.AddForce(dir * 30 * damage);
    }
}
