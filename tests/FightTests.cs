// The rules that fights rest on: enemy choice by depth, damage and its reductions, the class rules,
// the enemies' powers, loot and the level-up upgrades.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests replace enemy pools, set private fields through Field and SetField, and drive fights with
/// host script commands such as swipes, waits and direct calls.
/// </summary>
public class FightTests : Fresh
{
    /// <summary>A run of the hero fighting a common enemy of 50 health (40 at depth 0) with that power; two alike, as GetEnemy never draws one twice running.</summary>
    static FightManager FightWith(int hero, string power = "none", int armor = 0, int damage = 5)
    {
        // The hero index picks the class: 0 knight, 1 scout, 2 mage, as the upgrade rows' skill
        // names show.
        NewRun(hero);
        // Two enemies with equal stats are needed because GetEnemy will not return the same one
        // twice running; segments 1 to 4 let them fit any depth up to 64.
        Script<RandomEnemy>().commonArray = new[] { 0, 1 }.Select(i => new Enemy { name = "Dummy", health = 50, armor = armor, damage = damage, interval = 3, firstSegment = 1, lastSegment = 4, power = power }).ToArray();
        // Fight starts a fight with an enemy of the given type and returns the fight manager.
        return Fight("Common");
    }

    /// <summary>
    /// Energy and the enemy timer are private, so they are read through Field.
    /// </summary>
    static string State(FightManager fm) => string.Join(" ", fm.playerHealth, Field<int>(fm, "playerEnergy"), fm.enemyHealth, fm.enemyArmor,
        fm.enemyInterval, Field<float>(fm, "enemyTimer"));

