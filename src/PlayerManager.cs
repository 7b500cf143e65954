/*
 * Holds the names, levels and gold of the player and two companions, turns levels into health,
 * damage and upgrade price, and shows them in the UI. Awake finds the companions by tag and
 * registers them with the DeathManager. It then loads everything from PlayerPrefs and pushes the
 * derived stats to the player controller and the companion Enemy components. Upgrades spend gold
 * through RemoveGold, which plays a buy or refusal sound and reports whether the purchase
 * happened. Only after a successful purchase is the level raised, saved and turned into new stats.
 * Every change to a name, level or gold total is written to PlayerPrefs at once.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Growth per level is shared: the player and both companions gain healthPerLevel health and
    /// damagePerLevel damage for each level, starting from different base values.
    /// </summary>
    int startingHealth = 200;
    int healthPerLevel = 5;
    float startingDamage = 20;
    float damagePerLevel = .1f;

    string[] compNames = new string[2];
    int compStartingHealth = 100;
    float compStartingDamage = 10;

    int[] compLevels = new int[2];
    int[] compHealths= new int[2];
    float[] compDamages= new float[2];
    Enemy[] comps = new Enemy[2];
    int upgradeValue = 10;
    [Header("PLAYER")]
    public Text playerNameText;
    public InputField playerNameInput;
    public Text playerPriceText;
    public RandomNames randomNames;
    public Text healthText;
    public Text levelText;
    public Text damageText;
    string playerName;
    int level;
    int health;
    float damage;
    [Header("COMPANION")]
    public InputField[]compNameInputs;
    public Text[]compHealthTexts;
    public Text[]compDamageTexts;
    public Text[]compPriceTexts;
    public Text[]compLevelTexts;
 
    BaseCharacterController playerController;
    [Header("GOLD")]
    public Text goldText;
    int gold;
    [Header("EFFECT")]
    public ParticleSystem levelUpParticlePrefab;
    ParticleSystem levelUpParticle;
    AudioSource sounder;
    public AudioClip buySound;
    public AudioClip noBuySound;
    public AudioClip randomSound;
    public AudioClip collectSound;
    private void Awake() {
        sounder = GetComponent<AudioSource>();
        // At least two objects tagged Companion are needed. The first two returned become comps[0]
        // and comps[1], and each is added to the DeathManager's enemy list as well as to its
        // companion slots.
        GameObject[] companions = GameObject.FindGameObjectsWithTag("Companion");
        comps[0] = companions[0].GetComponent<Enemy>();
        comps[1] = companions[1].GetComponent<Enemy>();
        DeathManager death = GetComponent<DeathManager>();
        death.allEnemies.Add(comps[0]);
        death.companions[0] = comps[0];
        death.allEnemies.Add(comps[1]);
        death.companions[1] = comps[1];
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCharacterController>();
        // One particle instance is created here and reused for every level-up effect.
        levelUpParticle = Instantiate(levelUpParticlePrefab);
        
        //PLAYER
        playerName = PlayerPrefs.GetString("PlayerName");
        level = PlayerPrefs.GetInt("PlayerLevel");
        playerNameText.text = playerName;
        playerNameInput.text = playerName;
        // SetPlayerDetails hands the level-based health and damage to the controller through
        // SetStats before SetStartingHealth runs.
        SetPlayerDetails();
        playerController.SetStartingHealth();
        //COMPANION
        for (int i = 0; i < 2; i++)
        {
           compNames[i] = PlayerPrefs.GetString("CompName"+i);
           compLevels[i] = PlayerPrefs.GetInt("CompLevel"+i);
           compNameInputs[i].text = compNames[i];
           comps[i].SetFirstDetails(GetComponent<PoolManager>(),death);
           comps[i].SetCompanionName(compNames[i]);
           // true marks the initial load; UpgradeCompLevel passes false.
           SetCompDetails(i,true);
        }
        //GOLD
        gold = PlayerPrefs.GetInt("Gold");
        SetGoldText();
    }
    string GetRandomName()
    {
        return randomNames.names[Random.Range(0,randomNames.names.Length)];
    }
   
    public void SetPlayerName(string s)
    {
        playerName = s;
        PlayerPrefs.SetString("PlayerName",playerName);
        playerNameText.text = playerName;
    }
    public void PlayerRandomName()
    {
        playerName = GetRandomName();
        playerNameText.text = playerName;
        playerNameInput.text = playerName;
        PlayerPrefs.SetString("PlayerName",playerName);
        sounder.PlayOneShot(randomSound);
    }
    public void UpgradePlayerLevel()
    {
        if(RemoveGold(GetUpgradeValue(level)))
        {
            level++;
            PlayerPrefs.SetInt("PlayerLevel",level);
            SetPlayerDetails();
            SendLevelUpEffect(playerController.transform);
        }
    }
    /// <summary>
    /// Reparents the single shared particle to the upgraded character with worldPositionStays
    /// false, so it keeps its local offset. A later level-up moves it to the new target.
    /// </summary>
    void SendLevelUpEffect(Transform t)
    {
        levelUpParticle.transform.SetParent(t,false);
        levelUpParticle.Play();
    }
    void SetPlayerDetails()
    {
        
        // Levels are stored zero-based. At level 3, health is 200 + 3 * 5 = 215, damage is 20 + 3
        // * 0.1 = 20.3, the price is 40 and the label reads Level 4 > 5.
        health = startingHealth + (level * healthPerLevel);
        healthText.text = health.ToString();

        damage = startingDamage + (level * damagePerLevel);
        damageText.text = (damage).ToString("F1");

        playerController.SetStats(health,damage);

        playerPriceText.text = GetUpgradeValue(level).ToString();
        levelText.text = "( Level "+ (level+1) +" > "+(level+2)+" )";
    }
    public void SetComp0Name(string s)
    {
        compNames[0] = s;
        PlayerPrefs.SetString("CompName0",compNames[0]);
        comps[0].SetCompanionName(compNames[0]);
    }
    public void SetComp1Name(string s)
    {
        compNames[1] = s;
        PlayerPrefs.SetString("CompName1",compNames[1]);
        comps[1].SetCompanionName(compNames[1]);
    }
       public void CompRandomName(int i)
    {
        compNames[i] = GetRandomName();
        compNameInputs[i].text = compNames[i];
        PlayerPrefs.SetString("CompName"+i,compNames[i]);
        comps[i].SetCompanionName(compNames[i]);
        sounder.PlayOneShot(randomSound);
    }
     public void UpgradeCompLevel(int i)
    {
        if(RemoveGold(GetUpgradeValue(compLevels[i])))
        {
            compLevels[i]++;
            PlayerPrefs.SetInt("CompLevel"+i, compLevels[i]);
            SetCompDetails(i,false);
            SendLevelUpEffect(comps[i].transform);
        }
    }
    void SetCompDetails(int i,bool first)
    {
        // Uses the same formulas as the player with the companion base values: at level 2, health
        // is 100 + 10 = 110 and damage is 10 + 0.2 = 10.2.
        compHealths[i] = compStartingHealth + (compLevels[i] * healthPerLevel);
        compHealthTexts[i].text = compHealths[i].ToString();

        compDamages[i] = compStartingDamage + (compLevels[i] * damagePerLevel);
        compDamageTexts[i].text = (compDamages[i]).ToString("F1");
        comps[i].SetCompanionDamage(compDamages[i]);

         compPriceTexts[i].text = GetUpgradeValue(compLevels[i]).ToString();
        compLevelTexts[i].text = "( Level "+ (compLevels[i]+1) +" > "+(compLevels[i]+2)+" )";
        comps[i].SetCompanionHealth(compHealths[i],first);
    }
    /// <summary>
    /// Gold is deducted only when it covers the whole amount. A refusal leaves both gold and
    /// PlayerPrefs untouched.
    /// </summary>
    bool RemoveGold(int amount)
    {
        if(gold >= amount)
        {
            gold-= amount;
            PlayerPrefs.SetInt("Gold",gold);
            SetGoldText();
             sounder.PlayOneShot(buySound);
            return true;
        }
        else
        {
            sounder.PlayOneShot(noBuySound);
            return false;
        }
    }
    public void AddGold(int amount)
    {
        // Any amount below 1, including zero or a negative value, is raised to 1, so each call
        // adds at least one gold.
        if(amount < 1)
            amount = 1;
        gold+= amount;
        PlayerPrefs.SetInt("Gold",gold);
        SetGoldText();
    }
    void SetGoldText()
    {
        goldText.text = gold.ToString();
    }
    /// <summary>
    /// The price grows linearly with the zero-based level: level 0 costs 10 and level 4 costs 50.
    /// </summary>
    int GetUpgradeValue(int i)
    {
        return  (i+1) * upgradeValue;
    }
    public void AddBonusGold(int i)
    {
        AddGold(i);
        sounder.PlayOneShot(collectSound);
    }
}
