/*
 * Restores saved minimap, frame counter, shadow, volume and quality settings into their UI
 * controls and scene objects, then keeps PlayerPrefs in step as the player changes them. Start
 * reads each key once. Each public handler compares the new value with its cached state and
 * returns early on a match; otherwise it saves, applies and plays the switch sound.
 */
using UnityEngine;

using UnityEngine.UI;
public class OptionsManager : MonoBehaviour
{
    [Header("MINIMAP")]
    public GameObject minimap;
    public Toggle minimapToggle;
    bool minimapOn;
    public GameObject minimapCam;
    [Header("SOUND")]
    public Slider volumeSlider;
    public AudioClip switchSound;
    AudioSource sounder;
    [Header("FPS")]
    public GameObject fpsText;
    public Toggle fpsToggle;
    bool fpsOn;
    [Header("QUALITY")]
    public Toggle[]qualityToggles;
    int activeQuality;
    [Header("SHADOWS")]
    public Light sun;
    public Toggle shadowToggle;
    bool shadowOn;
    /// <summary>
    /// For each toggle only one branch is applied: the minimap and frame counter are switched on
    /// when saved as 1, and shadows are switched off when saved as 0. In the other case the scene's
    /// own state stands.
    /// </summary>
    void Start()
    {
        sounder = GetComponent<AudioSource>();
        //VOLUME
        volumeSlider.value = PlayerPrefs.GetFloat("Volume");
        //MINIMAP
        minimapOn = PlayerPrefs.GetInt("Minimap") == 1;
        if(minimapOn)
        {
            minimapToggle.isOn = true;
            minimap.SetActive(true);
            minimapCam.SetActive(true);
        }
        //FPS
        fpsOn = PlayerPrefs.GetInt("Fps") == 1;
        if(fpsOn)
        {
            fpsToggle.isOn = true;
            fpsText.SetActive(true);
        }
        //SHADOW
        shadowOn = PlayerPrefs.GetInt("Shadow") == 1;
        if(!shadowOn)
        {
            shadowToggle.isOn = false;
            sun.shadows = LightShadows.None;
        }
        //QUALITY
        activeQuality = PlayerPrefs.GetInt("Quality");
        // The saved quality index picks which toggle to check and lock. The level itself is
        // applied by StartManager, which defaults it to 2.
        qualityToggles[activeQuality].isOn = true;
        qualityToggles[activeQuality].interactable = false;
    }
  
    public void ToggleMinimap(bool b)
    {
        // Returning on a matching state means a repeated call with the same value neither saves
        // again nor plays the switch sound.
        if(minimapOn == b)
            return;
        minimapOn = b;
        PlayerPrefs.SetInt("Minimap",minimapOn ? 1 : 0);
        minimap.SetActive(minimapOn);
        minimapCam.SetActive(minimapOn);
        sounder.PlayOneShot(switchSound);
    }
    public void ChangeSoundVolume(float f)
    {
        // The slider value is divided by ten, so 10 gives full listener volume 1.0 and 5 gives
        // 0.5.
        AudioListener.volume = f / 10;
        PlayerPrefs.SetFloat("Volume",f);
    }
    public void ToggleFPS(bool b)
    {
        if(fpsOn == b)
            return;
        fpsOn = b;
        PlayerPrefs.SetInt("Fps",fpsOn ? 1 : 0);
        fpsText.SetActive(fpsOn);
        sounder.PlayOneShot(switchSound);
    }
    public void ToggleShadow(bool b)
    {
        if(shadowOn == b)
            return;
        shadowOn = b;
        PlayerPrefs.SetInt("Shadow",shadowOn ? 1 : 0);
        sun.shadows = shadowOn ? LightShadows.Soft : LightShadows.None;
        sounder.PlayOneShot(switchSound);
    }
    public void ToggleQuality(int i)
    {
        if(activeQuality == i)
            return;

        // The previously locked toggle is made clickable again before the new one is locked, so
        // only the selected quality toggle stays non-interactable.
        qualityToggles[activeQuality].interactable = true;
        sounder.PlayOneShot(switchSound);
        activeQuality = i;
        qualityToggles[activeQuality].interactable = false;
        PlayerPrefs.SetInt("Quality",activeQuality);
        QualitySettings.SetQualityLevel(activeQuality);
    }
   
 
}
