// One test a job of JOBS.md, each from the host's start through the scripts' own code.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game through Host commands such as "call", "click", "swipe", "key", "wait" and
/// "slide", starting each test from the reset state that Fresh builds. Tests set up a case by
/// writing Info fields, PlayerPrefs or script fields directly between commands, then check scene
/// text, active objects, Info, saved slots, audio clips and what reached PlayGamesPlatform or the
/// console. Many tests start with NewRun, which seeds UnityEngine.Random with 1, so enemies and
/// loot repeat from run to run; a few read random results only through ranges or lists of outcomes.
/// </summary>
public class JobTests : Fresh
{
    /// <summary>
    /// Writes a save for the hero's slot without playing a run, with max health fixed at 50 so the
    /// summary reads "health/50HP".
    /// </summary>
    static void SaveSlot(int hero, int depth, int health, bool hard)
    {
        // Fills the four skill slots with blank skills before saving; this needs Info.playerSkill
        // to already hold at least four entries.
        for (int i = 0; i < 4; i++) Info.playerSkill[i] = new Skill();
        Info.depth = depth; Info.playerHealth = health; Info.playerHealthMax = 50; Info.hardmode = hard;
        SaveLoad.SaveData(hero);
    }

    [Fact]
    public void StartSignsInPlaysTheIntroAndTheMenuMusic()
    {
        // With no commands this only starts the host on the Menu scene.
        Start();
        Assert.NotNull(Script<MenuManager>());
        // Starting must sign in to Play Games and make it the active Social platform.
        Assert.Same(PlayGamesPlatform.Instance, Social.Active);
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        Assert.Equal("MenuIntro", Played("Canvas"));
        Assert.Equal("menu", AudioManager.Instance.musicSource.clip.name);
        Assert.True(AudioManager.Instance.musicSource.loop);
    }

