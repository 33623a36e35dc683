/*
 * Runs a real-time fight between the player's hero and one enemy, driving timers, energy, skill
 * cooldowns and relic effects from Unity's frame callbacks. StartFight loads the enemy through
 * PrepareEnemy, resets per-fight state, applies relic setup and plays the "StartFight" animation.
 * Nothing happens in FixedUpdate or Update until SetFightTrue sets isFighting. FixedUpdate counts
 * down the enemy timer and raises the Animator's Attack flag; the animation then reaches
 * EnemyAttack, which sends damage through EnemyAttackAttack. Update turns swipes into skills
 * through AttackEnemy, IsDead stops the fight and starts the death animation, and EnemyDied then
 * either chains another fight or hands out loot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class FightManager : MonoBehaviour {
    /// <summary>
    /// Gates FixedUpdate and Update. SetFightTrue sets it, and IsDead or the player's death clears
    /// it, so timers and swipe handling are frozen outside a fight.
    /// </summary>
    public bool isFighting;

    public SwipeManager sm;
    public UIManager um;
    public MapManager mm;
    public ShopManager shopm;

    //GoogleAPI Achievements
    public bool takenodmg;
    /// <summary>
    /// Health captured in StartFight. EnemyDied compares the final health with it for the
    /// healed-in-fight achievement, and uses takenodmg (cleared by any hit in EnemyAttackAttack)
    /// for the no-damage one.
    /// </summary>
    public int startHealth;

    //PopUP
    public GameObject dmgAnime;
    /// <summary>
    /// Loot popup that Loot fills and ClosePopUpUI hides. popText is cleared only in StartFight;
    /// Loot and an Ankh revive both append to it, so a revive line and the later loot lines appear
    /// in the same popup.
    /// </summary>
    public GameObject popUpUI;
    public Text popLogo;
    public Text popText;
    public GameObject popClose;

    //AlertText
    List<string> InfoBoxList;
    /// <summary>
    /// Rebuilt by Alert from InfoBoxList, which keeps only the latest four messages; the list is
    /// created in Awake and cleared in EnemyDied.
    /// </summary>
    public Text alertText;

    //Defense
    public bool isBlocking; //Jezeli true, to gracz blokuje
    /// <summary>
    /// Knight damage reduction while blocking and Shield Bash enemy delay in seconds, both read
    /// from Info.lvlUpgrades in Awake.
    /// </summary>
    public int blockingPower;
    public int shieldBashDelay;

    //MessClassS - Smoke
    public GameObject smoke;
    /// <summary>
    /// Counts down in FixedUpdate. While isSmoking is true the enemy timer is frozen and no attack
    /// animation starts; smoke ends once the timer drops below zero.
    /// </summary>
    public float smokeTimer;
    public bool isSmoking;
    //MessClassW - Dodge
    public float dodgeTimer;
    /// <summary>
    /// While isDodging is true, EnemyAttack ignores the hit. With betterDodge, a successful dodge
    /// refunds the Dodge skill's energy cost.
    /// </summary>
    public bool isDodging;
    public bool betterDodge;
    //Messclass ustawienia smoke
    public float smokeDuration;
    /// <summary>
    /// Explosion stacks gained this fight, capped at explosionMax. Each stack adds 1 damage and 0.2
    /// s of cooldown to Explosion, and half a second of enemy delay to Lightning. ResetAll sets it
    /// back to 0.
    /// </summary>
    public int explosionCouter;
    //MessClassA_Barrier
    public float barrierTimer;
    /// <summary>
    /// Mage Barrier state, lasting as long as barrierTimer. It halves incoming damage, lowers the
    /// player's own skill damage by 1 and suppresses the damage-taken animation.
    /// </summary>
    public bool isBarrierUp;
    public int explosionMax;
    public bool betterBarrier;
    /// <summary>
    /// When set, Timebend pushes the enemy timer back by 2 s if the cooldown it gathers onto its
    /// own slot exceeds 8 s.
    /// </summary>
    public bool betterTimebend;

    #region Enemy
    private Enemy en; //wrog to bieżący enemy
    public Text enemyName;
    public Image enemyImg;
    /// <summary>
    /// Shows a coarse countdown label, or the exact seconds when Robotic Eye or The Mask is owned.
    /// </summary>
    public Text TimerText;

    /// <summary>
    /// Current enemy stats for this fight. PrepareEnemy copies them from the enemy record, and
    /// enemy powers and relics change them during the fight.
    /// </summary>
    public int enemyHealth;
    public Text enemyHealthText;
    public int enemyArmor;
    public Text enemyArmorText;
    int enemyDamage;
    public Text enemyDamageText;
    string enemySkill;
    public Text enemySkillText;
    /// <summary>
    /// Seconds until the next enemy attack. FixedUpdate counts it down and EnemyAttack refills it
    /// from enemyInterval. Several enemies shorten enemyInterval as the fight goes on, which speeds
    /// up every later attack.
    /// </summary>
    float enemyTimer;
    public float enemyInterval;

    #region enemy Properties
    /// <summary>
    /// Toggled after each enemy attack. For doubleAttack enemies and Frost Troll, a false value
    /// makes the next attack come after only 0.5 s, so attacks arrive in pairs.
    /// </summary>
    public bool doubleattack; // do potworów które atakują dwa razy w rządzie
    /// <summary>
    /// For enemies with the phantom power, player hits alternate between a landed hit and a miss. A
    /// landed hit sets this true; the next hit then misses and clears it.
    /// </summary>
    public bool phantomDodge; // do unikania ataków Phantom'a
    /// <summary>
    /// Counts Tentacle fights in a chain. EnemyDied starts another EventOctopus fight while it is
    /// between 1 and 7 and an Octogod fight at 8 or more. PrepareEnemy clears it when Octogod
    /// appears.
    /// </summary>
    public int tentacleCounter;
    #endregion

    #endregion

    #region Player
    /// <summary>
    /// Four skill slots indexed by swipe: 0 right, 1 left, 2 up, 3 down, as mapped in Update.
    /// SkillCD holds the seconds left per slot and SkillText shows "Ready" or the countdown. Update
    /// requires that text to equal "Ready" before a skill can be used.
    /// </summary>
    public Skill[] ClassSkill = new Skill[4];
    public Text[] SkillText = new Text[4];
    float[] SkillCD = new float[] { 0, 0, 0, 0 };

    /// <summary>
    /// Loaded from Info in Awake. Energy can rise above playerEnergyMax through relics or refunds;
    /// the energy text is tinted yellow while it does.
    /// </summary>
    public int playerHealthMax;
    public int playerHealth;
    public Text playerHealthText;
    public int playerEnergyMax;
    int playerEnergy;
    public Text playerEnergyText;
    /// <summary>
    /// Energy added once per second by FixedUpdate.
    /// </summary>
    public int energyPerCycle;

    /// <summary>
    /// One-second countdown for energy regeneration.
    /// </summary>
    float EnergyTimer = 1f;
    #endregion

    #region RelicHandling
    /// <summary>
    /// Per-slot use counts, capped at 10 while The Battery is owned. Each stack takes 0.1 s off
    /// that slot's cooldown in SetPlayerCooldown, so 10 stacks save 1 s.
    /// </summary>
    public int[] theBatteryStacks = { 0, 0, 0, 0 }; //do theBattery, ilość ataków
    /// <summary>
    /// Raised on every hit the player takes while Crimson Ring is owned. At 4 or more, the next
    /// landed attack heals up to 4 HP and resets it.
    /// </summary>
    public int crimsonRingCounter;
    /// <summary>
    /// Remaining hits that Blue LED Diode reduces by 2; set back to 3 each fight. If charges are
    /// left when the enemy dies, an achievement unlocks.
    /// </summary>
    public int blueDiodeCounter = 3;
    /// <summary>
    /// [0] is set when the player is hit and doubles the player's next attack; [1] is set when the
    /// player lands a hit and doubles the next damage the player takes.
    /// </summary>
    public bool[] doubleEdgedSword = new bool[2]; //do Double Edged Sword
    /// <summary>
    /// True once Nullifier has absorbed its single hit this fight.
    /// </summary>
    public bool nullified; //do Nullifiera
    /// <summary>
    /// Donation Box effects, set in StartFight: 0.1 s off every cooldown per 20 gold, up to 0.5 s,
    /// and +1 damage at 100 gold or more.
    /// </summary>
    public float donationCooldown; //do damage modifiera
    public int donationDamage;
    public float yellowDiodeTimer;
    /// <summary>
    /// Cleared for each fight. Glass Shard, Necklace of Rage and Red LED Diode act only while it is
    /// false, and the first landed hit sets it.
    /// </summary>
    public bool firstAttackFired; //wiadomo, do pierwszego ataku...
    /// <summary>
    /// Slot whose cooldown shows "???" while The Mask is owned. ResetAll sets 5, which matches no
    /// slot; StartFight then picks 0 to 3 if the relic is owned.
    /// </summary>
    public int theMaskSkill;
    /// <summary>
    /// Output of ChooseRandomRelic, read by Loot right after a true result.
    /// </summary>
    public Relic randomRelic;
    /// <summary>
    /// Total damage taken this fight; Sacrifice Stone and Green LED Diode use it in Loot.
    /// </summary>
    public int healthLostThisFight; //do Sacrifice stone
    #endregion

    #region Animations
    /// <summary>
    /// Animator targets: shield for the Knight's block, skillAnimation for attack effects,
    /// skillAnimationBig for full-screen effects such as DamageTaken, Barrier and DodgeGrey.
    /// </summary>
    public GameObject shield;
    public GameObject skillAnimation; // 1m atak
    public GameObject skillAnimationBig; //np coś co wychodzi na połowę ekranu
    #endregion
    #region Awake&Start
    /// <summary>
    /// Copies the chosen hero's skills, stats and upgrades from Info once, before any fight. The
    /// upgrade flags use Convert.ToBoolean, so any nonzero level turns them on.
    /// </summary>
    void Awake() {
        for (int i = 0; i < 4; i++) {
            ClassSkill[i] = Info.playerSkill[i];
        }
        if (Info.Hero == 0) {
            shield.GetComponent<Image>().enabled = true;
        } //tarcza wlaczona

        InfoBoxList = new List<string>();

        playerHealthMax = Info.playerHealthMax;
        playerEnergyMax = Info.playerEnergyMax;
        playerHealth = Info.playerHealth;

        // Order in lvlUpgrades: block power, shield bash delay, better dodge, smoke duration in
        // tenths (15 becomes 1.5 s), explosion cap, better barrier, better timebend.
        blockingPower = Info.lvlUpgrades[0];
        shieldBashDelay = Info.lvlUpgrades[1];
        betterDodge = Convert.ToBoolean(Info.lvlUpgrades[2]);
        smokeDuration = Info.lvlUpgrades[3] / 10f;
        explosionMax = Info.lvlUpgrades[4];
        betterBarrier = Convert.ToBoolean(Info.lvlUpgrades[5]);
        betterTimebend = Convert.ToBoolean(Info.lvlUpgrades[6]);

        energyPerCycle = Info.enPerCycle; //założenie 1.

        smokeTimer = 0;
        tentacleCounter = 0;
    }
    #endregion

    /// <summary>
    /// Category passed to StartFight. It selects the enemy in PrepareEnemy, boss scaling, whether
    /// Small Glass Bell suppresses enemy powers, and the loot table.
    /// </summary>
    string currentEnemyType;
    /// <summary>
    /// PrepareEnemy must run first, because the tentacle check reads the new enemy and the relic
    /// texts below show its values.
    /// </summary>
    public void StartFight(string enemyType) {
        currentEnemyType = enemyType;
        AudioManager.Instance.ChangeMusic("menu");

        popText.text = "";
        takenodmg = true;
        startHealth = playerHealth;
        PrepareEnemy();
        alertText.text = "";

        //dla gostka z ośmiornicami
        if(tentacleCounter < 2 && en.name !="Octogod") {
            ResetAll();
            SetPlayer();
        }

        // SingleOrDefault yields null when the relic is absent and serves throughout as the
        // ownership test.
        if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "The Mask") != null) {
            theMaskSkill = UnityEngine.Random.Range(0, 4);
            TimerText.text = enemyInterval.ToString();
        }
        if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null) {
            enemyHealthText.text = "Life: " + enemyHealth;
            enemyDamageText.text = "Damage: " + enemyDamage;
            TimerText.text = enemyInterval.ToString();
        }
        // Example: 70 gold gives 70/20 = 3, so 0.3 s off every cooldown; 140 gold gives 0.7,
        // clamped to 0.5, plus donationDamage 1.
        if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Donation Box") != null) {
            if(Info.playerGold>=100) { donationDamage = 1; }
            donationCooldown = 0.1f*Mathf.FloorToInt(Info.playerGold / 20);
            if(donationCooldown > 0.5f) { donationCooldown = 0.5f; }
        } else {
            donationDamage = 0;
            donationCooldown = 0f;
        }
        // enemyTimer is copied before Time Bender lengthens the interval, so that relic affects
        // only attacks after the first.
        enemyTimer = enemyInterval;
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Time Bender") != null) {
            enemyInterval += 0.5f;
        }
        // Adds 2 s to the first attack only, because later refills use enemyInterval.
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Stop Sign") != null) {
            enemyTimer += 2f;
        }
        // Stops smoke particles that could still be playing from a previous fight. isFighting
        // stays false until SetFightTrue runs.
        smoke.GetComponent<ParticleSystem>().Stop();
        // Uruchamianie Animacji z UI
        gameObject.GetComponent<Animator>().Play("StartFight");
    }

    #region Fight
    /// <summary>
    /// Not called from this class; it is the only code here that sets isFighting, and it returns
    /// the Animator to Idle.
    /// </summary>
    void SetFightTrue() {
        isFighting = true;
        gameObject.GetComponent<Animator>().Play("Idle");
    }

    /// <summary>
    /// Each physics step updates the timer label, starts the attack animation when the timer runs
    /// out, regenerates energy once a second, ticks skill cooldowns and ends smoke, dodge and
    /// barrier when their timers drop below zero. Time.deltaTime inside FixedUpdate is the fixed
    /// step, so every countdown is in seconds.
    /// </summary>
    void FixedUpdate() {
        if (isFighting) {

            //Set Timer Text Color
            if (enemyTimer > 2) {
                TimerText.text = "2s+";
                TimerText.color = Color.green;
            } else if (enemyTimer < 2 && enemyTimer > 1) {
                TimerText.text = "1s+";
                TimerText.color = Color.yellow;
            } else if (enemyTimer < 1 && enemyTimer > 0) {
                TimerText.text = "!!!";
                TimerText.color = Color.red;
            }
            // The exact seconds replace the coarse label set above.
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null
                || shopm.playerRelicList.SingleOrDefault(relic => relic.name == "The Mask") != null) {
                TimerText.text = enemyTimer.ToString("F1");
            }
            //Attack if time is 0
            if (enemyTimer <= 0) {
                TimerText.text = "Attacking!";
                if (isSmoking == false) {
                    gameObject.GetComponent<Animator>().SetBool("Attack", true);
                }
            }

            //Enemy Timer
            if (isSmoking == false) {
                enemyTimer -= Time.deltaTime;
            }

            //EnergyRegen Cycle and haste
            if (EnergyTimer <= 0) {
                if (playerEnergy < playerEnergyMax) {
                    playerEnergy += energyPerCycle;
                    if (playerEnergy > playerEnergyMax) {
                        if(playerEnergy - playerEnergyMax >= energyPerCycle) {
                            playerEnergy -= energyPerCycle;
                        } else {
                            playerEnergy -= playerEnergy - playerEnergyMax;
                        }
                    }
                } else if (playerEnergy > playerEnergyMax) { playerEnergy--; }
                playerEnergyText.text = playerEnergy.ToString();
                EnergyTimer = 1f;
                if (playerEnergy > playerEnergyMax)
                    playerEnergyText.color = Color.Lerp(Color.white, Color.yellow, 0.5f);
                else
                    playerEnergyText.color = Color.white;
            }
            EnergyTimer -= Time.deltaTime;

            //Skill Cooldown
            for (int index = 0; index < 4; index++) {
                SkillCooldown(index);
            }

            //Smoke Timer
            if (smokeTimer >= 0) {
                smokeTimer -= Time.deltaTime;
            } else {
                smoke.GetComponent<ParticleSystem>().Stop();
                isSmoking = false;
            }
            //Dodge Timer
            if (dodgeTimer >= 0) {
                dodgeTimer -= Time.deltaTime;
            } else {
                isDodging = false;
            }
            //Barrier Timer
            if (barrierTimer >= 0) {
                barrierTimer -= Time.deltaTime;
            } else {
                isBarrierUp = false;
            }
        }
    }

    /// <summary>
    /// Refreshes one slot's label and counts its cooldown down. The label turns yellow when energy
    /// is short. While the Knight blocks, the Shield Up slot reads "Blocking", which also stops
    /// Update from firing it again.
    /// </summary>
    void SkillCooldown(int x) { //wszystko indywidualnie, zeby był sens ze stacków itp.
        if (SkillCD[x] <= 0f) {
            SkillText[x].text = "Ready";
            if (ClassSkill[x].energyCost <= playerEnergy) {
                SkillText[x].color = Color.white;
            } else { SkillText[x].color = Color.yellow; }
            if (isBlocking && ClassSkill[x].name == "Shield Up") { SkillText[x].text = "Blocking"; }
        } else {
            SkillText[x].text = SkillCD[x].ToString("F1");
            // The Mask hides the countdown of one randomly chosen slot.
            if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "The Mask") != null) {
                if(theMaskSkill == x) { SkillText[x].text = "???"; }
            }
        }
        if (SkillCD[x] > 0) {
            SkillCD[x] -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Resolves one enemy hit and schedules the next. A dodge wins first, then the one-time
    /// Nullifier, and only then damage by hero. Knight blocking subtracts blockingPower with a
    /// floor of 1. A Mage Barrier halves damage rounding down and, without betterBarrier, drains
    /// the rounded-up half from energy: 7 damage costs 4 energy and passes 3 on. The Attack flag is
    /// cleared before the isFighting check, so an animation that ends after the fight still stops.
    /// </summary>
    public void EnemyAttack() {//Jako metoda, by animatorek mógł podać dmg
        gameObject.GetComponent<Animator>().SetBool("Attack", false);
        if (isFighting) {
            if (isDodging) {
                // With betterDodge, the Dodge slot's energy cost is refunded.
                if (betterDodge) { Alert("Dodged! [+" + ClassSkill[3].energyCost + "EN]", Color.white); playerEnergy += ClassSkill[3].energyCost; } else { Alert("Dodged!", Color.white); }
                playerEnergyText.text = playerEnergy.ToString();
            } else if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Nullifier") != null && nullified == false) {
                nullified = true;
                Alert("Damage nullified", Color.magenta);
            } else {
                switch (Info.Hero) {
                    case 0:
                        if (isBlocking) {
                            if (enemyDamage - blockingPower <= 0) {
                                EnemyAttackAttack(1, 1);
                            } else { EnemyAttackAttack((enemyDamage - blockingPower), 1); }
                        } else { EnemyAttackAttack(enemyDamage, 0); }
                        break;
                    case 1: EnemyAttackAttack(enemyDamage, 0); break;
                    case 2:
                        if (isBarrierUp) {
                            if (!betterBarrier) {
                                playerEnergy -= (Mathf.CeilToInt(enemyDamage / 2f));
                                playerEnergyText.text = playerEnergy.ToString();
                                EnemyAttackAttack(Mathf.FloorToInt(enemyDamage / 2f), 2);
                            } else { EnemyAttackAttack(Mathf.FloorToInt(enemyDamage / 2f), 2); }
                        } else { EnemyAttackAttack(enemyDamage, 0); }
                        break;
                }
                // Ankh revives to half max health using integer division (25 max gives 12) and is
                // removed from the relic list. Otherwise the run ends: Info records the cause and
                // the hero's save data is deleted.
                if (playerHealth <= 0) {
                    if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Ankh") != null){
                        GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_ANKH_USED");
                        Alert("Ankh Used!", Color.yellow);
                        playerHealth = Mathf.RoundToInt(playerHealthMax / 2);
                        Relic a = shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Ankh");
                        shopm.playerRelicList.Remove(a);
                        popText.text += "- Lost Ankh [Revived]." + "\n";
                    }else {
                        Info.deathCause = "Killed by " + en.name;
                        Info.gameResult = 0;
                        isFighting = false;
                        GameObject.Find("Canvas").GetComponent<Animator>().Play("Death");
                        AudioManager.Instance.ChangeMusic("dungeon");
                        SaveLoad.DeleteData(Info.Hero);
                    }
                }
                playerHealthText.text = playerHealth.ToString();
            }
            // Refilled after every resolved attack, including dodged and nullified ones.
            enemyTimer = enemyInterval;
            // Small Glass Bell cancels double attacks on common enemies, never on MiniBoss or
            // Boss. The flag alternates: attack 1 sees false, sets 0.5 s and flips to true; attack
            // 2 sees true, keeps the full interval and flips back.
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Small Glass Bell") == null || currentEnemyType == "MiniBoss" || currentEnemyType == "Boss") {
                #region special enemy timers
                if (en.power == "doubleAttack" && !doubleattack || en.name == "Frost Troll" && !doubleattack) {
                    enemyTimer = 0.5f; //ustaw krótki czas
                    doubleattack = !doubleattack; //i odwróc wartość
                } else { doubleattack = !doubleattack; }
                #endregion
            }
        }
    }

    /// <summary>
    /// Applies damage to the player after relic modifiers, then runs every on-hit effect. reduced
    /// only picks the message suffix: 0 plain, 1 blocked, 2 barrier. Damage has a floor of 1 after
    /// relics: 3 damage with a Blue LED Diode charge, Heavy Tunic and Purple Cloak gives 3-2-1-1 =
    /// -1, raised to 1.
    /// </summary>
    public void EnemyAttackAttack(int dmg, int reduced = 0) {

        #region Relic Power Module //przed użyciem dmg
        // Being hit arms the player's doubled next attack. If the player's last landed hit armed
        // [1], this hit is doubled before reductions and the flag is used up.
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Double Edged Sword") != null) {
            if (!doubleEdgedSword[0]) { doubleEdgedSword[0] = true; Alert("Enraged![You]", Color.red); }
            if (doubleEdgedSword[1]) { dmg *= 2; doubleEdgedSword[1] = false; }
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Blue LED Diode") != null && blueDiodeCounter > 0) {
            blueDiodeCounter--;
            Alert("Blue LED Diode " + blueDiodeCounter + " left.", Color.blue);
            dmg -= 2;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Heavy Tunic") != null) {
            dmg -= 1;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Purple Cloak") != null) {
            dmg -= 1;
        }
        if (dmg < 1) dmg = 1;
        #endregion

        // Health can reach zero or below here; EnemyAttack checks for death after this returns.
        playerHealth -= dmg;

        switch (reduced) {
            case 0: Alert("You took " + dmg + " damage.", Color.red); break;
            case 1: Alert("You took " + dmg + " damage.<color=\"white\">[Blocked]</color>", Color.red); break;
            case 2: Alert("You took " + dmg + " damage.<color=\"blue\">[Barrier]</color>", Color.red); break;
        }

        healthLostThisFight += dmg;
        takenodmg = false;

        #region Post Pain Energy and Abilities
        //reflect damage
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Purple Cloak") != null) {
            enemyHealth--;
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Light Bulb") != null) {
                playerEnergy += 1;
                playerEnergyText.text = playerEnergy.ToString();
            }
            Alert("[P.Cloak] Reflected 1 damage", Color.magenta);
            RefreshEnemyHealthText(); IsDead();
        }

        //enemy Skills
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Small Glass Bell") == null || currentEnemyType== "MiniBoss" || currentEnemyType == "Boss") {
            if (en.power == "energysteal") { playerEnergy -= dmg; playerEnergyText.text = playerEnergy.ToString(); }
            if (en.power == "speeding up" && enemyInterval > 1) { enemyInterval -= 0.25f; }
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Peg") == null && en.power == "lifesteal") { enemyHealth += dmg; RefreshEnemyHealthText(); }
            if (en.power == "armor up" && enemyArmor < 3) { enemyArmor++; RefreshEnemyArmorText(); }
        }

        #region For special enemies
        // Each hit raises Darkness's damage up to 12 and shortens its interval by 0.2 s while it
        // is above 2 s.
        if (en.name == "Darkness") {
            if (enemyDamage < 12) { enemyDamage++; RefreshEnemyDamageText(); }
            if (enemyInterval > 2) { enemyInterval -= 0.2f; }
        }
        // Takes half the damage (integer division) from energy and adds it to the enemy's health.
        // Below 66% of en.health it ramps damage up to 5 and shortens the interval while it is
        // above 3.5 s. Below 33% it adds 1 s to every skill cooldown, ready ones included.
        if (en.name == "Guardian") {
            playerEnergy -= dmg / 2;
            playerEnergyText.text = playerEnergy.ToString();
            enemyHealth += dmg / 2; RefreshEnemyHealthText();
            Alert("Guardian stole your life and energy!", Color.gray);
            if (en.health * 0.66f > enemyHealth) {
                if (enemyDamage < 5) { enemyDamage += 1; }
                if (enemyInterval > 3.5) { enemyInterval -= 0.25f; }
            }
            if (en.health * 0.33f > enemyHealth) {
                for (int index = 0; index < 4; index++) {
                    SkillCD[index] += 1;
                }
                Alert("Guardian delayed your skills by 1s!", Color.gray);
            }
        }
        // Frost Troll shortens its interval by 0.1 s per hit while it is above 3 s, and only then
        // raises damage up to 5. The Dark Lord drains energy equal to the damage once under 66%
        // health, and under 33% also speeds up and hits harder. Steel Golem ramps both on every
        // hit.
        if (currentEnemyType == "MiniBoss") {
            if (en.name == "Frost Troll") {
                if (enemyInterval > 3)
                    enemyInterval -= 0.1f;
                else if (enemyDamage < 5) {
                    enemyDamage++; RefreshEnemyDamageText();
                }
            }
            if (en.name == "The Dark Lord" && en.health * 0.66f > enemyHealth) {
                playerEnergy -= dmg;
                playerEnergyText.text = playerEnergy.ToString();
                if (en.health * 0.33f > enemyHealth) { if (enemyInterval > 3) { enemyInterval -= 0.25f; } }
                if (en.health * 0.33f > enemyHealth) { if (enemyDamage < 5) { enemyDamage += 1; } }
            }
            if (en.name == "Steel Golem") {
                if (enemyInterval > 2) { enemyInterval -= 0.25f; }
                if (enemyDamage < 4) { enemyDamage += 1; RefreshEnemyDamageText(); }
            }
        }
        #endregion

        #endregion

        // The damage-taken flash is skipped while a barrier is up.
        if (isBarrierUp == false) {
            skillAnimationBig.GetComponent<Animator>().Play("DamageTaken");
        }
        AudioManager.Instance.PlayOnce("playerHurt");

        //Energy shenanigans
        if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Transformer") != null) {
            playerEnergy += dmg;
            playerEnergyText.text = playerEnergy.ToString();
        }
        //Crimson ring
        if(shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Crimson Ring") != null) {
            crimsonRingCounter++;
            if(crimsonRingCounter == 4) {
                Alert("Crimson Ring Ready", Color.red);
            }
        }
        // Energy drains in this method and in EnemyAttack can push energy below zero; it is
        // clamped once, after they have all applied.
        if(playerEnergy < 0) {
            playerEnergy = 0;
            playerEnergyText.text = playerEnergy.ToString();
        }
    }
    #endregion

    /// <summary>
    /// Reads swipes each frame and maps them to the current hero's skills. A skill needs enough
    /// energy and a label reading exactly "Ready". SetPlayerCooldown rewrites that label as soon as
    /// a skill fires, so the label is what prevents firing it again.
    /// </summary>
    void Update() {
        if (isFighting) {
            #region Class Control
            switch (Info.Hero) {
                #region Class 0 [Knight]
                case 0://class Knight
                    if (sm.SwipeRight && playerEnergy >= ClassSkill[0].energyCost && SkillText[0].text == "Ready" && isBlocking == false) {
                        //Sword Right
                        skillAnimation.GetComponent<Animator>().Play("Slash");
                        AttackEnemy(0);
                    }

                    if (sm.SwipeLeft && playerEnergy >= ClassSkill[1].energyCost && SkillText[1].text == "Ready" && isBlocking == false) {
                        //Shield Bash
                        skillAnimation.GetComponent<Animator>().Play("ShieldBash");
                        AttackEnemy(1);
                        // Pushes the enemy timer back by shieldBashDelay, but not past a full
                        // interval. With interval 4 and delay 2, a timer of 1.5 becomes 3.5 and a
                        // timer of 3 becomes 4. A timer already above the interval, such as after
                        // a Stop Sign start, is left alone.
                        if (enemyTimer + shieldBashDelay <= enemyInterval) { enemyTimer += shieldBashDelay; } else if (enemyTimer <= enemyInterval) { enemyTimer = enemyInterval; }
                    }

                    // Shield Up pays its energy but starts no cooldown; the cooldown begins when
                    // the shield is lowered with a down swipe.
                    if (sm.SwipeUp && playerEnergy >= ClassSkill[2].energyCost && SkillText[2].text == "Ready" && isBlocking == false) {
                        //Shield Up
                        playerEnergy -= ClassSkill[2].energyCost;
                        playerEnergyText.text = playerEnergy.ToString();

                        shield.GetComponent<Animator>().Play("ShieldOn");
                        isBlocking = true;
                    }
                    // While blocking, a down swipe lowers the shield instead of kicking.
                    if (sm.SwipeDown && isBlocking == true) {
                        //Shield Down
                        isBlocking = false;

                        SetPlayerCooldown(2);
                        shield.GetComponent<Animator>().Play("ShieldOff");
                    } else if (sm.SwipeDown && playerEnergy >= ClassSkill[3].energyCost && SkillText[3].text == "Ready") {
                        //Front Kick
                        skillAnimation.GetComponent<Animator>().Play("FrontKick");
                        AttackEnemy(3);
                        // Front Kick cancels a pending attack animation and refills the timer to a
                        // full interval unless it is already higher.
                        gameObject.GetComponent<Animator>().SetBool("Attack", false); //Cancel attack if player has attacked
                        if (enemyTimer <= enemyInterval) { enemyTimer = enemyInterval; }
                    }
                    break;
                #endregion

                #region Class 1 [Scout]
                case 1://class Scout
                    if (sm.SwipeRight && playerEnergy >= ClassSkill[0].energyCost && SkillText[0].text == "Ready" && isDodging == false) { //nie można atakować podczas uniku
                        skillAnimation.GetComponent<Animator>().Play("DaggerRight"); //Dagger right
                        AttackEnemy(0);
                    }

                    if (sm.SwipeLeft && playerEnergy >= ClassSkill[1].energyCost && SkillText[1].text == "Ready" && isDodging == false) {
                        skillAnimation.GetComponent<Animator>().Play("DaggerLeft"); //Dagger left
                        AttackEnemy(1);
                    }

                    // AttackEnemy pays for the smoke bomb and starts its cooldown; the smoke then
                    // freezes the enemy timer for smokeDuration.
                    if (sm.SwipeUp && playerEnergy >= ClassSkill[2].energyCost && SkillText[2].text == "Ready" && isDodging == false) {
                        //Smoke Bomb   
                        AttackEnemy(2);

                        isSmoking = true;
                        smoke.GetComponent<ParticleSystem>().Play();
                        smokeTimer = smokeDuration;
                    }

                    // Dodge opens a 1 s window and can be used while already dodging.
                    if (sm.SwipeDown && playerEnergy >= ClassSkill[3].energyCost && SkillText[3].text == "Ready") {
                        //Dodge            
                        AttackEnemy(3);
                        skillAnimationBig.GetComponent<Animator>().Play("DodgeGrey");
                        isDodging = true;
                        dodgeTimer = 1;
                    }
                    break;
                #endregion

                #region Class 2 [MAGE]
                case 2: //class Mage
                    if (sm.SwipeRight && playerEnergy >= ClassSkill[0].energyCost && SkillText[0].text == "Ready") {
                        //Explosion        
                        skillAnimation.GetComponent<Animator>().Play("Explosion");
                        AttackEnemy(0);
                    }

                    if (sm.SwipeLeft && playerEnergy >= ClassSkill[1].energyCost && SkillText[1].text == "Ready") {
                        //Lightning 
                        skillAnimation.GetComponent<Animator>().Play("Lightning");
                        AttackEnemy(1);
                        // Delays the enemy by half a second per Explosion stack, capped at a full
                        // interval. With 3 stacks, a timer of 1 and interval 4 becomes 2.5.
                        if (enemyTimer + ((float)explosionCouter / 2) <= enemyInterval) { enemyTimer += ((float)explosionCouter / 2); } else if (enemyTimer <= enemyInterval) { enemyTimer = enemyInterval; }
                    }

                    if (sm.SwipeUp && playerEnergy >= ClassSkill[2].energyCost && SkillText[2].text == "Ready") {
                        //Barrier
                        AttackEnemy(2);
                        skillAnimationBig.GetComponent<Animator>().Play("Barrier");
                        isBarrierUp = true;
                        // The barrier lasts 2 s.
                        barrierTimer = 2;
                    }
                    if (sm.SwipeDown && playerEnergy >= ClassSkill[3].energyCost && SkillText[3].text == "Ready") {
                        //Timebend        
                        AttackEnemy(3);
                        skillAnimation.GetComponent<Animator>().Play("Timebend");
                        // Moves the remaining cooldowns of slots 0 to 2 onto slot 3 and makes
                        // those slots ready. AttackEnemy has already set Timebend's own cooldown,
                        // so 5 s plus 2 s and 3 s gives 10 s; with betterTimebend that is over 8
                        // and adds 2 s to the enemy timer.
                        for (int index = 0; index < 3; index++) {
                            SkillCD[3] += SkillCD[index];
                            SkillCD[index] = 0; //wyrównajmy cooldowns
                        }
                        if (betterTimebend) { if (SkillCD[3] > 8) { enemyTimer += 2; } }
                    }
                    break;
                    #endregion
            }
            #endregion
        }//Only In Fight
    }

    /// <summary>
    /// Spends energy, starts the cooldown and, for damaging skills, computes and applies damage.
    /// Order: base damage, doubled by an armed Double Edged Sword, plus donationDamage minus armor,
    /// plus Explosion stacks, -1 under a barrier, +1 from Shining Needle against armor,
    /// first-attack relics, then a floor of 1 (2 for the Scout, 3 for the Scout in smoke). Example:
    /// base 4 against armor 2 with no relics deals 2.
    /// </summary>
    public void AttackEnemy(int s) {
        playerEnergy -= ClassSkill[s].energyCost;
        playerEnergyText.text = playerEnergy.ToString();
        if (playerEnergy > playerEnergyMax)
            playerEnergyText.color = Color.Lerp(Color.white, Color.yellow, 0.5f);
        else
            playerEnergyText.color = Color.white;

        SetPlayerCooldown(s);

        if (ClassSkill[s].damage > 0) {
            int a = ClassSkill[s].damage;
            
            if (doubleEdgedSword[0] == true) { a *= 2; }
            
            a += (donationDamage - enemyArmor);
            // Damage uses the stacks from before this cast, then a stack is added up to
            // explosionMax. SetPlayerCooldown runs again so the new stack's 0.2 s counts in this
            // cast's cooldown.
            if (ClassSkill[s].name == "Explosion") {
                a += explosionCouter;//too much damage 
                if (explosionCouter < explosionMax) {
                    explosionCouter++;
                    Alert("Explosion " + explosionCouter + " Stacks", Color.red);
                    if(explosionCouter >= 5) { GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_EXPLOSION_STACKS");}}
                SetPlayerCooldown(s);
            }
            if (isBarrierUp) {
                a -= 1;
            }

            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Shining Needle") != null && enemyArmor > 0) {
                a++;
            }
            if (!firstAttackFired) {
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Glass Shard") != null) {
                    a += 3;
                    Alert("Glass Shard used." + "[+3 DMG]", Color.white);
                }
            }
            if (!firstAttackFired) {
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Necklace of Rage") != null) {
                    // One damage per 8 missing health: 30 max and 13 current gives 17/8 = 2.
                    int b = (playerHealthMax - playerHealth)/8;
                    if(b > 0) {
                        a += b;
                        Alert("Necklace of Rage used." + "[+" + b + " DMG]", Color.white);
                    }
                }
            }
            if (a <= 0)
                a = 1;
            if (Info.Hero == 1 && a < 2) a = 2; //Skauty nie atakują poniżej dwóch dmg.
            if (Info.Hero == 1 && a < 3) { if (isSmoking) a = 3; } //Skauty w dymie nie atakują poniżej 3 dmg.
            //phantom dodge charge
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Small Glass Bell") == null && en.power == "phantom" && phantomDodge == true) {//2 hity
                phantomDodge = false;
                SpawnDamage("Miss!", Color.white);
            } else {//after hit
                phantomDodge = true;
                enemyHealth -= a;
                SpawnDamage(a.ToString(), Color.red);
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Double Edged Sword") != null) {
                    doubleEdgedSword[0] = false;
                    if (doubleEdgedSword[1] == false) {
                        doubleEdgedSword[1] = true;
                        Alert("Enraged![Enemy]", Color.red);
                    }
                }
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Red LED Diode") != null && firstAttackFired == false) {
                    // Heals half the damage rounded up, capped at max health; the alert shows the
                    // uncapped amount.
                    if (playerHealth + (Mathf.CeilToInt(a / 2f)) > playerHealthMax) playerHealth = playerHealthMax; else playerHealth += Mathf.CeilToInt(a / 2f);
                    Alert("Red LED Diode used." + "[+" + Mathf.CeilToInt(a / 2f) + "HP]", Color.red);
                    playerHealthText.text = playerHealth.ToString();
                }
                if (crimsonRingCounter >= 4) {
                    if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Crimson Ring") != null) {
                        // The heal is the damage dealt, limited to 4.
                        if (a > 4) a = 4;
                        if (playerHealth + a > playerHealthMax) { Alert("Crimson Ring Used![+" + (playerHealthMax - playerHealth) + "HP]", Color.red); playerHealth = playerHealthMax; } else { playerHealth += a; Alert("Crimson Ring Used![+" + a + "HP]", Color.red); }
                        crimsonRingCounter = 0;
                        playerHealthText.text = playerHealth.ToString();
                    }
                }
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Light Bulb") != null) {
                    playerEnergy += 1;
                    playerEnergyText.text = playerEnergy.ToString();
                }
                firstAttackFired = true;
                if (en.name == "The Dark Lord") {
                    // Each landed hit on The Dark Lord takes a tenth of a second per damage point
                    // off its timer, bringing its attack closer.
                    enemyTimer -= a * 0.1f;
                }
            }
            RefreshEnemyHealthText();
            IsDead();
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null) {
            enemyHealthText.text = "Life: " + enemyHealth;
        }
        // the battery charge check
        if (theBatteryStacks[s] < 10) {
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "The Battery") != null) {
                theBatteryStacks[s] += 1;
                if (theBatteryStacks[s] == 5) Alert("[The Battery] " + ClassSkill[s].name + " 5 stacks!", Color.yellow);
                if (theBatteryStacks[s] == 10) Alert("[The Battery] " + ClassSkill[s].name + " max stacks!", Color.green);
            }
        }
    }

    /// <summary>
    /// Cooldown is base minus 0.1 per Battery stack minus donationCooldown, +0.5 with Heavy Tunic,
    /// then times 0.9 with Hourglass, +0.2 per Explosion stack for Explosion, with a floor of 1 s.
    /// Example: base 3, 5 stacks, 0.2 donation and Hourglass gives (3-0.5-0.2)*0.9 = 2.07.
    /// </summary>
    void SetPlayerCooldown(int s) {
        SkillCD[s] = ClassSkill[s].cooldown - ((float)theBatteryStacks[s] / 10) - donationCooldown; //the battery + damage modifier
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Heavy Tunic") != null) {
            SkillCD[s] += .5f;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Hourglass") != null) {
            SkillCD[s] = SkillCD[s] * 0.9f;
        }
        if (ClassSkill[s].name == "Explosion") {
            SkillCD[s] += (0.2f * explosionCouter);
        }
        if (SkillCD[s] < 1f) { SkillCD[s] = 1; }
        // Whole numbers get ".0" appended so the label keeps one decimal place like the
        // FixedUpdate countdown.
        if (SkillCD[s] % 1 == 0) { SkillText[s].text = SkillCD[s] + ".0"; } else { SkillText[s].text = SkillCD[s].ToString(); }
    }

    #region SpecialFunctions
    /// <summary>
    /// Ends the fight once enemy health is 0 or below: stops the shield and smoke, and sets the
    /// Animator's Dead flag. EnemyDied is not called here.
    /// </summary>
    public void IsDead() { //metoda dodana do pobrania w AttackEnemy
        if (enemyHealth <= 0) {
            //Reset Button State
            if (isBlocking == true) {
                shield.GetComponent<Animator>().Play("ShieldOff");
            }
            smoke.GetComponent<ParticleSystem>().Stop();
            isFighting = false;
            AudioManager.Instance.ChangeMusic("dungeon");
            Alert("You Won", Color.green);
            //animation Off
            enemyHealthText.text = "Life: Dead";
            enemyHealthText.color = Color.red;
            gameObject.GetComponent<Animator>().SetBool("Dead", true);
        }
    }

    /// <summary>
    /// Unlocks end-of-fight achievements and clears damage numbers, alerts and skill flags. A Boss
    /// win then ends the run, other wins outside a tentacle chain show loot, and an active chain
    /// starts the next fight with no loot in between.
    /// </summary>
    public void EnemyDied() { //unikalna dla animatora
        //Relics powerModule Important.
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Blue LED Diode") != null && blueDiodeCounter > 0) {
            GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_BLUE_DIODE");
           }
        //ACHIEVEMENT ONE HP 
        if (playerHealth == 1) { GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_ONE_HP"); } //one hp
        //got no dmg
        if (takenodmg == true) { GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_NO_DAMAGE"); }
        if (playerHealth > startHealth) { GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_HEALED_IN_FIGHT"); }

        gameObject.GetComponent<Animator>().SetBool("Dead", false);
        //DestroyDamageObjects
        GameObject[] objs = GameObject.FindGameObjectsWithTag("dmg");
        foreach (GameObject obj in objs) {
            Destroy(obj);
        }
        InfoBoxList.Clear();
        skillAnimation.GetComponent<Image>().enabled = false;
        skillAnimationBig.GetComponent<Image>().enabled = false;
        //Class Specials
        isBlocking = isDodging = isSmoking = isBarrierUp = false;

        // A Boss win stores the score slots, deletes the save data and fades out of the game.
        if (tentacleCounter == 0) {
            if (currentEnemyType == "Boss") {
                GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color32(242, 242, 242, 255);
                Info.gameResult = 1;
                if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Tooth") != null) { GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_BOSS_WITH_TOOTH"); }
                GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_BOSS_DEFEATED");
                Info.score[0] = Info.playerGold; Info.score[1] = playerHealth; Info.score[2] = playerHealthMax; Info.score[3] = playerEnergyMax; Info.score[4] = Info.playerKarma;
                SaveLoad.DeleteData(Info.Hero);
                GameObject.Find("Canvas").GetComponent<Animator>().Play("FadeOutOfGame");
            } else {
                Loot();
            }
        } else if (tentacleCounter < 8) {
            Debug.Log(tentacleCounter);
            StartFight("EventOctopus");
        } else { StartFight("Octogod"); }
    }

    /// <summary>
    /// Sets up the popup, rolls rewards by enemy category, applies relic modifiers, then pays gold
    /// and exp. Gold goes through hard-mode scaling and Four-Leaf Clover before Portable Bloodbag,
    /// which halves it and turns it into health instead. Example: a Common roll of 16 in hard mode
    /// gives 12, and Bloodbag then heals 6.
    /// </summary>
    void Loot() {
        int gold = 0, exp = 0;
        popLogo.text = "Loot";
        popClose.GetComponent<Text>().text = "Back to Map";
        // Old listeners are removed first so repeated loot screens do not add duplicate handlers.
        popClose.GetComponent<Button>().onClick.RemoveAllListeners();
        popClose.GetComponent<Button>().onClick.AddListener(ClosePopUpUI);
        mm.popRight.SetActive(false);
        mm.popLeft.SetActive(false);
        mm.popClose.SetActive(true);
        popUpUI.SetActive(true);

        switch (currentEnemyType) {
            case "Common":
                gold = UnityEngine.Random.Range(10, 17);
                exp = 1;
                break;
            case "Unique":
                exp = 3;
                playerHealthMax += 2;
                playerEnergyMax += 2;
                popText.text += "+ 2 maxHP and maxEN!" + "\n";
                // One chance in five for a relic, only if a suitable one exists; otherwise gold.
                // The && means ChooseRandomRelic is called only when the roll hits.
                if (UnityEngine.Random.Range(0, 5) == 0 && ChooseRandomRelic()) {
                    shopm.AddRelicToFM(randomRelic);
                    popText.text += "+ " + randomRelic.name + " [Relic]." + "\n";
                } else {
                    gold = UnityEngine.Random.Range(22, 31);
                }
                break;
            case "MiniBoss":
                Info.eventsFired[17] = false;
                switch (en.name) {
                    case "Frost Troll": GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_FROST_TROLL"); break;
                    case "The Dark Lord": GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DARK_LORD"); break;
                    case "Steel Golem": GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_STEEL_GOLEM"); break;
                }
                // Gold scales with depth, and the player rests for 12 health, capped at max.
                gold = Info.depth * 2;
                exp = 3;
                playerHealthMax += 3;
                playerEnergyMax += 3;
                popText.text += "+ 3 maxHP and maxEN!" + "\n";
                playerHealth += 12;
                if (playerHealth > playerHealthMax) { playerHealth = playerHealthMax; }
                popText.text += "[After fight you rested gaining 12 health back.]" + "\n";
                break;

            case "EventRedEyes":
                gold = 20;
                shopm.playerRelicList.Add(shopm.allRelics[1]);
                popText.text += "+ Tooth [Relic]." + "\n";
                exp = 2;
                break;
            case "EventToC":
                gold = 40;
                shopm.playerRelicList.Add(shopm.allRelics[0]);
                popText.text += "+ Bag Of Gold." + "\n";
                exp = 2;
                break;
            case "EventCult":
                gold = 30;
                Info.playerKarma += 2;
                popText.text += "[After you defeated guard rest of the cultists ran away.]" + "\n";
                exp = 2;
                break;

            case "Octogod":
                GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_OCTOGOD");
                gold = 120;
                popText.text += "Octogod has been defeated, Acid from his insides destroyed most tresures." + "\n";
                exp = 4;
                if (ChooseRandomRelic()) {
                    shopm.AddRelicToFM(randomRelic);
                    popText.text += "+ " + randomRelic.name + " [Relic]." + "\n";
                }
                break;
            case "Mimic":
                GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_MIMIC");
                gold = 80;
                popText.text += "[The way is now clear to pass]" + "\n";
                exp = 2;
                break;
            case "EventDarkness":
                GooglePlayManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_DARKNESS");
                GameObject.Find("Ground").GetComponent<Image>().enabled = true;
                GameObject.Find("Background").GetComponent<Image>().enabled = true;
                gold = 100;
                popText.text += "[In the remains of obelisk you found high quality jelewery]" + "\n";
                exp = 2;
                break;
        }
        if (Info.hardmode == true) {
            // Hard mode keeps three quarters of the rolled gold, rounded.
            gold = Mathf.RoundToInt(0.75f*gold);
        }
        #region Relic Power Modiffiers //przed ustawieniem wartości
        // Bag of Gold and Sacrifice Stone add gold directly, so they skip hard-mode scaling and
        // Bloodbag.
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Bag of Gold") != null) { Info.playerGold += 4; popText.text += "+ 4 gold.[Bag of Gold]" + "\n"; }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Sacrifice Stone") != null && healthLostThisFight != 0) { Info.playerGold += healthLostThisFight; popText.text += "+ " + healthLostThisFight + " gold.[Sacrifice Stone]" + "\n"; }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Soul Grasper") != null) { playerEnergyMax += 2; popText.text += "+ 2 maxEN. [Soul Grasper]" + "\n"; }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Silver Amulet") != null) { if (playerHealth + 2 <= playerHealthMax) { playerHealth += 2; popText.text += "+ 2 HP. [Silver Amulet]" + "\n"; } else if (playerHealth + 1 <= playerHealthMax) { playerHealth += 1; popText.text += "+ 1 HP. [Silver Amulet]" + "\n"; } }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Silver Ring") != null) { if (playerHealth + 1 <= playerHealthMax) { playerHealth += 1; popText.text += "+ 1 HP. [Silver Ring]" + "\n"; } }
        // Heals one point per 6 health lost, for example 14 lost gives 2; the cap at the end of
        // this method bounds it.
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Green LED Diode") != null && healthLostThisFight / 6 != 0) { playerHealth += healthLostThisFight / 6; popText.text += "+ " + healthLostThisFight / 6 + " HP. [Green LED Diode]" + "\n"; }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Four-Leaf Clover") != null) {
            if (currentEnemyType == "Common" || currentEnemyType == "Unique") {
                if (UnityEngine.Random.value < 0.5f) {
                    gold *= 2;
                    popText.text += "[Four-LC doubled gold from loot!]." + "\n";
                }
            }
        }
        #endregion
        //Setting values gold and exp
        if (gold > 0) {
            if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Portable Bloodbag") != null) {
                gold /= 2;
                if (playerHealth + gold > playerHealthMax) {
                    if (playerHealthMax - playerHealth > 0) { popText.text += "+ " + (playerHealthMax - playerHealth) + " health." + "[P. Bloodbag]" + "\n"; }
                    playerHealth = playerHealthMax;
                } else { playerHealth += gold; popText.text += "+ " + gold + " health." + "[P. Bloodbag]" + "\n"; }
            } else {
                Info.playerGold += gold; popText.text += "+ " + gold + " gold." + "\n";
            }
        }
        if (exp > 0) { Info.playerExp += exp; popText.text += "+ " + exp + " exp." + "\n"; }
        // Final cap for heals above that do not check max health themselves.
        if (playerHealthMax < playerHealth) { playerHealth = playerHealthMax; }
    }
   
    /// <summary>
    /// Hooked to the popup button in Loot; it hides the popup and returns to the map UI.
    /// </summary>
    public void ClosePopUpUI() {
        popUpUI.SetActive(false);
        um.LoadMapUI();
    }
    #endregion

    /// <summary>
    /// Fills energy at fight start. Stabilizator adds missing health as extra energy: max energy 10
    /// and health 20 of 30 give 20. Yellow LED Diode adds 30 more. Both can exceed the max, and
    /// FixedUpdate then drains the excess by 1 per second.
    /// </summary>
    void SetPlayer() {
        playerEnergy = playerEnergyMax;
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Stabilizator") != null) {
            playerEnergy = playerEnergyMax + (playerHealthMax - playerHealth);
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Yellow LED Diode") != null) {
            playerEnergy += 30;
        }
        if (playerEnergy > playerEnergyMax)
            playerEnergyText.color = Color.Lerp(Color.white, Color.yellow, 0.5f);
        else
            playerEnergyText.color = Color.white;

        playerEnergyText.text = playerEnergy.ToString();
        playerHealthText.text = playerHealth.ToString();
    }

    /// <summary>
    /// Clears cooldowns and every per-fight relic and enemy counter. StartFight skips this inside a
    /// tentacle chain.
    /// </summary>
    void ResetAll() {
        for (int index = 0; index < 4; index++) {
            SkillCD[index] = 0;
            SkillText[index].text = "Ready";
            SkillText[index].color = Color.white;

            //the battery
            theBatteryStacks[index] = 0;
        }
        //double edged sword reset
        doubleEdgedSword[0] = doubleEdgedSword[1] = false;
        //crimson ring
        crimsonRingCounter = 0;
        //nullifier
        nullified = false;
        firstAttackFired = false;
        //blue LED Diode
        blueDiodeCounter = 3;
        //explosion
        explosionCouter = 0;
        theMaskSkill = 5;
        //sacrifice stone
        healthLostThisFight = 0;
        //enemy
        doubleattack = false;
        //asassin
        phantomDodge = false;
    }

    /// <summary>
    /// Fetches the enemy for the current category and sets its stats and UI. MiniBoss and Boss
    /// health drops 3% per karma point and their interval grows 0.1 s per point: 100 health and 5
    /// karma gives 85. Other enemies gain 20% health per 16-depth segment past firstSegment: health
    /// 20, depth 40, firstSegment 2 gives CeilToInt(2.5) = 3, one segment past, 24 health.
    /// </summary>
    void PrepareEnemy() {
        en = gameObject.GetComponent<RandomEnemy>().GetEnemy(currentEnemyType);
        um.LoadFightUI();
        GameObject.Find("EnemyImage").GetComponent<Image>().enabled = true;
        enemyName.text = en.name;
        if (en.name == "Tentacle") {
            tentacleCounter++;
            enemyName.text = en.name + " " + tentacleCounter;
        }
        if (en.name == "Octogod") { tentacleCounter = 0; }
        enemyImg.GetComponent<Image>().sprite = en.img;
        enemyInterval = en.interval;
        if (currentEnemyType == "MiniBoss" || currentEnemyType == "Boss") {
            enemyHealth = Mathf.RoundToInt(en.health * (1 - 0.03f * Info.playerKarma));
            enemyInterval += (0.1f * Info.playerKarma);
        } else {
            enemyHealth = Mathf.CeilToInt(en.health * (1f + ((Mathf.CeilToInt(Info.depth / 16f) - en.firstSegment) * 0.2f)));
        }
        enemyDamage = en.damage;
        enemyArmor = en.armor;
        enemySkill = en.power;
        enemySkillText.text = enemySkill;
        enemyHealthText.text = "Life: Full";
        enemyHealthText.color = Color.green;
        RefreshEnemyDamageText();
        RefreshEnemyArmorText();
        TimerText.text = "Be ready";
        TimerText.color = Color.white;
        // Darkness hides the ground and background; Loot re-enables them after EventDarkness.
        if (en.name == "Darkness") {
            GameObject.Find("Ground").GetComponent<Image>().enabled = false;
            GameObject.Find("Background").GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Bands relative to en.health: 67% or more is High, 33% or more is Medium, below that Low. An
    /// enemy healed above its base health still reads High. Robotic Eye shows the exact number
    /// instead.
    /// </summary>
    void RefreshEnemyHealthText() {
        if (enemyHealth >= en.health * 0.67f) {
            enemyHealthText.text = "Life: High";
            enemyHealthText.color = Color.green;
        } else if (enemyHealth >= en.health * 0.33f) {
            enemyHealthText.text = "Life: Medium";
            enemyHealthText.color = Color.yellow;
        } else if (enemyHealth <= en.health * 0.33f) {
            enemyHealthText.text = "Life: Low";
            enemyHealthText.color = Color.red;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null) {
            enemyHealthText.text = "Life: " + enemyHealth;
        }
    }
    /// <summary>
    /// Below 4 is low, 4 to 6 medium, 7 or more high.
    /// </summary>
    void RefreshEnemyDamageText() {
        if (enemyDamage < 4) {
            enemyDamageText.text = "Low dmg";
            enemyDamageText.color = Color.green;
        } else if (enemyDamage < 7) {
            enemyDamageText.text = "Medium dmg";
            enemyDamageText.color = Color.yellow;
        } else {
            enemyDamageText.text = "High dmg!";
            enemyDamageText.color = Color.red;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null) {
            enemyDamageText.text = "Damage: " + enemyDamage;
        }
    }
    /// <summary>
    /// Armor values outside 0 to 3 leave the previous label unless Robotic Eye shows the number.
    /// </summary>
    void RefreshEnemyArmorText() {
        switch (enemyArmor) {
            case 0: enemyArmorText.text = "No armor"; enemyArmorText.color = Color.white; break;
            case 1: enemyArmorText.text = "Light armor"; enemyArmorText.color = Color.green; break;
            case 2: enemyArmorText.text = "Medium armor"; enemyArmorText.color = Color.yellow; break;
            case 3: enemyArmorText.text = "Heavy armor!"; enemyArmorText.color = Color.red; break;
        }
        if (shopm.playerRelicList.SingleOrDefault(relic => relic.name == "Robotic Eye") != null) {
            enemyArmorText.text = "Armor: " + enemyArmor;
        }
    }
    /// <summary>
    /// Creates a floating damage number under "DamageAnimated" and tags it "dmg" so EnemyDied can
    /// destroy any left over.
    /// </summary>
    void SpawnDamage(string s, Color c) {
        GameObject dmgNr = Instantiate(dmgAnime, new Vector3(0, 0, 0), Quaternion.Euler(0f, 0f, 0f));
        dmgNr.transform.SetParent(GameObject.Find("DamageAnimated").transform, false);
        dmgNr.GetComponent<Text>().text = s;
        dmgNr.GetComponent<Text>().color = c;
        dmgNr.tag = "dmg";
    }
    /// <summary>
    /// Wraps the text in a rich-text color tag, keeps the newest four entries and rebuilds
    /// alertText bottom-aligned. With fewer entries, leading blank lines keep the latest one on the
    /// fourth line. Each stored entry gets a newline once another follows it, so all but the last
    /// end with one.
    /// </summary>
    void Alert(string text, Color color) {
        var c = ColorUtility.ToHtmlStringRGB(color);
        text = "<color=#" + c + ">" + text + "</color>";
        InfoBoxList.Add(text);
        if (InfoBoxList.Count > 4) InfoBoxList.RemoveAt(0);
        alertText.text = "";
        if (InfoBoxList.Count == 1) { alertText.text += "\n\n\n"; }
        if (InfoBoxList.Count == 2) { InfoBoxList[0] += "\n"; alertText.text += "\n\n"; }
        if (InfoBoxList.Count == 3) { InfoBoxList[1] += "\n"; alertText.text += "\n"; }
        if (InfoBoxList.Count == 4) { InfoBoxList[2] += "\n"; }
        foreach (String str in InfoBoxList) {
            alertText.text += str;
        }
    }
    /// <summary>
    /// Picks a random unowned relic that fits the current depth, from every entry except the first
    /// two and last two. A relic fits when depth is above (firstSegment-1)*16 and below
    /// lastSegment*16, so segments 2 to 3 allow depths 17 to 47. Returns false when none fits,
    /// which also guarantees the retry loop finds a relic.
    /// </summary>
    bool ChooseRandomRelic() {
        Func<Relic, bool> taken = r => shopm.playerRelicList.Contains(r) || (((r.firstSegment - 1) * 16) >= Info.depth || (r.lastSegment * 16) <= Info.depth);
        if (shopm.allRelics.Skip(2).Take(shopm.allRelics.Length - 4).All(taken)) return false;
        do {
            int rand = UnityEngine.Random.Range(2, shopm.allRelics.Length - 2);
            randomRelic = shopm.allRelics[rand];
        } while (taken(randomRelic));
        return true;
    }
}
