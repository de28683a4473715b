using UnityEngine;

/// <summary>
/// Scene marker. On each active-scene change, Music plays the bgm of the first one it finds.
/// </summary>
public class MusicInit : MonoBehaviour {

	public AudioClip bgm;
	public int loopPoint; // Loop back to this sample when reaching the end

}
