using UnityEngine;

public class SturmRun : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        transform.Rotate(0, 70 * Time.deltaTime, 0);
    }
}
