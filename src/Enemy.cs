/*
 * Base class for damageable enemies. Awake caches child parts, scene pools and the starting stats,
 * and OnEnable restores those stats so a re-enabled enemy starts fresh. When damage brings hp to
 * zero or below, the enemy is marked dead and Dying is called. Subclasses may override Dying to
 * delay Die, for example through DieAfterBig. Die spawns a small explosion and pickups, then
 * deactivates the object. Contact with the player deals attack damage unless attack is negative.
 */
using System.Collections;
using UnityEngine;

public class Enemy : SuperStateMachine, IDamageable {
    public int hp = 10;
    public int attack = 15;
    public ExplosionSettings explosionSettings;

    /// <summary>
    /// These hold the inspector values captured in Awake and are restored on each enable.
    /// </summary>
    protected int hpDefault, attackDefault;
    protected bool dead;
    protected int attackKnockback;

    protected Transform trans;
    protected Transform model;
    protected PickupSpawn pickupSpawn;
    protected Rigidbody rb;
    protected Transform player;
    protected ObjectPool explosionPool, explosionBigPool;
    protected Transform explosionPoint;

    protected virtual void Awake() {
        trans = GetComponent<Transform>();
        model = transform.Find("Model");
        pickupSpawn = gameObject.GetComponentInChildren<PickupSpawn>();
        rb = GetComponent<Rigidbody>();
        player = GameObject.Find("Player").transform;
        explosionPool = GameObject.Find("Pool - Explosions").GetComponent<ObjectPool>();
        explosionBigPool = GameObject.Find("Pool - Explosions Big").GetComponent<ObjectPool>();
        explosionPoint = transform.Find("ExplosionPoint");
        hpDefault = hp;
        attackDefault = attack;
    }
    protected virtual void OnEnable() {
        hp = hpDefault;
        attack = attackDefault;
        dead = false;
    }
    protected virtual void OnTriggerEnter(Collider other) {
        if (attack >= 0) {
            Player player = other.gameObject.GetComponent<Player>();
            if (player != null) {
                player.TakeDamage(attack, AttackDirection(), attackKnockback);
            }
        }
    }
    protected virtual Vector3 AttackDirection() {
        // This is the vector from the player toward this enemy, passed to the player with each
        // contact hit.
        return trans.position - Player.trans.position;
    }
    public virtual void TakeDamage(int damage, bool knockback) {
        // Once dead, further hits are ignored, so Dying runs only once per life.
        if (dead) {
            return;
        }
        hp -= damage;
        if (knockback) {
            Knockback();
        }
        if (hp <= 0) {
            dead = true;
            Dying();
        }
    }
    protected virtual void Dying() {
        Die();
    }
    protected virtual void Die() {
        if (explosionPoint != null) {
            Explode(explosionPoint.position);
        }
        if (pickupSpawn != null) {
            pickupSpawn.Generate();
        } 
        gameObject.SetActive(false);
        // StopAllCoroutines also ends a subclass's repeating spawn or shoot chain.
        StopAllCoroutines();
    }
    protected virtual IEnumerator DieAfterBig() {
        GameObject eB = null;
        if (explosionPoint != null) {
            eB = ExplodeBig(explosionPoint.position);
        }
        // The big explosion stays up for explosionSettings.bigDuration seconds, then it is hidden
        // and Die runs.
        yield return new WaitForSeconds(explosionSettings.bigDuration);
        if (eB != null) {
            eB.SetActive(false);
        }
        Die();
    }
    protected virtual void Explode(Vector3 pos) {
        // A null from the pool skips the setup.
        GameObject explosion = explosionPool.Activate(pos, -1f);
        if (explosion != null) {
            explosion.GetComponent<Explosion>().Setup(explosionSettings.size, explosionSettings.speed, explosionSettings.attack, explosionSettings.attackKnockback);
        }
    }
    protected virtual GameObject ExplodeBig(Vector3 pos) {
        GameObject explosionBig = explosionBigPool.Activate(pos, -1f);
        if (explosionBig != null) {
            explosionBig.GetComponent<ExplosionBig>().Setup(explosionSettings.bigSize);
        }
        return explosionBig;
    }
    protected virtual void Knockback() {
        
    }
    public virtual void PlayerFound() {
        
    }
    public virtual void PlayerLost() {
        
    }
}
/// <summary>
/// Per-enemy explosion parameters. size and speed drive the small explosion, and bigSize and
/// bigDuration drive the big one. An attack of -1 makes the small explosion harmless.
/// </summary>
[System.Serializable]
public class ExplosionSettings {
    public float size = 5f, speed = 20f, bigSize = 1f, bigDuration = 1f;
    public int attack = -1, attackKnockback;
}
