// The rules that the map, the shop, the score, the swipes, the data and Play Games rest on, and the
// three mended slips.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from Fresh's reset state, drives the game through host commands, and reads
/// scripts through Script; fields set directly on a script or on Info take effect on the next UI
/// call that reads them.
/// </summary>
public class RuleTests : Fresh
{
    [Fact]
    public void LibraryNamesTheSkillItShortens()
    {
        NewRun();
        // Library picks its outcome at random, so the loop tries seeds 0, 1, 2 and so on: each
        // pass reseeds Random, fires the event again and clicks the first button, stopping once
        // the description starts with the book outcome. If no seed gives it, the loop does not
        // end.
        for (int seed = 0; !TextOf("descriptionText").StartsWith("You found interesting book about fighting"); seed++)
        {
            UnityEngine.Random.InitState(seed);
            FireEvent("Library");
            Run("click btn[0]");
        }
        // The regex pins the whole sentence, so the skill named must be one of these four and the
        // cut must read 0.1 seconds.
        Assert.Matches(@"^You found interesting book about fighting\. Your (Basic Sword|Shield Bash|Front Kick|Shield Up) now needs 0\.1 seconds less to recharge\.$", TextOf("descriptionText"));
    }

    [Fact]
    public void ALevelFiveHeroGetsNoSixthLevel()
    {
        NewRun();
        var mm = Script<MapManager>();
        // Level 4 with experience equal to the requirement makes the map offer a level-up, and
        // clicking the first skill upgrade raises the hero to 5.
        mm.playerLvl = 4;
        Info.playerExp = Info.playerExpReq;
        Run("call UIManager.LoadMapUI", "click popClose", "click skillUpgradeButton[0]");
        Assert.Equal(5, mm.playerLvl);
        Assert.Equal("Rank: Moon Knight", TextOf("playerLvlText"));
        Assert.Equal(99, Info.playerExpReq);
        // Experience 99 matches the level-5 requirement, yet reloading the map must leave the
        // level at 5, show MaxLVL and keep the popup logo at Safe.
        Info.playerExp = 99;
        Run("call UIManager.LoadMapUI");
        Assert.Equal(5, mm.playerLvl);
        Assert.Equal("MaxLVL", TextOf("playerExpText"));
        Assert.Equal("Safe", TextOf("popLogo"));
    }

    [Fact]
    public void SwipesCountOncePastTheStoredResistance()
    {
        NewRun();
        var fm = Fight("Common");
        int health = fm.enemyHealth;
        // A 55-unit swipe leaves the enemy's health as it was.
        Run("swipe right 55");
        Assert.Equal(health, fm.enemyHealth);
        // The resistance is stored first, then the test goes back to the menu and loads the run
        // through TryLoad, so the next fight is set up after the value of 100 is saved.
        PlayerPrefs.SetInt("SwipeResistance", 100);
        Run("call UIManager.ToMenu", "call MenuManager.PreGame", "call PreGameManager.TryLoad");
        fm = Fight("Common");
        health = fm.enemyHealth;
        Run("swipe right 90");
        // Against 100, a 90-unit swipe does nothing and a 1000-unit swipe lands exactly once:
        // health drops by 3 less the armour, so 30 health and 1 armour gives 28, not one hit per
        // 100 units.
        Assert.Equal(health, fm.enemyHealth);
        Run("swipe right 1000");
        Assert.Equal(health - 3 + fm.enemyArmor, fm.enemyHealth);
    }

