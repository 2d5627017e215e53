/*
 * Drives the player creature: it turns the GameManager joystick into turning, movement and an
 * animation state, and it spends and restores health, energy, food and water. Update clamps the
 * stats, fills the UI bars and starts the death sequence. While the game state is GAME it also
 * runs stat decay, animation, the eat/drink button and mission checks, in that order; FixedUpdate
 * does movement. The public action methods (attack, spells, eat, jump) share the eatf and attackf
 * timers, which block other actions while nonzero and which AnimUpdate counts down. Hits and food
 * go through the objects held by the PTC and PTCBack triggers, and gm must be set in Awake before
 * Start or any update reads it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it refers to the last controller that started.
    /// </summary>
    public static PlayerController Instance;
    /// <summary>
    /// Keeps Update from starting the death coroutine again while one is running; death() clears it
    /// at the end.
    /// </summary>
    bool oneDeath = false;
    public GameObject player;
    /// <summary>
    /// Overwritten on each FixedUpdate from energy plus maxspeed, so the Inspector value only
    /// matters through Awake, which copies it into maxspeed.
    /// </summary>
    public float runSpeed;
    /// <summary>
    /// Movement multiplier: PlayerRun sets it to 2, and Update puts it back to 1 once speedTimer
    /// reaches zero.
    /// </summary>
    public float speedFocus;
    public float turnSpeed;
    public float attackSpeed;
    public Transform trForward;
    public Transform trCenter;
    public int Damage;
    public bool isJump;
    public float jumptimer;
    public bool inair;
    public Transform trJump;
    public float jumpSpeed;
    /// <summary>
    /// Seconds left of the PlayerRun boost.
    /// </summary>
    public float speedTimer;

    [Header("Stats")]
    public int healthMax;
    public int healthCurrent;
    public int energyMax;
    public int energyCurrent;
    public int foodMax;
    public int foodCurrent;
    public int waterMax;
    public int waterCurrent;
    [Header("UI")]
    public Image barHealth;
    public Image barEnergy;
    public Image barFood;
    public Image barWater;
    public Animator inHp;
    public Animator ibEn;
    public Animator inFd;
    public Animator inWt;
    public GameObject FadeDeath;
    public Text counterLEVEL;
    public GameObject btnFood;
    public Sprite eat_sprite;
    public Sprite drink_sprite;
    public Button btnHeal;
    public Button btnSwipe;
    public Button btnBeckAttack;
    [Header("General")]
    public GameObject[] animals;
    public Transform stPos;
    public PlayerTriggerCollider PTC; 
    public PlayerTriggerCollider PTCBack; 
    public AudioSource move;

    [Header("Quest")]
    public int currentWofs;
    public int currentEat;
    public int currentLevel;

    public int currentHair;
    public int currentBear;
    public int currentColor;
    public int currentHorse;
    public int currentChild;


    public int currentFox;
    public int currentStag;
    public int currentSnake;
    public int currentRat;
    public int currentRabbit;
    public int currentChicken;
    public int currentGoat;
    public int currentMan;

    public int currentHunter;
    public int currentBoar;


    public TaskAuxScript task_aux;
    public MissionBox missions;

    public Text TEXTMISS;
    public Text TEXTMISS2;
    public Text TEXTINFO;

    [Header("Anim")]
    public string[] stayAnims;
    public Animation anim;
    /// <summary>
    /// States used here: 0 idle, 1 run, 2 walk, 3 eat, 4 attack, 5 turn or walk back, 6 back
    /// attack, 7 jump, 8 set by PlayerRun, 12 death. State 8 has no case in AnimUpdate, so the
    /// current clip keeps playing.
    /// </summary>
    public int animstate;
    /// <summary>
    /// Lowest health seen while in the low-health range; Update compares against it to flash the
    /// health bar only on the frame health drops.
    /// </summary>
    int hpCheck;
    Vector3 vel;
    float jumpf;
    Vector3 trforlocalscale;
    GameManager gm;
    /// <summary>
    /// Base run speed taken from the Inspector runSpeed in Awake.
    /// </summary>
    float maxspeed;
    float eattimer;
    float eatf;
    float attacktimer;
    /// <summary>
    /// Attack time left; set to attacktimer (0.8 s) by an attack and lowered by one per second in
    /// AnimUpdate, blocking movement and other attacks until it is 0.
    /// </summary>
    float attackf;
    float attackfBack;
    /// <summary>
    /// Time gathered toward the next energy regen or drain step in UpdateMovement.
    /// </summary>
    float tenergy;
    bool swimbool;
    float statsTimer;
    float trForwardTimer;
    float oot;
    Rigidbody rbpl;
    [Header("Motion")]
    public float base_runSpeed = 6f;


    /// <summary>
    /// Plays a named clip through the shared Sounder instance.
    /// </summary>
    public void SoundPlay(string s)
    {
        Sounder.Instance.Play(s);
    }
    /// <summary>
    /// The XP and level accessors read and write gm.playerInfo directly, the same record
    /// UpdateStats levels up from.
    /// </summary>
    public int GetXP()
    {
        return gm.playerInfo.XP;

    }
    public void SetXP(int x)
    {
        gm.playerInfo.XP = x;

    }
    public int GetPLEVEL()
    {
        return gm.playerInfo.PLEVEL;

    }
    public void SetPLEVEL(int x)
    {
        gm.playerInfo.PLEVEL = x;

    }

    /// <summary>
    /// animstate is set even when the boost can't be paid for. With enough stats, 10 energy and 5
    /// water buy double speed for 5 seconds; e.g. energy 12 and water 5 become 2 and 0.
    /// </summary>
    public void PlayerRun()
    {
        animstate = 8;
        if (energyCurrent >= 10 && waterCurrent >= 5)
        {
            energyCurrent -= 10;
            waterCurrent -= 5;
            speedFocus = 2f;
            speedTimer = 5f;
        }
    }
    /// <summary>
    /// Costs 80 energy and 30 water and heals half of healthMax by integer division (healthMax 75
    /// heals 37), capped at healthMax.
    /// </summary>
    public void SpellHeal()
    {
        if (energyCurrent >= 80 && waterCurrent >= 30)
        {
            healthCurrent += healthMax / 2;
            energyCurrent -= 80;
            waterCurrent -= 30;
            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }
            if (healthCurrent > healthMax)
            {
                healthCurrent = healthMax;
            }
        }
    }
    /// <summary>
    /// Hits the animal in the rear trigger for double Damage and pushes the player backward at
    /// attackSpeed. It needs no eat or attack in progress and 25 energy plus 15 water. It sets
    /// attackfBack rather than attackf, so it does not lock out the next action.
    /// </summary>
    public void SpellBeckAttack()
    {
        if (eatf == 0 && attackf == 0 && energyCurrent >= 25 && waterCurrent >= 15)
        {
            energyCurrent -= 25;
            waterCurrent -= 15;
            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }
            attackfBack = attacktimer;
            // attacktimer is 0.8 from Awake, so the 0.2 threshold passes while that value holds.
            if (attackfBack > 0.2 && PTCBack.coltag == "Animal" && PTCBack.colobj != null)
            {
                PTCBack.colobj.GetComponent<BotController>().healthCurrent -= Damage * 2;
            }
            animstate = 6;
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * -attackSpeed;
        }
    }
    /// <summary>
    /// Forward counterpart of SpellSwipe's rear version: it costs 45 energy and 40 water, deals
    /// double Damage to an animal in the front trigger, and sets attackf, so movement stays blocked
    /// for the attack time.
    /// </summary>
    public void SpellSwipe()
    {
        if (energyCurrent >= 45 && waterCurrent >= 40 && eatf == 0 && attackf == 0)
        {
            waterCurrent -= 40;
            energyCurrent -= 45;
            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }

            attackf = attacktimer;
            if (attackf > 0.2 && PTC.coltag == "Animal" && PTC.colobj != null)
            {
                PTC.colobj.GetComponent<BotController>().healthCurrent -= Damage * 2;
            }
            animstate = 4;
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;
        }
    }


    /// <summary>
    /// Chooses the idle or turning animation only when not eating, not attacking and the stick is
    /// near zero on y, but the rotation below applies in every case. Example: x 0.5 and turnSpeed 3
    /// give 3 degrees per physics step.
    /// </summary>
    public void RotatePlayer()
    {
        if (eatf == 0 && attackf == 0 && Mathf.Abs(gm.JoyPos.y) < 0.1f)
            if (Mathf.Abs(gm.JoyPos.x) < 0.6f)
            {
                animstate = 0;
            }
            else
            {
                animstate = 5;
            }
        player.transform.Rotate(new Vector3(0, gm.JoyPos.x * turnSpeed * 2, 0));
    }
    /// <summary>
    /// Picks one of three speed bands from the stick's y value. With runSpeed 6, fixedDeltaTime
    /// 0.02 and speedFocus 1: y 1 gives 6·1.5·0.02 = 0.18 units per step, y 0.5 gives 0.04, and y
    /// −0.6 gives −0.024 (backward at a third of the speed).
    /// </summary>
    public void MovePlayer()
    {
        if (eatf == 0 && attackf == 0)
        {
            vel = Vector3.zero;
            player.GetComponent<Rigidbody>().useGravity = true;
            if (gm.JoyPos.y > 0.8f)
            {
                animstate = 1;
                vel += transform.forward * runSpeed * 3f / 2f * Time.fixedDeltaTime * gm.JoyPos.y * speedFocus;
            }
            else
                if (gm.JoyPos.y < 0.8f && gm.JoyPos.y > 0f)
            {
                animstate = 2;
                vel += transform.forward * runSpeed * Time.fixedDeltaTime * gm.JoyPos.y * speedFocus / 1.5f;
            }
            else
                if (gm.JoyPos.y < 0f)
            {
                animstate = 5;
                vel += transform.forward * runSpeed * Time.fixedDeltaTime * gm.JoyPos.y / 3f * speedFocus;
            }
            player.transform.Translate(vel);
            // Footstep pitch follows the speed ratio: runSpeed 6 against base 6 gives 2.4, and the
            // doubled boost gives 4.8, clamped to 3.
            move.pitch = Mathf.Clamp(2.4f * runSpeed * speedFocus / base_runSpeed, 0.7f, 3f);
        }
    }
    /// <summary>
    /// Each swing costs 5 energy with no minimum needed, floored at 0. Damage goes to a
    /// BotController for "Animal" targets or to Wizard.Health for "Wizard" targets, and the sound
    /// plays only when one of those tags is in front.
    /// </summary>
    public void PlayerAttack()
    {
        if (eatf == 0 && attackf == 0)
        {
            energyCurrent -= 5;
            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }

            attackf = attacktimer;
            if (attackf > 0.2 && PTC.coltag == "Animal")
            {
                if (PTC.colobj != null)
                {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= Damage;
                }
                SoundPlay("wolf_attack");
            }
            else if(attackf > 0.2 && PTC.coltag == "Wizard")
            {
                if (PTC.colobj != null)
                {
                    PTC.colobj.GetComponent<Wizard>().Health -= Damage;
                }
                SoundPlay("wolf_attack");
            }
            
            animstate = 4;
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;
        }
    }
    /// <summary>
    /// Reads PTC.colobj without a null check and relies on PlayerTriggerCollider setting and
    /// clearing colobj and coltag together. Stat gains can go past their maximum here; Update trims
    /// them on the next frame.
    /// </summary>
    public void PlayerFood()
    {
        animstate = 3;
        if (PTC.coltag == "Animal" || PTC.coltag == "food")
        { 
            // Counts toward currentEat only inside the task zone and when the eaten object's name
            // contains the current level's special name, so special_names must have an entry for
            // each level index used.
            if (task_aux.correct_zone && PTC.colobj.name.Contains(task_aux.special_names[gm.playerInfo.LevelCurrent]))
            {
                currentEat += 1;
            }
            foodCurrent += 20;
            healthCurrent += 16;
            energyCurrent += 6;
            // Objects named WheatField stay in the scene and give no XP; anything else gives 20 XP
            // and is destroyed.
            if (PTC.colobj.name.Contains("WheatField"))
            {
                if (gm.playerInfo.LevelCurrent == 2)
                {
                }
            }
            else
            {
                gm.playerInfo.XP += 20;
                Destroy(PTC.colobj);
            }
            
            SoundPlay("AttackWolf1");
        }
        else if (PTC.coltag == "water")
        {
            // The limit is a fixed 100, not waterMax.
            if (waterCurrent < 100)
            {
                // A river can be drunk from repeatedly. A barrel is used once per press, and its
                // target is then cleared, so drinking again needs new trigger contact.
                if (PTC.colobj.name.Contains("RIVER"))
                {
                    waterCurrent = Mathf.Clamp(waterCurrent + 20, 0, waterMax);
                    healthCurrent += 3;
                    energyCurrent += 5;
                    SoundPlay("drink");

                }
                else
                {
                    PTC.colobj.GetComponent<water_barrel>().Use();
                    waterCurrent = Mathf.Clamp(waterCurrent + 20, 0, waterMax);
                    healthCurrent += 3;
                    energyCurrent += 5;
                    SoundPlay("drink");
                    eatf = 0;
                    PTC.colobj = null;
                    PTC.coltag = null;
                }
            }
            else
            {
                eatf = 0;
                PTC.colobj = null;
                PTC.coltag = null;
            }
        }
    }
    /// <summary>
    /// Works only after the 1.5 s jumpf cooldown, during which AnimUpdate skips all other animation
    /// and timer work. The launch velocity points from the player to trJump, scaled by jumpSpeed,
    /// so where trJump sits sets both the direction and the height.
    /// </summary>
    public void PlayerJump()
    {
        if (jumpf <= 0)
        {
            isJump = true;
            jumpf = 1.5f;
            Sounder.Instance.Play("horse_jump", 0.6f);
            player.GetComponent<Rigidbody>().velocity = (trJump.position - player.transform.position) * jumpSpeed;

            anim["getHit"].wrapMode = WrapMode.Once;
            anim.CrossFade("getHit");
            animstate = 7;
        }
      
    }

    /// <summary>
    /// Sets the singleton, sets up the level's task, and shows the GMHZ timer only on level 0.
    /// Story mode (GameMode 0) writes the mission text for levels 1 to 15 and leaves it unchanged
    /// for any other level; other modes show SURVIVE and hide the progress text.
    /// </summary>
    void Start()
    {
        Instance = this;
        task_aux.SetMission(gm.playerInfo.LevelCurrent);

        GMHZ_Show.Instance.show_on_timer = gm.playerInfo.LevelCurrent == 0;

        if (gm.playerInfo.GameMode == 0)
        {

            if (gm.playerInfo.LevelCurrent == 1)
                TEXTMISS2.text = TEXTMISS.text = "Eat 1 mouse";

            else
 if (gm.playerInfo.LevelCurrent == 2)
                TEXTMISS2.text = TEXTMISS.text = "Find the magic flower at the Southern Village";

            else
 if (gm.playerInfo.LevelCurrent == 3)
                TEXTMISS2.text = TEXTMISS.text = "Kill a rabbit";

            else
 if (gm.playerInfo.LevelCurrent == 4)
                TEXTMISS2.text = TEXTMISS.text = "Kill a wolf";

            else
 if (gm.playerInfo.LevelCurrent == 5)
                TEXTMISS2.text = TEXTMISS.text = "Eat 3 chicken at Northern Village";

            else
 if (gm.playerInfo.LevelCurrent == 6)
                TEXTMISS2.text = TEXTMISS.text = "Find the wizard in the Eastern Mountains";

            else
 if (gm.playerInfo.LevelCurrent == 7)
                TEXTMISS2.text = TEXTMISS.text = "Eat 4 mouses";

            else
 if (gm.playerInfo.LevelCurrent == 8)
                TEXTMISS2.text = TEXTMISS.text = "Find a magic spot in the Wilderness";

            else
 if (gm.playerInfo.LevelCurrent == 9)
                TEXTMISS2.text = TEXTMISS.text = "Kill 2 hogs";

            else
 if (gm.playerInfo.LevelCurrent == 10)
                TEXTMISS2.text = TEXTMISS.text = "Find and kill a Giant Rat in the Northern Mountains";

            else
if (gm.playerInfo.LevelCurrent == 11)
                TEXTMISS2.text = TEXTMISS.text = "Find the Holy Diamond in the Eastern Mountains";

            else
if (gm.playerInfo.LevelCurrent == 12)
                TEXTMISS2.text = TEXTMISS.text = "Kill 4 horses at the Eastern Village";

            else
if (gm.playerInfo.LevelCurrent == 13)
                TEXTMISS2.text = TEXTMISS.text = "Find and kill Giant Snake in the Northern Mountains";

            else
if (gm.playerInfo.LevelCurrent == 14)
                TEXTMISS2.text = TEXTMISS.text = "Kill 5 wolfes";

            else
if (gm.playerInfo.LevelCurrent == 15)
                TEXTMISS2.text = TEXTMISS.text = "Kill the Gaint Bear in the Southern Mountains";
        }
        else
        {
            TEXTMISS2.text = TEXTMISS.text = "SURVIVE";
            TEXTINFO.enabled = false;
        }
    }
    /// <summary>
    /// Shows the action button only for an Animal, food or water object whose name contains "FOOD",
    /// using the drink sprite for water and the eat sprite otherwise.
    /// </summary>
    public void AnimalEvents()
    {
        if (PTC.coltag == "Animal" || PTC.coltag == "food" || PTC.coltag=="water")
        {
            if (PTC.colobj != null && PTC.colobj.name.Contains("FOOD"))
            {
                btnFood.SetActive(true);

                if(PTC.coltag == "water") { 
                    btnFood.GetComponent<Image>().sprite = drink_sprite;
                }
                else { 
                    btnFood.GetComponent<Image>().sprite = eat_sprite;

                }
            }
            else
            {
                btnFood.SetActive(false);
            }

        }
        else
        {
            btnFood.SetActive(false);
        }
    }
    /// <summary>
    /// Footsteps sound only in a moving state while the stick points forward and no jump is
    /// running. During a jump only jumpf counts down; eat and attack timers and clip changes wait
    /// until it ends.
    /// </summary>
    public void AnimUpdate()
    {
        move.enabled = (animstate == 9 || animstate == 1 || animstate == 2 || animstate == 5) && (!isJump && gm.JoyPos.y > 0);
        if (isJump)
        {
            jumpf -= Time.deltaTime;
            if (jumpf < 0)
            {
                jumpf = 0;
                isJump = false;
            }
        }
        else
        {
            if (!inair)
            {
                // eatf runs out 16 times faster than attackf.
                eatf -= Time.deltaTime * 16;
                if (eatf < 0)
                {
                    eatf = 0;
                }
                attackf -= Time.deltaTime;
                if (attackf < 0)
                {
                    attackf = 0;
                }
                else
                {
                    // While an attack is running, state 4 is forced every frame so other code
                    // can't switch the clip in mid-bite.
                    animstate = 4;
                }
                // All clip speeds go back to 1 each frame, and the case below raises them again
                // for run, eat and attack.
                foreach (AnimationState state in anim)
                {
                    state.speed = 1;
                }
            }

            if (healthCurrent > 0)
            {

                switch (animstate)
                {
                    
                    case 0:
                        if (!anim.IsPlaying("Eating") && !anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                        {
                            // A new random idle is chosen only after the current idle or eating
                            // clip ends; stayAnims must not be empty.
                            anim.CrossFade(stayAnims[Random.Range(0, stayAnims.Length)]);
                        }
                        break;
                    case 1:
                        anim.CrossFade("run");
                        foreach (AnimationState state in anim)
                        {
                            state.speed = 1.3f;
                        }
                        break;
                    case 2:
                        anim.CrossFade("walk");
                        break;
                    case 3:
                        foreach (AnimationState state in anim)
                        {
                            state.speed = 2.5f;
                        }
                        anim.CrossFade("bite");
                        break;
                    case 4:
                        foreach (AnimationState state in anim)
                        {
                            state.speed = 2;
                        }
                        // Checking IsPlaying keeps the attack sound from restarting each frame of
                        // the bite.
                        if (!Sounder.Instance.IsPlaying("wolf_attack") && attackf>0)
                        {
                            Sounder.Instance.Play("wolf_attack");
                        }

                        anim.CrossFade("bite");
                        break;
                    case 5:
                        anim.Play("walk");
                        break;
                    case 6:
                        anim.CrossFade("bite");
                        // Unlike case 4, this plays the sound on every frame animstate stays 6.
                        Sounder.Instance.Play("wolf_attack");
                        break;
                    case 7:
                        anim.Play("run");
                        break;
                    case 9:
                        anim.Play("run");
                        break;
                }
            }
            else
            {
                if (animstate == 12)
                {
                    // Update sets state 12 when health first reaches zero.
                    anim.Play("death");
                }
            }
        }
    }
    /// <summary>
    /// Each frame restores trForward's scale; once per second it is flattened to 0.01 on z for a
    /// single frame.
    /// </summary>
    void UpdateStats()
    {
        trForward.localScale = trforlocalscale;
        trForwardTimer += Time.deltaTime;
        if (trForwardTimer > 1)
        {
            trForwardTimer = 0;
            trForward.localScale = new Vector3(trforlocalscale.x, trforlocalscale.y, 0.01f);
        }
        // Levels up when XP passes 200 + 200·PLEVEL; at level 3 that means more than 800. XP then
        // restarts from 0, so at most one level is gained per frame.
        if (gm.playerInfo.XP> 200 + gm.playerInfo.PLEVEL * 200)
        {
            SoundPlay("event");

            gm.playerInfo.PLEVEL++;

            // Extra allies come at levels 5, 15, 25, 30, 35 and 50, and extra children at 10 and
            // 20.
            if (gm.playerInfo.PLEVEL == 5)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 15)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 25)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 30)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 35)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 50)
            {
                gm.playerInfo.allyAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 10)
            {
                gm.playerInfo.childAmount += 1;
            }
            if (gm.playerInfo.PLEVEL == 20)
            {
                gm.playerInfo.childAmount += 1;
            }

            currentLevel += 1;
            gm.playerInfo.XP=0;

            if(gm.playerInfo.LevelCurrent == 0) GMHZ_Show.Instance.ShowNow();
        }

        // Every 4 seconds food drops by 2 and water by 1, so full bars of 100 last 200 s and 400
        // s. At zero, each empty stat costs 1 health per tick and starts the red fade.
        statsTimer += Time.deltaTime;
        if (statsTimer >4)
        {
            statsTimer = 0;
            foodCurrent -= 2;
            if (foodCurrent <= 0)
            {
                healthCurrent -= 1;
                GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
                foodCurrent = 0;
            }
            inFd.SetBool("LOW", foodCurrent < 2);
            waterCurrent -= 1;
            if (waterCurrent <= 0)
            {
                healthCurrent -= 1;
                GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
                waterCurrent = 0;
            }
            inWt.SetBool("LOW", waterCurrent < 2);
        }
        counterLEVEL.text = gm.playerInfo.PLEVEL.ToString();
    }

    void UpdateMovement()
    {
        // The energy percentage is an integer before dividing by 20: energy 50 of 100 adds 2.5 to
        // maxspeed, and energy 100 of 150 gives 66 (truncated), which adds 3.3.
        runSpeed = (energyCurrent * 100 / energyMax) / 20f + maxspeed;
        if (gm.JoyPos.x < 0)
        {
            RotatePlayer();
        }
        else
            if (gm.JoyPos.x > 0)
        {
            RotatePlayer();
        }
        MovePlayer();

        // A centred stick forces idle unless eating, overriding whatever RotatePlayer or
        // MovePlayer chose.
        if (gm.JoyPos.y == 0 && gm.JoyPos.x == 0 && eatf == 0)
        {
            animstate = 0;
        }
        // A centred stick regains 2 energy every 0.15 s; pushing forward past 0.5 drains 1 per
        // second. Between those bands tenergy keeps growing, so the first step after switching
        // bands can come at once.
        tenergy += Time.deltaTime;
        if (gm.JoyPos.y == 0 && gm.JoyPos.x == 0)
        {
            if (tenergy > 0.15f)
            {
                tenergy = 0;
                energyCurrent += 2;
                if (energyCurrent >= energyMax)
                {
                    energyCurrent = energyMax;
                }
            }
        }
        else
            if (gm.JoyPos.y > 0.5f)
        {
            if (tenergy > 1f)
            {
                tenergy = 0;
                energyCurrent -= 1;
                if (energyCurrent <= 0)
                {
                    energyCurrent = 0;
                }
            }
        }
    }
    private void UpdateDebug()
    {


    }

    /// <summary>
    /// Must run before the first FixedUpdate, since gm, anim and maxspeed are used there. It moves
    /// the player to stPos, loads saved data, fills every stat to its maximum and makes sure PLEVEL
    /// is at least 1.
    /// </summary>
    void Awake()
    {
        player.transform.position = stPos.position;
        player.transform.rotation = stPos.rotation;

        jumptimer = 0.8f;
        maxspeed = runSpeed;
        trforlocalscale = trForward.localScale;
        // A snapshot of Animal-tagged objects at load time. Radar reads it by index, and destroyed
        // entries become null, which Radar skips.
        animals = GameObject.FindGameObjectsWithTag("Animal");
        player.GetComponent<Rigidbody>().useGravity = true;
        gm = GetComponent<GameManager>();
        anim = GameObject.Find("MeshPlayer").GetComponent<Animation>();
        rbpl = player.GetComponent<Rigidbody>();
        animstate = 0;
        eattimer = 1;
        attacktimer = 0.8f;

        gm.LoadPlayerData();
        healthCurrent = healthMax;
        energyCurrent = energyMax;
        foodCurrent = foodMax;
        waterCurrent = waterMax;
        if (gm.playerInfo.PLEVEL <= 1)
        {
            gm.playerInfo.PLEVEL = 1;
        }
        if (healthCurrent <= 0)
        {
            healthCurrent = healthMax;
            energyCurrent = gm.playerInfo.PENERGY;
            foodCurrent = foodMax;
            if (gm.playerInfo.PLEVEL <= 1)
            {
                gm.playerInfo.PLEVEL = 1;
            }
        }
    }
    /// <summary>
    /// Waits 1.2 s for the death clip, fades, respawns the player at stPos with full stats, then
    /// after 3.5 s hides the fade and allows the next death. In story mode UpdateMissionCheck also
    /// reacts to zero health on the same frame.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(1.2f);
        SoundPlay("event");
        FadeDeath.GetComponent<FadeRed>().StartFade();
        yield return new WaitForSeconds(0.1f);

        player.transform.position = stPos.position;
        player.transform.rotation = stPos.rotation;

        healthCurrent = healthMax;
        energyCurrent = energyMax;
        foodCurrent = foodMax;
        waterCurrent = waterMax;

        yield return new WaitForSeconds(3.5f);
        FadeDeath.GetComponent<Image>().enabled = false;
        oneDeath = false;
    }
    /// <summary>
    /// Plays the event sound, hides the object named GameMenu and hands over to gm.Win.
    /// </summary>
    public void WINWIN()
    {
        gm.playerInfo.XP = GetXP();

        SoundPlay("event");
        GameObject.Find("GameMenu").SetActive(false);

            gm.playerInfo.XP = GetXP();


        gm.Win();
    }
    /// <summary>
    /// Only story mode has win checks. Zero health there resets stats to 25, removes the Animation
    /// component and calls gm.Lose. Levels 1, 3–7, 9, 12 and 14 win when a kill counter reaches its
    /// target. The other levels have no check here, and their progress text stays at a fixed 0/1.
    /// </summary>
    void UpdateMissionCheck()
    {

        if (gm.playerInfo.GameMode == 0)
        {
            if (healthCurrent <= 0 )
            {
                healthCurrent = 25;
                foodCurrent = 25;
                energyCurrent = 25;
                Destroy(anim);
                gm.Lose();
            }
            
            if (gm.playerInfo.LevelCurrent == 1)
            {
                if (currentRat >= 1)
                {
                    WINWIN();
                }
            }
            else
if (gm.playerInfo.LevelCurrent == 3)
            {
                if (currentRabbit >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 4)
            {
                if (currentWofs >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 5)
            {
                if (currentChicken >= 3)
                {
                    WINWIN();
                }
            }
            else
if (gm.playerInfo.LevelCurrent == 6)
            {
                if (currentHunter >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 7)
            {
                if (currentRat >= 4)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 9)
            {
                if (currentBoar >= 2)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 12)
            {
                if (currentHorse >= 4)
                {
                    WINWIN();
                }
            }

            else
            if (gm.playerInfo.LevelCurrent == 14)
            {
                if (currentWofs >= 5)
                {
                    WINWIN();
                }
            }

            if (gm.playerInfo.LevelCurrent == 1)
                TEXTINFO.text = "Completed " + currentRat + "/1";
            else
if (gm.playerInfo.LevelCurrent == 2)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 3)
                TEXTINFO.text = "Completed " + currentRabbit + "/1";
            else
if (gm.playerInfo.LevelCurrent == 4)
                TEXTINFO.text = "Completed " + currentWofs + "/1";
            else
if (gm.playerInfo.LevelCurrent == 5)
                TEXTINFO.text = "Completed " + currentChicken + "/3";
            else
if (gm.playerInfo.LevelCurrent == 6)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 7)
                TEXTINFO.text = "Completed " + currentRat + "/4";
            else
if (gm.playerInfo.LevelCurrent == 8)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 9)
                TEXTINFO.text = "Completed " + currentBoar + "/2";
            else
if (gm.playerInfo.LevelCurrent == 10)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 11)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 12)
                TEXTINFO.text = "Completed " + currentHorse + "/4";
            else
if (gm.playerInfo.LevelCurrent == 13)
                TEXTINFO.text = "Completed 0/1";
            else
if (gm.playerInfo.LevelCurrent == 14)
                TEXTINFO.text = "Completed " + currentWofs + "/5";
            else
if (gm.playerInfo.LevelCurrent == 15)
                TEXTINFO.text = "Completed 0/1";
        }
        else
        {
            TEXTINFO.text = null;
        }
    }
    /// <summary>
    /// In the low range (25% or less, by integer percent), LOW is true only on frames where health
    /// falls below hpCheck. Example: max 100, health 25 dropping to 20 sets LOW for that frame and
    /// moves hpCheck to 20. Above the range, hpCheck simply tracks health.
    /// </summary>
    void Update()
    {
        if (healthCurrent * 100 / healthMax <= 25)
        {
            inHp.SetBool("LOW", hpCheck > healthCurrent);
            if (hpCheck > healthCurrent)
            {
                hpCheck = healthCurrent;
            }
        }
        else
        {
            hpCheck = healthCurrent;
        }

        if (healthCurrent <= 0 && !oneDeath)
        {
            oneDeath = true;
            SoundPlay("wolf_hit");
                FadeDeath.GetComponent<Image>().enabled = true;
                animstate = 12;
                StartCoroutine(death());
        }
        if (speedTimer>0)
        {
            speedTimer -= Time.deltaTime;
        }
        else
        {
            speedFocus = 1;
            speedTimer = 0;
        }
        barHealth.fillAmount = (float)healthCurrent / healthMax;
        barEnergy.fillAmount = (float)energyCurrent / energyMax;
        barFood.fillAmount = (float)foodCurrent / foodMax;
        barWater.fillAmount = (float)waterCurrent / waterMax;
        // Upper clamps only, done once per frame after the bars are drawn; lower limits are kept
        // where stats are spent.
        if (healthCurrent>healthMax)
        {
            healthCurrent = healthMax;
        }
        if (energyCurrent > energyMax)
        {
            energyCurrent = energyMax;
        }
        if (foodCurrent>foodMax)
        {
            foodCurrent = foodMax;
        }
        if (waterCurrent>waterMax)
        {
            waterCurrent = waterMax;
        }

        // Bars, clamps, death handling and the speed boost run in any game state; the rest runs
        // only during play.
        if (gm.gameState == GameManager.TGameState.GAME)
        {
            UpdateStats();
            AnimUpdate();
            AnimalEvents();
            UpdateMissionCheck();
            UpdateDebug();
        }
        
    }
    /// <summary>
    /// Movement runs here because MovePlayer scales by fixedDeltaTime and sets Rigidbody-related
    /// state.
    /// </summary>
    public void FixedUpdate()
    {
        if (gm.gameState == GameManager.TGameState.GAME)
        {
            UpdateMovement();
        }
    }

    /// <summary>
    /// Editor test that moves the player 3 units to the right of the first allyScript found and
    /// raises level, allies and children; it needs an allyScript in the scene.
    /// </summary>
    [ContextMenu("TestBreed")]
    public void TestBreed()
    {
        allyScript ally = FindObjectOfType<allyScript>();
        player.transform.position = ally.transform.position+Vector3.right*3;
        gm.playerInfo.PLEVEL =35;
        gm.playerInfo.allyAmount = 10;
        gm.playerInfo.childAmount = 10;
    }



}
