/*
 * ColliderCtrl(0) ends a swing and 1-3 starts swing n. Starting sets attack to 10n, enables the
 * collider, plays the swing sound, offsets the face, and shows a trail particle after 0.1 s.
 * Ending resets all of that and clears the cane's hit list.
 */
using System.Collections;
using UnityEngine;

public class PlayerCaneCollider:MonoBehaviour{
	private AudioSource[] audioSource;
	public AudioClip[] sfxCaneSwing;
	public CapsuleCollider caneCollider;
	public PlayerCane playerCane;
	public GameObject[] caneSwingPar;
	public FacialExpression face;

	private int[] attackOffsetMouth={2,1,2};
	private int[] attackOffsetEyes={1,0,1};

	void Awake(){
		audioSource=GetComponents<AudioSource>();
	}

	public void ColliderCtrl(int onOff){
		playerCane.attack=onOff*10;

		if (onOff==0){
			caneCollider.enabled=false;
			caneSwingPar[0].SetActive(false);
			caneSwingPar[1].SetActive(false);
			caneSwingPar[2].SetActive(false);

			face.OffsetMouth(0);
			face.OffsetEyes(0);

			playerCane.hits.Clear();

			// Cancels a pending CS so a trail cannot appear after the swing ends.
			StopAllCoroutines();
		} else {
			caneCollider.enabled=true;

			// onOff-1 indexes three-element arrays, so values above 3 fail.
			StartCoroutine(CS(onOff-1));

			audioSource[0].clip=sfxCaneSwing[onOff-1];
			audioSource[0].Play();
			audioSource[1].Play();

			face.OffsetMouth(attackOffsetMouth[onOff-1]);
			face.OffsetEyes(attackOffsetEyes[onOff-1]);
		}
	}

	IEnumerator CS(int cs){
		yield return new WaitForSeconds(0.1f);
		caneSwingPar[cs].SetActive(true);
	}

	public void StopAll(){
		StopAllCoroutines();

		// ColliderCtrl(0) already stops the coroutines; this also cuts off both audio sources.
		ColliderCtrl(0);

		audioSource[0].Stop();
		audioSource[1].Stop();
	}
}