    [Fact]
    public void DataHoldsTheNamesTheCodeComparesAndCoversEveryDepth()
    {
        Start("call MenuManager.PreGame");
        // The Where filter drops indices 4 and 5, so the list checks the names at 0 to 3 and from
        // 6 on, in order.
        Assert.Equal(new[] { "Basic Sword", "Shield Bash", "Shield Up", "Front Kick", "Smoke Bomb", "Dodge", "Explosion", "Lightning", "Barrier", "Timebend" },
            Script<PreGameManager>().SkillHero.Select(s => s.name).Where((n, i) => i < 4 || i > 5));
        Assert.All(Script<PreGameManager>().SkillHero, s => Assert.True(s.cooldown > 0));
        Run("call PreGameManager.StartGame");
        var relics = Script<ShopManager>().allRelics;
        // The first two relics are checked by position; the reward count below skips these two and
        // the last two.
        Assert.Equal(new[] { "Bag of Gold", "Tooth" }, relics.Take(2).Select(r => r.name));
        foreach (var name in new[] { "Magenta Apple", "Icterine Ring", "Red LED Diode", "Blue LED Diode", "Yellow LED Diode", "Green LED Diode", "Peg", "Silver Amulet",
            "Silver Ring", "Ankh", "The Mask", "Robotic Eye", "Donation Box", "Time Bender", "Stop Sign", "Nullifier", "Small Glass Bell", "Double Edged Sword", "Heavy Tunic",
            "Purple Cloak", "Light Bulb", "Transformer", "Crimson Ring", "Shining Needle", "Glass Shard", "Necklace of Rage", "The Battery", "Hourglass", "Stabilizator",
            "Sleeping Bag", "Sacrifice Stone", "Soul Grasper", "Four-Leaf Clover", "Portable Bloodbag" })
        {
            Assert.Single(relics, r => r.name == name);
        }
        var re = Script<RandomEnemy>();
        Assert.Equal("Guardian", re.bossArray[0].name);
        Assert.Equal(new[] { "Frost Troll", "Steel Golem", "The Dark Lord" }, re.miniBossArray.Select(e => e.name).OrderBy(n => n));
        Assert.Equal(new[] { "Tentacle", "Octogod", "Darkness" }, new[] { 3, 4, 6 }.Select(i => re.eventArray[i].name));
        var em = Script<EventManager>();
        var events = em.allEventsBasic.Concat(em.allEventsCondition).ToList();
        Assert.Equal(22, events.Select(e => e.name).Distinct().Count());
        Assert.Equal(new[] { "Rainbow Fruit", "Tooth Fairy" }, new[] { 2, 4 }.Select(i => em.allEventsCondition[i].name));
        // Of the non-negative ids below 30, twenty distinct ones must appear.
        Assert.Equal(20, events.Where(e => e.id >= 0).Select(e => e.id).Distinct().Count(id => id < 30));
        Assert.All(em.allEventsCondition, e => Assert.True(e.id >= 0));
        Assert.Contains(events, e => e.id == 17);
        // Segment n covers depths (n-1)*16 through n*16 inclusive; first segment 2 and last 3
        // covers depths 16 to 48. Every depth from 0 to 63 needs at least two common and two
        // unique enemies.
        bool Fits(int first, int last, int depth) => (first - 1) * 16 <= depth && last * 16 >= depth;
        for (int depth = 0; depth < 64; depth++)
        {
            Assert.True(re.commonArray.Count(e => Fits(e.firstSegment, e.lastSegment, depth)) >= 2, "common at " + depth);
            Assert.True(re.uniqueArray.Count(e => Fits(e.firstSegment, e.lastSegment, depth)) >= 2, "unique at " + depth);
            if (depth == 0) continue;
            // Rewards use strict bounds and skip depth 0, so a relic with segments 1 to 1 counts
            // only at depths 1 to 15; the shop check uses the inclusive Fits over all relics.
            Assert.True(relics.Skip(2).Take(relics.Length - 4).Count(r => (r.firstSegment - 1) * 16 < depth && r.lastSegment * 16 > depth) >= 8, "rewards at " + depth);
            Assert.True(relics.Count(r => Fits(r.firstSegment, r.lastSegment, depth)) >= 8, "shop at " + depth);
        }
    }