    [Fact]
    public void EnemiesFitTheDepthNeverRepeatAndBossesFollowTheRows()
    {
        NewRun();
        var re = Script<RandomEnemy>();
        foreach (var (type, pool) in new[] { ("Common", re.commonArray), ("Unique", re.uniqueArray) })
        {
            foreach (var depth in new[] { 1, 16, 33, 63 })
            {
                Info.depth = depth;
                Enemy last = null;
                for (int i = 0; i < 30; i++)
                {
                    var en = re.GetEnemy(type);
                    // The same object is never returned twice in a row while the pool has another
                    // that fits.
                    Assert.NotSame(last, en);
                    Assert.Contains(en, pool);
                    // Segment s covers depths (s - 1) * 16 to s * 16 inclusive, so depth 16 fits
                    // segments 1 and 2, and depth 63 fits only segment 4.
                    Assert.True((en.firstSegment - 1) * 16 <= depth && en.lastSegment * 16 >= depth, en.name + " at " + depth);
                    last = en;
                }
            }
        }
        // With one enemy left in each pool, GetEnemy must repeat it, so the no-repeat rule gives
        // way when there is no other choice.
        re.commonArray = re.commonArray.Take(1).ToArray();
        re.uniqueArray = re.uniqueArray.Take(1).ToArray();
        Info.depth = 1;
        Assert.Same(re.GetEnemy("Common"), re.GetEnemy("Common"));
        Assert.Same(re.GetEnemy("Unique"), re.GetEnemy("Unique"));
        // The mini boss changes at depths 20 and 40: 16 and 19 give the first, 20 and 39 the
        // second, 40 the third.
        Assert.Equal(new[] { 0, 0, 1, 1, 2 }, new[] { 16, 19, 20, 39, 40 }.Select(d => { Info.depth = d; return System.Array.IndexOf(re.miniBossArray, re.GetEnemy("MiniBoss")); }));
        Assert.Equal("Guardian", re.GetEnemy("Boss").name);
        // Each named type maps to a fixed place in eventArray, from index 0 to 6 in this order.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, new[] { "EventRedEyes", "EventToC", "EventCult", "EventOctopus", "Octogod", "Mimic", "EventDarkness" }
            .Select(t => System.Array.IndexOf(re.eventArray, re.GetEnemy(t))));
    }

    [Fact]
    public void EnemyHealthGrowsWithDepthAndKarmaWeakensBosses()
    {
        NewRun();
        Info.depth = 40;
        var fm = FightWith(0);
        // FightWith starts a new run, so depth is set again before the fight the assertions read.
        Info.depth = 40;
        Run("call FightManager.StartFight Common");
        // A 50-health enemy has 70 at depth 40.
        Assert.Equal(70, fm.enemyHealth);
        Info.playerKarma = 5;
        // With 5 karma the boss gets 85 health and a 5.5-second interval.
        Run("call FightManager.StartFight Boss");
        Assert.Equal(85, fm.enemyHealth);
        Assert.Equal(5.5f, fm.enemyInterval, 3);
    }

    [Fact]
    public void ArmorReducesHitsToAtLeastOneAndScoutsHitForTwoOrThreeInSmoke()
    {
        // Worked example: the knight's right swipe deals 3, armor 3 cuts that to 0, and it is
        // raised to 1, so health goes from 40 to 39.
        var fm = FightWith(0, armor: 3);
        Run("swipe right");
        Assert.Equal(39, fm.enemyHealth);
        fm = FightWith(1, armor: 3);
        // The scout's 2 damage against armor 3 still takes 2, so the minimum of 1 is not all a
        // scout does against armor.
        Run("swipe right");
        Assert.Equal(38, fm.enemyHealth);
        // In smoke the scout's left swipe takes 3.
        Run("swipe up", "swipe left");
        Assert.Equal(35, fm.enemyHealth);
        Assert.True(fm.smoke.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void KnightShieldBlocksAndBashAndKickPushTheEnemyTimer()
    {
        var fm = FightWith(0, damage: 6);
        // Worked example: a 6-damage hit against the raised shield, which blocks 2, costs 4
        // health, leaving 46.
        Run("swipe up", "call FightManager.EnemyAttack");
        Assert.Equal(46, fm.playerHealth);
        Assert.Contains("[Blocked]", TextOf("alertText"));
        Run("swipe right");
        Assert.Equal(40, fm.enemyHealth);
        Run("swipe down", "wait 2.1", "swipe left");
        Assert.Equal(38, fm.enemyHealth);
        Run("wait 4.1");
        // The timer is set to 1 so that the push from the left swipe can be measured: it lands
        // between 1.8 and 2, about 1 second later after a frame's tick.
        SetField(fm, "enemyTimer", 1f);
        Run("swipe left");
        Assert.InRange(Field<float>(fm, "enemyTimer"), 1.8f, 2f);
        // The wait lets the skills' cooldowns run out before the next swipe.
        Run("wait 6");
        int health = fm.playerHealth;
        // A timer of 0.05 would fire within a few frames; the down swipe pushes it to 2.8 to 3
        // before any hit lands.
        SetField(fm, "enemyTimer", 0.05f);
        Run("swipe down");
        Assert.Equal(health, fm.playerHealth);
        Assert.InRange(Field<float>(fm, "enemyTimer"), 2.8f, 3f);
    }

    [Fact]
    public void ScoutSmokeFreezesTheTimerAndDodgeAvoidsTheHit()
    {
        var fm = FightWith(1);
        Run("swipe up");
        float timer = Field<float>(fm, "enemyTimer");
        // While smoke lasts, the enemy timer does not move.
        Run("wait 1");
        Assert.Equal(timer, Field<float>(fm, "enemyTimer"));
        Run("wait 1.5");
        // After smoke ends, 2.5 seconds in, the timer runs again.
        Assert.True(Field<float>(fm, "enemyTimer") < timer);
        fm.betterDodge = true;
        Run("swipe down");
        int energy = Field<int>(fm, "playerEnergy");
        Run("call FightManager.EnemyAttack");
        Assert.Equal(50, fm.playerHealth);
        // With betterDodge, a dodged hit gives 4 energy.
        Assert.Equal(energy + 4, Field<int>(fm, "playerEnergy"));
        // After 1.1 seconds the dodge is over and the 5-damage hit lands.
        Run("wait 1.1", "call FightManager.EnemyAttack");
        Assert.Equal(45, fm.playerHealth);
    }

    [Fact]
    public void MageExplosionStacksLightningDelaysBarrierHalvesAndTimebendTakesTheCooldowns()
    {
        var fm = FightWith(2);
        // Worked example: explosions stack, the first hitting for 2 and the second for 3, so 40
        // falls to 35 with the counter at 2.
        Run("swipe right", "wait 2.3", "swipe right");
        Assert.Equal(40 - 2 - 3, fm.enemyHealth);
        Assert.Equal(2, fm.explosionCouter);
        SetField(fm, "enemyTimer", 1f);
        Run("swipe left");
        Assert.InRange(Field<float>(fm, "enemyTimer"), 1.8f, 2f);
        // The barrier halves the hit: 5 becomes 2, leaving 48.
        Run("swipe up", "call FightManager.EnemyAttack");
        Assert.Equal(48, fm.playerHealth);
        Assert.Contains("[Barrier]", TextOf("alertText"));
        Run("wait 2.5", "swipe down", "wait 0.02");
        // Timebend makes skills 0 and 1 ready at once, while skill 3's own cooldown still runs.
        Assert.Equal("Ready", TextOf("SkillText[0]"));
        Assert.Equal("Ready", TextOf("SkillText[1]"));
        Assert.True(float.Parse(TextOf("SkillText[3]")) > 1.5f);
    }

    [Theory]
    [InlineData("none", "45 50 40 0 3 3")]
    [InlineData("energysteal", "45 45 40 0 3 3")]
    [InlineData("lifesteal", "45 50 45 0 3 3")]
    [InlineData("armor up", "45 50 40 1 3 3")]
    [InlineData("speeding up", "45 50 40 0 2.75 2.75")]
    [InlineData("doubleAttack", "45 50 40 0 3 0.5")]
    public void EnemyPowersActOnEachHit(string power, string after)
    {
        var fm = FightWith(0, power);
        Run("call FightManager.EnemyAttack");
        // Adding 0.02 takes back the one frame of deltaTime that has already passed, so
        // doubleAttack's timer of 0.48 reads 0.5 and speeding up shows 2.75 for both interval and
        // timer.
        Assert.Equal(after, string.Join(" ", State(fm).Split(' ').Take(4)) + " " + fm.enemyInterval + " " + (Field<float>(fm, "enemyTimer") + 0.02f).ToString("0.##"));
    }

    [Fact]
    public void PhantomDodgesEveryOtherHitAndTheGlassBellStopsPowers()
    {
        var fm = FightWith(0, "phantom");
        // Worked example: with phantom, two hits of 3 take only 3, since one of them misses,
        // leaving 37.
        Run("swipe right", "wait 1.6", "swipe right");
        Assert.Equal(37, fm.enemyHealth);
        Assert.Contains(GameObject.live, g => g.name == "dmgAnime(Clone)" && g.GetComponent<UnityEngine.UI.Text>().text == "Miss!");
        fm = FightWith(0, "lifesteal");
        var sm = Script<ShopManager>();
        // Small Glass Bell stops lifesteal, so the enemy stays at 40 after hitting.
        sm.AddRelicToFM(sm.allRelics.Single(r => r.name == "Small Glass Bell"));
        Run("call FightManager.EnemyAttack");
        Assert.Equal(40, fm.enemyHealth);
    }

    [Fact]
    public void RelicsChangeTheDamageBothWays()
    {
        var fm = FightWith(0, armor: 1, damage: 6);
        var sm = Script<ShopManager>();
        foreach (var name in new[] { "Glass Shard", "Shining Needle", "Heavy Tunic", "Blue LED Diode", "Nullifier" }) sm.AddRelicToFM(sm.allRelics.Single(r => r.name == name));
        Run("call FightManager.StartFight Common", "swipe right");
        // Worked example: 3 base damage, less 1 armor, plus 3 and 1 from the relics, is 6, so 40
        // falls to 34.
        Assert.Equal(40 - (3 - 1 + 3 + 1), fm.enemyHealth);
        Run("call FightManager.EnemyAttack");
        // The first enemy hit does no damage and the second takes 3.
        Assert.Equal(50, fm.playerHealth);
        Run("call FightManager.EnemyAttack");
        Assert.Equal(47, fm.playerHealth);
        Run("wait 2.1", "swipe right");
        Assert.Equal(34 - 3, fm.enemyHealth);
    }

    [Fact]
    public void NamedEnemiesFollowTheirOwnRules()
    {
        NewRun();
        var fm = Fight("EventDarkness");
        // The Darkness fight hides the ground image; the loot test checks that it is shown again
        // afterward.
        Assert.False(Find("Ground").GetComponent<UnityEngine.UI.Image>().enabled);
        int damage = Field<int>(fm, "enemyDamage");
        Run("call FightManager.EnemyAttack");
        // Each of the Darkness's hits raises its damage by 1.
        Assert.Equal(damage + 1, Field<int>(fm, "enemyDamage"));
        Assert.Equal(4.3f, fm.enemyInterval, 3);

        // Depth 63 brings the Guardian as boss.
        Info.depth = 63;
        Run("call FightManager.StartFight Boss");
        fm.playerHealth = 50;
        int energy = Field<int>(fm, "playerEnergy"), health = fm.enemyHealth;
        Run("call FightManager.EnemyAttack");
        int hit = 50 - fm.playerHealth;
        // Worked example: a 10-damage hit also takes 5 energy and heals the Guardian by 5, half
        // the hit each, rounded down.
        Assert.Equal(energy - hit / 2, Field<int>(fm, "playerEnergy"));
        Assert.Equal(health + hit / 2, fm.enemyHealth);
        Assert.Contains("Guardian stole your life and energy!", TextOf("alertText"));

        Info.depth = 20;
        Run("call FightManager.StartFight MiniBoss");
        Assert.Equal("Frost Troll", TextOf("enemyName"));
        Run("call FightManager.EnemyAttack");
        // After the Frost Troll hits, its timer restarts at 0.5 and its interval is 4.4.
        Assert.Equal(0.5f, Field<float>(fm, "enemyTimer") + 0.02f, 3);
        Assert.Equal(4.4f, fm.enemyInterval, 3);
    }

    [Fact]
    public void EnergyRegeneratesEachSecondUpToTheMaximum()
    {
        var fm = FightWith(0);
        Run("swipe right");
        // The right swipe costs 3 energy.
        Assert.Equal(47, Field<int>(fm, "playerEnergy"));
        Run("wait 1");
        // One second of regeneration fills energy back up to the 50 cap.
        Assert.Equal(50, Field<int>(fm, "playerEnergy"));
        fm.energyPerCycle = 1;
        Run("wait 0.5", "swipe right");
        // EnergyTimer is set half-way, so 0.6 seconds completes one cycle: 47 plus 1 gives 48.
        SetField(fm, "EnergyTimer", 0.5f);
        Run("wait 0.6");
        Assert.Equal(48, Field<int>(fm, "playerEnergy"));
    }

    [Theory]
    [InlineData("Common", 0, 10, 16, 1, 0)]
    [InlineData("EventRedEyes", 0, 20, 20, 2, 0)]
    [InlineData("EventToC", 0, 44, 44, 2, 0)]
    [InlineData("EventCult", 0, 30, 30, 2, 0)]
    [InlineData("Mimic", 0, 80, 80, 2, 0)]
    [InlineData("EventDarkness", 30, 100, 100, 2, 0)]
    [InlineData("MiniBoss", 16, 32, 32, 3, 3)]
    public void LootGivesGoldExpAndGainsByEnemyType(string type, int depth, int minGold, int maxGold, int exp, int gain)
    {
        NewRun();
        Info.depth = depth;
        // Flag 17 is set beforehand to show that only a mini boss kill clears it.
        Info.eventsFired[17] = true;
        var fm = Fight(type);
        fm.playerHealth = 30;
        // With 1 enemy health, the single swipe wins the fight.
        fm.enemyHealth = 1;
        Run("swipe right");
        Assert.InRange(Info.playerGold, minGold, maxGold);
        Assert.Equal(exp, Info.playerExp);
        Assert.Equal(50 + gain, fm.playerHealthMax);
        var relics = Script<ShopManager>().playerRelicList.Select(r => r.name);
        Assert.Equal(type == "EventRedEyes" ? new[] { "Tooth" } : type == "EventToC" ? new[] { "Bag of Gold" } : new string[0], relics);
        Assert.Equal(type == "EventCult" ? 2 : 0, Info.playerKarma);
        Assert.Equal(type != "MiniBoss", Info.eventsFired[17]);
        // A mini boss kill raises max health by 3 and health from 30 to 42; no other type heals.
        Assert.Equal(type == "MiniBoss" ? 42 : 30, fm.playerHealth);
        Assert.True(Find("Ground").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void HardModeCutsGoldAndRelicsAddTheirLoot()
    {
        NewRun();
        Info.hardmode = true;
        var sm = Script<ShopManager>();
        // These relics change the loot: gold, max energy and health.
        foreach (var name in new[] { "Bag of Gold", "Soul Grasper", "Silver Ring", "Portable Bloodbag" }) sm.AddRelicToFM(sm.allRelics.Single(r => r.name == name));
        var fm = Fight("Mimic");
        fm.playerHealth = 10;
        fm.enemyHealth = 1;
        Run("swipe right");
        Assert.Equal(4, Info.playerGold);
        Assert.Equal(52, fm.playerEnergyMax);
        // Worked example: 10 health plus 1 plus the Portable Bloodbag's 30 is 41.
        Assert.Equal(10 + 1 + 30, fm.playerHealth);
        Assert.Contains("+ 30 health.[P. Bloodbag]", TextOf("popText"));
    }

    [Fact]
    public void EightTentaclesLeadToTheOctogodAndItsLoot()
    {
        NewRun();
        Info.depth = 40;
        var fm = Fight("EventOctopus");
        for (int i = 1; i <= 8; i++)
        {
            Assert.Equal("Tentacle " + i, TextOf("enemyName"));
            fm.enemyHealth = 1;
            // The wait gives time for the next tentacle to appear before its name is read.
            Run("swipe right", "wait 1.6");
        }
        Assert.Equal("Octogod", TextOf("enemyName"));
        fm.enemyHealth = 1;
        Run("swipe right");
        Assert.Equal(120, Info.playerGold);
        Assert.Single(Script<ShopManager>().playerRelicList);
        // The stub platform keeps the achievements that are reported, so the test can look for the
        // Octogod one.
        Assert.Contains("ACHIEVEMENT_ID_OCTOGOD", GooglePlayGames.PlayGamesPlatform.Instance.achievements);
    }

    [Fact]
    public void UniqueLootDropsNoRelicOnceNoneIsLeft()
    {
        NewRun();
        Info.depth = 40;
        var owned = Script<ShopManager>().playerRelicList;
        // Every relic whose segments cover segment 3, where depth 40 lies, is already owned, so no
        // unique loot has a relic left to give.
        owned.AddRange(Script<ShopManager>().allRelics.Where(r => r.firstSegment <= 3 && r.lastSegment >= 3));
        for (int seed = 0; seed < 5; seed++)
        {
            // Five seeds try several loot draws; none may include a relic.
            UnityEngine.Random.InitState(seed);
            var fm = Fight("Unique");
            fm.enemyHealth = 1;
            Run("swipe right");
            Assert.Equal("Loot", TextOf("popLogo"));
            Assert.DoesNotContain("[Relic]", TextOf("popText"));
        }
    }

    [Fact]
    public void TheBossWonEndsTheRunWithTheScore()
    {
        NewRun(1);
        SaveLoad.SaveData(1);
        Info.depth = 63;
        Info.playerGold = 7;
        var fm = Fight("Boss");
        fm.enemyHealth = 1;
        // The wait lets the win be handled after the killing swipe.
        Run("swipe right", "wait 0.02");
        Assert.Equal(1, Info.gameResult);
        Assert.False(SaveLoad.CheckData(1));
        Assert.Equal(new[] { 7, 50, 50, 50, 0 }, Info.score);
        Assert.StartsWith("Gold: 7 x 1", TextOf("gameOvertext"));
        // Worked example: 7 gold plus 150, 100 and 100 gives 357 on the leaderboard.
        Assert.Equal(7 + 150 + 100 + 100, GooglePlayGames.PlayGamesPlatform.Instance.bestScores["LEADERBOARD_ENCHANTED_ID"]);
    }

    [Fact]
    public void TheAnkhRevivesOnceInAFight()
    {
        var fm = FightWith(0);
        var sm = Script<ShopManager>();
        sm.AddRelicToFM(sm.allRelics.Single(r => r.name == "Ankh"));
        fm.playerHealth = 3;
        Run("call FightManager.EnemyAttack");
        // Worked example: 3 health and a 5-damage hit would kill; the Ankh sets health to half of
        // 50, 25, and the fight goes on.
        Assert.Equal(25, fm.playerHealth);
        Assert.Empty(sm.playerRelicList);
        Assert.True(fm.isFighting);
    }

    [Theory]
    [InlineData(0, 2, 0, "0.damage 3>4")]
    [InlineData(0, 2, 1, "3.energyCost 8>4")]
    [InlineData(0, 3, 0, "1.energyCost 6>10 shieldBashDelay 1>2")]
    [InlineData(0, 3, 1, "2.energyCost 5>0")]
    [InlineData(0, 4, 0, "blockingPower 2>3")]
    [InlineData(0, 4, 1, "0.cooldown 1.5>1")]
    [InlineData(0, 5, 0, "3.cooldown 6>4")]
    [InlineData(0, 5, 1, "1.energyCost 6>0")]
    [InlineData(1, 2, 0, "3.cooldown 5>4")]
    [InlineData(1, 2, 1, "0.cooldown 1.5>1.3 1.cooldown 1.5>1.3")]
    [InlineData(1, 3, 0, "2.energyCost 10>6")]
    [InlineData(1, 3, 1, "0.energyCost 2>1 1.energyCost 2>1")]
    [InlineData(1, 4, 0, "2.cooldown 8>7 3.cooldown 5>4")]
    [InlineData(1, 4, 1, "smokeDuration 2>2.5")]
    [InlineData(1, 5, 0, "0.damage 2>3 0.energyCost 2>3 1.damage 2>3 1.energyCost 2>3")]
    [InlineData(1, 5, 1, "betterDodge False>True")]
    [InlineData(2, 2, 0, "0.damage 2>3")]
    [InlineData(2, 2, 1, "2.energyCost 8>4")]
    [InlineData(2, 3, 0, "1.damage 2>4")]
    [InlineData(2, 3, 1, "betterTimebend False>True")]
    [InlineData(2, 4, 0, "betterBarrier False>True")]
    [InlineData(2, 4, 1, "1.cooldown 3>2")]
    [InlineData(2, 5, 0, "3.energyCost 6>0")]
    [InlineData(2, 5, 1, "explosionMax 3>5")]
    public void EachLevelOffersTwoUpgradesThatChangeTheSkills(int hero, int level, int button, string change)
    {
        NewRun(hero);
        var fm = Script<FightManager>();
        // Values contain no spaces, so after splitting on spaces, names sit at even indexes and
        // values at odd ones.
        string Stats() => string.Join(" ", fm.ClassSkill.SelectMany((s, i) => new[] { i + ".damage " + s.damage, i + ".cooldown " + s.cooldown, i + ".energyCost " + s.energyCost })
            .Concat(new[] { "blockingPower " + fm.blockingPower, "shieldBashDelay " + fm.shieldBashDelay, "smokeDuration " + fm.smokeDuration, "betterDodge " + fm.betterDodge,
                "betterTimebend " + fm.betterTimebend, "betterBarrier " + fm.betterBarrier, "explosionMax " + fm.explosionMax }));
        var before = Stats().Split(' ');
        // Setting the level one below the target and the experience to the requirement makes
        // LoadMapUI level the hero up, open the pop-up and then the upgrade choice.
        Script<MapManager>().playerLvl = level - 1;
        Info.playerExp = Info.playerExpReq;
        Run("call UIManager.LoadMapUI", "click popClose", "click skillUpgradeButton[" + button + "]");
        var after = Stats().Split(' ');
        // Only the pairs whose value changed are listed, as "name old>new", for example "0.damage
        // 3>4".
        var changed = Enumerable.Range(0, before.Length / 2).Where(i => before[2 * i + 1] != after[2 * i + 1]).Select(i => before[2 * i] + " " + before[2 * i + 1] + ">" + after[2 * i + 1]);
        Assert.Equal(change, string.Join(" ", changed));
        // The hero's level reaches the target once the upgrade is picked.
        Assert.Equal(level, Script<MapManager>().playerLvl);
    }
}
