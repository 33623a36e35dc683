/*
 * Keeps one save file per slot number under Application.persistentDataPath, named savedgame plus
 * the number with a .banana extension. SaveData snapshots the shared Info state through the Data
 * constructor and writes it with BinaryFormatter. LoadData reads the file back through
 * SaveDataBinder and copies each field into Info, while CheckData and DeleteData only test for or
 * remove the file. Data's intData array ties saving and loading together by position, so an index
 * used in the constructor must match the one LoadData reads.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Static class for loading/saving/deleting data.
/// </summary>
public static class SaveLoad
{
    /// <summary>
    /// Creates a new Data instance for saving
    /// and saves current information into it.
    /// </summary>
    public static void SaveData(int saveNumber)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any file already in the slot.
        FileStream file = File.Create(Application.persistentDataPath + "/savedgame"+saveNumber+".banana");

        // The constructor copies everything from Info, so the save reflects Info at this moment.
        Data data = new Data();

        bf.Serialize(file, data);
        file.Close();     
    }

    /// <summary>
    /// Loads the saved Data, transferring into the
    /// Info class for variable usage.
    /// </summary>
    public static void LoadData(int saveNumber)
    {
        // A missing file leaves Info unchanged.
        if (File.Exists(Application.persistentDataPath + "/savedgame" + saveNumber + ".banana"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types the stream may name. Any other type makes Deserialize
            // throw SerializationException.
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/savedgame" + saveNumber + ".banana", FileMode.Open);

            Data data = bf.Deserialize(file) as Data;
            file.Close();

            // Only the three numeric stats per skill are saved, and Info.playerSkill must already
            // hold four skills for these writes.
            for (int i = 0; i < 4; i++)
            {
                Info.playerSkill[i].damage = data.damage[i];
                Info.playerSkill[i].cooldown = data.cooldown[i];
                Info.playerSkill[i].energyCost = data.energyCost[i];
            }
            Info.Map = data.Map;

            Info.depth = data.intData[0];
            Info.playerPosition = data.intData[1];
            Info.playerHealthMax = data.intData[2];
            Info.playerHealth = data.intData[3];
            Info.playerEnergyMax = data.intData[4];
            Info.enPerCycle = data.intData[5];
            Info.playerKarma = data.intData[6];
            Info.playerGold = data.intData[7];
            Info.playerLevel = data.intData[8];
            Info.playerRank = data.playerRank;
            Info.playerExp = data.intData[9];
            Info.playerExpReq = data.intData[10];
            Info.Hero = data.intData[11];
            Info.cheapRelic = System.Convert.ToBoolean(data.intData[12]);
            // An intData shorter than 14 entries carries no hard-mode flag, so hard mode is then
            // off. A stored 0 maps to false and any other value to true.
            if (data.intData.Length < 14)
                Info.hardmode = false;
            else
                Info.hardmode = System.Convert.ToBoolean(data.intData[13]);

            // The relic list is cleared and refilled, so no relics from the earlier state remain.
            Info.playerRelics.Clear();
            for (int i = 0; i < data.playerRelics.Length; i++)
            {
                Info.playerRelics.Add(data.playerRelics[i]);
            }
            Info.eventsFired = data.eventsFired;
            Info.lvlUpgrades = data.lvlUpgrades;
        }
    }

    /// <summary>
    /// Deletes tge save data.
    /// </summary>
    public static void DeleteData(int saveNumber)
    {
        if (File.Exists(Application.persistentDataPath + "/savedgame" + saveNumber + ".banana"))
        {
            File.Delete(Application.persistentDataPath + "/savedgame" + saveNumber + ".banana");
        }
    }

    /// <summary>
    /// True whenever the slot's file exists; its contents are not read.
    /// </summary>
    public static bool CheckData(int saveNumber)
    {
        if (!File.Exists(Application.persistentDataPath + "/savedgame" + saveNumber + ".banana"))      //If there is no save file
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Only lets the save data class and plain
    /// values be read back from a save file.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Example: a stream naming System.Int32[] or System.String[][] is unwrapped to Int32 or
        /// String and allowed, as are bool and float. Data is matched by full name. A name
        /// Type.GetType cannot resolve gives null and ends in the exception.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Data).FullName)
            {
                return typeof(Data);
            }

            Type type = Type.GetType(typeName);
            Type element = type;
            while (element != null && element.IsArray)
            {
                element = element.GetElementType();
            }
            if (element != null && (element.IsPrimitive || element == typeof(string)))
            {
                return type;
            }

            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Serializabble class for transferring
    /// complex variables between saving.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        //Map is saved as 2D string.
        public string[][] Map;

        public int[] intData;
        public int[] playerRelics;
        public string playerRank;
        public bool[] eventsFired;

        public int[] damage;
        public float[] cooldown;
        public int[] energyCost;
        public int[] lvlUpgrades;

        /// <summary>
        /// Call this for saving.
        /// </summary>
        public Data()
        {
            // 14 slots, indices 0 to 13, filled in the order LoadData reads them.
            intData = new int[14];
            playerRelics = new int[0];

            damage = new int[4];
            energyCost = new int[4];
            cooldown = new float[4];
            lvlUpgrades = new int[7];
            for (int i = 0; i < 4; i++)
            {
                damage[i] = Info.playerSkill[i].damage;
                cooldown[i] = Info.playerSkill[i].cooldown;
                energyCost[i] = Info.playerSkill[i].energyCost;
            }

            Map = Info.Map;

            intData[0] = Info.depth;
            intData[1] = Info.playerPosition; 
            intData[2] = Info.playerHealthMax;
            intData[3] = Info.playerHealth; 
            intData[4] = Info.playerEnergyMax; 
            intData[5] = Info.enPerCycle;  
            intData[6] = Info.playerKarma; 
            intData[7] = Info.playerGold;  
            intData[8] = Info.playerLevel;
            playerRank = Info.playerRank;
            intData[9] = Info.playerExp;   
            intData[10] = Info.playerExpReq;
            intData[11] = Info.Hero;
            // Booleans are stored as 0 or 1.
            intData[12] = System.Convert.ToInt32(Info.cheapRelic);
            intData[13] = System.Convert.ToInt32(Info.hardmode);
            // Assigned directly, so lvlUpgrades and eventsFired refer to Info's arrays rather than
            // to copies.
            lvlUpgrades = Info.lvlUpgrades;

            // ToArray copies the relic list into a new array.
            playerRelics = Info.playerRelics.ToArray();
            eventsFired = Info.eventsFired;
        }
    }
}
