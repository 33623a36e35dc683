// The rules that events rest on: which events LoadEvent draws, the named events' options and their
// outcomes, the fights that events start, and death in an event.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>
/// Each test starts a run with NewRun or RunWith and seeds Random wherever an outcome is drawn, so
/// results can be compared with fixed strings and sorted name lists.
/// </summary>
public class EventTests : Fresh
{
    static FightManager Fm => Script<FightManager>();
    static ShopManager Sm => Script<ShopManager>();
    static EventManager Em => Script<EventManager>();
    /// <summary>
    /// Single throws when no relic, or more than one, has that name, so a renamed relic fails here
    /// rather than passing silently.
    /// </summary>
    static Relic Relic(string name) => Sm.allRelics.Single(r => r.name == name);

    // HP/maxHP/maxEN/gold/karma/depth/map position
    static string Stats => string.Join("/", Fm.playerHealth, Fm.playerHealthMax, Fm.playerEnergyMax, Info.playerGold, Info.playerKarma, Info.depth, Script<MapManager>().playerPos);

    // A knight's run at depth 20, map position 1, with HP/maxHP/maxEN/gold set
    static void RunWith(string stats)
    {
        // NewRun starts the run; the fields below then overwrite its health, energy and gold.
        NewRun();
        // Only the first four numbers are read; fewer than four throws IndexOutOfRangeException,
        // and a non-number makes int.Parse throw.
        var v = stats.Split('/').Select(int.Parse).ToArray();
        (Fm.playerHealth, Fm.playerHealthMax, Fm.playerEnergyMax, Info.playerGold) = (v[0], v[1], v[2], v[3]);
        // Depth 20 and map position 1 give the "/20/1" tail of Stats; only options that move the
        // player change it, as the Minecart (24/0) and the Time Warp (16/0) rows show.
        Info.depth = 20;
        Script<MapManager>().playerPos = 1;
    }

    /// <summary>
    /// Being on the map means the map UI is active and the event UI has been closed, not merely
    /// that the map is visible behind it.
    /// </summary>
    static bool OnMap => Active("MapUI") && !Active("EventUI");

    /// <summary>
    /// No relics gives an empty string, which is why the expected texts below have two spaces
    /// between the stats and the description.
    /// </summary>
    static string Held => string.Join(",", Sm.playerRelicList.Select(r => r.name));

    /// <summary>
    /// Click goes through the host's script command, while Press below calls the button's onClick
    /// listeners directly with no frame passing, so a test can read the state before Host.Frame
    /// runs.
    /// </summary>
    static void Click(int button) => Run("click btn[" + button + "]");

    static void Press(int button) => Find("btn[" + button + "]").GetComponent<Button>().onClick.Invoke();

