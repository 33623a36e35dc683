using System.Collections.Generic;
using UnityEngine;

/*
  SaveLoad.cs <- save to file and load file
  Info.cs     <- contains actual save data
 */

public static class Info
{
	public static int Hero; //0:Culinarian, 1:Enchanted Soup, 2: Wizard Soup
	public static int gameResult = 0; //0: lost, 1: won
	public static string deathCause = "Error";
	public static string[][] Map;
	public static int[] totalScore = new int[5]; //0:gold. 1:hp, 2:maxhp 3:maxen 4:karma
	//Scene info
	public static int depth;
	//Player Info
	public static int playerPosition;
	public static int playerHealthMax;
	public static int playerHealth;
	public static int playerEnergyMax;
	public static int enPerCycle;

	public static int playerKarma;
	public static int playerGold;
	public static int playerLevel;
	public static string playerRank;
	public static int playerExp;
	public static int playerExpReq;
	public static int[] lvlUp = new int[7];
	public static int[] lvlUpgrades //Skill Upgrades [6]  0:blocking 1:shieldbash 2: dodge 3:smoke (tenths) 4:explosion 5: barrier 6: timebend
	{
		get{ return lvlUp; }
		set{ lvlUp = value; }
	}
	public static bool[] eventsF;
	public static Skill[] skill = new Skill[4];
	public static Skill[] playerSkill 
	{ 
		get{ return skill;} 
		set{ skill = value;}
	}
	public static bool cheapRelic;
	public static List<int> playerRels = new List<int>();
	public static List<int> playerRelics
	{
		get{ return playerRels ;}
		set{ playerRels = value;}
	}
	public static bool[] eventsFired
	{
		get{ return eventsF; }
		set{ eventsF = value; }
	}
	public static bool hardmode;
	public static string[][] gameMap
	{
		get { return Map; }
		set { Map = value; }
	}
	public static int[] score
	{
		get { return totalScore; }
		set { totalScore = value; }
	}
}
