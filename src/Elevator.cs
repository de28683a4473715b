using System.Collections;
using UnityEngine;

public class Elevator : MonoBehaviour {
    public float sp = 10f;

    // Start is called before the first frame update
    void Start() {
        StartCoroutine(ChangeDir());
    }

    // Update is called once per frame
    void Update() {
        transform.Translate(Vector3.up * sp * Time.deltaTime);
    }

    IEnumerator ChangeDir() {
        yield return new WaitForSeconds(1f);
        sp = -sp;
        StartCoroutine(ChangeDir());
    }
}
