/*
 * Runs the hero-selection screen: Awake reads each of the three save slots into a summary line,
 * wires the four skill buttons and builds two outline markers, and SetHero and SetItem move those
 * markers and refill the skill texts from SkillHero, where hero h owns entries h*4 to h*4+3. A run
 * either resumes the chosen hero's slot through TryLoad, or goes through StartGameCheck and
 * StartGame. StartGame resets the shared Info state, copies the hero's skills into ClassSkill,
 * builds a 65-row floor map and deletes the old slot. Both paths set lvlToLoad before triggering
 * the fade, and LoadLevel loads whatever scene lvlToLoad names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreGameManager : MonoBehaviour
{
    #region Variables

    public Animator animator;           //Animator for starting transition.
    private string lvlToLoad;           //Level to load (game or menu).
    private int Hero;                   //Chosen Hero.

    //Used for copying the class skills.
    private string sName;
    private string sDescription;
    private Sprite sImg;
    private int sDamage;
    private float sCooldown;
    private int sEnergyCost;
    private int sHealthCost;

    public Text description;            //What to set the skill description to.
    public Text skillName;              //What to set the skill name to.

    /// <summary>
    /// Jagged array of rows: StartGame makes 65 of them, row 0 holds Start, row 64 holds Boss, and
    /// GenerateMap fills each row between with one to three tile names.
    /// </summary>
    private string[][] Map;             //Map to generate.
    /// <summary>
    /// Holds the latest Random.Range(0, 100) roll, made once per tile, so it is 0 to 99.
    /// </summary>
    private int r;                      //Place generator.
    private int last_r;                 //Last place.
    private int rooms;                  //Amount of rooms.

    private int lastShop;               //Distance to last shop.
    /// <summary>
    /// lastEvent and lastMiniBoss are changed only inside GenerateMap and keep their values between
    /// calls, so a second map on the same instance starts from the counts the first one left.
    /// </summary>
    private int lastEvent;              //Distance to the last event.
    private int lastMiniBoss;           //Distance to the last minibo.

    public GameObject toSpawn;          //GlowCube.
    private GameObject glowSkill;       //Outline to skill icon.
    private GameObject glowHero;        //Outline to hero icon.

    public GameObject warning;          //Warning gameobject to toggle for activation.

    public Skill[] SkillActive = new Skill[4];      //Current skill option list.
    /// <summary>
    /// Entries that become the run's skills: their fields are overwritten from SkillHero, and they
    /// are assigned to Info.playerSkill.
    /// </summary>
    public Skill[] ClassSkill = new Skill[4];       //Clone of default skill skins.
    /// <summary>
    /// Four entries per hero: hero h's skills sit at h*4 to h*4+3, so 12 entries cover heroes 0 to
    /// 2.
    /// </summary>
    public Skill[] SkillHero = new Skill[12];       //Skill option list for heroes.

    public GameObject[] SkillObject = new GameObject[4];        //Skill Option list.
    public GameObject[] HeroObject = new GameObject[3];         //Hero Option list.

    public Text[] skillStats = new Text[3];         //Skill stat texts.

    /// <summary>
    /// One summary per save slot, built in Awake and shown in LoadUnderText for the selected hero.
    /// </summary>
    private string[] LoadTexts = new string[3];     //Names of saved games.

    #endregion

    /// <summary>
    /// Set the player skills to the preselected skills.
    /// </summary>
    private void Awake()
    {
        // Info.playerSkill must hold skills before LoadData runs, because LoadData writes damage,
        // cooldown and energy cost into those four entries.
        for (int i = 0; i < 4; i++)
        {
            Info.playerSkill[i] = ClassSkill[i];
        }
        // Each LoadData overwrites the shared Info state, so after this loop Info holds the last
        // slot found. StartGame and TryLoad set Info again before play.
        for(int i = 0; i < 3; i++)
        {
            if(SaveLoad.CheckData(i)==true)
            {
                SaveLoad.LoadData(i);
                // Example: depth 2 with 30 of 50 HP in hard mode gives "D:3|30/50HP|" followed by
                // a red H. Depth shows one higher because StartGame starts it at 0.
                LoadTexts[i] = "D:" + (Info.depth + 1) + "|" + Info.playerHealth + "/" + Info.playerHealthMax + "HP|";
                if(Info.hardmode==true)
                {
                    LoadTexts[i] += "<color='red'>H</color>";
                }
                else
                {
                    LoadTexts[i] += "<color='green'>E</color>";
                }
            }
            else
            {
                LoadTexts[i] = "No Save Found!";
            }
        }
        // Hero 0 is selected first, so its slot's summary is the one shown.
        GameObject.Find("LoadUnderText").GetComponent<Text>().text = LoadTexts[0];

        for(int i = 0; i<4; i++)
        {
            // Copy of i for the closure. A lambda capturing the for variable itself would see its
            // final value 4, so every button would call SetItem(4), past the end of the arrays.
            int j = i;
            SkillObject[j].GetComponent<Button>().onClick.AddListener(delegate { SetItem(j); });
        }

        // Parented with worldPositionStays false and given the first icon's size and anchors, so
        // the marker matches an icon's footprint; SetItem only moves its position.
        glowSkill = Instantiate(toSpawn, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 0f, 0f));
        glowSkill.transform.SetParent(GameObject.Find("Skills").transform, false);
        glowSkill.GetComponent<RectTransform>().sizeDelta = SkillObject[0].GetComponent<RectTransform>().sizeDelta;
        glowSkill.GetComponent<RectTransform>().anchorMin = SkillObject[0].GetComponent<RectTransform>().anchorMin;
        glowSkill.GetComponent<RectTransform>().anchorMax = SkillObject[0].GetComponent<RectTransform>().anchorMax;

        // Same setup for the hero marker, sized from the first hero icon; SetHero moves it.
        glowHero = Instantiate(toSpawn, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 0f, 0f));
        glowHero.transform.SetParent(GameObject.Find("Heroes").transform, false);
        glowHero.GetComponent<RectTransform>().sizeDelta = HeroObject[0].GetComponent<RectTransform>().sizeDelta;
        glowHero.GetComponent<RectTransform>().anchorMin = HeroObject[0].GetComponent<RectTransform>().anchorMin;
        glowHero.GetComponent<RectTransform>().anchorMax = HeroObject[0].GetComponent<RectTransform>().anchorMax;

        Hero = 0;

        // Hero 0's options are loaded here because Start, which runs after Awake, reads
        // SkillActive for the icons.
        for (int i = 0; i < 4; i++)
            SkillActive[i] = SkillHero[i];
    }

	/// <summary>
	/// Selects the first skill and shows each option's image. SetHero calls it again to refresh
	/// after changing SkillActive.
	/// </summary>
	void Start ()
    {
        SetItem(0);
        for(int i = 0; i<4; i++)
        {
            SkillObject[i].GetComponent<Image>().sprite = SkillActive[i].img;
        }
    }
	
	void Update ()
    {
		// In Unity the Android back button also arrives as Escape, so it returns to the menu too.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            ToMenu();
        }
	}

    /// <summary>
    /// h is a hero index from 0 to 2. For h = 2 the options are SkillHero[8] to SkillHero[11].
    /// Calling Start afterwards reselects skill 0 and redraws the four icons.
    /// </summary>
    public void SetHero(int h)
    {
        Hero = h;
        glowHero.transform.position = HeroObject[h].transform.position;
        GameObject.Find("LoadUnderText").GetComponent<Text>().text = LoadTexts[h];
        for(int i = 0; i < 4; i++)
        {
            SkillActive[i] = SkillHero[Hero * 4 + i];
        }
        Start();
    }

    /// <summary>
    /// Moves the skill marker onto option i and shows that option's name, description and stats. i
    /// must be 0 to 3.
    /// </summary>
    public void SetItem(int i)
    {
        glowSkill.transform.position = SkillObject[i].transform.position;
        description.text = SkillActive[i].description;
        skillName.text = SkillActive[i].name;
        skillStats[0].text = "Energy cost: " + SkillActive[i].energyCost;
        skillStats[1].text = "Damage: " + SkillActive[i].damage;
        skillStats[2].text = "Cooldown: " + SkillActive[i].cooldown;
    }

    public void ToMenu()
    {
        // LoadLevel reads lvlToLoad, so it is set before the fade starts.
        lvlToLoad = "Menu";
        FadeToLevel();
    }

    /// <summary>
    /// Does nothing when the selected hero's slot has no file.
    /// </summary>
    public void TryLoad()
    {
        if(SaveLoad.CheckData(Hero) == true)
        {
            // LoadData writes the saved damage, cooldown and energy cost into Info.playerSkill, so
            // these entries are set from ClassSkill first.
            for (int i = 0; i < 4; i++)
            {
                Info.playerSkill[i] = ClassSkill[i];
            }
            SaveLoad.LoadData(Hero);
            // The save holds no name, description or image, so those are taken from the hero's
            // options in SkillHero.
            for(int i = 0; i < 4; i++)
            {
                ClassSkill[i].name = SkillHero[Hero * 4 + i].name;
                ClassSkill[i].description = SkillHero[Hero * 4 + i].description;
                ClassSkill[i].img = SkillHero[Hero * 4 + i].img;
            }
            lvlToLoad = "Game";
            AudioManager.Instance.ChangeMusic("dungeon");
            FadeToLevel();
        }
    }

    private void LoadLevel()
    {
        SceneManager.LoadScene(lvlToLoad);
    }

    /// <summary>
    /// With no save for this hero the run starts at once. Otherwise a warning is shown first,
    /// because StartGame deletes that slot.
    /// </summary>
    public void StartGameCheck()
    {
        if (SaveLoad.CheckData(Hero) == false)
        {
            StartGame();
            return;
        }
        warning.SetActive(true);
    }

    public void CloseWarning()
    {
        warning.SetActive(false);
    }

    public void StartGame()
    { 
        // 65 rows: row 0 is Start, row 64 is Boss, and rows 1 to 63 are filled by GenerateMap.
        Map = new string[65][];

        // The same 50 sets max energy, max health and current health.
        int hp = 50;
        Info.playerEnergyMax = hp;
        Info.playerHealthMax = hp;
        Info.playerHealth = hp;
        Info.enPerCycle = 4;
        Info.Hero = Hero;

        Info.playerGold = 0;

        Info.playerPosition = 0;
        Info.depth = 0;

        Info.playerLevel = 1;
        Info.playerRank = "Rank: Novice";
        Info.playerExp = 0;

        Info.playerExpReq = 10;

        Info.playerKarma = 0;
        Info.cheapRelic = false;
        // Hard mode is on only when the Hardmode preference is exactly "On"; a missing preference
        // counts as "Off".
        if (PlayerPrefs.GetString("Hardmode", "Off") == "On")
        {
            Info.hardmode = true;
        }
        else
        {
            Info.hardmode = false;
        }

        Info.eventsFired = new bool[30];

        Info.playerRelics.Clear();

        Info.lvlUpgrades[0] = 2;    //blocking
        Info.lvlUpgrades[1] = 1;    //shield bash delay
        Info.lvlUpgrades[2] = 0;    //better dodge
        Info.lvlUpgrades[3] = 20;    //smoke (tenths)
        Info.lvlUpgrades[4] = 3;    //explosion max
        Info.lvlUpgrades[5] = 0;    //better barrier
        Info.lvlUpgrades[6] = 0;    //better timebend

        // Erases the hero's slot, so the previous run can no longer be continued.
        SaveLoad.DeleteData(Hero);

        for (int i = 0; i < Info.eventsFired.Length; i++)
        {
            Info.eventsFired[i] = false;
        }

        SetClassSkills();   //swith them to class default skills
        GenerateMap();      //generate the current map
        Info.gameMap = Map; //set infos map = to our map
        lvlToLoad = "Game";     //load game scene next
        AudioManager.Instance.ChangeMusic("dungeon");
        FadeToLevel();      //then activate
    }

    /// <summary>
    /// Plays the Fade_Out animation.
    /// </summary>
    public void FadeToLevel()
    {
        animator.SetTrigger("FadeOut");
    }

    /// <summary>
    /// Generates the map, alternating 2-tile and
    /// 3-tile rows, with single-tile miniboss rows
    /// between the start and the boss.
    /// </summary>
    public void GenerateMap()
    {
        Map[0] = new string[1] { "Start" };
        Map[Map.GetLength(0) - 1] = new string[1] { "Boss" };

        for (int i = 1; i < Map.GetLength(0) - 1; i++)
        {
            if (i == 16 || i == 32 || i == 48)
                continue;

            if (i % 2 == 0)
                Map[i] = new string[3];
            else
                Map[i] = new string[2];
        }

        // These single-tile rows are later set to MiniBoss.
        Map[16] = new string[1];
        Map[32] = new string[1];
        Map[48] = new string[1];

        int last = 0;

        // Every tile starts as Monster and may become Event or MonsterS. lastEvent moves per tile
        // and lastMiniBoss per row, and both limit how often those appear.
        for (int i = 1; i < Map.GetLength(0) - 1; i++)
        {
            lastMiniBoss -= 1;

            for (int j = 0; j < Map[i].GetLength(0); j++)
            {
                // Unity's integer Range excludes its maximum, so r < 60 is a 60% roll.
                r = Random.Range(0, 100);
                lastEvent -= 1;
                Map[i][j] = "Monster";

                // lastEvent drops by 1 per tile and rises by 3 per Event, and an Event needs it
                // below 3. Trace from 0: tile 1 drops it to -1 and an Event lifts it to 2; tile 2
                // drops it to 1 and a second Event lifts it to 4; tile 3 drops it to 3, so no
                // Event; tile 4 drops it to 2 and may hold one again.
                if (r < 60 && lastEvent < 3)
                {
                    Map[i][j] = "Event";
                    lastEvent += 3;
                }
                else if (r < 101 && i > 8 && lastMiniBoss <= 0 && last != j)
                {
                    // A tile that is not an Event becomes MonsterS only after row 8, once
                    // lastMiniBoss has reached 0, and only in a column other than the last
                    // MonsterS column. Because lastMiniBoss drops once per row, a MonsterS in row
                    // 9 sets it to 3, rows 10 and 11 bring it to 2 and 1, and row 12 is the next
                    // eligible. Setting it to 3 also limits each row to one.
                    Map[i][j] = "MonsterS";
                    lastMiniBoss = 3;
                    last = j;
                }

                // Rows 15, 31, 47 and 63 sit just before each single-tile row and before the boss.
                // Every tile in them becomes Shop, replacing whatever was rolled, though the
                // counters have already moved.
                if (i == 15 || i == 31 || i == 47 || i == 63)
                {
                    Map[i][j] = "Shop";
                }
            }
        }

        // Replaces whatever was rolled into the single-tile rows.
        Map[16][0] = "MiniBoss";
        Map[32][0] = "MiniBoss";
        Map[48][0] = "MiniBoss";

        // Fixed shops in the middle tile of chosen rows, overwriting the rolled tile. Every listed
        // row is even and so has three tiles, which means index 1 exists.
        Map[10][1] = "Shop";
        Map[18][1] = "Shop";
        Map[34][1] = "Shop";
        Map[50][1] = "Shop";
        Map[24][1] = "Shop";
        Map[40][1] = "Shop";
        Map[56][1] = "Shop";
    }

    /// <summary>
    /// Gives the player its own copy of skills
    /// to noy accidentally overwrite anybodys skills.
    /// </summary>
    private void SetClassSkills()
    {
        // Copies hero Hero's four options through the s fields into ClassSkill, then assigns each
        // ClassSkill entry to Info.playerSkill. For Hero 1 this reads SkillHero[4] to
        // SkillHero[7].
        for (int i = 0; i < 4; i++)
        {
            sName = SkillHero[Hero * 4 + i].name;
            sDescription = SkillHero[Hero * 4 + i].description;
            sImg = SkillHero[Hero * 4 + i].img;
            sDamage = SkillHero[Hero * 4 + i].damage;
            sCooldown = SkillHero[Hero * 4 + i].cooldown;
            sEnergyCost = SkillHero[Hero * 4 + i].energyCost;

            ClassChosen(i);

            Info.playerSkill[i] = ClassSkill[i];
        }
    }

    /// <summary>
    /// Set the new skill stats.
    /// </summary>
    /// <param name="x"> Index of the skill. </param>
    private void ClassChosen(int x)
    {
        // Reads the s fields that SetClassSkills fills just before each call, so it must not run
        // on its own.
        ClassSkill[x].name = sName;
        ClassSkill[x].description = sDescription;
        ClassSkill[x].img = sImg;
        ClassSkill[x].damage = sDamage;
        ClassSkill[x].cooldown = sCooldown;
        ClassSkill[x].energyCost = sEnergyCost;
    }
}
