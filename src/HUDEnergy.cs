/*
 * Draws the energy bar and a "spotted" radar icon from static values that Player also changes.
 * Each frame, energy is clamped to MaxEnergy (150 plus upgradeEnergy) and used directly as the
 * front bar's height. The back bar and its cap are sized once at Start. EnemyRadar.OnRadar events
 * raise and lower a spotter count: the first spotter shows the pulsing icon, and the last one
 * leaving hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HUDEnergy : MonoBehaviour
{
    private AudioSource[] audioSource;
    private RectTransform energyBack, energyFront;
    private RectTransform ebTop;
    private Image radar;

    public static int energy = 150;
    private const int BASE_ENERGY = 150;
    public static int MaxEnergy { get { return BASE_ENERGY + upgradeEnergy; } }

    public static int upgradeEnergy = 0;

    private byte spotted = 0;

    public static int zenny = 0;

    void Start()
    {
        audioSource = GetComponents<AudioSource>();

        energyBack = transform.Find("EnergyBack").GetComponent<RectTransform>();
        energyFront = transform.Find("Energy").GetComponent<RectTransform>();
        ebTop = transform.Find("BarTop").GetComponent<RectTransform>();
        radar = transform.Find("Spotted").GetComponent<Image>();

        SetBarSize();
    }
    private void OnEnable()
    {
        EnemyRadar.OnRadar += Spotted;
    }
    private void OnDisable()
    {
        EnemyRadar.OnRadar -= Spotted;
    }
    void Update()
    {
        // Clamping here also catches values other scripts push out of range, such as damage taking
        // energy below zero.
        energy = Mathf.Clamp(energy, 0, MaxEnergy);
        
        energyFront.sizeDelta = new Vector2(energyFront.sizeDelta.x,energy);
    }
    private void SetBarSize()
    {
        energyBack.sizeDelta = new Vector2(energyBack.sizeDelta.x, MaxEnergy);
        // The cap rises one unit per point of upgradeEnergy, in step with the back bar.
        ebTop.anchoredPosition= new Vector2(ebTop.anchoredPosition.x, 144 + upgradeEnergy);
    }
    private void Spotted(bool tf, bool playSound = true)
    {
        if (tf)
        {
            if (playSound)
            {
                audioSource[0].Play();
            }

            if (spotted == 0)
            {
                radar.color = Color.white;
                StartCoroutine(SpotAnimate());
            }

            spotted++;
        }
        else
        {
            if (spotted > 0)
            {
                spotted--;
            }
            if (spotted == 0)
            {
                radar.color = Color.clear;
                // Stopping coroutines ends the SpotAnimate chain, which would otherwise restart
                // itself endlessly.
                StopAllCoroutines();
            }
        }
    }

    private IEnumerator SpotAnimate()
    {
        float elapsedTime = 0.0f;
        float sp = 0.500f;

        Color32 colorMid = new Color32(255, 255, 255, 128);

        while (elapsedTime < sp)
        {
            elapsedTime += Time.deltaTime;
            radar.color = Color.Lerp(Color.white, colorMid, elapsedTime / sp);
            yield return null;
        }

        elapsedTime = 0.0f;
        while (elapsedTime < sp)
        {
            elapsedTime += Time.deltaTime;
            radar.color = Color.Lerp(colorMid, Color.white, elapsedTime / sp);
            yield return null;
        }

        // Each cycle fades to half alpha and back over 0.5 s each, then starts a fresh copy of
        // itself.
        StartCoroutine(SpotAnimate());
    }
}