    [Fact]
    public void MenuButtonsFadeIntoTheirScenesAndEscapeQuits()
    {
        // PreGame opens on hero 0, whose first skill is shown by default.
        Start("call MenuManager.PreGame");
        Assert.Equal("Basic Sword", TextOf("skillName"));
        Run("call PreGameManager.ToMenu", "call MenuManager.Options");
        Assert.NotNull(Script<OptionsManager>());
        Run("call OptionsManager.ToMenu", "call MenuManager.Help");
        Assert.NotNull(Script<HelpManager>());
        Run("call HelpManager.ToMenu");
        // Checked before escape to show that the scene changes above did not request a quit.
        Assert.False(Application.quitRequested);
        Run("key escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AchievementAndLeaderboardScreensShowWhatWasReported()
    {
        Start();
        // Reports go straight through GooglePlayManager; the two screens then print what was
        // reported, which Fresh catches in Output.
        GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_MIMIC");
        GooglePlayManager.Instance.AddScoreToLeaderboard("LEADERBOARD_GOURMET_ID", 120);
        Run("call MenuManager.ShowAchievements", "call MenuManager.ShowLeaderboards");
        Assert.Contains("achievements: ACHIEVEMENT_ID_MIMIC", Output);
        Assert.Contains("leaderboards: LEADERBOARD_GOURMET_ID best 120", Output);
    }

    [Fact]
    public void HeroChoiceShowsTheHerosSkillsAndSaveSummary()
    {
        // A hard-mode save for hero 2 at depth 2 with 30 health.
        SaveSlot(2, 2, 30, true);
        Start("call MenuManager.PreGame");
        // PreGame opens on hero 0, which has no slot, so the summary says nothing was found.
        Assert.Equal("No Save Found!", TextOf("LoadUnderText"));
        Run("call PreGameManager.SetHero 2", "click SkillObject[1]");
        // The summary shows depth plus one (saved depth 2 gives "D:3"), health over max, and a red
        // H for hard mode.
        Assert.Equal("D:3|30/50HP|<color='red'>H</color>", TextOf("LoadUnderText"));
        // Clicking SkillObject[1] for hero 2 shows entry 9 of SkillHero, whose fields the labels
        // must repeat.
        var lightning = Script<PreGameManager>().SkillHero[9];
        Assert.Equal("Lightning", TextOf("skillName"));
        Assert.Equal(lightning.description, TextOf("description"));
        Assert.Equal("Energy cost: " + lightning.energyCost, TextOf("skillStats[0]"));
        Assert.Equal("Damage: " + lightning.damage, TextOf("skillStats[1]"));
        Assert.Equal("Cooldown: " + lightning.cooldown, TextOf("skillStats[2]"));
    }

    [Fact]
    public void NewRunWarnsOfTheSaveThenResetsInfoBuildsTheMapAndLoadsGame()
    {
        // An existing slot for hero 0 makes StartGameCheck stop at a warning instead of starting.
        SaveSlot(0, 5, 20, false);
        // The hardmode option must be copied into Info.hardmode by StartGame.
        PlayerPrefs.SetString("Hardmode", "On");
        Start("call MenuManager.PreGame", "call PreGameManager.StartGameCheck");
        Assert.True(Active("warning"));
        Run("call PreGameManager.CloseWarning");
        Assert.False(Active("warning"));
        Run("call PreGameManager.StartGame");

        // Every stat is back to its start value, whatever the saved depth 5 and health 20 were.
        Assert.Equal(new[] { 50, 50, 50, 4, 0, 0, 1, 0, 10 }, new[] { Info.playerHealth, Info.playerHealthMax, Info.playerEnergyMax,
            Info.enPerCycle, Info.depth, Info.playerGold, Info.playerLevel, Info.playerExp, Info.playerExpReq });
        Assert.True(Info.hardmode);
        // Starting a new run deletes the hero's old slot.
        Assert.False(SaveLoad.CheckData(0));
        Assert.Equal("Front Kick", Info.playerSkill[3].name);
        // The map has 65 rows: 0 is Start, 64 is Boss, and 16, 32 and 48 are MiniBoss rows, each
        // preceded by a row of shops.
        Assert.Equal(65, Info.Map.Length);
        Assert.Equal(new[] { "Start" }, Info.Map[0]);
        Assert.Equal(new[] { "Boss" }, Info.Map[64]);
        foreach (var row in new[] { 16, 32, 48 }) Assert.Equal(new[] { "MiniBoss" }, Info.Map[row]);
        foreach (var row in new[] { 15, 31, 47, 63 }) Assert.All(Info.Map[row], t => Assert.Equal("Shop", t));
        // Column 1 of these rows is always a shop.
        foreach (var row in new[] { 10, 18, 24, 34, 40, 50, 56 }) Assert.Equal("Shop", Info.Map[row][1]);
        Assert.Equal("dungeon", AudioManager.Instance.musicSource.clip.name);
        Assert.NotNull(Script<FightManager>());
    }

    [Fact]
    public void ContinueLoadsTheSlotIntoGameOrDoesNothingWithoutOne()
    {
        // With no save TryLoad does nothing, so the PreGame scene stays.
        Start("call MenuManager.PreGame", "call PreGameManager.TryLoad");
        Assert.NotNull(Script<PreGameManager>());
        // Builds a run with some state to save: a relic, a map level, and exp at the requirement
        // so the map shows a level-up.
        Run("call PreGameManager.SetHero 1", "call PreGameManager.StartGame");
        var sm = Script<ShopManager>();
        sm.AddRelicToFM(sm.allRelics[3]);
        Script<MapManager>().playerLvl = 3;
        Info.playerExp = Info.playerExpReq;
        // Closes the story, reloads the map to trigger the level-up, closes it and takes the
        // second upgrade.
        Run("click popClose", "call UIManager.LoadMapUI", "click popClose", "click skillUpgradeButton[1]");
        // These values change after the upgrade and before ToMenu saves them.
        Script<FightManager>().playerHealth = 41;
        Script<FightManager>().ClassSkill[0].damage = 9;
        Info.playerGold = 33;
        var map = Info.Map.Select(r => string.Join(",", r)).ToList();
        // ToMenu writes the slot; the test then goes back to PreGame for the same hero.
        Run("call UIManager.ToMenu", "call MenuManager.PreGame", "call PreGameManager.SetHero 1");
        // Changes made after saving, so the load must overwrite them with the saved values.
        Script<PreGameManager>().ClassSkill[0].damage = 1;
        Info.playerGold = 0;

        Run("call PreGameManager.TryLoad");
        var fm = Script<FightManager>();
        // The map is compared row by row as joined strings.
        Assert.Equal(map, Info.Map.Select(r => string.Join(",", r)));
        Assert.Equal(41, fm.playerHealth);
        Assert.Equal(33, Info.playerGold);
        Assert.Equal(9, fm.ClassSkill[0].damage);
        Assert.Equal("Smoke Bomb", fm.ClassSkill[2].name);
        Assert.Equal(new[] { Script<ShopManager>().allRelics[3] }, Script<ShopManager>().playerRelicList);
        Assert.Equal(2.5f, fm.smokeDuration);
    }

    [Fact]
    public void MapShowsTheStoryTheNextRowsTheStatsAndLeadsIntoTheChosenRoom()
    {
        // With no slot StartGameCheck starts a run at once, opening on the story pop-up.
        Start("call MenuManager.PreGame", "call PreGameManager.StartGameCheck");
        Assert.Equal("Story", TextOf("popLogo"));
        Assert.StartsWith("The Grand Knights Order", TextOf("popText"));
        // Only the first 8 rows of the map are drawn, one mapElement a tile, one of them marking
        // the player.
        Assert.Equal(Info.Map.Take(8).Sum(r => r.Length), GameObject.FindGameObjectsWithTag("mapElement").Length);
        Assert.Single(GameObject.FindGameObjectsWithTag("mapElement"), g => g.GetComponent<Text>().text == "Player");
        Assert.Equal(new[] { "50/50 HP", "50 Energy", "Gold: 0", "0/10 exp", "Depth: 1/64" },
            new[] { "playerHealth", "playerEnergy", "playerGold", "playerExpText", "depthText" }.Select(TextOf));
        Run("click popClose");
        Assert.True(Active("LeftSide") && Active("RightSide"));
        // Forces the tile reached by goWay 1 to be a Monster, so the room chosen is always a
        // fight.
        Info.Map[1][1] = "Monster";
        Run("call MapManager.goWay 1");
        Assert.Equal(1, Info.depth);
        Assert.True(Active("FightUI"));
        // A Monster room draws its enemy from RandomEnemy's common list.
        Assert.Contains(Script<RandomEnemy>().commonArray, e => e.name == TextOf("enemyName"));
    }

    [Fact]
    public void FightSwipesUseSkillsAndTheEnemyAttacksOnItsTimer()
    {
        // Hero 0 with seed 1, so the enemy drawn is the same on each run.
        NewRun();
        var fm = Fight("Common");
        Assert.True(fm.isFighting);
        int health = fm.enemyHealth, armor = fm.enemyArmor;
        Run("swipe right");
        // A right swipe uses the first skill: 3 damage less the enemy's armor, never below 1; it
        // costs 3 energy, 50 to 47.
        Assert.Equal(health - System.Math.Max(1, 3 - armor), fm.enemyHealth);
        Assert.Equal("47", TextOf("playerEnergyText"));
        Assert.NotEqual("Ready", TextOf("SkillText[0]"));
        // The damage text shows 3 minus armor without the floor of 1.
        Assert.Equal((3 - armor).ToString(), TextOf("dmgAnime(Clone)"));
        // Waiting past the enemy's interval lets it attack once; by then the damage text is gone.
        Run("wait " + (fm.enemyInterval + 0.1f));
        Assert.Null(Find("dmgAnime(Clone)"));
        Assert.True(fm.playerHealth < 50);
        Assert.Contains("You took", TextOf("alertText"));
    }

    [Fact]
    public void WonFightShowsTheLootAndLeadsBackToTheMap()
    {
        NewRun();
        var fm = Fight("Common");
        // One health left, so the next swipe wins the fight.
        fm.enemyHealth = 1;
        Run("swipe right");
        Assert.Equal("Loot", TextOf("popLogo"));
        // Loot gold is random between 10 and 16; a common enemy gives 1 exp.
        Assert.InRange(Info.playerGold, 10, 16);
        Assert.Equal(1, Info.playerExp);
        Assert.Equal("+ " + Info.playerGold + " gold.\n+ 1 exp.\n", TextOf("popText"));
        Assert.Equal("Back to Map", TextOf("popClose"));
        Run("click popClose");
        Assert.True(Active("MapUI"));
        Assert.False(Active("PopUpUI"));
    }

    [Fact]
    public void DeathKeepsTheCauseDeletesTheSaveAndShowsGameOver()
    {
        NewRun();
        // A slot exists so the test can see death delete it.
        SaveLoad.SaveData(0);
        var fm = Fight("Common");
        // One health left, so the enemy's first attack on its timer kills the hero.
        fm.playerHealth = 1;
        // Read before the death changes the scene.
        var cause = "Killed by " + TextOf("enemyName");
        Run("wait " + (fm.enemyInterval + 0.2f));
        Assert.Equal(cause, Info.deathCause);
        Assert.False(SaveLoad.CheckData(0));
        Assert.Equal(cause, TextOf("gameOvertext"));
        Assert.Equal("lostImage", Find("gameResultImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LevelUpShowsTheGainsAndRankAndAnUpgradeChangesTheSkill()
    {
        NewRun();
        var sm = Script<ShopManager>();
        sm.AddRelicToFM(sm.allRelics[2]);
        // Opens the relic's description and closes it with the right button, keeping the relic.
        Run("call MapManager.viewRelicDesc 0", "click popRight");
        // Exp 10 meets the level-1 requirement of 10, so reloading the map shows a level-up.
        Info.playerExp = 10;
        Run("call UIManager.LoadMapUI");
        Assert.Equal("Level Up!", TextOf("popLogo"));
        Assert.True(Active("popClose"));
        Assert.False(Active("popLeft") || Active("popRight"));
        // The gains listed include the shield line expected while this relic is held.
        Assert.Equal("+ 4 maxHP!\n+ 2 maxEN!\n+ shinier shield\n", TextOf("popText"));
        Assert.Equal("Rank: City Guard", TextOf("playerLvlText"));
        // Max health rises by the 4 listed: 50 to 54.
        Assert.Equal(54, Script<FightManager>().playerHealthMax);
        Assert.Equal("Select upgrade", TextOf("popClose"));
        Assert.Equal("[Basic Sword]\n+ 1 damage", TextOf("skillUpgradeText[0]"));
        Run("click popClose");
        Assert.True(Active("skillPopUp"));
        Run("click skillUpgradeButton[0]");
        // The Basic Sword upgrade raises its damage from 3 to 4.
        Assert.Equal(4, Script<FightManager>().ClassSkill[0].damage);
        Assert.Equal("4", TextOf("skillDMG[0]"));
        Assert.False(Active("skillPopUp"));
        // The exp requirement for the next level goes from 10 to 20.
        Assert.Equal(20, Info.playerExpReq);
    }

    [Fact]
    public void ShopSellsValidRelicsAndHealsForGold()
    {
        NewRun();
        // Depth 10 lies in the first segment of 16 rows, which limits the relics offered.
        Info.depth = 10;
        Run("call UIManager.LoadShopUI");
        var sm = Script<ShopManager>();
        Assert.Equal(4, sm.relic.Distinct().Count());
        // Every offered relic's segment range must cover depth 10.
        Assert.All(sm.relic, r => Assert.True((r.firstSegment - 1) * 16 <= 10 && r.lastSegment * 16 >= 10));
        Run("call ShopManager.ChooseRelic 2");
        Assert.Equal(sm.relic[2].name, TextOf("itemName"));
        Assert.Equal("Price: " + sm.relic[2].buyPrice, TextOf("buyPrice"));
        // With 0 gold the purchase fails and plays moreMoney.
        Run("call ShopManager.BuyButton");
        Assert.Equal("moreMoney", Played("moreMoney"));
        Assert.Empty(sm.playerRelicList);
        Info.playerGold = 100;
        Run("call ShopManager.BuyButton");
        Assert.Equal(new[] { sm.relic[2] }, sm.playerRelicList);
        Assert.Equal(100 - sm.relic[2].buyPrice, Info.playerGold);
        Assert.False(Active("item[2]"));

        // 6 gold heals 3 points in all, 40 to 43: one point, then as many as the gold allows,
        // which fits 2 gold a point.
        Info.playerGold = 6;
        Script<FightManager>().playerHealth = 40;
        Run("call ShopManager.HealOneButton");
        Assert.Equal("41/50 HP", TextOf("healthText"));
        Run("call ShopManager.HealMaxButton");
        Assert.Equal(43, Script<FightManager>().playerHealth);
        Assert.Equal(0, Info.playerGold);
        Assert.Equal("Gold: 0", Find("playerGold").GetComponent<Text>().text);
        // With no gold left the heal shows the money message.
        Run("call ShopManager.HealOneButton");
        Assert.Equal("You need more money", TextOf("moreMoneyHeal"));
        Run("call UIManager.ViewMapFromShop");
        Assert.True(Active("MapUI") && !Active("ShopUI"));
        Run("call UIManager.ViewShop");
        Assert.True(Active("ShopUI") && !Active("MapUI"));
        Run("call ShopManager.LeaveShop");
        Assert.True(Active("MapUI") && !Active("ShopUI"));
        // Reopening the shop with 0 gold shows the message again.
        Run("call UIManager.LoadShopUI", "call ShopManager.HealOneButton");
        Assert.True(Find("moreMoneyHeal").GetComponent<Text>().enabled);
    }

    [Fact]
    public void EventFiresAValidEventItsOptionsAndLeaveReturnsToTheMap()
    {
        NewRun();
        // Depth 1 limits LoadEvent to events valid at the start of the map.
        Info.depth = 1;
        Run("call UIManager.LoadEventUI", "call EventManager.LoadEvent");
        var em = Script<EventManager>();
        Assert.Equal(em.eventToFire.name, TextOf("titleText"));
        Assert.Equal(em.eventToFire.option1, TextOf("eventOptions[0]"));
        // Replaces the randomly chosen event with a named one.
        FireEvent("Abandoned Room");
        Run("click btn[0]");
        // The first option gives one of two random outcomes.
        Assert.Contains(TextOf("descriptionText"), new[] { "You found 16 gold coins!", "You couldn't find anything." });
        Assert.Equal("Leave. [Leave]", TextOf("eventOptions[0]"));
        Assert.False(Active("eventOptions[1]") || Active("btn[1]") || Active("btn[2]"));
        // The only option left is Leave, which closes the event.
        Run("click btn[0]");
        Assert.True(Active("MapUI") && !Active("EventUI"));
    }

    [Fact]
    public void RelicOnTheMapShowsItsDescriptionAndDropsWithItsEffectUndone()
    {
        NewRun();
        var sm = Script<ShopManager>();
        // The Magenta Apple raises max health from 50 to 70 while held.
        var apple = sm.allRelics.Single(r => r.name == "Magenta Apple");
        sm.AddRelicToFM(apple);
        Assert.Equal(70, Script<FightManager>().playerHealthMax);
        Run("call MapManager.DrawRelics", "click toSpawnRelic(Clone)");
        Assert.Equal("Magenta Apple", TextOf("popLogo"));
        Assert.Equal(apple.description, TextOf("popText"));
        // The first left click asks for confirmation; the second drops the relic.
        Run("click popLeft");
        Assert.Equal("Are you sure?", TextOf("popLogo"));
        Run("click popLeft");
        Assert.Empty(sm.playerRelicList);
        // Dropping undoes the relic's effect, so max health is 50 again.
        Assert.Equal(50, Script<FightManager>().playerHealthMax);
        Assert.Empty(GameObject.FindGameObjectsWithTag("relicMap"));
        Assert.False(Active("PopUpUI"));
    }

    [Fact]
    public void SaveAndQuitWritesTheSlotAndLoadsTheMenu()
    {
        // Hero 2, so the run saves to slot 2.
        NewRun(2);
        Info.playerGold = 42;
        // Going to the menu saves the run.
        Run("call UIManager.ToMenu");
        Assert.NotNull(Script<MenuManager>());
        Assert.Equal("menu", AudioManager.Instance.musicSource.clip.name);
        // Cleared so that only the load can bring back 42.
        Info.playerGold = 0;
        SaveLoad.LoadData(2);
        Assert.Equal(42, Info.playerGold);
        Assert.Equal("Rank: Novice", Info.playerRank);
    }

    [Fact]
    public void GameOverWonScoresTheRunAndReportsIt()
    {
        // Score parts 10, 20, 30, 40, 2 with weights 1, 3, 2, 2, 5 give 10+60+60+80+10 = 220,
        // doubled for hard mode to 440.
        WonGameOver(0, true, 10, 20, 30, 40, 2);
        Assert.Equal("Gold: 10 x 1\nHP: 20 x 3\nMaxHP: 30 x 2\nMaxEN: 40 x 2\nKarma: 2 x 5\nHard: Score x 2\nFinal score: 440", TextOf("gameOvertext"));
        Assert.Equal("wonImage", Find("gameResultImage").GetComponent<Image>().sprite.name);
        // The final score is reported to the leaderboard.
        Assert.Equal(440, PlayGamesPlatform.Instance.bestScores["LEADERBOARD_GOURMET_ID"]);
        Run("call GameOverManager.ToMenu");
        Assert.NotNull(Script<MenuManager>());
        Assert.Equal("menu", AudioManager.Instance.musicSource.clip.name);
    }

    [Fact]
    public void OptionsStoreTheirSettingsAndShowTheChosenButtons()
    {
        Start("call MenuManager.Options");
        // The default swipe resistance is 60, and the first swipe-type button starts highlighted.
        Assert.Equal("60", TextOf("SwipeResistanceText"));
        Assert.Equal(new Color(210f, 210f, 0f), Find("btn[0]").GetComponent<Image>().color);
        // Resistance slider to 4, second swipe button (PSR), fourth button (hardmode on), music
        // slider to 5, and the help for option 2.
        Run("slide ResSlider 4", "click btn[1]", "click btn[3]", "slide MusicSlider 5", "call OptionsManager.Help 2");
        Assert.Equal(80, PlayerPrefs.GetInt("SwipeResistance"));
        Assert.Equal("80", TextOf("SwipeResistanceText"));
        Assert.Equal("PSR", PlayerPrefs.GetString("SwipeType"));
        Assert.Equal(Color.white, Find("btn[0]").GetComponent<Image>().color);
        Assert.Equal(new Color(210f, 210f, 0f), Find("btn[1]").GetComponent<Image>().color);
        Assert.Equal("On", PlayerPrefs.GetString("Hardmode"));
        Assert.Equal(5, PlayerPrefs.GetInt("MusicVolume"));
        // Music volume is the stored value over ten: 5 gives 0.5.
        Assert.Equal(0.5f, AudioManager.Instance.musicSource.volume);
        Assert.True(Active("alphaBlack"));
        Assert.StartsWith("Turning hardmode on", TextOf("desc"));
        // Escape here goes back to the menu after a short fade instead of quitting.
        Run("call OptionsManager.CloseHelp", "key escape", "wait 0.02");
        Assert.False(Application.quitRequested);
        Assert.NotNull(Script<MenuManager>());
    }

    [Fact]
    public void HelpPagesFlipAndEscapeReturnsToTheMenu()
    {
        Start("call MenuManager.Help", "call HelpManager.Next");
        // Next shows the odd flip objects; Back shows the even ones again.
        Assert.Equal(new[] { false, true, false, true }, new[] { 0, 1, 2, 3 }.Select(i => Active("flip[" + i + "]")));
        Run("call HelpManager.Back");
        Assert.Equal(new[] { true, false, true, false }, new[] { 0, 1, 2, 3 }.Select(i => Active("flip[" + i + "]")));
        Run("key escape", "wait 0.02");
        Assert.NotNull(Script<MenuManager>());
    }

    [Fact]
    public void SwipeReleaseCountsOnReleaseInTheLargerAxisByTouch()
    {
        // PSR counts a swipe only when the touch is released.
        PlayerPrefs.SetString("SwipeType", "PSR");
        NewRun();
        var fm = Fight("Common");
        int health = fm.enemyHealth;
        // A right swipe of 55 does no damage here.
        Run("swipe right 55");
        Assert.Equal(health, fm.enemyHealth);
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        Host.Frame();
        // A touch moved by (40, -150) is mostly vertical, so it reads as a downward swipe.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(40, -150) } };
        Host.Frame();
        Host.Frame();
        // While the touch is held, nothing has been used yet.
        Assert.Equal(health, fm.enemyHealth);
        // Releasing the touch uses the skill; an empty touch list ends the gesture.
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(40, -150) } };
        Host.Frame();
        Input.touches = new Touch[0];
        Host.Frame();
        Assert.True(fm.enemyHealth < health);
        // The downward swipe used Front Kick.
        Assert.Equal("FrontKick", Played("skillAnimation"));
    }

    [Fact]
    public void AchievementsFromTheShopReachPlayGames()
    {
        NewRun();
        Info.depth = 10;
        // 250 gold at depth 10; one purchase unlocks both achievements, in this order.
        Info.playerGold = 250;
        Run("call UIManager.LoadShopUI", "call ShopManager.BuyButton");
        Assert.Equal(new[] { "ACHIEVEMENT_RICH_BANDIT_ID", "ACHIEVEMENT_BUY_SOMETHING_ID" }, PlayGamesPlatform.Instance.achievements);
    }

    [Fact]
    public void MusicAndSoundsPlayAtTheStoredVolumes()
    {
        // A stored music volume of 6 must give 0.6 as soon as the game starts.
        PlayerPrefs.SetInt("MusicVolume", 6);
        Start("call MenuManager.Options");
        Assert.Equal(0.6f, AudioManager.Instance.musicSource.volume);
        // Moving the sound slider plays a sample sound at the new volume, 0.7.
        Run("slide SoundSlider 7");
        Assert.Equal(0.7f, AudioManager.Instance.soundSource.volume);
        Assert.Contains("[audio] playerHurt, once, volume 0.7", Output);
        // Starting a game from PreGame switches the music to the dungeon clip.
        Run("call OptionsManager.ToMenu", "call MenuManager.PreGame", "call PreGameManager.StartGame");
        Assert.Equal("dungeon", AudioManager.Instance.musicSource.clip.name);
    }
}
