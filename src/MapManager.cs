/*
 * Drives the dungeon map screen. Awake copies the map, position, level and rank from the shared
 * Info state, and drawMap rebuilds the visible map, relic grid, stat labels and skill panel each
 * time it runs. drawMap then shows one prompt per call, in order of priority: the story text once,
 * a level-up, or the path choices from options. Choosing a path through goWay advances Info.depth
 * and hands the new room to mapRoom, which starts a fight through FightManager or opens the shop
 * or event screen. One pop-up (popUpUI with popLogo, popText and three buttons) is reused for the
 * story, level-up and relic dialogs by rewiring its button listeners each time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Layout cursors for drawMap: horizontal is the x of the next room in a row and vertical the y
    /// of the current row. drawMap resets both after drawing.
    /// </summary>
    private int horizontal;
    private int vertical = -100;

    /// <summary>
    /// Room indexes in the next row reached through the left (0) and right (1) choice. -1 marks a
    /// side with no room, and options leaves that side's button hidden.
    /// </summary>
    public int[] optionRoom = new int[2];
    public UIManager um;
    public EventManager em;
    public ShopManager sm;
    public FightManager fm;

    /// <summary>
    /// Set once the story pop-up has been shown. As an instance field it starts false again
    /// whenever this component is created anew.
    /// </summary>
    private bool plotFired;

    /// <summary>
    /// One row of room type strings per depth, read from Info in Awake. drawMap lays out rows of 1,
    /// 2 or 3 rooms.
    /// </summary>
    public string[][] Map;
    /// <summary>
    /// Index of the player's room within the row Map[Info.depth].
    /// </summary>
    public int playerPos;
    /// <summary>
    /// Room prefabs chosen by type in drawMap: 0 Monster, 1 Shop, 2 Event, 3 MonsterS, and 4 for
    /// both Boss and MiniBoss.
    /// </summary>
    public GameObject[] mapLocations;
    private GameObject toSpawn;
    public GameObject saveButton;
    public GameObject LeftSide;
    public GameObject RightSide;
    public GameObject BossTime;

    public GameObject viewEvent;
    public GameObject viewShop;

    public GameObject mapPlayer;

    public GameObject toSpawnRelic;
    public GameObject relic;

    public Text playerGold;
    public Text playerEnergy;
    public Text playerHealth;
    public Text depthText;
    public Text playerLvlText;
    public Text playerExpText;
    public int playerLvl;
    public GameObject popUpUI;
    public Text popLogo;
    public Text popText;
    /// <summary>
    /// Index into sm.playerRelicList of the relic whose pop-up is open. DropRelicUI and DropRelic
    /// act on this index.
    /// </summary>
    public int popRelic;
    public GameObject popClose;
    public GameObject popRight;
    public GameObject popLeft;

    public GameObject skillPopUp;
    /// <summary>
    /// Slot v of these four-element arrays shows fm.ClassSkill[v], and RefreshSkills fills them.
    /// </summary>
    public Image[] skillImage = new Image[4];
    public Text[] skillDMG = new Text[4];
    public Text[] skillEC = new Text[4];
    public Text[] skillCD = new Text[4];


    /// <summary>
    /// The two choices offered on a level-up. LevelUp sets their text and listeners.
    /// </summary>
    public Text[] skillUpgradeText = new Text[2];
    public Button[] skillUpgradeButton = new Button[2];

    /// <summary>
    /// drawMap and options read Map and playerPos, which are set here from Info. Awake also shows
    /// the stored rank, which LevelUp later overwrites.
    /// </summary>
    private void Awake()
    {
        playerLvl = Info.playerLevel;
        Map = Info.Map;
        playerPos = Info.playerPosition;
        playerLvlText.text = Info.playerRank;
    }


    /// <summary>
    /// Turns on the navigation buttons for the rooms reachable in the next row and records their
    /// indexes in optionRoom. Choices are decided by comparing the row widths and by the player's
    /// position.
    /// </summary>
    public void options()
    {
        saveButton.SetActive(true);
        // Map must hold a row beyond Info.depth, or this indexing throws.
        var nextRowLength = Map[Info.depth+1].GetLength(0);

        // At the second-to-last row, only the boss button is offered. goBoss starts the fight
        // directly, without mapRoom.
        if (Info.depth == Map.GetLength(0) - 2)
        {
            BossTime.SetActive(true);

        }

        else if (nextRowLength > Map[Info.depth].GetLength(0))
        {
            RightSide.SetActive(true);
            LeftSide.SetActive(true);
            if (playerPos == 0)
            {
                optionRoom[0] = 0;
                optionRoom[1] = 1;
            }
            else
            {
                optionRoom[0] = 1;
                optionRoom[1] = 2;
            }


        }
        else if (playerPos == 0)
        {
            optionRoom[0] = -1;
            optionRoom[1] = 0;
            RightSide.SetActive(true);
        }

        else if (Map[Info.depth + 1].GetLength(0) == 2)
        {
            if (playerPos == 1)
            {
                optionRoom[0] = 0;
                optionRoom[1] = 1;
                RightSide.SetActive(true);
                LeftSide.SetActive(true);
            }
            else
            {
                optionRoom[0] = 1;
                optionRoom[1] = -1;
                LeftSide.SetActive(true);
            }
        }
        else if (Map[Info.depth + 1].GetLength(0) == 1)
        {
            if (playerPos == 0)
            {
                optionRoom[0] = -1;
                optionRoom[1] = 0;
                RightSide.SetActive(true);
            }
            else
            {
                optionRoom[0] = 0;
                optionRoom[1] = -1;
                LeftSide.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the shared pop-up for relic r with Close and Drop buttons. It does nothing while the
    /// pop-up reads "Level Up!", so clicking a relic cannot overwrite a pending level-up.
    /// </summary>
    public void viewRelicDesc(int r)
    {
        popRelic = r;
        if (popLogo.text != "Level Up!")
        {
            popLogo.text = sm.playerRelicList[r].name;
            popText.text = sm.playerRelicList[r].description;
            popRight.GetComponent<Text>().text = "Close";
            // Listeners are cleared first so that repeated openings don't stack handlers on the
            // reused buttons.
            popRight.GetComponent<Button>().onClick.RemoveAllListeners();
            popRight.GetComponent<Button>().onClick.AddListener(CloseRelicPopUp);
            popLeft.GetComponent<Text>().text = "Drop";
            popLeft.GetComponent<Button>().onClick.RemoveAllListeners();
            popLeft.GetComponent<Button>().onClick.AddListener(DropRelicUI);
            popClose.SetActive(false);
            popRight.SetActive(true);
            popLeft.SetActive(true);
            popUpUI.SetActive(true);
        }

        
    }

    /// <summary>
    /// Second step of dropping a relic. The open pop-up is reused as a confirmation and keeps
    /// popRelic from viewRelicDesc. Yes now calls DropRelic, and Cancel just closes.
    /// </summary>
    public void DropRelicUI()
    {
        popLogo.text = "Are you sure?";
        popText.text = "By clicking yes you will drop " + sm.playerRelicList[popRelic].name + ". This decision is irreversible!";
        popRight.GetComponent<Text>().text = "Cancel";
        popRight.GetComponent<Button>().onClick.RemoveAllListeners();
        popRight.GetComponent<Button>().onClick.AddListener(CloseRelicPopUp);
        popLeft.GetComponent<Text>().text = "Yes";
        popLeft.GetComponent<Button>().onClick.RemoveAllListeners();
        popLeft.GetComponent<Button>().onClick.AddListener(DropRelic);
    }

    /// <summary>
    /// Removes the relic through ShopManager, then rebuilds the relic grid, because later indexes
    /// shift and each relic button captured its own index. It also refreshes the stat labels.
    /// </summary>
    public void DropRelic()
    {
        sm.RemoveRelicFromFM(sm.playerRelicList[popRelic]);
        DrawRelics();
        SetPlayerStuff();
        popUpUI.SetActive(false);
    }

    /// <summary>
    /// Clears every object tagged mapElement and hides all navigation buttons before redrawing, so
    /// nothing from an earlier draw survives. options, when reached, turns the valid buttons back
    /// on.
    /// </summary>
    public void drawMap()
    {
        var destroyer = GameObject.FindGameObjectsWithTag("mapElement");

        foreach (var d in destroyer)
        {
            Destroy(d);
        }

        saveButton.SetActive(false);
        RightSide.SetActive(false);
        LeftSide.SetActive(false);
        BossTime.SetActive(false);

        viewEvent.SetActive(false);
        viewShop.SetActive(false);

        DrawRelics();

        // The story branch shows no path choices itself. They appear when CloseStoryPopUp, wired
        // below, calls options.
        if (plotFired == false)
        {
            popLogo.text = "Story";
            popUpUI.SetActive(true);
            popClose.SetActive(true);
            popRight.SetActive(false);
            popLeft.SetActive(false);




            switch (Info.Hero)
            {
                case 0:
                    popText.text = @"The Grand Knights Order has sent you here so you could prove you are eligible to become one of them. " +
                                   @"You have to retrive ancient relic - the Spear of Argusor from the Dungeon's treasury. It's difficult task so only the best can do it.";
                    break;
                case 1:
                    popText.text = @"With the recent death of the Thief Guild's leader new one must be chosen. The only criteria is to get as much valuables as you can until midnight. Is there better place to find them than dungeon's treasury?";
                    break;
                case 2:
                    popText.text = @"The Mage Gathering has decided to sent you to cleanse the evil from this land. After some research you have found this dungeon. You can feel the evil has it's roots here. You need to defeat this sinister entity at all cost.";
                    break;
            }


            popClose.GetComponent<Text>().text = "Close";
            popClose.GetComponent<Button>().onClick.RemoveAllListeners();
            popClose.GetComponent<Button>().onClick.AddListener(CloseStoryPopUp);


            plotFired = true;

        }
        else if (Info.playerExp >= Info.playerExpReq && playerExpText.text != "MaxLVL")
        {
            LevelUp();
            popUpUI.SetActive(true);
            popClose.SetActive(true);
            popRight.SetActive(false);
            popLeft.SetActive(false);
            // playerLvl was already raised by LevelUp. At level 5 the label becomes MaxLVL, which
            // blocks further level-ups. Otherwise each level needs 10 more exp; for example, a
            // requirement of 20 becomes 30.
            if (playerLvl == 5)
            {
                playerExpText.text = "MaxLVL";
                Info.playerExpReq = 99;

                GooglePlayManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MAX_OUT");
            }
            else
            {
                Info.playerExpReq += 10;
            }
        }
        else
        {
            options();
        }

        // Runs after LevelUp so the labels show the raised max HP and energy.
        SetPlayerStuff();

        RefreshSkills();

        // Draws at most 8 rows, from the current depth upward. Each row sits 100 units above the
        // last, starting at y = -100.
        for (var h = Info.depth; h < Map.GetLength(0); h++)
        {
            if (h == Info.depth + 8)
            {
                break;
            }
            // Centres the row: the first room's x is -50 times (rooms - 1), so three rooms sit at
            // -100, 0 and 100.
            switch (Map[h].GetLength(0))
            {
                case 1:
                    horizontal = 0;
                    break;
                case 2:
                    horizontal = -50;
                    break;
                case 3:
                    horizontal = -100;
                    break;
            }

            for (var l = 0; l < Map[h].GetLength(0); l++)
            {
                switch (Map[h][l])
                {
                    case "Monster":
                        toSpawn = mapLocations[0];
                        break;
                    case "Shop":
                        toSpawn = mapLocations[1];
                        break;
                    case "Event":
                        toSpawn = mapLocations[2];
                        break;
                    case "MonsterS":
                        toSpawn = mapLocations[3];
                        break;
                    case "Boss":
                        toSpawn = mapLocations[4];
                        break;


                    case "MiniBoss":
                        toSpawn = mapLocations[4];
                        break;
                }

                // The player's own room gets the player marker instead of the room prefab. Both
                // paths advance x by 100, so spacing stays even.
                if (l == playerPos && h == Info.depth)
                {
                    var playerOnMap = Instantiate(mapPlayer, new Vector3(horizontal, vertical, 0),
                        Quaternion.identity);
                    playerOnMap.transform.SetParent(GameObject.Find("Map").transform, false);
                    playerOnMap.tag = "mapElement";
                    horizontal += 100;
                }
                else
                {
                    var roomOnMap = Instantiate(toSpawn, new Vector3(horizontal, vertical, 0), Quaternion.identity);
                    roomOnMap.transform.SetParent(GameObject.Find("Map").transform, false);
                    roomOnMap.tag = "mapElement";
                    horizontal += 100;
                }

            }
            vertical += 100;
        }

        // Resets the cursors so the next call starts from the bottom again.
        vertical = -100;
        horizontal = 0;


        // Achievements for owning whole relic sets. SingleOrDefault throws if a name appears twice
        // in the list.
        if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Red LED Diode") != null)
        {
            if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Blue LED Diode") != null)
            {
                if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Yellow LED Diode") != null)
                {
                    if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Green LED Diode") != null)
                    {
                        GooglePlayManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_LIGHTING_FIXTURE");
                    }
                }
            }
        }

        if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Peg") != null)
        {
            if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Silver Amulet") != null)
            {
                if (sm.playerRelicList.SingleOrDefault(relic => relic.name == "Silver Ring") != null)
                {
                    GooglePlayManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_PEGASISTER");
                }
            }
        }

    }

    /// <summary>
    /// Close handler set by LevelUp. It swaps the level-up pop-up for the skill upgrade panel.
    /// </summary>
    public void ClosePopUp()
    {
        popUpUI.SetActive(false);
        skillPopUp.SetActive(true);

    }
    /// <summary>
    /// Runs after Upgrade on either upgrade button. Overwriting the "Level Up!" title lets
    /// viewRelicDesc open again, and options then offers the path choices that the level-up held
    /// back.
    /// </summary>
    public void CloseSkillPopUp()
    {
        skillPopUp.SetActive(false);
        popLogo.text = "Safe";
        options();
    }

    /// <summary>
    /// Close handler of the story pop-up. It shows the path choices that drawMap held back in the
    /// story branch.
    /// </summary>
    public void CloseStoryPopUp()
    {
        popUpUI.SetActive(false);
        options();
    }

    public void CloseRelicPopUp()
    {
        popUpUI.SetActive(false);
    }

    /// <summary>
    /// way picks the left (0) or right (1) entry of optionRoom. Depth is increased before mapRoom
    /// so that it reads the room in the new row. For example, at depth 3 with optionRoom {1, 2},
    /// goWay(1) enters Map[4][2].
    /// </summary>
    public void goWay(int way)
    {
        popUpUI.SetActive(false);
        Info.depth++;
        playerPos = optionRoom[way];
        mapRoom(optionRoom[way]);
    }

    public void goBoss()
    {
        popUpUI.SetActive(false);
        fm.StartFight("Boss");
    }

    /// <summary>
    /// Fight rooms hand control to FightManager without a redraw. Shop and event rooms redraw
    /// first, then hide the save and navigation buttons that drawMap or options may have shown, so
    /// the player cannot move on from inside that room.
    /// </summary>
    private void mapRoom(int path)
    {
        switch (Map[Info.depth][path])
        {
            case "Monster":
                fm.StartFight("Common");
                break;
            case "Shop":
                drawMap();
                um.LoadShopUI();
                saveButton.SetActive(false);
                viewEvent.SetActive(false);
                viewShop.SetActive(true);
                RightSide.SetActive(false);
                LeftSide.SetActive(false);
                BossTime.SetActive(false);
                break;
            case "Event":
                drawMap();
                um.LoadEventUI();
                em.LoadEvent();
                saveButton.SetActive(false);
                viewEvent.SetActive(true);
                viewShop.SetActive(false);
                RightSide.SetActive(false);
                LeftSide.SetActive(false);
                BossTime.SetActive(false);
                break;
            case "MonsterS":
                fm.StartFight("Unique");
                break;



            case "MiniBoss":
                fm.StartFight("MiniBoss");
                break;
        }
    }


    /// <summary>
    /// Raises the level and adds the hero's fixed max HP and energy. It then wires the two upgrade
    /// buttons with this level's choices, and the number passed to Upgrade selects the stat change.
    /// </summary>
    private void LevelUp()
    {
        playerLvl += 1;
        // Clears the previous level's choices so old upgrades cannot fire as well.
        skillUpgradeButton[0].onClick.RemoveAllListeners();
        skillUpgradeButton[1].onClick.RemoveAllListeners();
        popLogo.text = @"Level Up!";
        if (Info.Hero == 0)
        {
            fm.playerHealthMax += 4;
            fm.playerEnergyMax += 2;
            popText.text = @"+ 4 maxHP!" + "\n" + @"+ 2 maxEN!" + "\n" + @"+ shinier shield" + "\n";
            // playerLvl was just increased, so cases 2 to 5 cover the four possible level-ups. Any
            // other value sets no choices.
            switch (playerLvl)
            {
                case 2:
                    playerLvlText.text = "Rank: City Guard";
                    skillUpgradeText[0].text = @"[Basic Sword]" + "\n" + @"+ 1 damage";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(0));
                    skillUpgradeText[1].text = @"[Front Kick]" + "\n" + @"- 4 energy cost";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(1));
                    break;
                case 3:
                    playerLvlText.text = "Rank: Veteran";
                    skillUpgradeText[0].text = @"[Shield Bash]" + "\n" +
                                               @"+ Delay attack by 2s instead of 1s" + "\n" + @"+ 4 energy cost";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(2));
                    skillUpgradeText[1].text = @"[Shield]" + "\n" + @"+ No energy cost";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(3));
                    break;
                case 4:
                    playerLvlText.text = "Rank: Royal Guard";
                    skillUpgradeText[0].text = @"[Shield]" + "\n" + @"+ Reduces damage by 3 instead of 2";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(4));
                    skillUpgradeText[1].text = @"[Basic Sword]" + "\n" + @"- 0.5s of cooldown";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(5));
                    break;
                case 5:
                    playerLvlText.text = "Rank: Moon Knight";
                    skillUpgradeText[0].text = @"[Front Kick]" + "\n" + @"- 2s of cooldown";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(6));
                    skillUpgradeText[1].text = @"[Shield Bash]" + "\n" + @"- 6 energy cost";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(7));
                    break;
            }
        }
        if (Info.Hero == 1)
        {
            fm.playerHealthMax += 3;
            fm.playerEnergyMax += 3;
            popText.text = @"+ 3 maxHP!" + "\n" + @"+ 3 maxEN!" + "\n" + @"+ Sharper senses" + "\n";
            switch (playerLvl)
            {
                case 2:
                    playerLvlText.text = "Rank: Pickpocketer";
                    skillUpgradeText[0].text = @"[Dodge]" + "\n" + @"- 1 second of cooldown";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(8));
                    skillUpgradeText[1].text = @"[Daggers]" + "\n" + @"- 0.2s of cooldown";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(9));
                    break;
                case 3:
                    playerLvlText.text = "Rank: Hunter";
                    skillUpgradeText[0].text = @"[Smoke Bomb]" + "\n" + @"- 4 energy cost";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(10));
                    skillUpgradeText[1].text = @"[Daggers]" + "\n" + @"- 1 energy cost";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(11));
                    break;
                case 4:
                    playerLvlText.text = "Rank: Assassin";
                    skillUpgradeText[0].text = @"[Dodge and Smoke Bomb]" + "\n" + @"- 1 second of cooldown";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(12));
                    skillUpgradeText[1].text = @"[Smoke Bomb]" + "\n" +
                                               @"+ 0.5 second of frozen enemy cooldown";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(13));
                    break;
                case 5:
                    playerLvlText.text = "Rank: Hitman";
                    skillUpgradeText[0].text = @"[Daggers]" + "\n" + @"+ 1 damage" + "\n" + @"+ 1 energy cost";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(14));
                    skillUpgradeText[1].text = @"[Dodge]" + "\n" +
                                               @"+ returns all energy cost on successful dodge";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(15));
                    break;
            }
        }
        if (Info.Hero == 2)
        {
            fm.playerHealthMax += 2;
            fm.playerEnergyMax += 4;
            popText.text = @"+ 2 maxHP!" + "\n" + @"+ 4 maxEN!" + "\n" + @"+ longer beard" + "\n";
            switch (playerLvl)
            {
                case 2:
                    playerLvlText.text = "Rank: Enchanter";
                    skillUpgradeText[0].text = @"[Explosion]" + "\n" + @"+ 1 damage";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(16));
                    skillUpgradeText[1].text = @"[Barrier]" + "\n" + @"- 4 energy cost";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(17));
                    break;
                case 3:
                    playerLvlText.text = "Rank: Alchemist";
                    skillUpgradeText[0].text = @"[Lightning]" + "\n" + @"+ 2 damage";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(18));
                    skillUpgradeText[1].text = @"[Timebend]" + "\n" +
                                               @"+ If cooldown will be greater than 8s, enemy timer will gain 2 seconds";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(19));
                    break;
                case 4:
                    playerLvlText.text = "Rank: Elementalist";
                    skillUpgradeText[0].text = @"[Barrier]" + "\n" + @"+ Redirected damage doesn't take energy";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(20));
                    skillUpgradeText[1].text = @"[Lightning]" + "\n" + @"- 1 second of cooldown";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(21));
                    break;
                case 5:
                    playerLvlText.text = "Rank: Great Archmage";
                    skillUpgradeText[0].text = @"[Timebend]" + "\n" + @"- Remove energy cost";
                    skillUpgradeButton[0].onClick.AddListener(() => Upgrade(22));
                    skillUpgradeText[1].text = @"[Explosion]" + "\n" + @"+ 2 max stacks on explosion";
                    skillUpgradeButton[1].onClick.AddListener(() => Upgrade(23));
                    break;
            }
        }


        // Listener order matters: Upgrade, added above, runs before CloseSkillPopUp, so the skill
        // panel already shows the new values when options is called.
        popClose.GetComponent<Button>().onClick.RemoveAllListeners();
        popClose.GetComponent<Button>().onClick.AddListener(ClosePopUp);
        skillUpgradeButton[0].onClick.AddListener(CloseSkillPopUp);
        skillUpgradeButton[1].onClick.AddListener(CloseSkillPopUp);
        popClose.GetComponent<Text>().text = "Select upgrade";
    }

    /// <summary>
    /// Applies one upgrade to FightManager. Values 0 to 7 are hero 0's choices, 8 to 15 hero 1's,
    /// and 16 to 23 hero 2's, matching LevelUp. A ClassSkill slot means a different skill for each
    /// hero, so the same index appears under several cases.
    /// </summary>
    private void Upgrade(int w)
    {
        switch (w)
        {
            case 0:
                fm.ClassSkill[0].damage += 1;
                break;
            case 1:
                fm.ClassSkill[3].energyCost -= 4;
                break;
            case 2:
                // The level-up text describes this added 1 as raising the delay from 1s to 2s.
                fm.shieldBashDelay +=1;
                fm.ClassSkill[1].energyCost += 4;
                break;
            case 3:
                fm.ClassSkill[2].energyCost = 0;
                break;
            case 4:
                fm.blockingPower += 1;
                break;
            case 5:
                fm.ClassSkill[0].cooldown -= 0.5f;
                break;
            case 6:
                fm.ClassSkill[3].cooldown -= 2;
                break;
            case 7:
                fm.ClassSkill[1].energyCost -= 6;
                break;
            case 8:
                fm.ClassSkill[3].cooldown -= 1;
                break;
            case 9:
                // Hero 1's dagger upgrades change slots 0 and 1 together.
                fm.ClassSkill[0].cooldown -= 0.2f;
                fm.ClassSkill[1].cooldown -= 0.2f;
                break;
            case 10:
                fm.ClassSkill[2].energyCost -= 4;
                break;
            case 11:
                fm.ClassSkill[0].energyCost -= 1;
                fm.ClassSkill[1].energyCost -= 1;
                break;
            case 12:
                fm.ClassSkill[3].cooldown -= 1;
                fm.ClassSkill[2].cooldown -= 1;
                break;
            case 13:
                fm.smokeDuration += 0.5f;
                break;
            // Adds damage and energy cost to both slots 0 and 1 at once.
            case 14:
                fm.ClassSkill[0].damage += 1;
                fm.ClassSkill[1].damage += 1;
                fm.ClassSkill[0].energyCost += 1;
                fm.ClassSkill[1].energyCost += 1;
                break;
            case 15:
                fm.betterDodge = true;
                break;
            case 16:
                fm.ClassSkill[0].damage += 1;
                break;
            case 17:
                fm.ClassSkill[2].energyCost -= 4;
                break;
            case 18:
                fm.ClassSkill[1].damage += 2;
                break;
            case 19:
                fm.betterTimebend = true;
                break;
            case 20:
                fm.betterBarrier = true;
                break;
            case 21:
                fm.ClassSkill[1].cooldown -= 1;
                break;
            case 22:
                fm.ClassSkill[3].energyCost = 0;
                break;
            case 23:
                fm.explosionMax += 2;
                break;
        }

        // Redraws the skill panel so the chosen upgrade is visible at once.
        RefreshSkills();
    }

    /// <summary>
    /// Copies the four ClassSkill slots into the skill panel labels. fm.ClassSkill and the four UI
    /// arrays must each hold at least four entries.
    /// </summary>
    public void RefreshSkills()
    {
       for (var v =0; v< 4; v++)
       {
           skillImage[v].sprite = fm.ClassSkill[v].img;
           skillDMG[v].text = fm.ClassSkill[v].damage.ToString();
           skillEC[v].text = fm.ClassSkill[v].energyCost.ToString();
           skillCD[v].text = fm.ClassSkill[v].cooldown.ToString();
        }
    }

    /// <summary>
    /// Rebuilds the relic grid from sm.playerRelicList. The previous relicMap objects are destroyed
    /// first so that dropped relics disappear.
    /// </summary>
    public void DrawRelics()
    {
        var destroyer = GameObject.FindGameObjectsWithTag("relicMap");

        foreach (var d in destroyer)
        {
            Destroy(d);
        }

        // This achievement is checked on every redraw, once the player holds seven or more relics.
        if(sm.playerRelicList.Count() >= 7)
            GooglePlayManager.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_RELIC_FANATIC");

        if (sm.playerRelicList.Count() >= 1)
        {
         
            // Two-column grid starting at (-50, 270). After an even index x moves right by 100;
            // after an odd one it returns left and drops by 100. So indexes 0 to 3 land at
            // (-50,270), (50,270), (-50,170) and (50,170).
            var ver = 270;
            var her = -50;

            for (int iter = 0; iter < sm.playerRelicList.Count(); iter++)
            {
                // Copy of the loop variable, since a for variable is shared across iterations and
                // the lambda would otherwise see its final value.
                var temp = iter;
                relic = Instantiate(toSpawnRelic, new Vector3(her, ver, 0), Quaternion.Euler(0, 0, 0));
                relic.GetComponent<Image>().sprite = sm.playerRelicList[iter].relicImg;
                relic.transform.SetParent(GameObject.Find("Relics").transform, false);
                relic.GetComponent<Button>().onClick.AddListener(() => viewRelicDesc(temp));
                relic.tag = "relicMap";

                if (iter == 0 || iter % 2 == 0)
                {
                    her += 100;
                }
                else
                {
                    her -= 100;
                    ver -= 100;
                }


            }

        }
    }

    /// <summary>
    /// Writes the stat labels from FightManager and Info.
    /// </summary>
    public void SetPlayerStuff()
    {
        playerHealth.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
        // Health colour: 10 or less is red, 11 to 20 is pale red, and above 20 is white.
        if (fm.playerHealth <= 10)
        {
            playerHealth.color = Color.red;
        }
        else if (fm.playerHealth <= 20)
        {
            playerHealth.color = new Color32(255, 100, 100, 255);
        }
        else
        {
            playerHealth.color = Color.white;
        }
        // Only max energy is shown here.
        playerEnergy.text = fm.playerEnergyMax + " Energy";
        playerGold.text = "Gold: " + Info.playerGold;
        // At level 5 the label stays MaxLVL, which drawMap checks to stop further level-ups.
        if (playerLvl != 5)
        {
            playerExpText.text = Info.playerExp + "/" + Info.playerExpReq + " exp";
        }
        else
        {
            playerExpText.text = "MaxLVL";
        }
        // Depth is stored zero-based, so depth 0 shows as 1/64.
        depthText.text = "Depth: " + (Info.depth+1) + "/64";
    }
}
