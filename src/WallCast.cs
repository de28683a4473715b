/*
 * Registers each enabled object in a shared cache keyed by its transform, so it can be found from
 * that transform and its renderer switched on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallCast : MonoBehaviour {

	private Renderer rend;
	public static readonly Dictionary<Transform, WallCast> Cache = new Dictionary<Transform, WallCast>();
	
	void Awake () {
		rend = GetComponent<Renderer>();
	}

	void OnEnable() {
		
		Cache.Add(transform, this);

	}

	void OnDisable() {
		
		Cache.Remove(transform);

	}

	public void SetRenderer(bool onOff) {
		rend.enabled = onOff;
	}

}
