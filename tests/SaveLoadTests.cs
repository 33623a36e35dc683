using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveLoadTests : Fresh
{
    [Fact]
    public void SavedSlotLoadsBackEveryFieldAndIsCheckedAndDeleted()
    {
        // Each slot gets different values, so a swapped slot would show up: slot 3 gets damage 4,
        // cooldown 3.5 and energy cost 5.
        for (int i = 0; i < 4; i++) Info.playerSkill[i] = new Skill { damage = i + 1, cooldown = i + 0.5f, energyCost = i + 2 };
        Info.Map = new[] { new[] { "Start" }, new[] { "Monster", "Event" }, new[] { "Boss" } };
        Info.depth = 1; Info.playerPosition = 1; Info.playerHealthMax = 60; Info.playerHealth = 30; Info.playerEnergyMax = 55;
        Info.enPerCycle = 5; Info.playerKarma = 2; Info.playerGold = 77; Info.playerLevel = 3; Info.playerRank = "Rank: Veteran";
        Info.playerExp = 21; Info.playerExpReq = 30; Info.Hero = 2; Info.cheapRelic = true; Info.hardmode = true;
        Info.playerRelics.AddRange(new[] { 4, 9 });
        // eventsFired gets 30 entries, the same bound as the event ids below 30 that the data test
        // counts. Entry 17 is set so the load can be checked.
        Info.eventsFired = new bool[30]; Info.eventsFired[17] = true;
        Info.lvlUpgrades = new[] { 3, 2, 1, 3, 5, 1, 0 };

        // Slot 2 must start empty. Saving it must then report slot 2 as present and still report
        // slot 0 as absent.
        Assert.False(SaveLoad.CheckData(2));
        SaveLoad.SaveData(2);
        Assert.True(SaveLoad.CheckData(2));
        Assert.False(SaveLoad.CheckData(0));

        var skills = new Skill[4];
        // New Skill objects are kept in skills and also placed into Info.playerSkill. The asserts
        // read skills, so LoadData must write into the existing objects; if it replaced them, the
        // asserts would see zeros.
        for (int i = 0; i < 4; i++) Info.playerSkill[i] = skills[i] = new Skill();
        // Every other field is set to zero, null or false. A field that LoadData skipped would
        // then still hold that value and fail its assert.
        Info.Map = null; Info.depth = Info.playerPosition = Info.playerHealthMax = Info.playerHealth = Info.playerEnergyMax = 0;
        Info.enPerCycle = Info.playerKarma = Info.playerGold = Info.playerLevel = Info.playerExp = Info.playerExpReq = Info.Hero = 0;
        Info.playerRank = null; Info.cheapRelic = Info.hardmode = false; Info.playerRelics.Clear(); Info.eventsFired = null; Info.lvlUpgrades = new int[7];

        SaveLoad.LoadData(2);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { skills[0].damage, skills[1].damage, skills[2].damage, skills[3].damage });
        Assert.Equal(3.5f, skills[3].cooldown);
        Assert.Equal(5, skills[3].energyCost);
        Assert.Equal("Event", Info.Map[1][1]);
        // The twelve values line up with the list of fields in the same order, from depth through
        // Hero.
        Assert.Equal(new[] { 1, 1, 60, 30, 55, 5, 2, 77, 3, 21, 30, 2 }, new[] { Info.depth, Info.playerPosition, Info.playerHealthMax, Info.playerHealth,
            Info.playerEnergyMax, Info.enPerCycle, Info.playerKarma, Info.playerGold, Info.playerLevel, Info.playerExp, Info.playerExpReq, Info.Hero });
        Assert.Equal("Rank: Veteran", Info.playerRank);
        Assert.True(Info.cheapRelic && Info.hardmode && Info.eventsFired[17]);
        Assert.Equal(new List<int> { 4, 9 }, Info.playerRelics);
        Assert.Equal(new[] { 3, 2, 1, 3, 5, 1, 0 }, Info.lvlUpgrades);

        SaveLoad.DeleteData(2);
        Assert.False(SaveLoad.CheckData(2));
    }

    [Fact]
    public void BinderRefusesAStreamThatNamesAnotherType()
    {
        // A List<int> is serialized into the file for slot 1 in the persistent data folder.
        // LoadData(1) must then throw SerializationException, so a stream that names an unexpected
        // type is refused.
        using (var file = File.Create(Application.persistentDataPath + "/savedgame1.banana"))
        {
            new BinaryFormatter().Serialize(file, new List<int> { 1 });
        }
        Assert.Throws<SerializationException>(() => SaveLoad.LoadData(1));
    }
}
