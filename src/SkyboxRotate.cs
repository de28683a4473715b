using UnityEngine;

public class SkyboxRotate : MonoBehaviour {
    public float speed = -0.5f;
    private float rot;

    void Update() {
        //Involtar contra las agujas del reloj
        rot += speed * Time.deltaTime;
        if (speed < 0) { 
            rot %= -360f;
        } else { 
            rot %= 360f; 
        }

        //Pasar los datos hacía el informe
        RenderSettings.skybox.SetFloat("_Rotation", rot);
    }
}
