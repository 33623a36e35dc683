/*
 * Runs the shop panel. It offers four relics that fit the current depth and are not yet owned,
 * sells healing at 2 gold per HP, and applies bought relics to the FightManager on the same
 * object. LoadShop must run before ChooseRelic or BuyButton, because it creates the glow marker
 * and sets chosenRelic, and LeaveShop destroys the glow. playerRelicList is the owned set: Awake
 * rebuilds it, it filters the offer, and it blocks repeat purchases.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine;

public class ShopManager : MonoBehaviour
{
	FightManager fm;
	UIManager um;

	public Text healthText;
	public Text maxHealth;
	public GameObject moreMoneyHeal;

	public Text playerGold;
	public Text buyPrice;
	Image itemImg;
	public GameObject[] item = new GameObject[4];
	public Text itemName;
	public Text itemDescription;

	List<Relic> shopList = new List<Relic>();
	List<Relic> shopListValid = new List<Relic>();
	public Relic[] allRelics;
	public Relic[] relic = new Relic[4];
	public Relic dummyRelic;
	
	public Vector3 activeVec;
	public GameObject toSpawn;
	GameObject glow;

	public Sprite buyDoneImg;
	public GameObject moreMoney;

	Relic chosenRelic;
	int chosenItem;
	public List<Relic> playerRelicList = new List<Relic>();

	// Use this for initialization
	void Awake () 
	{
		fm = gameObject.GetComponent<FightManager>();
		um = gameObject.GetComponent<UIManager>();

		// Info.playerRelics holds indices into allRelics, so allRelics must keep the order it had
		// when the indices were saved.
		for (int i = 0; i < Info.playerRelics.Count; ++i)
		{
			playerRelicList.Add (allRelics[Info.playerRelics [i]]);
		}
	}
	public void LoadShop()
	{
		if (Info.playerGold >= 200)
		{
			GooglePlayManager.Instance.UnlockAchievement ("ACHIEVEMENT_RICH_BANDIT_ID");
		}

		glow = Instantiate (toSpawn, new Vector3(0f, 0f, 0f), Quaternion.Euler (0f, 0f, 0f));
		glow.transform.SetParent (GameObject.FindGameObjectWithTag("shopUI").transform, false);
		glow.GetComponent<RectTransform> ().sizeDelta = new Vector2 (170f, 170f);

		healthText.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
		RefreshMaxHealth ();

		moreMoney.SetActive (true);

		shopList.Clear ();
		shopListValid.Clear ();
		for (int i = 0; i < allRelics.Count(); ++i)
		{
			// This is the same 16-depth segment rule as for enemies, so a relic with segments 1 to
			// 2 is offered at depths 0 through 32.
			if (!playerRelicList.Contains(allRelics[i]) && (allRelics[i].firstSegment - 1) * 16 <= Info.depth && allRelics[i].lastSegment * 16 >= Info.depth)
			{
				shopList.Add (allRelics[i]);
			}
		}
		// More than four candidates get a random distinct pick. Four or fewer are shown in order,
		// with dummyRelic filling the empty slots.
		if (shopList.Count() > 4)
		{
			GetRandomRelics();
		}
		else
		{
			for (int i = 0; i < 4; ++i)
			{
				if (i < shopList.Count())
				{
					relic[i] = shopList[i];
				}
				else
				{
					relic[i] = dummyRelic; //if there is less than 4 valid relics
				}
			}
		}
		for (int i = 0; i < 4; ++i)
		{
			item [i].SetActive(true);
			item [i].GetComponent<Image>().sprite = relic [i].relicImg;
		}
		playerGold.text = "Gold: " + Info.playerGold.ToString();

		glow.transform.position = item [0].transform.position;
		buyPrice.text = "Price: " +  relic [0].buyPrice.ToString();
		// With cheapRelic the shown price is 80% of the price, rounded, so 75 becomes 60.
		if (Info.cheapRelic)
		{
			buyPrice.text = "Price: " + Mathf.RoundToInt(relic[0].buyPrice * 0.8f).ToString();
		}
		itemDescription.text = relic [0].description;
		itemName.text = relic [0].name;
		chosenRelic = relic [0];
		chosenItem = 0;
	}
	public void ChooseRelic(int x)
	{
		glow.transform.position = item [x].transform.position;
		itemDescription.text = relic [x].description;
		itemName.text = relic [x].name;
		buyPrice.text = "Price: " +  relic [x].buyPrice.ToString();
		if (Info.cheapRelic)
		{
			buyPrice.text = "Price: " + Mathf.RoundToInt(relic[x].buyPrice * 0.8f).ToString();
		}
		chosenRelic = relic [x];
		chosenItem = x;
	}
	/// <summary>
	/// Draws again until four distinct relics are in shopListValid. LoadShop calls this only with
	/// more than four candidates, so each pass can find a new relic.
	/// </summary>
	void GetRandomRelics()
	{
		for (int i = 0; i < 4; ++i)
		{
			int r = UnityEngine.Random.Range (0, shopList.Count());
			Relic a = shopList [r];
			while (shopListValid.Contains (a))
			{
				r = UnityEngine.Random.Range (0, shopList.Count());
				a = shopList [r];
			}
			shopListValid.Add (a);
		}
		for (int i = 0; i < 4; ++i)
		{
			relic [i] = shopListValid [i];
		}
	}
	public void HealOneButton()
	{
		Heal (1);
	}
	public void HealMaxButton()
	{
		// Heals as many HP as half the gold pays for, capped at the missing HP. With 9 gold and 10
		// missing, cash is 4, so 4 HP cost 8 gold.
		int cash = Mathf.FloorToInt(Info.playerGold / 2);
		int hpNeeded = fm.playerHealthMax - fm.playerHealth;
		if (cash >= hpNeeded)
		{
			Heal (hpNeeded);
		}
		else
		{
			Heal(cash);
		}
	}
	void Heal(int heal)
	{
		// At full health only the max-health hint plays. Otherwise the player needs 2 gold, the
		// price of one HP, before heal * 2 is charged.
		if (fm.playerHealth != fm.playerHealthMax)
		{

			if (Info.playerGold >= 2)
			{
				Info.playerGold -= heal *2;
				fm.playerHealth += heal;
				healthText.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
				playerGold.text = "Gold: " + Info.playerGold.ToString ();
			}
			else
			{
				moreMoneyHeal.GetComponent<ShopHealAnimation>().MoreMoney();
			}
		}
		else
		{
			moreMoneyHeal.GetComponent<ShopHealAnimation>().MaxHealth();
		}
		RefreshMaxHealth ();

	}
	public void BuyButton()
	{
		if (!playerRelicList.Contains(chosenRelic))
		{
			// A relic that is already owned is ignored. Otherwise the full or discounted price
			// must be covered, or the money hint plays.
			if (!Info.cheapRelic && Info.playerGold >= chosenRelic.buyPrice)
			{
				Info.playerGold -= chosenRelic.buyPrice;
				BuyRelic();
			}
			else if (Info.cheapRelic && Info.playerGold >= chosenRelic.buyPrice * 0.8)
			{
				Info.playerGold -= Mathf.RoundToInt(chosenRelic.buyPrice * 0.8f);
				BuyRelic();
			}
			else
			{
				moreMoney.GetComponent<MoneyAnimation>().MoreMoney();
			}
		}
	}
	void BuyRelic()
	{
		GooglePlayManager.Instance.UnlockAchievement ("ACHIEVEMENT_BUY_SOMETHING_ID");
		playerGold.text = "Gold: " + Info.playerGold.ToString ();
		AddRelicToFM (chosenRelic);
		RefreshMaxHealth ();
		// Hiding the slot takes it off the shelf, and ownership in playerRelicList also blocks a
		// second purchase.
		item [chosenItem].SetActive (false);
	}
	public void AddRelicToFM(Relic rel)
	{
		// Only Magenta Apple and Icterine Ring change fighter stats, and other relics are only
		// recorded. RemoveRelicFromFM undoes the same changes and clamps health to the lowered
		// maximum.
		switch (rel.name)
		{
		case "Magenta Apple":
			fm.playerHealthMax += 20;
			healthText.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
			break;
		case "Icterine Ring":
			fm.energyPerCycle += 1;
			break;


		}
		playerRelicList.Add (rel);
	}
	public void RemoveRelicFromFM(Relic rel)
	{
		switch (rel.name)
		{
		case "Magenta Apple":
			fm.playerHealthMax -= 20;
			if (fm.playerHealth > fm.playerHealthMax)
			{
				fm.playerHealth = fm.playerHealthMax;
			}
			healthText.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
			break;
		case "Icterine Ring":
			fm.energyPerCycle -= 1;
			break;


		}
		playerRelicList.Remove (rel);
	}
	public void LeaveShop()
	{
		Destroy (glow);
		moreMoney.GetComponent<Text>().enabled = false;
		moreMoneyHeal.GetComponent<Text>().enabled = false;
		um.LoadMapUI ();
	}
	/// <summary>
	/// The label shows the largest heal the player can afford, the smaller of missing HP and gold /
	/// 2. For example, 30 missing with 21 gold shows "10HP | 20 gold".
	/// </summary>
	public void RefreshMaxHealth()
	{
		if (fm.playerHealth != fm.playerHealthMax)
		{
			if (Info.playerGold > 1)
			{
				int hpNeeded = fm.playerHealthMax - fm.playerHealth;
				int cash = Mathf.FloorToInt(Info.playerGold / 2);
				if (hpNeeded < cash)
				{
					maxHealth.text = hpNeeded + "HP | " + hpNeeded * 2 + " gold";
				}
				else
				{
					maxHealth.text = cash + "HP | " + cash * 2 + " gold";
				}
			}
			else
			{
				maxHealth.text = "No money";
			}
		}
		else
		{
			maxHealth.text = "Max health";
		}
	}
}
