/*
 * Plays one footstep sound when this trigger touches an object that has TerrainType. The clip is
 * chosen by terrain type and the volume by the player's FootPressure. Further steps are blocked
 * until 0.1 s after leaving such an object.
 */
using UnityEngine;
using System.Collections;

public class FootstepSound : MonoBehaviour
{
    private AudioSource audioSource;
    public Player player;
    public Transform playerTrans;

    private bool hitGround = false;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    private void OnTriggerEnter(Collider other)
    {
        // 4000 stands for "no surface found", which fails the height test below, so a missed
        // raycast plays nothing.
        float hitHeight = 4000.0f;

        RaycastHit hit;
        Vector3 up = new Vector3(transform.position.x, transform.position.y + 1.000f, transform.position.z);
        Ray ray = new Ray(up, -Vector3.up);

        if (other.Raycast(ray, out hit, 3.000f))
        {
            hitHeight = hit.point.y;
        }

        TerrainType terr = other.gameObject.GetComponent<TerrainType>();
        if (terr != null && !hitGround)
        {
            // Only surfaces no higher than 2 units above the player's origin count. For example, a
            // hit at y 5 with the player at y 1 is skipped.
            if (hitHeight <= playerTrans.position.y + 2.000f)
            {
                hitGround = true;

                audioSource.clip = player.sfxFootstep[(int)terr.myType];
                float vol = Mathf.Clamp(player.FootPressure, 0.300f, 1.000f);
                if (Time.timeSinceLevelLoad > 1.000f)
                    audioSource.PlayOneShot(audioSource.clip, vol);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        TerrainType terr = other.gameObject.GetComponent<TerrainType>();
        if (terr != null)
        {
            StartCoroutine(CanPlay(0.100f));
        }
    }
    private IEnumerator CanPlay(float t)
    {
        yield return new WaitForSeconds(t);
        hitGround = false;
    }
}
