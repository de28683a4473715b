/*
 * A turret enemy with a spinning head. While the player is spotted, it fires a pooled fireball
 * from 4.5 units up every shootTime seconds. On death its base explodes and hides, and the head
 * rises along headCurve before Die runs.
 */
using System.Collections;
using UnityEngine;

public class Orudakoitan : Enemy {
    public float shootTime = 2f;
    public AnimationCurve headCurve;
    
    private ObjectPool fireballPool;
    private Transform head, body;
    
    void Start() {
        head = model.Find("orudakoitanHead");
        body = model.Find("orudakoitanBase");
        fireballPool = GetComponent<ObjectPool>();
    }

    void Update() {
        head.Rotate(0f, 0f, 180f * Time.deltaTime);
    }

    public override void PlayerFound() {
        StartCoroutine(Shoot());
    }
    public override void PlayerLost() {
        StopAllCoroutines();
    }
    protected override void Dying() {
        Explode(body.position);
        body.gameObject.SetActive(false);
        StartCoroutine(OruDeath());
    }
    IEnumerator OruDeath() {
        float d = 0f;
        while (d <= 1f) {
            // d reaches 1 after 0.4 s. Lerp clamps the curve value, so the head height stays
            // between 0 and 5.3.
            d += Time.deltaTime * 2.5f;
            head.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0f, 5.3f, 0f), headCurve.Evaluate(d));
            yield return null;
        }
        Die();
    }
    IEnumerator Shoot() {
        // Once dead, the chain stops, so a pending repeat does not fire from the dying turret.
        if (dead) {
            yield break;
        }
        GameObject fireball = fireballPool.Activate(transform.position + Vector3.up * 4.5f, -1f);
        EnemyFireball fb = fireball != null ? fireball.GetComponent<EnemyFireball>() : null;
        if (fb != null) {
            fb.Setup(4.5f);
        }
        yield return new WaitForSeconds(shootTime);
        StartCoroutine(Shoot());
    }
}