    [Fact]
    public void MapPlacesUniquesAfterRowEightAtLeastThreeRowsApart()
    {
        Start("call MenuManager.PreGame");
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            Script<PreGameManager>().StartGame();
            // Rows 0 to 64 are scanned; each row holding MonsterS must come after row 8 and hold
            // just one, and Zip pairs each such row with the one before it, which must be at least
            // 3 rows back.
            var uniques = Enumerable.Range(0, 65).Where(r => Info.Map[r].Contains("MonsterS")).ToList();
            Assert.All(uniques, r => Assert.True(r > 8 && Info.Map[r].Count(t => t == "MonsterS") == 1));
            Assert.All(uniques.Skip(1).Zip(uniques), p => Assert.True(p.First - p.Second >= 3));
            // Across rows 1 to 63 the widths are exactly 1, 2 and 3, each appearing somewhere.
            Assert.Equal(new[] { 1, 2, 3 }, Info.Map.Skip(1).Take(63).Select(r => r.Length).Distinct().OrderBy(n => n));
        }
    }

    /// <summary>
    /// Each case lists the shown buttons in the order LeftSide, RightSide, BossTime, then both
    /// optionRoom values; in these cases a hidden side holds -1, and at depth 63 only BossTime
    /// shows with both values left at 0.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "LeftSide RightSide 0 1")]
    [InlineData(1, 1, "LeftSide RightSide 1 2")]
    [InlineData(2, 0, "RightSide -1 0")]
    [InlineData(2, 1, "LeftSide RightSide 0 1")]
    [InlineData(2, 2, "LeftSide 1 -1")]
    [InlineData(15, 0, "RightSide -1 0")]
    [InlineData(15, 1, "LeftSide 0 -1")]
    [InlineData(63, 0, "BossTime 0 0")]
    public void WayChoicesFollowTheNextRow(int depth, int position, string choices)
    {
        NewRun();
        var mm = Script<MapManager>();
        Info.depth = depth;
        mm.playerPos = position;
        // Zeroing optionRoom makes the values read afterwards those that LoadMapUI wrote, not ones
        // left from NewRun.
        mm.optionRoom = new int[2];
        Run("call UIManager.LoadMapUI");
        var shown = new[] { "LeftSide", "RightSide", "BossTime" }.Where(Active);
        Assert.Equal(choices, string.Join(" ", shown.Concat(mm.optionRoom.Select(o => o.ToString()))));
    }

    [Theory]
    [InlineData("Monster", "commonArray")]
    [InlineData("MonsterS", "uniqueArray")]
    [InlineData("MiniBoss", "miniBossArray")]
    [InlineData("Shop", "ShopUI")]
    [InlineData("Event", "EventUI")]
    [InlineData("Boss", "bossArray")]
    public void AChosenRoomStartsWhatItHolds(string room, string expected)
    {
        NewRun();
        Info.Map[1][1] = room;
        // Writing the room type into row 1, slot 1 and taking way 1 (or goBoss for the boss) lets
        // one test cover each room kind.
        Run(room == "Boss" ? "call MapManager.goBoss" : "call MapManager.goWay 1");
        if (expected.EndsWith("UI"))
        {
            Assert.True(Active(expected) && !Active("MapUI"));
            return;
        }
        // The case names a RandomEnemy field, read through reflection; the enemy shown must come
        // from that pool.
        var pool = (Enemy[])typeof(RandomEnemy).GetField(expected).GetValue(Script<RandomEnemy>());
        Assert.Contains(pool, e => e.name == TextOf("enemyName"));
        Assert.True(Script<FightManager>().isFighting);
    }

    [Fact]
    public void MapShowsAtMostTheRowsLeftAndColoursTheHealth()
    {
        NewRun();
        Info.depth = 60;
        Run("call UIManager.LoadMapUI");
        // At depth 60 the map shows one tagged element per room in rows 60 to 64.
        Assert.Equal(Info.Map.Skip(60).Sum(r => r.Length), GameObject.FindGameObjectsWithTag("mapElement").Length);
        Assert.Equal("Depth: 61/64", TextOf("depthText"));
        var fm = Script<FightManager>();
        // The Select is deferred, so each health is set and refreshed while Assert.Equal walks the
        // colours: 10 gives red, 20 a light red of 255, 100, 100, and 21 white.
        var colours = new[] { 10, 20, 21 }.Select(hp => { fm.playerHealth = hp; Run("call MapManager.SetPlayerStuff"); return Find("playerHealth").GetComponent<Text>().color; });
        Assert.Equal(new Color[] { Color.red, new Color32(255, 100, 100, 255), Color.white }, colours);
    }

    [Fact]
    public void HagglingCutsPricesAndTheDummyFillsTheShelves()
    {
        NewRun();
        Info.depth = 10;
        Info.cheapRelic = true;
        var sm = Script<ShopManager>();
        var valid = sm.allRelics.Where(r => (r.firstSegment - 1) * 16 <= 10 && r.lastSegment * 16 >= 10).ToList();
        // All valid relics but the first two go into the player's list, leaving two to sell, so
        // the shelves hold those two and then two dummies.
        foreach (var r in valid.Skip(2)) sm.playerRelicList.Add(r);
        Run("call UIManager.LoadShopUI");
        Assert.Equal(valid.Take(2).Append(sm.dummyRelic).Append(sm.dummyRelic), sm.relic);
        // Haggling charges 80 percent, rounded, so a price of 50 shows 40; gold set to exactly
        // that price falls to 0 after buying.
        Assert.Equal("Price: " + Mathf.RoundToInt(valid[0].buyPrice * 0.8f), TextOf("buyPrice"));
        Info.playerGold = Mathf.RoundToInt(valid[0].buyPrice * 0.8f);
        Run("call ShopManager.BuyButton");
        Assert.Contains(valid[0], sm.playerRelicList);
        Assert.Equal(0, Info.playerGold);
        Info.playerGold = 5000;
        // Slot 3 holds the dummy: buying it with 5000 gold adds nothing and plays moreMoney.
        Run("call ShopManager.ChooseRelic 3", "call ShopManager.BuyButton");
        Assert.DoesNotContain(sm.dummyRelic, sm.playerRelicList);
        Assert.Equal("moreMoney", Played("moreMoney"));
    }

    [Fact]
    public void HealingTellsWhatItCostsAndWhenItCant()
    {
        NewRun();
        Run("call UIManager.LoadShopUI", "call ShopManager.HealOneButton");
        Assert.Equal("You already have max HP", TextOf("moreMoneyHeal"));
        Assert.Equal("Max health", TextOf("maxHealth"));
        var fm = Script<FightManager>();
        // The Select is deferred, so each health and gold pair is set just before its text is
        // read.
        var texts = new[] { (40, 1), (40, 6), (48, 10) }.Select(c =>
        {
            fm.playerHealth = c.Item1;
            Info.playerGold = c.Item2;
            Run("call ShopManager.RefreshMaxHealth");
            return TextOf("maxHealth");
        });
        // With 40 health, 1 gold buys nothing and 6 gold buys 3 HP; with 48 health, 10 gold buys
        // only 2 HP for 4 gold.
        Assert.Equal(new[] { "No money", "3HP | 6 gold", "2HP | 4 gold" }, texts);
    }

    [Fact]
    public void ScoreWithoutHardModeGoesToTheHerosLeaderboard()
    {
        WonGameOver(2, false, 1, 2, 3, 4, 5);
        // Scores 1 to 5 add up as 1 + 6 + 6 + 8 + 25, the last term being karma 5 x 5; hero 2
        // without hard mode posts the 46 to the apprentice board.
        Assert.EndsWith("Karma: 5 x 5\nFinal score: " + (1 + 6 + 6 + 8 + 25), TextOf("gameOvertext"));
        Assert.Equal(46, PlayGamesPlatform.Instance.bestScores["LEADERBOARD_APPRENTICE_ID"]);
    }

    [Fact]
    public void AchievementsWaitForSignInAndTheMapReportsRelicSets()
    {
        Start();
        // A fresh, signed-out platform is made active, so the first unlock comes before sign-in
        // and must leave the achievements empty.
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        PlayGamesPlatform.Activate();
        GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_MIMIC");
        Assert.Empty(PlayGamesPlatform.Instance.achievements);
        GooglePlayManager.Instance.TryToLogIn();
        Run("call MenuManager.PreGame", "call PreGameManager.StartGame");
        var sm = Script<ShopManager>();
        foreach (var name in new[] { "Red LED Diode", "Blue LED Diode", "Yellow LED Diode", "Green LED Diode", "Peg", "Silver Amulet", "Silver Ring" })
        {
            sm.playerRelicList.Add(sm.allRelics.Single(r => r.name == name));
        }
        Run("call UIManager.LoadMapUI");
        // Distinct is needed because the map may report the same set more than once.
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_RELIC_FANATIC", "YOUR_ACHIEVEMENT_ID_LIGHTING_FIXTURE", "YOUR_ACHIEVEMENT_ID_PEGASISTER" },
            PlayGamesPlatform.Instance.achievements.Distinct());
    }

    [Fact]
    public void TheMenuKeepsOneSignInAndOneAudioManager()
    {
        // Options and back, then one frame, re-enters the menu; the second visit must still leave
        // one AudioManager, one GooglePlayManager, one sign-in line and no state played on Canvas.
        Start("call MenuManager.Options", "call OptionsManager.ToMenu", "wait 0.02");
        Assert.NotNull(Script<MenuManager>());
        Assert.Null(Played("Canvas"));
        Assert.Single(GameObject.live, g => g.GetComponent<AudioManager>() != null);
        Assert.Single(GameObject.live, g => g.GetComponent<GooglePlayManager>() != null);
        Assert.Equal(1, Output.Split('\n').Count(l => l.Contains("signed in")));
    }
}
