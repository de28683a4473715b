/*
 * Drives the pause screen. Enabling it raises the static Pause event with true, freezes time,
 * stores the sfxVol mixer level in pauseVol and then mutes sfxVol, and fills the energy and option
 * labels. Disabling it raises Pause with false, restores time and puts pauseVol back into sfxVol.
 * While the menu is open, Update scrolls the background on unscaled time and refreshes the energy,
 * zenny and play-time readouts, and the Start input begins a fade. UI callbacks switch between
 * five tabs and change camera, screen, resolution, quality and volume settings, usually playing
 * sfx[1] for forward or on and sfx[2] for back or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    public delegate void PauseHandler(bool p);
    public static event PauseHandler Pause;
    enum Tab {Equip, Key, Normal, Map, Options}

    Tab currentTab;
    public AudioSource aS;
    public AudioClip[] sfx;
    InputController input;
    public RawImage bgScroll;
    float bgScrollVal;
    public RectTransform energyBack;
    public RectTransform energyFront;
    public RectTransform ebTop;
    public Text labelTime, labelZenny;
    public Text info;
    public Text cameraText, mouseText, screenText, resolutionText, qualityText;
    int quality, resolution;

    float fadeTime = 0.2f;

    public Image[] tabs = new Image[5];
    /// <summary>
    /// The first five entries are each tab's unselected title sprite and the last five are the
    /// selected ones; SetTab uses index i and i+5.
    /// </summary>
    public Sprite[] tabTitleSprites = new Sprite[10];
    Image[] tabTitles = new Image[5];
    RectTransform[] tabTitlesRT = new RectTransform[5];
    public GameObject[] tabContents = new GameObject[5];

    /// <summary>
    /// Index 0 is shown for an enabled setting and index 1 for a disabled one.
    /// </summary>
    string[] onOff = {"On", "Off"};

    void Awake()
    {
        currentTab = Tab.Options;
        input = GetComponent<InputController>();
        for(int i=0;i<tabTitles.Length;i++)
        {
            tabTitles[i] = tabs[i].transform.Find("Title").GetComponent<Image>();
            tabTitlesRT[i] = tabs[i].transform.Find("Title").GetComponent<RectTransform>();
        }
        // Passing -1 only shows and highlights the current tab, with no sound and no change of
        // tab, so the title images must be cached before this call.
        SetTab(-1);
        cameraText.text = PlayerCamera.INVERSE_V? onOff[0] : onOff[1];
        transform.Find("Options/VolBarBGM").GetComponent<Slider>().value = GameManager.volBgm;
        transform.Find("Options/VolBarSFX").GetComponent<Slider>().value = GameManager.volSfx;
        transform.Find("Options/VolBarVOX").GetComponent<Slider>().value = GameManager.volVox;
    }

    void Update()
    {
        // Close is subscribed to Fader.FadeMid in OnEnable, so the menu deactivates from that
        // event rather than here; the IsFading check keeps repeated presses from starting more
        // fades.
        if(input.Start(1) && !Fader.IsFading)
        {
            Fader.Fade(fadeTime, 0f, 0f, 0f, Color.clear, true);
            aS.clip = sfx[2];
            aS.Play();
        }
        // Unscaled time is used because timeScale is 0 while paused. At 0.25 per second the UV
        // moves one full tile every 4 seconds, and the clamp keeps a stalled or spiking frame from
        // jumping the scroll.
        bgScrollVal += 0.25f * Mathf.Clamp(Time.unscaledDeltaTime, 0.00009f, Time.maximumDeltaTime);
        // The value wraps into [0,1) in place before y reads it, so 0.98 plus 0.05 becomes 1.03
        // and then 0.03, and y takes -0.03, making the texture drift diagonally.
        bgScroll.uvRect = new Rect(bgScrollVal %= 1, -bgScrollVal, bgScroll.uvRect.width, bgScroll.uvRect.height);
        // The bar width in UI units equals the current energy value.
        energyFront.sizeDelta = new Vector2(HUDEnergy.energy, energyFront.sizeDelta.y);
        labelZenny.text = HUDEnergy.zenny.ToString();
        labelTime.text = PlayTime.Format(false, true, ":");
    }
    void Close()
    {
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        Fader.FadeMid += Close;
        if(Pause != null)
            Pause(true);
        Time.timeScale = 0f;
        // The current sfxVol level is saved in pauseVol before sfxVol is silenced, so OnDisable
        // can restore it.
        GameManager.Instance.SetMixerVolumeDirect("pauseVol", GameManager.Instance.GetMixerVolumeDirect("sfxVol"));
        GameManager.Instance.SetMixerVolume("sfxVol", 0f);
        Fader.Fade(0f, fadeTime, 0f, 0f, Color.clear, false);
        energyBack.sizeDelta = new Vector2(HUDEnergy.MaxEnergy, energyBack.sizeDelta.y);
        ebTop.anchoredPosition = new Vector2(416 + HUDEnergy.upgradeEnergy, ebTop.anchoredPosition.y);
        mouseText.text = PlayerCamera.MOUSE? onOff[0] : onOff[1];
        screenText.text = CameraRez.FullScreen? onOff[0] : onOff[1];
        // OptionResolution and OptionQuality step from these local copies.
        resolution = CameraRez.SizeIndex;
        resolutionText.text = CameraRez.GetSizeLabel(resolution);
        quality = QualitySettings.GetQualityLevel();
        qualityText.text = QualitySettings.names[quality];
    }
    void OnDisable()
    {
        info.text = string.Empty;
        Fader.FadeMid -= Close;
        if(Pause != null)
            Pause(false);
        Time.timeScale = 1f;
        // This restores sfxVol from pauseVol, which includes any change the SFX slider made while
        // the menu was open.
        GameManager.Instance.SetMixerVolumeDirect("sfxVol", GameManager.Instance.GetMixerVolumeDirect("pauseVol"));
    }

    public void SetTab(int tab)
    {
        // A real tab index hides the old content and plays the tab sound; choosing the tab that is
        // already shown returns before anything changes.
        if(tab != -1)
        {
            if(currentTab == (Tab)tab)
                return;
            tabContents[(int)currentTab].SetActive(false);
            currentTab = (Tab)tab;
            aS.clip = sfx[0];
            aS.Play();
        }

        tabContents[(int)currentTab].SetActive(true);
        // Every tab is reset to its unselected look (clear background, title at y 28, sprite i)
        // before the current one is raised to y 16 with a white background and sprite j+5.
        for(int i=0;i<tabs.Length;i++)
        {
            tabs[i].color = Color.clear;
            Vector3 tabTitlePos = tabTitlesRT[i].localPosition;
            tabTitlePos.y = 28f;
            tabTitlesRT[i].localPosition = tabTitlePos;
            tabTitles[i].sprite = tabTitleSprites[i];
        }
        int j = (int)currentTab;
        tabs[j].color = Color.white;
            Vector3 tabTitlePosTop = tabTitlesRT[j].localPosition;
            tabTitlePosTop.y = 16f;
            tabTitlesRT[j].localPosition = tabTitlePosTop;
        tabTitles[j].sprite = tabTitleSprites[j+5];
        info.text = string.Empty;
    }
    public void OnCursorEnter(string description)
    {
        info.text = description;
        // No hover sound plays while a fade is running.
        if(!Fader.IsFading)
        {
            aS.clip = sfx[0];
            aS.Play();
        }
    }
    public void OnCursorExit()
    {
        info.text = string.Empty;
    }
    public void OptionCameraInversion()
    {
        PlayerCamera.INVERSE_V = !PlayerCamera.INVERSE_V;
        cameraText.text = PlayerCamera.INVERSE_V? onOff[0] : onOff[1];
        aS.clip = PlayerCamera.INVERSE_V? sfx[1] : sfx[2];
        aS.Play();
    }
    public void OptionMouseCamera()
    {
        PlayerCamera.MOUSE = !PlayerCamera.MOUSE;
        mouseText.text = PlayerCamera.MOUSE? onOff[0] : onOff[1];
        aS.clip = PlayerCamera.MOUSE? sfx[1] : sfx[2];
        aS.Play();
    }
    public void OptionScreen()
    {
        CameraRez.FullScreen = !CameraRez.FullScreen;
        screenText.text = CameraRez.FullScreen? onOff[0] : onOff[1];
        aS.clip = CameraRez.FullScreen? sfx[1] : sfx[2];
        aS.Play();
    }
    public void OptionResolution(int val)
    {
        // The sound follows the direction of the step, but a wrap overrides it: going below 0
        // jumps to the last size and plays sfx[1], and going past the end jumps to 0 and plays
        // sfx[2]. With SizeCount 4, stepping +1 from 3 gives 4, which wraps to 0.
        aS.clip = val > 0? sfx[1] : sfx[2];
        resolution += val;
        if(resolution < 0)
        {
            resolution = CameraRez.SizeCount - 1;
            aS.clip = sfx[1];
        }
        if(resolution > CameraRez.SizeCount - 1)
        {
            resolution = 0;
            aS.clip = sfx[2];
        }
        CameraRez.SetResolution(resolution);
        resolutionText.text = CameraRez.GetSizeLabel(resolution);
        aS.Play();
    }
    public void OptionQuality(int val)
    {
        // Levels cycle only over 0 to 2, whatever QualitySettings.names holds. For example, 2 plus
        // 1 gives 3 and wraps to 0, and 0 minus 1 wraps to 2.
        aS.clip = val > 0? sfx[1] : sfx[2];
        quality += val;
        if(quality < 0)
        {
            quality = 2;
            aS.clip = sfx[1];
        }
        if(quality > 2)
        {
            quality = 0;
            aS.clip = sfx[2];
        }
        QualitySettings.SetQualityLevel(quality);
        qualityText.text = QualitySettings.names[quality];
        aS.Play();
    }
    public void OptionSliderBGM(float newVal)
    {
        GameManager.Instance.SetMixerVolume("bgmVol", newVal);
    }
    public void OptionSliderSFX(float newVal)
    {
        // The slider writes pauseVol instead of sfxVol because sfxVol is muted while the menu is
        // open, and OnDisable copies pauseVol back into sfxVol.
        GameManager.Instance.SetMixerVolume("pauseVol", newVal);
    }
    public void OptionSliderVOX(float newVal)
    {
        GameManager.Instance.SetMixerVolume("voxVol", newVal);
    }
    public void OptionBGM(float newVal) {}
}
