/*
 * Builds a whole scene of GameObjects and components in code, then drives it with text commands
 * and reads it back as a text HUD. The constructor resets the engine and writes the level and mode
 * to PlayerPrefs. It then creates the manager object, the player with its helpers, the UI widgets,
 * the task zone, the animals and items, and one radar marker per Animal-tagged object. Only after
 * all of that does it call Engine.Start, so every Awake and Start sees the finished scene. Command
 * turns a line into a joystick value, a run of frames, a trigger message or one PlayerController
 * press, and Hud formats the resulting state.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds the game scene in code, as the engine's scene file would, and plays
/// it from typed commands, as the joystick, the buttons and the triggers would.
/// </summary>
public class GameScene
{
    /// <summary>
    /// The verbs Command accepts; Program prints this whenever Command returns false.
    /// </summary>
    public const string Usage = "commands: joy X Y | wait SECONDS | run | heal | swipe | back | bite | eat | jump | front NAME | behind NAME | away | testbreed";

    public GameManager gm;
    public PlayerController pc;
    public Radar radar;

    /// <summary>LEVEL and MODE go into PlayerPrefs first, as the menu leaves them.</summary>
    public GameScene(int level, int mode)
    {
        // Clears the engine's global object list, coroutines and clock. It must come first,
        // because every new GameObject below registers itself in that list, and a second GameScene
        // would otherwise run alongside the objects of the first.
        Engine.NewScene();
        // Only the in-memory values change here; nothing reaches the file until PlayerPrefs.Save.
        // Both keys are also fields of PlayerInfo, so GameManager.LoadPlayerData reads them back
        // under the same names.
        PlayerPrefs.SetInt("LevelCurrent", level);
        PlayerPrefs.SetInt("GameMode", mode);

        GameObject manager = new GameObject("GameManager");
        gm = manager.AddComponent<GameManager>();
        pc = manager.AddComponent<PlayerController>();
        // Each name becomes an AudioSource on the manager whose clip carries that name and lasts
        // 0.5 s. Sounder finds sources by clip name, so these strings are the only names its Play
        // and IsPlaying act on.
        manager.AddComponent<Sounder>().sounds = new[] { "wolf_attack", "AttackWolf1", "drink", "horse_jump", "event", "wolf_hit" }
            .Select(name => Sound(manager, name)).ToArray();
        manager.AddComponent<GMHZ_Show>();

        // Placed at the origin and named "Player". TaskAuxScript.Awake looks it up by that name,
        // which works because Awake runs only at Engine.Start, after every object exists.
        pc.player = Thing("Player", "Player", 0, 0);
        pc.player.AddComponent<Rigidbody>();
        // The walking sound is a separate AudioSource on the player itself, outside Sounder's
        // list; the joystick test reads its pitch.
        pc.move = Sound(pc.player, "walk");
        Animation anim = new GameObject("MeshPlayer").AddComponent<Animation>();
        // Animation.Play ignores a clip that was never added, so any clip the controller plays
        // must appear in this list.
        foreach (string clip in new[] { "idle1", "idle2", "Eating", "run", "walk", "bite", "getHit", "death" })
        {
            anim.AddClip(clip);
        }
        pc.PTC = new GameObject("FrontTrigger").AddComponent<PlayerTriggerCollider>();
        pc.PTCBack = new GameObject("RearTrigger").AddComponent<PlayerTriggerCollider>();
        pc.trForward = new GameObject("trForward").transform;
        pc.trCenter = new GameObject("trCenter").transform;
        pc.trJump = Thing("trJump", "Untagged", 2, 4).transform;
        // position is a public Vector3 field of Transform here, so this assignment raises the
        // point in place to (2, 2, 4).
        pc.trJump.position.y = 2;
        // The start point at (2, 0, 3); the tests expect the player there after Start and after a
        // survival respawn.
        pc.stPos = Thing("stPos", "Untagged", 2, 3).transform;
        // Both speeds start at 6; with full energy the tests expect a run speed of 11.
        pc.runSpeed = pc.base_runSpeed = 6;
        pc.turnSpeed = 1;
        pc.attackSpeed = 5;
        pc.jumpSpeed = 3;
        pc.Damage = 10;
        pc.stayAnims = new[] { "idle1", "idle2" };
        pc.healthMax = pc.energyMax = pc.foodMax = pc.waterMax = 100;

        pc.barHealth = Ui<Image>("BarHealth");
        pc.barEnergy = Ui<Image>("BarEnergy");
        pc.barFood = Ui<Image>("BarFood");
        pc.barWater = Ui<Image>("BarWater");
        pc.inHp = Ui<Animator>("LowHealth");
        pc.ibEn = Ui<Animator>("LowEnergy");
        pc.inFd = Ui<Animator>("LowFood");
        pc.inWt = Ui<Animator>("LowWater");
        pc.counterLEVEL = Ui<Text>("CounterLevel");
        pc.TEXTMISS = Ui<Text>("TextMission");
        pc.TEXTMISS2 = Ui<Text>("TextMission2");
        pc.TEXTINFO = Ui<Text>("TextInfo");
        // The eat button starts hidden. Hud shows its sprite's name only while the button is
        // active, and the eat and drink sprites below are told apart only by those names.
        pc.btnFood = Ui<Image>("BtnFood").gameObject;
        pc.btnFood.SetActive(false);
        pc.eat_sprite = new Sprite { name = "eat" };
        pc.drink_sprite = new Sprite { name = "drink" };
        pc.btnHeal = Ui<Button>("BtnHeal");
        pc.btnSwipe = Ui<Button>("BtnSwipe");
        pc.btnBeckAttack = Ui<Button>("BtnBeckAttack");
        // FadeRed's Update takes 0.02 from the Image's alpha each frame, clamped at 0, so a
        // full-alpha image fades out in 50 frames, one second. The tests find this object by its
        // name.
        Ui<Image>("FadeRed").gameObject.AddComponent<FadeRed>();
        pc.FadeDeath = Ui<Image>("FadeDeath").gameObject;
        pc.FadeDeath.AddComponent<FadeRed>();
        // The death fade starts invisible; the death test expects it enabled on death and disabled
        // again later.
        pc.FadeDeath.GetComponent<Image>().enabled = false;
        // An empty object found only by name; the win test expects it gone once the level is won.
        new GameObject("GameMenu");

        pc.task_aux = Ui<TaskAuxScript>("TaskZone");
        pc.task_aux.radius = 10;
        pc.task_aux.special_names = new[] { "Meat", "Rat", "Flower", "Rabbit", "Wolf", "Chicken", "Wizard", "Rat", "Spot", "Boar", "GiantRat", "Diamond", "Horse", "Snake", "Wolf", "Bear" };
        // Sixteen places, Place0 to Place15, at x = 20 × i and z = 40. SetMission(level) indexes
        // this array, so only levels 0 to 15 have a place; level 3 puts the zone at (60, 0, 40).
        pc.task_aux.places = Enumerable.Range(0, 16).Select(i => Thing("Place" + i, "Untagged", 20 * i, 40).transform).ToArray();

        // Within the radar's reach of stPos but the horses; the aggressive ones are wolves and boars.
        Animals("Rat", BotController.Kind.Rat, 4, false, 5);
        Animals("Rabbit", BotController.Kind.Rabbit, 1, false, 10);
        Animals("Wolf", BotController.Kind.Wolf, 5, true, -10);
        Animals("Chicken", BotController.Kind.Chicken, 3, false, 15);
        Animals("Boar", BotController.Kind.Boar, 2, true, -20);
        Animals("Horse", BotController.Kind.Horse, 4, false, 150);
        // Tagged Animal but without a BotController, so it gets a radar marker yet has no health
        // to lose.
        Thing("Statue", "Animal", 0, -20);
        // Tagged Wizard rather than Animal, so it gets no radar marker; at 20 health, two 10-point
        // bites destroy it.
        Thing("Wizard", "Wizard", 0, 200).AddComponent<Wizard>().Health = 20;
        Thing("MeatFOOD", "food", 3, 5);
        Thing("WheatFieldFOOD", "food", 3, 8);
        // Its name lacks "FOOD", and the tests expect the eat button to stay hidden in front of it
        // even though it is tagged food.
        Thing("Mushroom", "food", 3, 11);
        Thing("RIVERFOOD", "water", -3, 5);
        // Two drinks: each Use takes one, and the second Use destroys the barrel.
        Thing("BarrelFOOD", "water", -3, 8).AddComponent<water_barrel>().drinks = 2;
        Thing("Ally", "ally", -5, -5).AddComponent<allyScript>();

        radar = Ui<Radar>("Radar");
        // One marker per object tagged Animal at this moment, in creation order. The 4 rats, 1
        // rabbit, 5 wolves, 3 chickens, 2 boars, 4 horses and the statue make 20, Marker0 to
        // Marker19, and objects tagged later get none. Hud pairs radar.gr[i] with pc.animals[i] by
        // index.
        radar.gr = GameObject.FindGameObjectsWithTag("Animal").Select((a, i) => Ui<Image>("Marker" + i).gameObject).ToArray();
        // Runs Awake on every component, disabled ones included, then Start on the enabled ones,
        // in creation order; Command and Hud rely on the state this sets up.
        Engine.Start();
    }

    /// <summary>
    /// Each widget gets its own GameObject named after it, which is how the tests reach it with
    /// GameObject.Find.
    /// </summary>
    static T Ui<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// A 0.5 s clip: after Play, the source reports isPlaying for half a second of game time.
    /// </summary>
    static AudioSource Sound(GameObject owner, string clip)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, 0.5f);
        return source;
    }

    /// <summary>
    /// Every thing sits at y = 0 with a Collider, which is what "front" and "behind" hand to the
    /// triggers through GetComponent&lt;Collider&gt;.
    /// </summary>
    static GameObject Thing(string name, string tag, float x, float z)
    {
        GameObject thing = new GameObject(name) { tag = tag };
        thing.transform.position = new Vector3(x, 0, z);
        thing.AddComponent<Collider>();
        return thing;
    }

    static void Animals(string name, BotController.Kind kind, int count, bool agressive, float x)
    {
        // Numbering starts at 1, so names run Wolf1 to Wolf5. Each animal stands 3 units further
        // along z (3, 6, 9, ...) at the given x, with 20 health.
        for (int i = 1; i <= count; i++)
        {
            BotController bot = Thing(name + i, "Animal", x, 3 * i).AddComponent<BotController>();
            bot.kind = kind;
            bot.agressive = agressive;
            bot.healthCurrent = 20;
        }
    }

    /// <summary>Plays one typed command; false when it is not one, and the game goes on.</summary>
    public bool Command(string line)
    {
        // A blank line gives no words and an empty verb; it then reaches the words.Length check,
        // which returns false.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length == 0 ? "" : words[0];
        // Every word after the verb becomes a number, or NaN when it does not parse. The invariant
        // culture makes "0.5" parse on any locale.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // Only a two-word line names an object. GameObject.Find skips inactive objects, and a
        // destroyed one is no longer listed.
        GameObject named = words.Length == 2 ? GameObject.Find(words[1]) : null;
        // Verbs that take arguments are tried first; any other line of more than one word is then
        // refused, so "run 5" or "front Nobody" returns false. "wait" runs Math.Round(seconds /
        // 0.02) frames: "wait 1" runs 50, "wait 1.1" runs 55, and "wait 0.005" runs none.
        if (verb == "joy" && numbers.Length == 2 && !numbers.Contains(float.NaN))
            gm.JoyPos = new Vector2(numbers[0], numbers[1]);
        else if (verb == "wait" && numbers.Length == 1 && numbers[0] >= 0)
            for (int frame = 0; frame < Math.Round(numbers[0] / Time.fixedDeltaTime); frame++)
                Engine.Frame();
        else if ((verb == "front" || verb == "behind") && named != null)
            (verb == "front" ? pc.PTC : pc.PTCBack).gameObject.SendMessage("OnTriggerStay", named.GetComponent<Collider>());
        else if (verb == "away")
        {
            // Both triggers get OnTriggerExit with a null collider; the tests expect this to clear
            // what each one holds.
            pc.PTC.gameObject.SendMessage("OnTriggerExit", null);
            pc.PTCBack.gameObject.SendMessage("OnTriggerExit", null);
        }
        else if (words.Length != 1)
            return false;
        else if (verb == "run") pc.PlayerRun();
        else if (verb == "heal") pc.SpellHeal();
        else if (verb == "swipe") pc.SpellSwipe();
        else if (verb == "back") pc.SpellBeckAttack();
        else if (verb == "bite") pc.PlayerAttack();
        else if (verb == "eat") pc.PlayerFood();
        else if (verb == "jump") pc.PlayerJump();
        else if (verb == "testbreed") pc.TestBreed();
        else
            return false;
        // Only a recognised command gets here; on false, Program prints the usage text.
        return true;
    }

    public string Hud()
    {
        Vector3 p = pc.player.transform.position;
        // For each of the three colours, lists the names in pc.animals whose marker at the same
        // index has exactly that colour; animals whose marker has any other colour are left out.
        string markers = string.Join("; ", new[] { "red", "yellow", "green" }.Select(colour => colour + ": " + string.Join(" ",
            pc.animals.Where((a, i) => Colour(radar.gr[i].GetComponent<Image>().color) == colour).Select(a => a.name))));
        // The invariant culture keeps decimal points as dots. The heading is the y Euler angle,
        // which lies in [0, 360).
        return string.Format(CultureInfo.InvariantCulture,
            "{0} | health {1} energy {2} food {3} water {4} | XP {5} level {6}\n" +
            "mission: {7} / {8} / {9}\n" +
            "eat button: {10} | front: {11}\n" +
            "player at ({12:0.00}, {13:0.00}, {14:0.00}) heading {15:0}\n" +
            "radar: {16}\nads asked: {17}",
            gm.gameState, pc.healthCurrent, pc.energyCurrent, pc.foodCurrent, pc.waterCurrent, gm.playerInfo.XP, pc.counterLEVEL.text,
            pc.TEXTMISS.text, pc.TEXTMISS2.text, pc.TEXTINFO.enabled ? pc.TEXTINFO.text : "(hidden)",
            pc.btnFood.activeSelf ? pc.btnFood.GetComponent<Image>().sprite.name : "hidden", pc.PTC.colobj != null ? pc.PTC.colobj.name : "nothing",
            p.x, p.y, p.z, pc.player.transform.rotation.eulerAngles.y,
            markers, GMHZ_Show.Instance.asked);
    }

    public static string Colour(Color c)
    {
        // Struct equality compares all four channels exactly, so a marker with any other alpha or
        // tint reads "none".
        return c.Equals(Color.red) ? "red" : c.Equals(Color.yellow) ? "yellow" : c.Equals(Color.green) ? "green" : "none";
    }
}
