/*
 * Picks a random event for the player's current position and runs it as a dialog with up to three
 * option buttons. LoadEvent filters the basic and conditional event lists against depth, health,
 * gold and relic count. It then draws one event, weighted by loi, and calls LoadData and
 * LoadButtons. LoadButtons matches the event name and wires each button to a handler. Handlers
 * change FightManager, ShopManager and the static Info values, then either start a fight or call
 * LoadLeave, which turns the first button into Leave. The shared fields r and tempRelic carry
 * values from LoadButtons to the handlers that run later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class EventManager : MonoBehaviour {
	#region Variables
	public FightManager fm;
	public UIManager um;
	public ShopManager shopm;
	public MapManager mm;
	public Animator anime;
	public GameEvent[] allEventsBasic;
	public GameEvent[] allEventsCondition;
	/// <summary>
	/// Holds the Trail of Coins golem odds in percent. It rises by 4 per coin taken, and no code in
	/// this class resets it.
	/// </summary>
	private int trailOfCoinsChance = 0;
	/// <summary>
	/// Holds the event shown last time, which LoadEvent leaves out of the next draw so the same
	/// event never appears twice in a row.
	/// </summary>
	GameEvent lastEvent;
	private List<GameEvent> validEvents = new List<GameEvent> ();
	public GameEvent eventToFire;
	/// <summary>
	/// r is a scratch random value that many handlers overwrite. The Traveling Merchant handlers
	/// read it as the index of the offered relic, so nothing may overwrite it between LoadButtons
	/// and the click.
	/// </summary>
	int r, loi = 0, SumOfLOI = 0;
	/// <summary>
	/// Holds the relic offered by Tooth Fairy or Traveling Merchant, or given by The Deal;
	/// RandomRelic sets it.
	/// </summary>
	Relic tempRelic;
	public GameObject EventUI;
	public Text titleText, descriptionText, playerTexts;
	public Text[] eventOptions = new Text[3];
	public Image eventImage;
	public Sprite[] imageChange;
	public GameObject viewMap;
	public Button[] btn = new Button[3];
	/// <summary>
	/// Holds the containers of the three option buttons, switched on or off to show or hide each
	/// option.
	/// </summary>
	public GameObject[] dis;
	#endregion
	void Awake () {
		// Seeds lastEvent with basic event 3, so that event can't be chosen by the first
		// LoadEvent.
		lastEvent = allEventsBasic[3];
	}
	void Start () {
		btn[0] = btn[0].GetComponent<Button> ();
		btn[1] = btn[1].GetComponent<Button> ();
		btn[2] = btn[2].GetComponent<Button> ();
	}

	//Firing random event
	public void LoadEvent () {
		// An event passes if it hasn't fired yet and depth lies in [(firstSegment-1)*16,
		// lastSegment*16], e.g. segments 2 to 3 allow depth 16 to 48. Its health, gold and
		// relic-count minimums must also be met. Basic events with id -1 skip all of these checks
		// and can repeat.
		validEvents.Clear ();
		for (int i = 0; i < allEventsBasic.Length; i++) {
			if (allEventsBasic[i].id == -1) {
				validEvents.Add (allEventsBasic[i]);
			} else if (!Info.eventsFired[allEventsBasic[i].id] && (allEventsBasic[i].firstSegment - 1) * 16 <= Info.depth && allEventsBasic[i].lastSegment * 16 >= Info.depth && allEventsBasic[i].minHealth <= fm.playerHealth && allEventsBasic[i].minGold <= Info.playerGold && allEventsBasic[i].minRelics <= shopm.playerRelicList.Count) {
				validEvents.Add (allEventsBasic[i]);
			}
		}
		for (int i = 0; i < allEventsCondition.Length; i++) {
			if (!Info.eventsFired[allEventsCondition[i].id] && (allEventsCondition[i].firstSegment - 1) * 16 <= Info.depth && allEventsCondition[i].lastSegment * 16 >= Info.depth && allEventsCondition[i].minHealth <= fm.playerHealth && allEventsCondition[i].minGold <= Info.playerGold && allEventsCondition[i].minRelics <= shopm.playerRelicList.Count) {
				// Besides the shared filter, each conditional event at indices 0 to 5 needs its
				// own extra test. Any entries past index 5 are never added.
				if (i == 0 && Info.depth < 10) {
					validEvents.Add (allEventsCondition[0]);
				}
				if (i == 1 && fm.playerHealth < 20) {
					validEvents.Add (allEventsCondition[1]);
				}
				if (i == 2 && Mathf.Abs ((fm.playerHealthMax) - (fm.playerEnergyMax)) > 9) {
					validEvents.Add (allEventsCondition[2]);
				}
				if (i == 3 && fm.playerHealth < fm.playerHealthMax / 2) {
					validEvents.Add (allEventsCondition[3]);
				}
				// Event 4 needs the player to hold allRelics[1], the relic that the Tooth Fairy
				// handlers remove.
				if (i == 4 && shopm.playerRelicList.Contains (shopm.allRelics[1])) {
					validEvents.Add (allEventsCondition[4]);
				}
				if (i == 5 && Info.depth < 48 && Info.depth > 36) {
					validEvents.Add (allEventsCondition[5]);
				}
			}
		}
		if (validEvents.Contains (lastEvent)) {
			validEvents.Remove (lastEvent);
		}
		// This is a weighted draw. With weights 3, 5 and 2 the sum is 10 and r falls in 0 to 9.
		// For r = 4 the running total goes 3 and then 8, so the second event is chosen. If no
		// event qualifies, nothing is picked and eventToFire keeps its previous value.
		for (int i = 0; i < validEvents.Count (); i++) {
			SumOfLOI += validEvents[i].loi;
		}
		r = Random.Range (0, SumOfLOI);
		// Resets both accumulators because they are fields and would otherwise carry over into the
		// next call.
		SumOfLOI = 0;
		for (int i = 0; i < validEvents.Count (); i++) {
			loi += validEvents[i].loi;
			if (r < loi) {
				eventToFire = validEvents[i];
				// Only events with a non-negative id are marked in Info.eventsFired, so they can't
				// come back later in the run.
				if (eventToFire.id >= 0) {
					Info.eventsFired[eventToFire.id] = true;
				}
				break;
			}
		}
		loi = 0;
		lastEvent = eventToFire;
		LoadData ();
		LoadButtons ();
	}
	//Filling info about event
	public void LoadData () {
		RefreshPlayerTexts ();
		titleText.text = eventToFire.name;
		descriptionText.text = eventToFire.description;
		eventOptions[0].text = eventToFire.option1;
		eventOptions[1].text = eventToFire.option2;
		eventOptions[2].text = eventToFire.option3;
		eventImage.GetComponent<Image> ().sprite = eventToFire.eventImg;
	}

	//Fixing buttons
	public void LoadButtons () {
		// Shows the view-map control while a choice is open; LoadLeave hides it once the outcome
		// is shown.
		viewMap.SetActive (true);


		// Clears the previous event's handlers first, otherwise one click would also fire the old
		// listeners.
		btn[0].onClick.RemoveAllListeners ();
		btn[1].onClick.RemoveAllListeners ();
		btn[2].onClick.RemoveAllListeners ();

		dis[0].SetActive (true);
		dis[1].SetActive (true);
		dis[2].SetActive (true);

		// Hides the third option when the event has no option3 text. Events wired to only two
		// buttons still leave the third container visible if option3 is set.
		if (eventToFire.option3 == string.Empty) {
			dis[2].SetActive (false);
		}

		switch (eventToFire.name) {
			case "Abandoned Room":

				btn[0].onClick.AddListener (AbandonedRoomSearch);
				btn[1].onClick.AddListener (Rest);
				btn[2].onClick.AddListener (LeaveOption);
				break;

			case "Library":

				btn[0].onClick.AddListener (LibraryRead);
				btn[1].onClick.AddListener (Rest);
				btn[2].onClick.AddListener (LeaveOption);
				break;

			case "Hidden Lever":

				btn[0].onClick.AddListener (HiddenLeverUse);
				btn[1].onClick.AddListener (LeaveOption);
				break;

			case "Monk":

				btn[0].onClick.AddListener (MonkHealsYou);
				btn[1].onClick.AddListener (LeaveOption);
				break;

			case "Rainbow Fruit":

				btn[0].onClick.AddListener (RainbowFruitEatIt);
				btn[1].onClick.AddListener (LeaveOption);
				break;

			case "Roofless Room":

				btn[0].onClick.AddListener (RooflessRest);
				btn[1].onClick.AddListener (LeaveOption);
				break;

			case "The Deal":

				btn[0].onClick.AddListener (TheDeal);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Red Eyes In The Darkness":

				btn[0].onClick.AddListener (RedEyesRun);
				btn[1].onClick.AddListener (RedEyesWalk);
				break;
			case "Tooth Fairy":
				// Builds the offer text here, so tempRelic and the shown price of buyPrice + 14
				// match what ToothSell and ToothTrade later apply.
				RandomRelic ();
				descriptionText.text += " \"If you don't want money I can give you " + tempRelic.name + " [ " + tempRelic.description + "]\"";
				eventOptions[0].text = "Sell it. [-Tooth | +" + (tempRelic.buyPrice + 14) + " gold]";
				eventOptions[1].text = "Trade it. [-Tooth | +" + tempRelic.name + "]";
				btn[0].onClick.AddListener (ToothSell);
				btn[1].onClick.AddListener (ToothTrade);
				btn[2].onClick.AddListener (LeaveOption);
				break;
			case "Trail of Coins":
				btn[0].onClick.AddListener (TakeCoin);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Minecart":
				btn[0].onClick.AddListener (RideCart);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Beggar":
				btn[0].onClick.AddListener (Beggar8);
				btn[1].onClick.AddListener (Beggar24);
				btn[2].onClick.AddListener (LeaveOption);
				break;
			case "Sealed Obelisk":
				btn[0].onClick.AddListener (PushObelisk);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Boiling Gold":
				btn[0].onClick.AddListener (GrabBoilingGold);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "The Dark Cult":
				btn[0].onClick.AddListener (StopRitual);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Hidden Training Camp":
				btn[0].onClick.AddListener (HiddenTraining);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Unstable Time Warp":
				btn[0].onClick.AddListener (JumpIn);
				btn[1].onClick.AddListener (LeaveOption);
				break;
			case "Giant Octopus":
				btn[0].onClick.AddListener (PayToll);
				btn[1].onClick.AddListener (RelicToll);
				btn[2].onClick.AddListener (FightOctopus);
				break;
			case "The Ancient Tree":
				btn[0].onClick.AddListener (HowToFight);
				btn[1].onClick.AddListener (HowToTrade);
				btn[2].onClick.AddListener (LeaveOption);
				break;
			case "Temple Of Sacrifice":
				btn[0].onClick.AddListener (SacrificeEnergy);
				btn[1].onClick.AddListener (SacrificeHealth);
				btn[2].onClick.AddListener (SacrificeRelic);
				break;
			case "Traveling Merchant":
				// Picks a random held relic other than allRelics[1] and keeps its index in r for
				// RandomOfferGold and RandomOfferTrade. This needs at least one other relic in the
				// list, or the loop never ends.
				do {
					r = Random.Range (0, shopm.playerRelicList.Count);
				} while (shopm.playerRelicList[r] == shopm.allRelics[1]);
				descriptionText.text += " I'm talking about " + shopm.playerRelicList[r].name + ". I would like to buy it.";
				RandomRelic ();
				descriptionText.text += " If you don't want money I can trade it for " + tempRelic.name + " [ " + tempRelic.description + "]\"";
				eventOptions[0].text = "Sell it. [-" + shopm.playerRelicList[r].name + " | +" + (shopm.playerRelicList[r].buyPrice + 14) + " gold]";
				eventOptions[1].text = "Trade it. [-" + shopm.playerRelicList[r].name + " | +" + tempRelic.name + "]";
				btn[0].onClick.AddListener (RandomOfferGold);
				btn[1].onClick.AddListener (RandomOfferTrade);
				btn[2].onClick.AddListener (LeaveOption);
				break;
			case "Machine":
				btn[0].onClick.AddListener (BuyTicket);
				btn[1].onClick.AddListener (KickMachine);
				break;
		}
	}

	#region Events
	public void AbandonedRoomSearch () {
		if (Random.value < 0.5f) {
			Info.playerGold += 16;
			descriptionText.text = "You found 16 gold coins!";
		} else {
			descriptionText.text = "You couldn't find anything.";
		}
		LoadLeave ();
	}
	void LibraryRead () {
		// Picks one of three book outcomes with equal odds. The skill branch retries until it
		// finds one of skills 0 to 3 whose cooldown isn't already 0.
		r = Random.Range (0, 3);
		if (r == 0) {
			do {
				r = Random.Range (0, 4);
			} while (fm.ClassSkill[r].cooldown == 0);
			descriptionText.text = "You found interesting book about fighting. Your " + fm.ClassSkill[r].name + " now needs 0.1 seconds less to recharge.";
			fm.ClassSkill[r].cooldown -= 0.1f;
		} else if (r == 1) {
			descriptionText.text = "You found fascinating book about human body. Your max health increased by 2.";
			fm.playerHealthMax += 2;
		} else {
			descriptionText.text = "You found an old book about spiritual energy. Your max energy increased by 2.";
			fm.playerEnergyMax += 2;
		}
		LoadLeave ();
	}
	void HiddenLeverUse () {
		// Gives a one in three chance of 30, 40 or 50 gold; otherwise a dart deals 4 to 8 damage.
		// deathCause is set before LoadLeave checks health, so a fatal dart reports it.
		r = Random.Range (0, 3);
		if (r < 1) {
			r = Random.Range (3, 6);
			Info.playerGold += (r * 10);
			descriptionText.text = "You found secret room and in it " + (r * 10) + " gold coins!";
			eventImage.sprite = imageChange[3];
		} else {
			r = Random.Range (4, 9);
			fm.playerHealth -= r;
			Info.deathCause = "Killed by a dart after activating a trap (What a stupid death)";
			HurtPlayer ();
			descriptionText.text = "The moment after you use the lever a dart flies at you! You lost " + r + " health!";
		}
		LoadLeave ();
	}
	void MonkHealsYou () {
		anime.Play ("MonkLight");
		AudioManager.Instance.PlayOnce ("playerHeal");
		// Trades 10% of max health for a full heal, e.g. max 50 becomes 45 with health 45.
		fm.playerHealthMax = Mathf.RoundToInt (fm.playerHealthMax * 0.9f);
		fm.playerHealth = fm.playerHealthMax;
		LoadLeave ();
	}
	void RainbowFruitEatIt () {
		eventImage.sprite = imageChange[0];
		anime.Play ("Heal");
		descriptionText.text = "You feel like something about you changed. You feel more 'equal'";
		// Sets both maxima to half their sum, rounded up, e.g. 30 and 21 both become 26. Current
		// health is clamped to the new maximum.
		int sum = (fm.playerHealthMax + fm.playerEnergyMax);
		fm.playerHealthMax = Mathf.CeilToInt ((float) sum / 2);
		if (fm.playerHealth > fm.playerHealthMax) {
			fm.playerHealth = fm.playerHealthMax;
		}
		fm.playerEnergyMax = Mathf.CeilToInt ((float) sum / 2);
		LoadLeave ();
	}
	void RooflessRest () {
		r = Random.Range (0, 5);
		// Resting at full health costs 6 max HP; otherwise this behaves like the standard Rest.
		if (fm.playerHealth == fm.playerHealthMax) {
			descriptionText.text = "Congratulations. You got yourself a sun stroke. [-6 max HP]";
			HurtPlayer ();
			fm.playerHealthMax -= 6;
			if (fm.playerHealth > fm.playerHealthMax) {
				fm.playerHealth = fm.playerHealthMax;
			}
			LoadLeave ();
		} else {
			Rest ();
		}
	}
	//What can you get for 20% of your max hp?
	void TheDeal () {
		// Rounds up, so max health 41 becomes 33 (32.8 rounded up).
		fm.playerHealthMax = Mathf.CeilToInt (fm.playerHealthMax * 0.8f);
		RandomRelic ();
		shopm.AddRelicToFM (tempRelic);
		descriptionText.text = "I hope you like it. No refunds. [You obtained " + tempRelic.name + " [" + tempRelic.description + "]]";
		LoadLeave ();
	}
	void RedEyesRun () {
		descriptionText.text = "As you start to run the owner of red eyes rushes towards you. It's a faster than you.";
		// Swaps the first button to a fight and hides the other two, leaving fighting as the only
		// choice.
		btn[0].onClick.RemoveAllListeners ();
		btn[0].onClick.AddListener (FightRedEyes);
		eventOptions[0].text = "Before you can reach the exit you have to-";
		dis[1].SetActive (false);
		dis[2].SetActive (false);
	}
	void RedEyesWalk () {
		descriptionText.text = "You somehow managed to reach exit. Red eyes are still staring.";
		LoadLeave ();
	}
	public void FightRedEyes () {
		um.EventUI.SetActive (false);
		fm.StartFight ("EventRedEyes");
	}
	void ToothSell () {
		// Pays the same buyPrice + 14 that LoadButtons showed and removes allRelics[1] from the
		// list directly.
		Info.playerGold += tempRelic.buyPrice + 14;
		descriptionText.text = "You sold tooth for " + (tempRelic.buyPrice + 14) + " gold";
		shopm.playerRelicList.Remove (shopm.allRelics[1]);
		LoadLeave ();
	}
	void ToothTrade () {
		shopm.playerRelicList.Remove (shopm.allRelics[1]);
		shopm.AddRelicToFM (tempRelic);
		descriptionText.text = "You traded tooth for " + tempRelic.name + " [" + tempRelic.description + "]";
		LoadLeave ();
	}
	void TakeCoin () {
		Info.playerGold++;
		// Rolls 1 to 100 and starts the golem when the roll is below the chance. At 0 that never
		// happens; at 4 only rolls 1 to 3 trigger it. The chance then grows by 4 per coin taken.
		if (Random.Range (1, 101) < trailOfCoinsChance) {
			GoldenGolem ();
		} else {
			descriptionText.text = "You took the coin. But you can see another one lying near.";
			trailOfCoinsChance += 4;
			eventOptions[0].text = "Pick it up. [+1gold | " + trailOfCoinsChance + "% ???]";
		}
		// This handler doesn't call LoadLeave, so the pick-up button stays and can be clicked
		// again.
		RefreshPlayerTexts ();
	}
	void GoldenGolem () {
		descriptionText.text = "While collecting money you bumped into something. You look up. It's golem. Golden golem. Also angry.";
		// Leaves button 0 with no listener, so further clicks on the coin option do nothing while
		// the golem is shown.
		btn[0].onClick.RemoveAllListeners ();
		eventOptions[0].text = "[Spam prevention]";
		btn[1].onClick.RemoveAllListeners ();
		eventOptions[1].text = "It would be a great moment to prepare to-";
		btn[1].onClick.AddListener (GoldenGolemFight);
	}
	void GoldenGolemFight () {
		um.EventUI.SetActive (false);
		fm.StartFight ("EventToC");
	}
	void RideCart () {
		descriptionText.text = "You pushed the cart and jumped inside, after a few seconds you started to get momentum. You could say it was a nice ride, but since you didn't knew where the tracks end you didn't bother about breaks resulting in a crash at the end of the tracks. You didn't took any damage. Moreover you found a chest with gold in it! [+60 gold]";
		Info.playerGold += 60;
		// Moves four depth units forward and resets the map position, as JumpIn does in the other
		// direction.
		Info.depth += 4;
		mm.playerPos = 0;
		LoadLeave ();
	}
	void Beggar8 () {
		Info.playerGold -= 8;
		Info.playerKarma++;
		descriptionText.text = "\"Thank you Sir!\" - Says beggar. You should be going now.";
		LoadLeave ();
	}
	void Beggar24 () {
		Info.playerGold -= 24;
		Info.playerKarma += 2;
		descriptionText.text = "\"You have my Hero!\" - says Beggar with smile on his face. You should get going.";
		LoadLeave ();
	}
	void PushObelisk () {
		eventImage.sprite = imageChange[1];
		descriptionText.text = "You gave obelisk a little push resulting in shattering it everywhere. The shards started fuming and created some dark creature which started rushing toward you!";
		btn[0].onClick.RemoveAllListeners ();
		btn[0].onClick.AddListener (FightDarkness);
		eventOptions[0].text = "[Fight]";
		dis[1].SetActive (false);
	}
	public void FightDarkness () {
		um.EventUI.SetActive (false);
		fm.StartFight ("EventDarkness");
	}
	void GrabBoilingGold () {
		// Doesn't call LoadLeave, so button 0 stays wired and the player can grab again. Each grab
		// gives 8 to 12 gold and costs 3 to 6 HP, and RefreshPlayerTexts checks for death.
		HurtPlayer ();
		r = Random.Range (8, 13);
		descriptionText.text = "You managed to grab " + r + " gold coins.";
		Info.playerGold += r;
		r = Random.Range (3, 7);
		descriptionText.text += " But while doing it you lost " + r + " HP.";
		fm.playerHealth -= r;
		eventOptions[0].text = "Grab some more. [- 3-6HP | + 8-12 gold].";
		Info.deathCause = "Killed by greed. Don't you value your life more than money? Sad.";
		RefreshPlayerTexts ();
	}

	void StopRitual () {
		descriptionText.text = "You charge at the cultists. Their Guard stands in your way.";
		dis[1].SetActive (false);
		btn[0].onClick.RemoveAllListeners ();
		eventOptions[0].text = "[Fight]";
		btn[0].onClick.AddListener (DemonGuardFight);
	}
	void DemonGuardFight () {
		um.EventUI.SetActive (false);
		fm.StartFight ("EventCult");
	}
	void HiddenTraining () {
		eventImage.sprite = imageChange[2];
		descriptionText.text = "Masked man showed you way to hidden training camp. You trained until your session was over.";
		Info.playerGold -= 60;
		if (Random.value < 0.5f) {
			fm.playerEnergyMax += 2;
			descriptionText.text += "You gained + 2 maxEN!\n";
		} else {
			fm.playerHealthMax += 2;
			descriptionText.text += "You gained + 2 maxHP!\n";
		}
		// Picks one of skills 0 to 2. A damaging skill gains +1 damage. Otherwise a cooldown of at
		// least 2 seconds loses 1 second, except on Timebend. If neither applies, nothing changes.
		r = Random.Range (0, 3);
		if (fm.ClassSkill[r].damage != 0) {
			fm.ClassSkill[r].damage += 1;
			descriptionText.text += "+ 1 damage on " + fm.ClassSkill[r].name;
		} else if (fm.ClassSkill[r].cooldown >= 2f && fm.ClassSkill[r].name != "Timebend") {
			fm.ClassSkill[r].cooldown -= 1;
			descriptionText.text += "- 1s of cooldown on " + fm.ClassSkill[r].name;
		}
		LoadLeave ();
	}
	void JumpIn () {
		fm.playerHealthMax -= 10;
		anime.Play ("TimeTravel");
		// Clamps current health after the -10 max. Going back 4 depth units can put the player
		// into an earlier segment.
		if (fm.playerHealth > fm.playerHealthMax) {
			fm.playerHealth = fm.playerHealthMax;
		}
		Info.depth -= 4;
		mm.playerPos = 0;
		LoadLeave ();
	}
	void PayToll () {
		Info.playerGold -= 80;
		descriptionText.text = "You paid 80 gold. Giant Octopus uncovers exit. It seems you are free to go.";
		LoadLeave ();
	}
	void RelicToll () {
		Relic tempr;
		// Takes a random held relic; this needs the relic list to be non-empty, or the index is
		// out of range.
		int index = Random.Range (0, shopm.playerRelicList.Count);
		tempr = shopm.playerRelicList[index];
		shopm.RemoveRelicFromFM (tempr);
		descriptionText.text = "You gave away " + tempr.name + ". Giant Octopus uncovers exit. It seems you are free to go.";
		LoadLeave ();
	}
	void FightOctopus () {
		um.EventUI.SetActive (false);
		fm.StartFight ("EventOctopus");
	}
	void HowToFight () {

		// Lowers the cooldown of skills 0 to 3 by 0.2 seconds, never below 0, and takes 20% off
		// both maxima.
		for (int i = 0; i < 4; i++) {
			fm.ClassSkill[i].cooldown -= 0.2f;
			if (fm.ClassSkill[i].cooldown < 0) {
				fm.ClassSkill[i].cooldown = 0;
			}
		}
		fm.playerHealthMax = Mathf.RoundToInt (fm.playerHealthMax * 0.8f);
		fm.playerEnergyMax = Mathf.RoundToInt (fm.playerEnergyMax * 0.8f);
		descriptionText.text = "You have mastered the art of fighting.";
		LoadLeave ();
	}

	void HowToTrade () {
		// Integer division rounds down, e.g. 25 gold becomes 12.
		Info.playerGold /= 2;
		Info.cheapRelic = true;
		descriptionText.text = "You have mastered the art of haggling.";
		LoadLeave ();
	}
	void SacrificeEnergy () {
		fm.playerEnergyMax = Mathf.RoundToInt (fm.playerEnergyMax * 0.66f);
		fm.energyPerCycle += 1;
		descriptionText.text = "[You feel new energy surging through your body]";
		LoadLeave ();
	}
	void SacrificeHealth () {
		fm.playerHealthMax = Mathf.RoundToInt (fm.playerHealthMax * 0.9f);
		// Adds half of the reduced maximum, e.g. max 60 becomes 54 and heals 27. LoadLeave then
		// clamps any overflow.
		fm.playerHealth += Mathf.RoundToInt ((float) fm.playerHealthMax / 2);
		HealPlayer ();
		descriptionText.text = "[You feel like a snake throwing away his old skin]";
		LoadLeave ();
	}
	void SacrificeRelic () {
		Relic tempr;
		int index = Random.Range (0, shopm.playerRelicList.Count);
		tempr = shopm.playerRelicList[index];
		shopm.RemoveRelicFromFM (tempr);
		descriptionText.text = "[You have been blessed with money for offering " + tempr.name + "]";
		Info.playerGold += 80;
		LoadLeave ();
	}
	void RandomOfferGold () {
		// r is the index that LoadButtons chose for the Traveling Merchant, so this sells that
		// same relic at the price shown.
		Info.playerGold += shopm.playerRelicList[r].buyPrice + 14;
		shopm.RemoveRelicFromFM (shopm.playerRelicList[r]);
		descriptionText.text = "\"Thanks friend, Farewell\"";
		LoadLeave ();
	}
	void RandomOfferTrade () {
		shopm.AddRelicToFM (tempRelic);
		shopm.RemoveRelicFromFM (shopm.playerRelicList[r]);
		descriptionText.text = "\"Thanks friend, Farewell\"";
		LoadLeave ();
	}
	void BuyTicket () {
		Info.playerGold -= 20;
		EndMachine ();
	}
	void KickMachine () {
		dis[1].SetActive (false);
		btn[0].onClick.RemoveAllListeners ();
		descriptionText.text = "You kicked machine. It starts to growl. It looks like it's a mimic! You prepare to fight.";
		eventOptions[0].text = "[Fight]";
		btn[0].onClick.AddListener (MimicFight);
	}
	public void MimicFight (){
		um.EventUI.SetActive (false);
		fm.StartFight ("Mimic");
	}
	void EndMachine () {
		descriptionText.text = " Machine starts to vibrate intensively. After a few seconds machine falls on the floor and stops. You can pass now.";
		eventImage.sprite = imageChange[4];
		LoadLeave ();
	}
	#endregion

	//Anim
	void HurtPlayer () {
		// Plays the animation and sound only; callers change health themselves.
		anime.Play ("Hurt");
		AudioManager.Instance.PlayOnce ("playerHurt");
	}
	void HealPlayer () {
		anime.Play ("Heal");
		AudioManager.Instance.PlayOnce ("playerHeal");
	}
	void RefreshPlayerTexts () {
		// Checks for death whenever the stats are redrawn. An Ankh revives the player at half max
		// health and is used up; without one, the run ends and the hero's save is deleted.
		if (fm.playerHealth <= 0) {
			// SingleOrDefault throws if the list holds two relics named Ankh, so the lookup needs
			// names to be unique.
			if (shopm.playerRelicList.SingleOrDefault (relic => relic.name == "Ankh") != null) {
				// Integer division happens before rounding, e.g. max 45 revives at 22.
				fm.playerHealth = Mathf.RoundToInt (fm.playerHealthMax / 2);
				Relic ankh = shopm.playerRelicList.SingleOrDefault (relic => relic.name == "Ankh");
				shopm.playerRelicList.Remove (ankh);
				descriptionText.text += "Ankh used itself saving your life!";
				anime.Play ("Heal");
			} else {
				Info.gameResult = 0;
				GameObject.Find ("Canvas").GetComponent<Animator> ().Play ("Death");

				SaveLoad.DeleteData (Info.Hero);

			}
		}
		mm.playerHealth.text = fm.playerHealth + "/" + fm.playerHealthMax + " HP";
		mm.playerEnergy.text = fm.playerEnergyMax + " Energy";
		mm.playerGold.text = "Gold: " + Info.playerGold;
		// Copies the map's stat lines into the event panel, so both panels show the same values.
		playerTexts.text = mm.playerHealth.text + "\n";
		playerTexts.text += mm.playerEnergy.text + "\n";
		playerTexts.text += mm.playerGold.text;
	}
	//Options Default
	void Rest () {
		HealPlayer ();
		// Heals 6 to 8 HP, doubled to 12 to 16 with the Sleeping Bag. Health is capped at the
		// maximum, and no healing happens when already full.
		r = Random.Range (6, 9);
		if (shopm.playerRelicList.SingleOrDefault (relic => relic.name == "Sleeping Bag") != null) {
			r *= 2;
		}
		if (fm.playerHealth >= fm.playerHealthMax) {
			descriptionText.text = "That was nice. But next time rest if you are injured.";
		} else if (fm.playerHealth + r > fm.playerHealthMax) {
			fm.playerHealth = fm.playerHealthMax;
			descriptionText.text = "That was nice. You can't get any better.";
		} else {
			fm.playerHealth += r;
			descriptionText.text = "That was nice. You regenerated " + r + " health points.";
		}
		LoadLeave ();
	}

	void LoadLeave () {
		// Clamps health first, since several handlers raise health or lower the maximum without
		// clamping.
		if (fm.playerHealth > fm.playerHealthMax) {
			fm.playerHealth = fm.playerHealthMax;
		}
		RefreshPlayerTexts ();
		viewMap.SetActive (false);
		// Turns the first button into Leave and hides the other two, so each outcome offers only
		// one exit.
		btn[0].onClick.RemoveAllListeners ();
		btn[0].onClick.AddListener (LeaveOption);
		eventOptions[0].text = "Leave. [Leave]";
		dis[1].SetActive (false);
		dis[2].SetActive (false);

	}

	void LeaveOption () {

		um.LoadMapUI ();

	}

	void RandomRelic () {
		do {
			// Indices 0 and 1 are never offered. The relic must not already be owned, and depth
			// must lie strictly inside (firstSegment-1)*16 to lastSegment*16, e.g. 17 to 47 for
			// segments 2 to 3. The loop needs at least one such relic to end.
			int index = Random.Range (2, shopm.allRelics.Length);
			tempRelic = shopm.allRelics[index];
		} while (shopm.playerRelicList.Contains (tempRelic) || (tempRelic.firstSegment - 1) * 16 >= Info.depth || tempRelic.lastSegment * 16 <= Info.depth);
	}
}
