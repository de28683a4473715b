using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

// Scales cameras to maintain target aspect ratio
public class CameraRez : MonoBehaviour
{

    //*************************
    //Inspector
    //*************************

    [SerializeField]
    private Vector2 aspectRatio = new Vector2(16, 9);

    [SerializeField]
    private Vector2[] sizes = new Vector2[] {
            new Vector2(640, 360),
            new Vector2(960, 540),
            new Vector2(1280, 720),
            new Vector2(1600, 900),
            new Vector2(1920, 1080)
        };

    [Tooltip("Sizes index to use if prefs key doesn't exist.")]
    [SerializeField]
    private int initialSizeIndex = 2;

    [Tooltip("Cameras on excluded layers won't be scaled.")]
    [SerializeField]
    private LayerMask exclusions;

    [Tooltip("Expected number of cameras ever present in a scene. Allocation occurs if cameras exceed this number.")]
    [SerializeField]
    private int cameraCountBuffer = 5;



    //*************************
    //Static Properties
    //*************************

    /// <summary>
    /// If true, game resolution covers the entire display.
    /// </summary>
    public static bool FullScreen { get; set; }

    /// <summary>
    /// Index of setting currently in use.
    /// </summary>
    public static int SizeIndex { get; private set; }

    /// <summary>
    /// Number of possible resolutions. See also CameraRez.sizes.
    /// </summary>
    public static int SizeCount { get { return Instance.sizes.Length; } }



    //*************************
    //Static  Accessors
    //*************************

    /// <summary>
    /// Target resolution horizontal aspect.
    /// </summary>
    public static int ScreenWidth {
        get {
            // Clamp01 because only one of the two scales is below 1. At 1920x1200, scaleHeight is
            // 1.6/1.778 = 0.9, so the height is 1080 and OffsetY is 60.
            return Mathf.CeilToInt(Screen.width * Mathf.Clamp01(scaleWidth));
        }
    }

    /// <summary>
    /// Target resolution vertical aspect.
    /// </summary>
    public static int ScreenHeight {
        get {
            return Mathf.CeilToInt(Screen.height * Mathf.Clamp01(scaleHeight));
        }
    }

    /// <summary>
    /// Horizontal offset.
    /// </summary>
    public static int OffsetX {
        get {
            return (Screen.width - ScreenWidth) / 2;
        }
    }

    /// <summary>
    /// Vertical offset.
    /// </summary>
    public static int OffsetY {
        get {
            return (Screen.height - ScreenHeight) / 2;
        }
    }

    /// <summary>
    /// Rect of physical screen area filled by target resolution. Useful for GUI drawing.
    /// </summary>
    public static Rect ScreenRect {
        get {
            return new Rect(OffsetX, OffsetY, ScreenWidth, ScreenHeight);
        }
    }

    /// <summary>
    /// Input.mousePosition with offset applied and origin moved to bottom left. Useful for GUI.
    /// </summary>
    public static Vector2 MousePosition {
        get {
            // Subtracting both offsets puts (0,0) at the bottom-left of the visible game area
            // rather than of the window.
            return new Vector2(Input.mousePosition.x - OffsetX, Input.mousePosition.y - OffsetY);
        }
    }



    //*************************
    //Instance
    //*************************

    // Singleton instance accessors
    private static CameraRez Instance;

    // cache Dictionary of original Camera.rect values
    private static Dictionary<Camera, Rect> CamRects = new Dictionary<Camera, Rect>();

    // Save key
    private static string prefSize = "ScreenSize";
    private static string prefFull = "Screenmanager Is Fullscreen mode";

    // Camera Scaling properties
    private static float scaleHeight, scaleWidth;
    private static Vector2 currentSize;
    private static Camera[] allCameras;
    private static Camera boxCamera;
    private static string[] sizeLabels;



    void Awake() {

        // Only the first instance survives scene loads. Later copies destroy themselves before
        // touching the static state.
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Use saved prefences or defaults
        SizeIndex = Mathf.Clamp(PlayerPrefs.GetInt(prefSize, initialSizeIndex), 0, sizes.Length - 1);
        currentSize = sizes[SizeIndex];
        FullScreen = PlayerPrefs.GetInt(prefFull, 0) > 0;

        // Allocate cameras array (and some extra to preempt need for reallocation)
        allCameras = new Camera[Mathf.Abs(cameraCountBuffer) + 1];

        // Make a black box camera that can completely cover the target rez screen
        boxCamera = gameObject.AddComponent<Camera>();
        // Lowest-depth camera that draws nothing (cullingMask 0) and clears to black. It paints
        // the bars left around the scaled cameras.
        boxCamera.clearFlags = CameraClearFlags.SolidColor;
        boxCamera.backgroundColor = Color.black;
        boxCamera.cullingMask = 0;
        boxCamera.farClipPlane = 0.4f; // Narrow clipping plane as small as possible to save on cam cacluations
        boxCamera.depth = -1000;
        boxCamera.useOcclusionCulling = false;

        // Pre-calc size labels
        sizeLabels = new string[sizes.Length];
        for (int i = 0; i < sizes.Length; i++) {
            sizeLabels[i] = sizes[i].x + "x" + sizes[i].y;
        }

    }

