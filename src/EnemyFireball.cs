using UnityEngine;

public class EnemyFireball : MonoBehaviour {
    //Variables que contrölan todo desde el otro lado
    public int myPower = 30;
    public float moveSpeed = 20f, rotateSpeed = 1000f, timeToDeactivate = 5f;

    //Variable que guarcda la información para desactivar
    private float ttd;
    //Variable que guarda la dirreción a dónde se debe dirrígir
    private Vector3 dir;

    //Función que efectúa el movimiento base
    void Update() {
        transform.Translate(dir * moveSpeed * Time.deltaTime, Space.World);
        transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
        if (Time.time > ttd) {
            gameObject.SetActive(false);
        }
    }

    //Ida de atacar
    public void Setup(float playerHeight) {
        transform.LookAt(Player.trans.position + Vector3.up * -180f);
        dir = (Player.trans.position + Vector3.up * playerHeight - transform.position).normalized;
        ttd = Time.time + timeToDeactivate;
    }

    //Contrölar la colissión detectada
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<TerrainType>() != null) {
            gameObject.SetActive(false);
            return;
        }
        Player player = other.gameObject.GetComponent<Player>();
        if (player != null) {
            gameObject.SetActive(false);
            player.TakeDamage(myPower, transform.position - Player.trans.position, 0);
            return;
        }
    }
}
