/*
 * A cane hitbox that, on trigger entry, damages IDamageable objects or plays a terrain-specific
 * hit sound, spawning a pooled particle at the contact point. The instance ID of each touched
 * object goes into hits, so one swing affects each object once. PlayerCaneCollider clears the list
 * when the swing ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCane:MonoBehaviour{
	public AudioClip[] sfxHit;
	public int attack;
	public List<int> hits;
	private AudioSource audioSource;
	private ObjectPool particlePool;

	void Awake(){
		audioSource=GetComponent<AudioSource>();
		particlePool=GetComponent<ObjectPool>();
	}

	void OnTriggerEnter(Collider other){
		IDamageable dmg=other.gameObject.GetComponent<IDamageable>();
		TerrainType terrain=other.gameObject.GetComponent<TerrainType>();

		int id=other.gameObject.GetInstanceID();
		Vector3 contactPoint=other.ClosestPointOnBounds(transform.position);
		if (dmg!=null && !hits.Contains(id)){
			hits.Add(id);
			// The second argument is true only when attack is 30, which ColliderCtrl sets for
			// swing 3.
			dmg.TakeDamage(attack,attack==30);
			audioSource.Play();

			Particle collision=particlePool.Activate(contactPoint).GetComponent<Particle>();
			if (collision!=null)
			  collision.Setup(1,new Vector3());
		}

		// An object with both components was already recorded above, so it is handled only once.
		if (terrain!=null && !hits.Contains(id)){
			hits.Add(id);
			// Only contacts above the player's position make a sound and a particle.
			if (contactPoint.y>Player.trans.position.y){
				// A wall surface type overrides the ground type unless it is SameAsSurface; both
				// index sfxHit by enum value.
				if (terrain.myWall==TerrainType.Surface.SameAsSurface)
				  audioSource.PlayOneShot(sfxHit[(int)terrain.myType]);
				else
				  audioSource.PlayOneShot(sfxHit[(int)terrain.myWall]);

				Particle collision=particlePool.Activate(contactPoint).GetComponent<Particle>();
				if (collision!=null)
				  collision.Setup(0,Player.trans.position+Vector3.up*4);
			}
		}
	}
}
