/*
 * Prepares the first run and hands control from the start screen to the game. When no player name
 * is saved, Start seeds default names, levels, gold, quest progress and options. It then applies
 * the saved quality and volume and shows the privacy panel until it has been accepted. StartGame
 * turns on the starter and controller at once and enables the remaining gameplay pieces 0.15
 * seconds later, after which this object removes itself.
 */
using UnityEngine;

public class StartManager : MonoBehaviour
{
    public RandomNames randomNames;
    public Enemy[] companions = new Enemy[2];
    public GameObject controller;
    public RpgCamera rpgCamera;
    public GameObject gameMenu;
    public GameObject starter;
    public GameObject enemies;
    public float zoom = 7;
    public CameraShake cameraShake;
    public BaseCharacterController characterController;
    public AudioSource backMusic;
    public AudioClip ambiance;
    public GameObject privacyPanel;
    void Start()
    {
        // The PlayerName key marks a previous run. Once it exists, none of these defaults are
        // written again, even if other keys are absent.
        if(!PlayerPrefs.HasKey("PlayerName"))
        {
            PlayerPrefs.SetString("PlayerName",randomNames.names[Random.Range(0,randomNames.names.Length)]);
            PlayerPrefs.SetInt("PlayerLevel",0);
            
            PlayerPrefs.SetString("CompName0",randomNames.names[Random.Range(0,randomNames.names.Length)]);
            PlayerPrefs.SetInt("CompLevel0",0);
            
            PlayerPrefs.SetString("CompName1",randomNames.names[Random.Range(0,randomNames.names.Length)]);
            PlayerPrefs.SetInt("CompLevel1",0);
            
            PlayerPrefs.SetInt("Gold",0);
            PlayerPrefs.SetInt("Minimap",1);
            PlayerPrefs.SetInt("Quest",0);
            PlayerPrefs.SetFloat("Volume",10);
            PlayerPrefs.SetFloat("Zoom",zoom);
            PlayerPrefs.SetInt("Shake",1);
            PlayerPrefs.SetInt("Fps",1);
             PlayerPrefs.SetInt("Quality",2);
             PlayerPrefs.SetInt("Shadow",1);
             PlayerPrefs.SetInt("Privacy",0);
            
        }
         QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality"));
        // Volume is stored at ten times the listener volume, so the default of 10 gives 1.0.
        AudioListener.volume = PlayerPrefs.GetFloat("Volume") / 10;
        if(PlayerPrefs.GetInt("Privacy") == 0)
        {
            privacyPanel.SetActive(true);
        }
    }
    public void AcceptPrivacy()
    {
        PlayerPrefs.SetInt("Privacy",1);
        privacyPanel.SetActive(false);
    }
    public void DeclinePrivacy()
    {
        Application.Quit();
    }
    public void StartGame()
    {
        starter.SetActive(true);
        // ActivateGame is invoked by name, so renaming the method breaks this delayed call.
        Invoke("ActivateGame",.15f);
       controller.SetActive(true);
    }
    void ActivateGame()
    {
        
         backMusic.clip = ambiance;
        backMusic.Play();
      companions[0].enabled = true;
     companions[1].enabled = true;
      rpgCamera.enabled = true;
      characterController.enabled = true;
        gameMenu.SetActive(true);
        enemies.SetActive(true);
        cameraShake.enabled = true;
      // Destroying the whole GameObject removes this manager, together with any other components
      // on that object, once the game is running.
      Destroy(gameObject);
    }
    public void OpenPrivacy()
    {
       Application.OpenURL("https://studio-games.example/privacy.html");
    }
}
