/*
 * A pooled explosion. Setup resets scale, sprites and haze, arms a single player hit, and starts
 * Explode. The sphere grows to fullSize, then the spark plays its frames while growing, the core
 * and collider switch off, and the haze fades before the object deactivates. LateUpdate turns it
 * toward the camera each frame.
 */
using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour {
    public Sprite[] sparkSprite;

    private int attackKnockback;
    private float sparkExpandSpeed = 1.25f, sparkFrameSpeed = 0.03f, hazeFadeSpeed = 1f;
    /// <summary>
    /// A negative value means harmless. Setup sets it, and the first player hit clears it, so one
    /// explosion damages the player at most once.
    /// </summary>
    private int attack = -1;
    private SpriteRenderer sparkRend, hazeRend;
    private Color hazeColor;
    private GameObject core;
    private Transform spark;
    private Vector3 sparkScale;
    private SphereCollider col;

    void Awake() {
        core = transform.Find("explosionCore").gameObject;
        spark = transform.Find("explosionSparks");
        sparkScale = spark.localScale;
        sparkRend = spark.GetComponent<SpriteRenderer>();
        hazeRend = transform.Find("explosionHaze").GetComponent<SpriteRenderer>();
        hazeColor = hazeRend.color;
        col = GetComponent<SphereCollider>();
    }
    void LateUpdate() {
        transform.LookAt(Camera.main.transform.position);
    }

    void OnTriggerEnter(Collider other) {
        if (attack >= 0) {
            Player player = other.gameObject.GetComponent<Player>();
            if (player != null) {
                player.TakeDamage(attack, transform.position - Player.trans.position, attackKnockback);
                attack = -1;
            }
        }
    }

    public void Setup(float fullSize, float explodeSpeed, int power, int knockback) {
        transform.localScale = Vector3.zero;
        sparkRend.sprite = sparkSprite[0];
        spark.localScale = sparkScale;
        spark.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 360));
        hazeColor.a = 0f;
        hazeRend.color = hazeColor;
        attack = power;
        attackKnockback = knockback;
        col.enabled = true;
        core.SetActive(true);
        StartCoroutine(Explode(fullSize, explodeSpeed));
    }
    IEnumerator Explode(float fullSize, float expandSpeed) {
        Vector3 expanded = Vector3.one * fullSize;
        // Growth is linear. fullSize 5 at speed 20 takes about 0.25 s, and the assignment after
        // the loop removes the overshoot from the last frame.
        while (transform.localScale.x < expanded.x) {
            transform.localScale += Vector3.one * expandSpeed * Time.deltaTime;
            yield return null;
        }
        transform.localScale = expanded;

        // SparkSize keeps enlarging the spark until SparkFrame sets its sprite to null.
        StartCoroutine(SparkSize());
        yield return null;
        sparkRend.sprite = sparkSprite[1];
        yield return new WaitForSeconds(0.08f);
        StartCoroutine(SparkFrame());

        core.SetActive(false);
        col.enabled = false;
        float hc = 1f;
        // hc falls from 1 to 0 over 1 / hazeFadeSpeed seconds and is used as the alpha, so the
        // haze appears at full alpha and fades out.
        while (hc > 0f) {
            hc -= hazeFadeSpeed * Time.deltaTime;
            hazeColor.a = Mathf.Lerp(0f, 1f, hc);
            hazeRend.color = hazeColor;
            yield return null;
        }
        gameObject.SetActive(false);
    }
    IEnumerator SparkFrame() {
        // Frames 0 and 1 are set earlier, so playback starts at index 2. The null at the end stops
        // SparkSize.
        for (int i = 2; i < sparkSprite.Length; i++) {
            sparkRend.sprite = sparkSprite[i];
            yield return new WaitForSeconds(sparkFrameSpeed);
        }
        sparkRend.sprite = null;
    }
    IEnumerator SparkSize() {
        while (sparkRend.sprite != null) {
            spark.localScale += Vector3.one * sparkExpandSpeed * Time.deltaTime;
            yield return null;
        }
    }
}
