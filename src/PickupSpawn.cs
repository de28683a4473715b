/*
 * Drops pickups from a shared pool when an enemy dies. It drops one zenny pickup for each entry of
 * dropsZenny. Then, with a chance of one in energyChance, it drops one energy pickup for each
 * entry of dropsEnergy, launched 1.25 times harder.
 */
using UnityEngine;

public class PickupSpawn : MonoBehaviour {
    public int[] dropsZenny, dropsEnergy;
    public int energyChance = 4;
    public Transform spawnPoint;
    public Vector2 dropForce = new Vector2(300f, 601f);
    public Vector3 dropDir = new Vector3(-359f, 1f, 359f);
    private float energyForceMulti = 1.25f;

    private ObjectPool dropsPool;

    void Awake() {
        dropsPool = GameObject.Find("Pool - Pickups").GetComponent<ObjectPool>();
        if (spawnPoint == null) {
            spawnPoint = transform;
        }
    }

    public void Generate() {
        foreach (int value in dropsZenny) {
            Pickup p = dropsPool.Activate(spawnPoint.position, -1f).GetComponent<Pickup>();
            if (p != null) {
                p.Setup(Pickup.PickupType.Zenny, value, DropDirection(), dropForce);
            }
        }
        // With energyChance 4, Range(0, 4) returns 0 to 3, so energy drops one time in four.
        if (Random.Range(0, energyChance) == 0) {
            foreach (int value in dropsEnergy) {
                Pickup p = dropsPool.Activate(spawnPoint.position, -1f).GetComponent<Pickup>();
                if (p != null) {
                    p.Setup(Pickup.PickupType.Energy, value, DropDirection(), dropForce * energyForceMulti);
                }
            }
        }
    }
    Vector3 DropDirection() {
        // dropDir.x and dropDir.z bound both horizontal components, and dropDir.y is the vertical
        // part.
        return new Vector3(Random.Range(dropDir.x, dropDir.z), dropDir.y, Random.Range(dropDir.x, dropDir.z));
    }
}
