/*
 * Runs a repeating chain of hunt quests. The saved quest counter selects a quest from the array
 * and scales its kill target. KilledEnemy advances progress when the killed name matches the
 * quest's progressName. Reaching the target pays a randomized prize through PlayerManager, saves
 * the counter and loads the next quest, placing its map icons through MapIconCreator. Progress
 * within a quest is kept only in memory, so it starts at zero each session.
 */
using UnityEngine;
using UnityEngine.UI;
public class QuestManager : MonoBehaviour
{
    public Quests[] quests;
    int activeQuest;
    int activeProgress;
    int currentQuest;
    int currentQuestMultiplier;
    public Image questImage;
    public Text questName;
    public Text questProgress;
    public Text questGold;
    public Text questNameFrame;
    public Text questCounterFrame;
    int prizeGoldMultiplier = 100;
    int prizeGold;
    int countPerQuest = 2;
    AudioSource sounder;
    public AudioClip questSound;
    PlayerManager playerManager;
    int questCount;
    public Animator animQuest;
    MapIconCreator mapIconCreator;
    public Text notifText;
    public GameObject notif;
    /// <summary>
    /// Quest entry editable in the Inspector. progressName is both the name compared against kills
    /// and the text shown on the quest panels.
    /// </summary>
    [System.Serializable]
    public class Quests
    {
     
       public string progressName;
       public Sprite image;
       public Vector3[] positions;
       public int iconNumber;
    }
    void Start()
    {
        playerManager = GetComponent<PlayerManager>();
        mapIconCreator = GetComponent<MapIconCreator>();
        sounder = GetComponent<AudioSource>();
       activeQuest = PlayerPrefs.GetInt("Quest");
       SetQuestNumbers();
       SetQuestDetails();
    }
    //VALUES THAT CHANGE EVERY CYCLE(CYCLE = EVERY TIME QUEST LIST IS FINISHED)
    void SetQuestNumbers()
    {
       // activeQuest counts every finished quest across cycles. With 3 quests and activeQuest 4,
       // currentQuest is 1 and the multiplier is 2, so 4 kills are needed.
       currentQuest = activeQuest % quests.Length;
       currentQuestMultiplier = (activeQuest / quests.Length) + 1;
    }
    public void KilledEnemy(string s)
    {
        if(quests[currentQuest].progressName == s)
        {
            animQuest.Play("Scale",0,0);
          activeProgress++;
          if(activeProgress == (countPerQuest * currentQuestMultiplier))
          {
              // The prize is shown and paid before SetQuestDetails rolls a new one. Progress is
              // reset before the display is refreshed so that it reads zero.
              notifText.text = prizeGold.ToString();
              notif.SetActive(true);
            activeQuest++;
            PlayerPrefs.SetInt("Quest",activeQuest);
            playerManager.AddGold(prizeGold);
            SetQuestNumbers();
            activeProgress = 0;
            SetQuestDetails();
          }
          else
          {
              questProgress.text = "( "+activeProgress +" / "+questCount+" )";
              questCounterFrame.text = "(" +activeProgress + "/"+questCount+")";
          }
          sounder.PlayOneShot(questSound);
        }
    }
    void SetQuestDetails()
    {
         Quests q = quests[currentQuest];
        mapIconCreator.CreateIconsAtPos(q.positions,q.iconNumber);
        questName.text = q.progressName;
        questNameFrame.text = "HUNT " + q.progressName;
        // The base prize grows with the counter and is scaled by a random factor of 0.7 to 1.3,
        // then truncated: activeQuest 4 gives 500, so the prize is 350 to 650.
        prizeGold = RandomizeNumber((activeQuest+1)*prizeGoldMultiplier);
        questCount =( countPerQuest * currentQuestMultiplier);
        questImage.sprite = q.image;
        questProgress.text = "( "+activeProgress +" / "+questCount+" )";
        questCounterFrame.text = "(" +activeProgress + "/"+questCount+")";
        questGold.text = prizeGold.ToString();
    }
    int RandomizeNumber(int value)
    {
        return (int)(value * Random.Range(.7f,1.3f));
    }
    
}
