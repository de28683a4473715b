/*
 * Keeps one persistent instance that runs scene transitions. ChangeScene starts a fade, stores the
 * target scene and door, and disables input. The fade's midpoint loads the scene, and its end
 * re-enables input. When the active scene changes during a transition with a door ID, the player
 * is placed 2 units in front of the matching DoorScene and turned to face its direction. All
 * transition state is static, so a second ChangeScene before the midpoint replaces the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneHandler : MonoBehaviour
{
    public static SceneHandler Instance { get; private set; }

    private static string gotoScene = null;
    private static int gotoDoor = -1;
    private static bool isChanging = false;

    private static DoorScene[] doorsInScene;
    private static Transform doorTrans;

    private void Awake()
    {
        // A duplicate from a later scene load destroys itself, leaving the first instance handling
        // fades.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        Fader.FadeMid += MidFade;
        Fader.FadeEnd += EndFade;

        SceneManager.activeSceneChanged += PlayerPosition;
    }
    private void OnDisable()
    {
        Fader.FadeMid -= MidFade;
        Fader.FadeEnd -= EndFade;

        SceneManager.activeSceneChanged -= PlayerPosition;
    }

    public static void ChangeScene(string sceneName, int doorID = -1)
    {
        Fader.Fade(0.75f, 0.75f, 0.000f, 0.000f, default(Color), true);

        gotoScene = sceneName;
        gotoDoor = doorID;

        InputController.disabled = true;
        isChanging = true;
    }

    private void MidFade()
    {
        if (isChanging)
        {
            SceneManager.LoadScene(gotoScene);
        }
    }
    private void EndFade()
    {
        if (isChanging)
        {
            InputController.disabled = false;
            isChanging = false;
        }
    }
    private void PlayerPosition(Scene oldScene, Scene newScene)
    {
        if (isChanging)
        {
            // -1 means no door, so the player is left where the new scene places it.
            if (gotoDoor != -1)
            {
                doorsInScene = (DoorScene[])FindObjectsOfType(typeof(DoorScene));

                for (int i = 0; i < doorsInScene.Length; i++)
                {
                    if (doorsInScene[i].myID == gotoDoor)
                    {
                        doorTrans = doorsInScene[i].transform;
                        break;
                    }
                }

                Player.trans.position = doorTrans.position + doorTrans.forward * 2.0f;
                Player.trans.rotation = doorTrans.rotation;
            }
        }
    }
}
