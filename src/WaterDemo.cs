/*
 * Scrolls the water texture horizontally at 0.2 offset units per second.
 */
using UnityEngine;

public class WaterDemo : MonoBehaviour {
    public Material matWater;
    //Envoie de l'eau
    void Update() {
        float v = Time.time * 0.2f;
        matWater.mainTextureOffset = new Vector2(v, 0);
    }
}
