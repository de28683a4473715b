/*
 * Prebuilds inactive copies of a prefab under a parent transform and hands the first idle one out
 * on request, optionally growing the list when the last slot is in use. Handed-out objects can be
 * switched off again after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {
	
	// public
	public GameObject prefab;
	public Transform poolParent;
	public List<GameObject> pool;
	public bool expandable;
	public bool renameWithNumber;
	
	void Awake () {
		
		if (poolParent == null) {
			poolParent = new GameObject("Pool - " + prefab.name).transform;
		}
		
		// The list's inspector length sets the pool size; any entries already in it are replaced
		// by fresh instances.
		for (int i = 0; i < pool.Count; i++) {
			
			pool[i] = Instantiate(prefab);
			pool[i].transform.parent = poolParent;
			
			if (renameWithNumber) {
				pool[i].name = prefab.name + i;
			}
			
			pool[i].SetActive(false);
			
		}
		
	}

	/// <summary>
	/// pos is applied unless it is the zero vector, and deactivation is scheduled unless
	/// timeToDestroy is -1. Null comes back when no object is free and growth doesn't apply.
	/// </summary>
	public GameObject Activate(Vector3 pos = default(Vector3), float timeToDestroy = -1) {
		
		for (int i = 0; i < pool.Count; i++) {

			if (pool[i] == null) {
				Debug.LogWarning("Pool object [" + i + "] is missing! Probably destroyed by accident.");
			}
			else {
				if (!pool[i].activeSelf) {

					pool[i].SetActive(true);
					if (pos != default(Vector3)) {
						pool[i].transform.position = pos;
					}

					if (timeToDestroy != -1) {
						StartCoroutine(Deactivate(pool[i], timeToDestroy));
					}

					return pool[i];

				}
				else if (expandable) {
				
					// Growth happens only when the last slot is active; with three busy objects
					// the new one gets index 3 and, when renaming, the prefab name plus 3.
					if (i+1 == pool.Count) {
						
						i++;
						pool.Add(Instantiate(prefab));
						pool[i].transform.parent = poolParent;
						
						if (renameWithNumber) {
							pool[i].name = prefab.name + i;
						}

						// The off-then-on toggle makes the new object receive OnEnable again after
						// it is parented and named.
						pool[i].SetActive(false);
						pool[i].SetActive(true);
						
						if (pos != default(Vector3)) {
							pool[i].transform.position = pos;
						}

						if (timeToDestroy != -1) {
							StartCoroutine(Deactivate(pool[i], timeToDestroy));
						}

						return pool[i];
						
					}

				}
			}

		}

		return null;
		
	}

	IEnumerator Deactivate(GameObject obj, float t) {
		yield return new WaitForSeconds(t);
		obj.SetActive(false);
	}
	
}