    void Start() {

        // Set the rez at game start
        SetResolution();

    }


    void OnEnable() {
        
        SceneManager.activeSceneChanged += OnSceneChanged;

    }

    void OnDisable() {
        
        SceneManager.activeSceneChanged -= OnSceneChanged;

    }


    void OnSceneChanged(Scene oldScene, Scene newScene) {
        
        // Remove old scene camera references
        RemoveOldCameraReferences();

    }

    void OnPreCull() {
        
        // Editor Play mode can cause the resolution to revert, so gotta check constantly
        if (Screen.fullScreen != FullScreen) {
            SetResolution();
        }

        // Scale cameras right before culling
        ScaleCameras();

    }

    void OnApplicationQuit() {

        // This saved data might be unnecessary because it should already be saved when youre in fullscreen + changed resolutions
        PlayerPrefs.SetInt(prefSize, SizeIndex);
        PlayerPrefs.SetInt(prefFull, FullScreen ? 1 : 0);

    }


    // Name of setting rez at index
    public static string GetSizeLabel(int index) {

        // index must be in 0..SizeCount-1.
        return sizeLabels[index];

    }

    public static void SetResolution(int newSizeIndex = -1) {
        // Needs the instance to exist, since it runs the coroutine. -1 keeps the current index.
        Instance.StartCoroutine(Instance.CoSetResolution(newSizeIndex));
    }


    // Set the resolution/fullscreen using this method
    IEnumerator CoSetResolution(int newSizeIndex) {

        // If a unique rez is given, store it.
        if (newSizeIndex > -1) {
            // Not range-checked here, so callers must pass 0..SizeCount-1.
            SizeIndex = newSizeIndex;
        }

        currentSize = sizes[SizeIndex];
        Screen.SetResolution((int)currentSize.x, (int)currentSize.y, FullScreen);

        // Must wait a frame or Screen values are read incorrectly.
        yield return null;

        // Recalc camera scale values
        float targetAspect = aspectRatio.x / aspectRatio.y;
        float windowAspect = (float)Screen.width / (float)Screen.height;
        // At 1024x768, windowAspect is 1.333, giving scaleHeight 0.75 (letterbox) and scaleWidth
        // 1.333. A 1280x720 window gives 1 for both, so no bars.
        scaleHeight = windowAspect / targetAspect;
        scaleWidth = 1 / scaleHeight;

    }

    static void ScaleCameras() {

        // Check how many cams are in the scene
        int numCams = FindCameras();

        // Scale the valid ones
        for (int i = 0; i < numCams; i++) {

            // Check exclusions and our box camera
            if (Instance.exclusions == (Instance.exclusions | 1 << allCameras[i].gameObject.layer) || allCameras[i] == boxCamera) {
                continue;
            }

            // In case Camera.rect is changed externally, cache
            if (!CamRects.ContainsKey(allCameras[i])) {
                CamRects.Add(allCameras[i], allCameras[i].rect);
            }

            // Scale from the original
            Rect camRect = CamRects[allCameras[i]];

            // scaleWidth is 1/scaleHeight, so at most one of the two branches applies.
            if (scaleHeight < 1.0f) {

                // Letterbox
                camRect = new Rect(
                    camRect.x,
                    ((1.0f - scaleHeight) / 2.0f) + (camRect.y * scaleHeight),
                    camRect.width,
                    scaleHeight * camRect.height
                );

            }

            if (scaleWidth < 1.0f) {

                // Pillerbox
                camRect = new Rect(
                    ((1.0f - scaleWidth) / 2.0f) + (camRect.x * scaleWidth),
                    camRect.y,
                    scaleWidth * camRect.width,
                    camRect.height
                );

            }

            // Store the scaled result
            allCameras[i].rect = camRect;

        }

    }

    static void RemoveOldCameraReferences() {

        int numCams = FindCameras();

        // Keys are copied because removing entries while iterating the dictionary's own Keys would
        // throw.
        List<Camera> camFound = new List<Camera>(CamRects.Keys);

        // Double loop is ugly, but at least list is small.
        for (int i = 0; i < camFound.Count; i++) {
            bool found = false;
            for (int j = 0; j < numCams; j++) {
                if (camFound[i] == allCameras[j]) {
                    found = true;
                    break;
                }
            }

            // Not a current camera, so remove from cache
            if (!found) {
                CamRects.Remove(camFound[i]);
            }
        }
    }

    static int FindCameras() {

        // Check how many cams are in the scene
        int numCams = Camera.allCamerasCount;

        // Add more room if needed
        if (allCameras.Length < numCams) {
            // The array only grows, so every current camera fits.
            allCameras = new Camera[numCams];
        }

        // Find all cams
        return Camera.GetAllCameras(allCameras);

    }



}