    // The names that 200 seeded draws of LoadEvent give, the fired flags cleared before each
    static string[] Drawn(GameEvent[] among)
    {
        // A fixed seed makes the 200 draws the same on every run.
        Random.InitState(5);
        // Only draws that land in the given array count; duplicates are dropped and names sorted,
        // so the result is the set of events reachable in that state, compared without regard to
        // order through Names.
        return Enumerable.Range(0, 200).Select(_ =>
        {
            // Clearing the fired flags before each draw keeps once-only events in the pool, so
            // this measures which events fit, not which are still unfired.
            Array.Clear(Info.eventsFired);
            Em.LoadEvent();
            return Em.eventToFire;
        }).Where(among.Contains).Select(e => e.name).Distinct().OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// RemoveEmptyEntries turns an empty list into an empty array, which the rows expecting no
    /// event rely on.
    /// </summary>
    static string[] Names(string list) => list.Split(", ", StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n).ToArray();

    const string Depth1 = "Abandoned Room, Library, Hidden Lever, Roofless Room, The Deal, Trail of Coins, Minecart, Boiling Gold";

    [Theory]
    [InlineData(1, 50, 0, 0, Depth1)]
    [InlineData(1, 9, 0, 0, "Abandoned Room, Library, Hidden Lever, Roofless Room, The Deal, Minecart")]
    [InlineData(1, 50, 24, 0, Depth1 + ", Beggar, Machine")]
    [InlineData(1, 50, 0, 2, Depth1 + ", Traveling Merchant")]
    [InlineData(16, 50, 0, 0, Depth1 + ", Sealed Obelisk, The Dark Cult, Unstable Time Warp")]
    [InlineData(49, 50, 80, 1, "Abandoned Room, Library, Hidden Lever, Beggar, Roofless Room, The Deal, Sealed Obelisk, Boiling Gold, " +
        "Hidden Training Camp, Unstable Time Warp, Giant Octopus, Machine")]
    public void LoadEventDrawsTheBasicEventsThatFitDepthHealthGoldAndRelics(int depth, int health, int gold, int relics, string expected)
    {
        NewRun();
        (Info.depth, Fm.playerHealth, Info.playerGold) = (depth, health, gold);
        // Relics are taken from index 2 upward; two relics are enough to add Traveling Merchant,
        // as the fourth row shows.
        for (int i = 0; i < relics; i++) Sm.AddRelicToFM(Sm.allRelics[2 + i]);
        // Worked example: at depth 1 with 50 health the eight Depth1 events appear, 9 health drops
        // Trail of Coins and Boiling Gold, 24 gold adds Beggar and Machine, and depth 16 adds
        // Sealed Obelisk, The Dark Cult and Unstable Time Warp.
        Assert.Equal(Names(expected), Drawn(Em.allEventsBasic));
    }

    [Theory]
    [InlineData(10, 20, 40, 49, "2", "")]
    [InlineData(9, 50, 50, 50, "2", "Red Eyes In The Darkness")]
    [InlineData(10, 19, 40, 40, "", "Monk")]
    [InlineData(10, 50, 50, 60, "2", "Rainbow Fruit")]
    [InlineData(10, 24, 50, 50, "2", "Temple Of Sacrifice")]
    [InlineData(10, 50, 50, 50, "1", "Tooth Fairy")]
    [InlineData(36, 50, 50, 50, "2", "")]
    [InlineData(37, 50, 50, 50, "2", "The Ancient Tree")]
    [InlineData(48, 50, 50, 50, "2", "")]
    public void ConditionEventsAreDrawnOnlyUnderTheirOwnTest(int depth, int health, int maxHealth, int maxEnergy, string relics, string expected)
    {
        // Each row moves one stat across a single event's test, so exactly that event appears or
        // disappears, for example 19 of 40 health with no relics gives Monk, and depth 37 gives
        // The Ancient Tree while 36 and 48 give nothing.
        NewRun();
        (Info.depth, Fm.playerHealth, Fm.playerHealthMax, Fm.playerEnergyMax) = (depth, health, maxHealth, maxEnergy);
        // The relic list holds allRelics indexes separated by commas; an empty string adds none,
        // and index 1 alone is what brings up Tooth Fairy.
        foreach (var i in relics.Split(',', StringSplitOptions.RemoveEmptyEntries)) Sm.AddRelicToFM(Sm.allRelics[int.Parse(i)]);
        Assert.Equal(Names(expected), Drawn(Em.allEventsCondition));
    }

    [Fact]
    public void FiredEventsAreNotDrawnAgainIdlessOnesRepeatAndNoEventTwiceRunning()
    {
        NewRun();
        Info.depth = 1;
        // The fired flags are not cleared here, so the 40 draws show how firing removes events
        // from the pool.
        Random.InitState(5);
        var drawn = Enumerable.Range(0, 40).Select(_ =>
        {
            Em.LoadEvent();
            return Em.eventToFire;
        }).ToList();
        // Events with an id of 0 or more are the ones recorded as fired; those with id -1 are
        // never recorded and can repeat.
        var once = drawn.Where(e => e.id >= 0).ToList();
        // Abandoned Room and Library are left out because they are the repeatable ones at depth 1.
        // Since `once` is not made distinct, the comparison also proves that each once-only event
        // was drawn exactly once.
        Assert.Equal(Names(Depth1 + ", Red Eyes In The Darkness").Except(new[] { "Abandoned Room", "Library" }), once.Select(e => e.name).OrderBy(n => n));
        // By the thirtieth draw every once-only event has fired, so only repeatable ones are left.
        Assert.All(drawn.Skip(30), e => Assert.Equal(-1, e.id));
        // Neighbouring draws are compared by reference, which shows that LoadEvent never hands
        // back the same event twice in a row.
        Assert.All(drawn.Zip(drawn.Skip(1)), p => Assert.NotSame(p.First, p.Second));
    }

    [Theory]
    [InlineData("Beggar", 0, "50/50/50/22/1/20/1", "\"Thank you Sir!\"", "50/50/50/30")]
    [InlineData("Beggar", 1, "50/50/50/6/2/20/1", "\"You have my Hero!\"", "50/50/50/30")]
    [InlineData("Machine", 0, "50/50/50/10/0/20/1", " Machine starts to vibrate intensively.", "50/50/50/30")]
    [InlineData("Giant Octopus", 0, "50/50/50/20/0/20/1", "You paid 80 gold.", "50/50/50/100")]
    [InlineData("The Ancient Tree", 0, "40/40/40/0/0/20/1", "You have mastered the art of fighting.")]
    [InlineData("The Ancient Tree", 1, "50/50/50/15/0/20/1", "You have mastered the art of haggling.", "50/50/50/31")]
    [InlineData("Temple Of Sacrifice", 0, "50/50/33/0/0/20/1", "[You feel new energy surging")]
    [InlineData("Temple Of Sacrifice", 1, "37/54/50/0/0/20/1", "[You feel like a snake", "10/60/50/0")]
    [InlineData("Rainbow Fruit", 0, "61/61/61/0/0/20/1", "You feel like something about you changed.", "70/70/51/0")]
    [InlineData("Roofless Room", 0, "44/44/50/0/0/20/1", "Congratulations. You got yourself a sun stroke.")]
    [InlineData("Abandoned Room", 1, "50/50/50/0/0/20/1", "That was nice. But next time rest")]
    [InlineData("Library", 1, "50/50/50/0/0/20/1", "That was nice. You can't get any better.", "49/50/50/0")]
    [InlineData("Red Eyes In The Darkness", 1, "50/50/50/0/0/20/1", "You somehow managed to reach exit.")]
    [InlineData("Minecart", 0, "50/50/50/60/0/24/0", "You pushed the cart and jumped inside")]
    [InlineData("Monk", 0, "45/45/50/0/0/20/1", "The beam of light came at you from the Monk. You are fully healed", "10/50/50/0")]
    [InlineData("Unstable Time Warp", 0, "40/40/50/0/0/16/0", "You jumped into the portal.")]
    public void OptionChangesTheStatsThenLeaveReturnsToTheMap(string name, int button, string after, string text, string before = "50/50/50/0")
    {
        // Worked example: the Beggar rows start from 30 gold; option 0 leaves 22 gold and 1 karma,
        // and option 1 leaves 6 gold and 2 karma.
        RunWith(before);
        // Skill 2 is given a 0.1 cooldown so that The Ancient Tree's fighting option, which cuts
        // each cooldown by 0.2, shows it ending at a value that rounds to 0 rather than to -1.
        Fm.ClassSkill[2].cooldown = 0.1f;
        // FireEvent returns the event manager; the description is read before any option is
        // pressed, to compare against afterwards.
        var description = FireEvent(name).eventToFire.description;
        Press(button);
        // The Monk's and the Time Warp's texts come from ChangeImage, on the animation's event a frame later.
        Assert.Equal(name is "Monk" or "Unstable Time Warp", TextOf("descriptionText") == description);
        // One frame lets the animation event run, which the Monk and Time Warp texts depend on.
        Host.Frame();
        Assert.Equal(after, Stats);
        Assert.StartsWith(text, TextOf("descriptionText"));
        // Cooldowns in tenths are 1.5, 4, 0.1 and 6; only The Ancient Tree's first option changes
        // them.
        Assert.Equal(name == "The Ancient Tree" && button == 0 ? "13 38 0 58" : "15 40 1 60", string.Join(" ", Fm.ClassSkill.Select(s => Mathf.RoundToInt(s.cooldown * 10))));
        Assert.Equal(name == "The Ancient Tree" && button == 1, Info.cheapRelic);
        // The base of 4 energy per cycle rises to 5 only through the Temple's first option.
        Assert.Equal(name == "Temple Of Sacrifice" && button == 0 ? 5 : 4, Fm.energyPerCycle);
        // After any of these options the event offers a single Leave option, and the other slots
        // and the map button are hidden.
        Assert.Equal("Leave. [Leave]", TextOf("eventOptions[0]"));
        Assert.False(Active("dis[1]") || Active("dis[2]") || Active("viewMap"));
        Click(0);
        Assert.True(OnMap);
    }

    [Fact]
    public void LeaveOptionsReturnToTheMapWithNothingChanged()
    {
        // Holding Tooth and Yellow LED Diode with 100 gold and some health missing lets the events
        // that need relics, gold or lost health show their Leave options too.
        RunWith("40/50/50/100");
        Sm.AddRelicToFM(Sm.allRelics[1]);
        Sm.AddRelicToFM(Sm.allRelics[6]);
        var left = 0;
        foreach (var e in Em.allEventsBasic.Concat(Em.allEventsCondition))
        {
            // Only the first option that starts with "Leave" is used; events without one are
            // skipped and do not count toward the total.
            var button = Array.FindIndex(new[] { e.option1, e.option2, e.option3 }, o => o.StartsWith("Leave"));
            if (button < 0) continue;
            FireEvent(e.name);
            // The third slot is shown only for events whose third option text is not empty.
            Assert.Equal(e.option3 != "", Active("dis[2]"));
            Click(button);
            Assert.True(OnMap, e.name);
            Assert.Equal("40/50/50/100/0/20/1 Tooth,Yellow LED Diode", Stats + " " + Held);
            left++;
        }
        // The count makes sure the loop really reached 18 events and did not skip them all.
        Assert.Equal(18, left);
    }

    // An option's outcomes in 100 seeded tries from 30/50 HP, 50 maxEN, 100 gold and the same skills: the changes
    // of HP, maxHP, maxEN, gold, the skills' damage and cooldown (in tenths), and the text
    static string[] Outcomes(string name, int button)
    {
        // The skills are saved once so that each try starts from the same damage and cooldowns,
        // whatever the previous try changed.
        var skills = Fm.ClassSkill.Select(s => (s.damage, s.cooldown)).ToArray();
        Random.InitState(5);
        return Enumerable.Range(0, 100).Select(_ =>
        {
            // Restoring each try's skills and stats means an option's changes never pile up from
            // one try to the next.
            for (int i = 0; i < 4; i++) (Fm.ClassSkill[i].damage, Fm.ClassSkill[i].cooldown) = skills[i];
            (Fm.playerHealth, Fm.playerHealthMax, Fm.playerEnergyMax, Info.playerGold) = (30, 50, 50, 100);
            FireEvent(name);
            Click(button);
            // Each outcome is a change from the start, for example "0 0 0 16 0 0 You found 16 gold
            // coins!" means only gold rose, by 16.
            return string.Join(" ", Fm.playerHealth - 30, Fm.playerHealthMax - 50, Fm.playerEnergyMax - 50, Info.playerGold - 100,
                Fm.ClassSkill.Sum(s => s.damage) - skills.Sum(s => s.damage),
                Mathf.RoundToInt((Fm.ClassSkill.Sum(s => s.cooldown) - skills.Sum(s => s.cooldown)) * 10), TextOf("descriptionText"));
        }).Distinct().OrderBy(o => o).ToArray();
    }

    static string[] Sorted(IEnumerable<string> outcomes) => outcomes.OrderBy(o => o).ToArray();

    [Fact]
    public void RandomOptionsGiveOnlyTheirListedOutcomes()
    {
        RunWith("30/50/50/100");
        // Resting heals 6, 7 or 8 times the multiplier; with Sleeping Bag held the multiplier is
        // 2, giving 12, 14 or 16.
        string[] Rest(int times) => Sorted(new[] { 6, 7, 8 }.Select(r => $"{r * times} 0 0 0 0 0 That was nice. You regenerated {r * times} health points."));
        Assert.Equal(Sorted(new[] { "0 0 0 16 0 0 You found 16 gold coins!", "0 0 0 0 0 0 You couldn't find anything." }), Outcomes("Abandoned Room", 0));
        Assert.Equal(Rest(1), Outcomes("Abandoned Room", 1));
        Assert.Equal(Rest(1), Outcomes("Roofless Room", 0));
        // The four texts are one per class skill, each lowering that skill's cooldown by 0.1 (-1
        // in tenths); the two other outcomes add 2 to max health or max energy.
        Assert.Equal(Sorted(new[] { "Basic Sword", "Shield Bash", "Shield Up", "Front Kick" }
            .Select(s => $"0 0 0 0 0 -1 You found interesting book about fighting. Your {s} now needs 0.1 seconds less to recharge.")
            .Append("0 2 0 0 0 0 You found fascinating book about human body. Your max health increased by 2.")
            .Append("0 0 2 0 0 0 You found an old book about spiritual energy. Your max energy increased by 2.")), Outcomes("Library", 0));
        // The lever either gives 30, 40 or 50 gold, or a dart takes 4 to 8 health, for 8 outcomes
        // in all.
        Assert.Equal(Sorted(new[] { 30, 40, 50 }.Select(g => $"0 0 0 {g} 0 0 You found secret room and in it {g} gold coins!")
            .Concat(Enumerable.Range(4, 5).Select(d => $"-{d} 0 0 0 0 0 The moment after you use the lever a dart flies at you! You lost {d} health!"))),
            Outcomes("Hidden Lever", 0));
        // Each outcome costs 60 gold, adds 2 to max health or max energy, and adds one of three
        // skill gains, giving 6 outcomes; the expected text has no space after "over.".
        Assert.Equal(Sorted(from g in new[] { ("2 0", "HP"), ("0 2", "EN") }
            from k in new[] { ("1 0", "+ 1 damage on Basic Sword"), ("1 0", "+ 1 damage on Shield Bash"), ("0 -10", "- 1s of cooldown on Shield Up") }
            select $"0 {g.Item1} -60 {k.Item1} Masked man showed you way to hidden training camp. You trained until your session was over.You gained + 2 max{g.Item2}!\n{k.Item2}"),
            Outcomes("Hidden Training Camp", 0));
        // All 20 pairs of 3 to 6 lost health and 8 to 12 gold must appear within the 100 tries.
        Assert.Equal(Sorted(from h in Enumerable.Range(3, 4) from g in Enumerable.Range(8, 5)
            select $"-{h} 0 0 {g} 0 0 You managed to grab {g} gold coins. But while doing it you lost {h} HP."), Outcomes("Boiling Gold", 0));
        Assert.Equal("Grab some more. [- 3-6HP | + 8-12 gold].", TextOf("eventOptions[0]"));
        Sm.AddRelicToFM(Relic("Sleeping Bag"));
        Assert.Equal(Rest(2), Outcomes("Library", 1));
    }

    // {o}: the relic offered, {p}: its price + 14
    [Theory]
    [InlineData("Tooth Fairy", 0, "Tooth", "Sell it. [-Tooth | +{p} gold]|Trade it. [-Tooth | +{o}]", "50/50/50/{p}/0/20/1  You sold tooth for {p} gold")]
    [InlineData("Tooth Fairy", 1, "Tooth", "Sell it. [-Tooth | +{p} gold]|Trade it. [-Tooth | +{o}]", "50/50/50/0/0/20/1 {o} You traded tooth for {o} [")]
    [InlineData("Traveling Merchant", 0, "Tooth,Magenta Apple", "Sell it. [-Magenta Apple | +74 gold]|Trade it. [-Magenta Apple | +{o}]",
        "50/50/50/74/0/20/1 Tooth \"Thanks friend, Farewell\"")]
    [InlineData("Traveling Merchant", 1, "Tooth,Magenta Apple", "Sell it. [-Magenta Apple | +74 gold]|Trade it. [-Magenta Apple | +{o}]",
        "50/50/50/0/0/20/1 Tooth,{o} \"Thanks friend, Farewell\"")]
    [InlineData("Giant Octopus", 1, "Magenta Apple", null, "50/50/50/0/0/20/1  You gave away Magenta Apple.")]
    [InlineData("Temple Of Sacrifice", 2, "Magenta Apple", null, "50/50/50/80/0/20/1  [You have been blessed with money for offering Magenta Apple]")]
    public void RelicOptionsSellTradeOrGiveARelicWithItsEffect(string name, int button, string held, string options, string after)
    {
        // Starting with 0 gold shows the gold that selling brings as the whole gold figure in
        // Stats.
        RunWith("50/50/50/0");
        foreach (var r in held.Split(',')) Sm.AddRelicToFM(Relic(r));
        // Seed 7 fixes which relic an event offers, so the expected text can be built from it.
        Random.InitState(7);
        // tempRelic is the relic the event offers; for events with no offer it is null, and Fill
        // then leaves the text as it is.
        var offer = Field<Relic>(FireEvent(name), "tempRelic");
        // The Tooth Fairy's sell price is the offered relic's buyPrice plus 14, while the
        // merchant's row expects a fixed 74 gold for Magenta Apple.
        string Fill(string t) => offer == null ? t : t.Replace("{o}", offer.name).Replace("{p}", (offer.buyPrice + 14).ToString());
        if (options != null) Assert.Equal(Fill(options), TextOf("eventOptions[0]") + "|" + TextOf("eventOptions[1]"));
        Click(button);
        // StartsWith allows the description to go on after the part that is checked.
        Assert.StartsWith(Fill(after), Stats + " " + Held + " " + TextOf("descriptionText"));
    }

    [Fact]
    public void TheDealTakesAFifthOfMaxHealthForARelicNotHeldThatFitsTheDepth()
    {
        // Worked example: 49 max health loses 49 / 5 = 9 in integer division, leaving 40, which
        // the first deal checks.
        RunWith("49/49/50/0");
        Info.depth = 16;
        // Twelve deals in a row must each add exactly one relic that was not held before, so The
        // Deal never gives a duplicate while enough fitting relics remain.
        for (int deal = 0; deal < 12; deal++)
        {
            var held = Sm.playerRelicList.ToList();
            FireEvent("The Deal");
            Click(0);
            var got = Sm.playerRelicList.Except(held).Single();
            // The relic must come from index 2 or higher and its segments must cover depth 16:
            // (first - 1) * 16 < 16 means it starts in segment 1, and last * 16 > 16 means it
            // reaches at least segment 2.
            Assert.True(Array.IndexOf(Sm.allRelics, got) >= 2 && (got.firstSegment - 1) * 16 < 16 && got.lastSegment * 16 > 16, got.name);
            Assert.Equal($"I hope you like it. No refunds. [You obtained {got.name} [{got.description}]]", TextOf("descriptionText"));
            if (deal == 0) Assert.Equal(40, Fm.playerHealthMax);
        }
    }

    // The loot of these fights is FightTests' (LootGivesGoldExpAndGainsByEnemyType).
    [Theory]
    [InlineData("Red Eyes In The Darkness", 0, "As you start to run the owner of red eyes rushes towards you.", "Before you can reach the exit", "Lurker")]
    [InlineData("Sealed Obelisk", 0, "You gave obelisk a little push", "[Fight]", "Darkness")]
    [InlineData("The Dark Cult", 0, "You charge at the cultists. Their Guard stands in your way.", "[Fight]", "Demon Guard")]
    [InlineData("Machine", 1, "You kicked machine. It starts to growl.", "[Fight]", "Mimic")]
    [InlineData("Giant Octopus", 2, null, null, "Tentacle 1")]
    public void FightOptionsStartTheEventsEnemy(string name, int button, string warning, string option, string enemy)
    {
        RunWith("50/50/50/0");
        FireEvent(name);
        Click(button);
        // Events that warn first show a single "[Fight]" option that must be clicked; the Giant
        // Octopus's third option starts the fight at once.
        if (warning != null)
        {
            Assert.StartsWith(warning, TextOf("descriptionText"));
            Assert.StartsWith(option, TextOf("eventOptions[0]"));
            Assert.False(Active("dis[1]"));
            Click(0);
        }
        Assert.True(Fm.isFighting && Active("FightUI") && !Active("EventUI"));
        Assert.Equal(enemy, TextOf("enemyName"));
    }

    [Fact]
    public void TrailOfCoinsPaysACoinAClickUntilTheGoldenGolemComes()
    {
        RunWith("50/50/50/0");
        // Seed 3 fixes when the golem comes, so the count of coins is the same on every run.
        Random.InitState(3);
        FireEvent("Trail of Coins");
        int coins = 0;
        // The cap of 26 clicks stops the loop if the golem never shows up.
        while (TextOf("eventOptions[0]") != "[Spam prevention]" && coins < 26)
        {
            Click(0);
            // Each click adds one gold, shown at once in the player's panel.
            Assert.Equal("50/50 HP\n50 Energy\nGold: " + ++coins, TextOf("playerTexts"));
            if (TextOf("eventOptions[0]") != "[Spam prevention]")
                Assert.Equal($"You took the coin. But you can see another one lying near.|Pick it up. [+1gold | {4 * coins}% ???]", TextOf("descriptionText") + "|" + TextOf("eventOptions[0]"));
        }
        Assert.InRange(coins, 2, 25);
        Assert.StartsWith("While collecting money you bumped into something.", TextOf("descriptionText"));
        // Clicking "[Spam prevention]" adds no gold, so the total still equals the coins taken.
        Click(0);
        Assert.Equal(coins, Info.playerGold);
        Assert.Equal("It would be a great moment to prepare to-", TextOf("eventOptions[1]"));
        Click(1);
        Assert.True(Fm.isFighting && Active("FightUI") && !Active("EventUI"));
        Assert.Equal("Golden Golem", TextOf("enemyName"));
    }

    [Theory]
    [InlineData("Boiling Gold", 0, "Killed by greed. Don't you value your life more than money? Sad.")]
    [InlineData("Hidden Lever", 2, "Killed by a dart after activating a trap (What a stupid death)")]
    public void DeathInAnEventPlaysDeathDeletesTheSaveAndShowsTheCause(string name, int seed, string cause)
    {
        // 3 health is low enough for the option's damage to kill.
        RunWith("3/50/50/0");
        SaveLoad.SaveData(0);
        // Starting from gameResult 1 means the lost image at the end has to come from the death
        // path.
        Info.gameResult = 1;
        FireEvent(name);
        // The seed is set after the event fires so that the option's own draw gives the fatal
        // outcome; for Hidden Lever, seed 2 gives the dart.
        Random.InitState(seed);
        // Press is used so that the death animation and the removed save can be checked before the
        // frame that writes the cause.
        Press(0);
        Assert.Equal("Death", Played("Canvas"));
        Assert.False(SaveLoad.CheckData(0));
        Host.Frame();
        Assert.Equal(cause, Info.deathCause);
        Assert.Equal(cause, TextOf("gameOvertext"));
        Assert.Equal("lostImage", Find("gameResultImage").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AnkhRevivesOnceAtHalfHealthInsteadOfDeath()
    {
        // 3 health with Boiling Gold's 3 to 6 damage is fatal, so the Ankh must act.
        RunWith("3/50/50/0");
        SaveLoad.SaveData(0);
        Sm.AddRelicToFM(Relic("Ankh"));
        FireEvent("Boiling Gold");
        Click(0);
        // Worked example: revival sets health to half of 50 max health, 25.
        Assert.Equal(25, Fm.playerHealth);
        Assert.EndsWith(" HP.Ankh used itself saving your life!", TextOf("descriptionText"));
        Assert.Empty(Sm.playerRelicList);
        Assert.Equal("Heal", Played("anime"));
        Assert.Equal($"25/50 HP\n50 Energy\nGold: {Info.playerGold}", TextOf("playerTexts"));
        // The event stays open and the save remains, unlike a death.
        Assert.True(Active("EventUI") && SaveLoad.CheckData(0));
        Assert.NotEqual("Death", Played("Canvas"));
    }
}
