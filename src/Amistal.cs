/*
 * An enemy that spins its model and, while the player is spotted, takes an object from its own
 * pool once a second and sends it toward one of two child goal points. Death spins it four times
 * faster and runs the big-explosion delay before Die.
 */
using System.Collections;
using UnityEngine;

public class Amistal : Enemy {
    private AudioSource aS;
    private ObjectPool spawnPool;
    private int goalIndex;
    private Transform[] spawnGoals = new Transform[2];
    
    private float spinSpeed = 70f, deathSpinMulti = 1f;
    /// <summary>
    /// One cached wait object is reused by every spawn cycle.
    /// </summary>
    private WaitForSeconds spawnTime = new WaitForSeconds(1f);

    void Start() {
        aS = GetComponent<AudioSource>();
        spawnPool = GetComponent<ObjectPool>();
        spawnGoals[0] = trans.Find("SpawnGoalR");
        spawnGoals[1] = trans.Find("SpawnGoalL");
    }

    void Update() {
        model.Rotate(0f, 0f, spinSpeed * deathSpinMulti * Time.deltaTime);
    }

    public override void PlayerFound() {
        StartCoroutine(Spawn());
    }
    public override void PlayerLost() {
        StopAllCoroutines();
    }
    protected override void Dying() {
        deathSpinMulti = 4f; 
        StartCoroutine(DieAfterBig());
    }
    IEnumerator Spawn() {
        if (dead) {
            yield break;
        }
        GameObject spawn = spawnPool.Activate(trans.position, -1f);
        if (spawn != null) {
            spawn.GetComponent<AmistalSpawn>().Setup(spawnGoals[goalIndex].position);
            // 1 - goalIndex turns 0 into 1 and 1 into 0, so successful spawns go right, left,
            // right.
            goalIndex = 1 - goalIndex;
            aS.Play();
        }
        yield return spawnTime;
        StartCoroutine(Spawn());
    }
}
