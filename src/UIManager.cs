/*
 * Switches the run scene between the map, fight, event and shop panels by toggling their
 * GameObjects, and has the map and shop managers draw when a panel opens. ToMenu copies run state
 * from MapManager, FightManager and ShopManager into Info, saves it through SaveLoad for the
 * current hero and loads the menu scene.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public GameObject MapUI;
	public GameObject FightUI;
	public GameObject EventUI;
	public GameObject ShopUI;
	public GameObject PopUpUI;

	public Text mainText;
	public MapManager mm;
	public ShopManager sm;
	public FightManager fm;
	public EventManager em;

	void Start () 
	{
		LoadMapUI ();
	}

	public void LoadMapUI()
	{
		// Hides every other panel and then calls drawMap. The ViewMap methods call DrawRelics,
		// SetPlayerStuff and RefreshSkills instead.
		ShopUI.SetActive (false);
		FightUI.SetActive (false);
		EventUI.SetActive (false);
		MapUI.SetActive (true);
		mainText.text = "Map";
		mm.drawMap ();
	}
	public void LoadFightUI()
	{
		MapUI.SetActive (false);
		FightUI.SetActive (true);
	}
	public void LoadEventUI()
	{
		MapUI.SetActive (false);
		EventUI.SetActive (true);
	}
	/// <summary>
	/// LoadShopUI builds new stock through LoadShop, while ViewShop only shows the panel again with
	/// the stock it already has.
	/// </summary>
	public void LoadShopUI()
	{
		MapUI.SetActive (false);
		ShopUI.SetActive (true);
		sm.LoadShop ();
		mainText.text = "Shop";
	}
	public void ViewMapFromEvent()
	{
		EventUI.SetActive (false);
		MapUI.SetActive (true);
		mm.DrawRelics ();
		mm.SetPlayerStuff();
		mm.RefreshSkills();
	}
	public void ViewMapFromShop()
	{
		sm.moreMoney.GetComponent<Text>().enabled = false;
		sm.moreMoneyHeal.GetComponent<Text>().enabled = false;
		ShopUI.SetActive (false);
		MapUI.SetActive (true);
		mainText.text = "Map";
		mm.DrawRelics ();
		mm.SetPlayerStuff();
		mm.RefreshSkills();
	}
	public void ViewEvent()
	{
		MapUI.SetActive (false);
		PopUpUI.SetActive (false);
		EventUI.SetActive (true);
	}
	public void ViewShop()
	{
		MapUI.SetActive (false);
		PopUpUI.SetActive (false);
		ShopUI.SetActive (true);
		mainText.text = "Shop";
	}
	public void LoadScenes(string s)
	{
		SceneManager.LoadScene (s);
	}

	public void ToMenu()
	{
		AudioManager.Instance.ChangeMusic("menu");

		Info.playerPosition = mm.playerPos;
		Info.playerHealthMax = fm.playerHealthMax;
		Info.playerEnergyMax = fm.playerEnergyMax;
		Info.playerHealth = fm.playerHealth;
		Info.enPerCycle = fm.energyPerCycle;
		Info.playerLevel = mm.playerLvl;
		Info.playerRank = mm.playerLvlText.text;

		Info.lvlUpgrades [0] = fm.blockingPower;
		Info.lvlUpgrades [1] = fm.shieldBashDelay;
		Info.lvlUpgrades [2] = Convert.ToInt32(fm.betterDodge);
		// smokeDuration is stored in tenths, so 1.5 becomes 15, and the booleans become 0 or 1.
		Info.lvlUpgrades [3] = Mathf.RoundToInt(fm.smokeDuration * 10);
		Info.lvlUpgrades [4] = fm.explosionMax;
		Info.lvlUpgrades [5] = Convert.ToInt32(fm.betterBarrier);
		Info.lvlUpgrades [6] = Convert.ToInt32(fm.betterTimebend);

		for (int i = 0; i < 4; ++i)
		{
			Info.playerSkill[i] = fm.ClassSkill[i];
		}
		// Owned relics are saved as their indices in allRelics, the form ShopManager.Awake reads
		// back. Info.playerRelics is filled for SaveData and cleared again afterwards.
		Info.playerRelics.Clear ();
		for (int i = 0; i < sm.allRelics.Length; ++i)
		{
			if (sm.playerRelicList.Contains(sm.allRelics[i]))
			{
				Info.playerRelics.Add (i);
			}
		}
		sm.playerRelicList.Clear ();

		SaveLoad.SaveData (Info.Hero);
		Info.playerRelics.Clear ();
		SceneManager.LoadScene("Menu");
	}
}
