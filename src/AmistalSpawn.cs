/*
 * A spawned enemy that glides for one second from its spawn spot to a goal point, then chases the
 * player through a child CharacterController. Touching the player makes it take damage equal to
 * its whole hp, which kills it, and it deals no contact damage.
 */
using System.Collections;
using UnityEngine;

public class AmistalSpawn : Enemy {
    public float speed;

    private CharacterController cc;
    private Transform ccTrans;
    private bool lerping;
    private Vector3 start, goal;

    // Start is called before the first frame update
    void Start() {
        ccTrans = trans.Find("CharCtrl");
        cc = ccTrans.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update() {
        ccTrans.LookAt(Player.trans.position + Vector3.up * 4.5f);
        model.eulerAngles = new Vector3(0f, ccTrans.localEulerAngles.y, 0f);
        // While the Setup glide runs, the coroutine owns the position. Afterwards the controller
        // moves, the root is snapped to it, and the child is reset to local zero so the root
        // carries it on the next frame.
        if (!lerping) {
            cc.Move(ccTrans.forward * speed * Time.deltaTime);
            trans.position = ccTrans.position;
            ccTrans.localPosition = Vector3.zero;
        }
    }

    protected override void OnTriggerEnter(Collider other) {
        Player player = other.gameObject.GetComponent<Player>();
        if (player != null) {
            TakeDamage(hp, false);
        }
    }
    public void Setup(Vector3 g) {
        start = trans.position;
        goal = g;
        lerping = true;
        StartCoroutine(MoveToStart());
    }
    IEnumerator MoveToStart() {
        float startTime = Time.time;
        while (Time.time - startTime <= 1f) {
            // Elapsed seconds are the lerp factor directly, so the glide lasts one second. At 0.5
            // s it is at the midpoint.
            trans.position = Vector3.Lerp(start, goal, Time.time - startTime);
            yield return null;
        }
        lerping = false;
    }
}
