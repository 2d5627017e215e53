/*
 * Each xUnit test builds a fresh GameScene, drives it with the same text commands the console
 * accepts, and asserts on PlayerController, GameManager, PlayerPrefs and UI fields. Start clears
 * PlayerPrefs first so saved progress does not leak between tests, and Play fails on any refused
 * command. A frame lasts 0.02 s, so the expected numbers below are per-frame amounts or frame
 * counts: "wait 1" is 50 frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static GameScene Start(int level, int mode)
    {
        // DeleteAll empties both the in-memory values and the file, so LoadPlayerData in the new
        // scene reads zeros.
        PlayerPrefs.DeleteAll();
        return new GameScene(level, mode);
    }

    static void Play(GameScene s, params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command is the failure message, so a refused command names itself.
            Assert.True(s.Command(command), command);
        }
    }

    /// <summary>
    /// Throws if no active object has that name, since Find then returns null.
    /// </summary>
    static BotController Bot(string name) => GameObject.Find(name).GetComponent<BotController>();

    [Fact]
    public void StartPlacesThePlayerLoadsSavedDataAndShowsTheLevelsMission()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("XP", 50);
        // Built directly rather than through Start, so the XP written above survives into
        // LoadPlayerData.
        GameScene s = new GameScene(3, 0);
        Assert.Equal(s.pc.stPos.position, s.pc.player.transform.position);
        Assert.Equal(new[] { 100, 100, 100, 100 }, new[] { s.pc.healthCurrent, s.pc.energyCurrent, s.pc.foodCurrent, s.pc.waterCurrent });
        Assert.Equal(50, s.gm.playerInfo.XP);
        // Expected as 1 even though PlayerPrefs held no PLEVEL.
        Assert.Equal(1, s.gm.playerInfo.PLEVEL);
        Assert.Equal("Kill a rabbit", s.pc.TEXTMISS.text);
        Assert.Equal("Kill a rabbit", s.pc.TEXTMISS2.text);
        Assert.True(s.pc.TEXTINFO.enabled);
        Assert.False(GMHZ_Show.Instance.show_on_timer);
        // Level 3 puts the task zone on Place3, at (60, 0, 40).
        Assert.Equal(s.pc.task_aux.places[3].position, s.pc.task_aux.transform.position);

        // Level 0 in mode 1 gives the SURVIVE text, hides the info text and turns on the ad timer.
        s = Start(0, 1);
        Assert.Equal("SURVIVE", s.pc.TEXTMISS.text);
        Assert.Equal("SURVIVE", s.pc.TEXTMISS2.text);
        Assert.False(s.pc.TEXTINFO.enabled);
        Assert.True(GMHZ_Show.Instance.show_on_timer);
    }

    [Fact]
    public void JoystickMovesInThreeSpeedBandsTurnsAndSpendsOrRestoresEnergy()
    {
        GameScene s = Start(1, 1);
        Play(s, "wait 0.02");
        Transform player = s.pc.player.transform;
        float Step(string joy)
        {
            float z = player.position.z;
            Play(s, joy, "wait 0.02");
            return player.position.z - z;
        }
        // At full energy runSpeed is 6 + 100 / 20 = 11.
        Assert.Equal(11 * 1.5f * 0.02f, Step("joy 0 1"), 4);
        // Half stick forward: 11 × 0.02 × 0.5 / 1.5 ≈ 0.0733.
        Assert.Equal(11 * 0.02f * 0.5f / 1.5f, Step("joy 0 0.5"), 4);
        // Half stick back: −11 × 0.02 × 0.5 / 3 ≈ −0.0367, after which the walking sound's pitch
        // is 3.
        Assert.Equal(-11 * 0.02f * 0.5f / 3, Step("joy 0 -0.5"), 4);
        Assert.Equal(3f, s.pc.move.pitch);
        Play(s, "joy 1 0", "wait 0.02");
        // One frame of full stick sideways turns the player 2 degrees.
        Assert.Equal(2f, player.rotation.eulerAngles.y, 3);

        // 55 frames of full forward cost exactly one point of energy; ten idle frames then restore
        // it.
        Play(s, "joy 0 1", "wait 1.1");
        Assert.Equal(99, s.pc.energyCurrent);
        Play(s, "joy 0 0", "wait 0.2");
        Assert.Equal(100, s.pc.energyCurrent);
        // At zero energy the walking sound's pitch drops from 3 to 2.4.
        s.pc.energyCurrent = 0;
        Play(s, "joy 0 1", "wait 0.02");
        Assert.Equal(2.4f, s.pc.move.pitch, 4);
    }

    [Fact]
    public void SprintCostsEnergyAndWaterAndDoublesSpeedForFiveSeconds()
    {
        GameScene s = Start(1, 1);
        Play(s, "run");
        // The sprint costs 10 energy and 5 water at once.
        Assert.Equal(90, s.pc.energyCurrent);
        Assert.Equal(95, s.pc.waterCurrent);
        float z = s.pc.player.transform.position.z;
        Play(s, "joy 0 1", "wait 0.02");
        // At 90 energy the run speed is 6 + 90 / 20 = 10.5, and the sprint doubles the step to
        // 10.5 × 1.5 × 0.02 × 2 = 0.63.
        Assert.Equal(10.5f * 1.5f * 0.02f * 2, s.pc.player.transform.position.z - z, 4);
        Play(s, "joy 0 0", "wait 5.1");
        // After 255 idle frames the speed factor is back to 1.
        Assert.Equal(1f, s.pc.speedFocus);
    }

    [Fact]
    public void PressesAreRefusedForWantOfEnergyOrWater()
    {
        GameScene s = Start(1, 1);
        BotController wolf = Bot("Wolf1");
        // Holds the wolf in both triggers, so swipe and back have a target and only the costs can
        // refuse them.
        Play(s, "front Wolf1", "behind Wolf1");
        // Two cases: 9 energy with full water, then full energy with 4 water. In each, none of the
        // four presses changes any stat, the sprint timer or the wolf.
        foreach (int[] stats in new[] { new[] { 9, 100 }, new[] { 100, 4 } })
        {
            s.pc.energyCurrent = stats[0];
            s.pc.waterCurrent = stats[1];
            s.pc.healthCurrent = 20;
            Play(s, "run", "heal", "swipe", "back");
            Assert.Equal(stats, new[] { s.pc.energyCurrent, s.pc.waterCurrent });
            Assert.Equal(20, s.pc.healthCurrent);
            Assert.Equal(0f, s.pc.speedTimer);
            Assert.Equal(20, wolf.healthCurrent);
        }
        // A bite has no minimum: energy floors at 0.
        s.pc.energyCurrent = 3;
        Play(s, "bite");
        Assert.Equal(0, s.pc.energyCurrent);
        // The wolf still takes the full 10 damage, although the bite could take only 3 energy.
        Assert.Equal(10, wolf.healthCurrent);
    }

    [Fact]
    public void HealAddsHalfOfHealthMaxForEnergyAndWater()
    {
        GameScene s = Start(1, 1);
        s.pc.healthCurrent = 20;
        Play(s, "heal");
        // Heal from 20 health: health +50 to 70, energy 100 → 20, water 100 → 70.
        Assert.Equal(new[] { 70, 20, 70 }, new[] { s.pc.healthCurrent, s.pc.energyCurrent, s.pc.waterCurrent });
        // The cap is healthMax, not 100.
        s.pc.healthMax = 200;
        s.pc.energyCurrent = s.pc.waterCurrent = 100;
        Play(s, "heal");
        // With healthMax 200 the same heal adds 100: 70 → 170.
        Assert.Equal(170, s.pc.healthCurrent);
    }

    [Fact]
    public void BiteHurtsTheAnimalOrWizardInFrontAndAKillCountsOnce()
    {
        GameScene s = Start(4, 1);
        BotController wolf = Bot("Wolf1");
        Play(s, "front Wolf1", "bite");
        Assert.Equal(10, wolf.healthCurrent);
        // One bite: 10 damage to the wolf, 5 energy from the player.
        Assert.Equal(95, s.pc.energyCurrent);
        Assert.True(Sounder.Instance.IsPlaying("wolf_attack"));
        Sounder.Instance.Play("no such sound");
        Assert.False(Sounder.Instance.IsPlaying("no such sound"));
        // A second bite at once does nothing; the wolf stays at 10.
        Play(s, "bite");
        Assert.Equal(10, wolf.healthCurrent);
        Play(s, "wait 1", "bite", "wait 1", "bite", "wait 0.02");
        // The two spaced bites take the wolf to 0 and then to −10. The wait in between lets
        // BotController.Update see 0, count the kill and rename the body, and its dead flag keeps
        // the later hit from counting again.
        Assert.Equal(-10, wolf.healthCurrent);
        Assert.Equal(1, s.pc.currentWofs);
        Assert.Equal("Wolf1FOOD", wolf.name);

        // The wizard's 20 health falls to 0 after two bites. The next frame's Wizard.Update counts
        // a hunter and destroys the wizard, so Find no longer sees it.
        Play(s, "front Wizard", "wait 1", "bite", "wait 1", "bite", "wait 0.02");
        Assert.Equal(1, s.pc.currentHunter);
        Assert.Null(GameObject.Find("Wizard"));
    }

    [Fact]
    public void SwipeDealsDoubleDamageInFront()
    {
        GameScene s = Start(1, 1);
        Play(s, "front Wolf1", "swipe");
        Assert.Equal(0, Bot("Wolf1").healthCurrent);
        // Swipe does 20 damage, costs 45 energy and 40 water, and pushes the player forward at 5.
        Assert.Equal(new[] { 55, 60 }, new[] { s.pc.energyCurrent, s.pc.waterCurrent });
        Assert.Equal(new Vector3(0, 0, 5), s.pc.player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void BackAttackDealsDoubleDamageBehindAndPushesBack()
    {
        GameScene s = Start(1, 1);
        Play(s, "behind Wolf1", "back");
        Assert.Equal(0, Bot("Wolf1").healthCurrent);
        // The back attack costs 25 energy and 15 water and pushes the player back along z.
        Assert.Equal(new[] { 75, 85 }, new[] { s.pc.energyCurrent, s.pc.waterCurrent });
        Assert.Equal(new Vector3(0, 0, -5), s.pc.player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void EatButtonShowsOnlyForObjectsNamedWithFood()
    {
        GameScene s = Start(1, 1);
        string Button(string name)
        {
            // Each call replaces the front trigger's object, then runs one frame so the button can
            // update.
            Play(s, "front " + name, "wait 0.02");
            return s.pc.btnFood.activeSelf ? s.pc.btnFood.GetComponent<Image>().sprite.name : "hidden";
        }
        Assert.Equal("eat", Button("MeatFOOD"));
        // Mushroom is tagged food, but its name has no "FOOD", so the button stays hidden.
        Assert.Equal("hidden", Button("Mushroom"));
        Assert.Equal("drink", Button("RIVERFOOD"));
        Assert.Equal("hidden", Button("Wolf1"));
        Assert.Equal("hidden", Button("Statue"));
    }

    [Fact]
    public void EatingFoodAndABodyGivesXpButTheWheatFieldStays()
    {
        GameScene s = Start(1, 1);
        s.pc.foodCurrent = 50;
        Play(s, "front MeatFOOD", "eat");
        Assert.Equal(70, s.pc.foodCurrent);
        // Meat gives 20 food and 20 XP and is then destroyed.
        Assert.Equal(20, s.gm.playerInfo.XP);
        Assert.Null(GameObject.Find("MeatFOOD"));
        Play(s, "front WheatFieldFOOD", "eat");
        Assert.Equal(90, s.pc.foodCurrent);
        // The wheat field gives 20 food but no XP, and it is left in place.
        Assert.Equal(20, s.gm.playerInfo.XP);
        Assert.NotNull(GameObject.Find("WheatFieldFOOD"));
        // Swipe takes Rabbit1 from 20 to 0. The waited second lets it die and become Rabbit1FOOD,
        // so eating it gives 20 XP and removes it.
        Play(s, "front Rabbit1", "swipe", "wait 1", "eat");
        Assert.Equal(40, s.gm.playerInfo.XP);
        Assert.Null(GameObject.Find("Rabbit1FOOD"));
    }

    [Fact]
    public void TheRiverNeverRunsDryButTheBarrelDoesAndFullWaterDrinksNothing()
    {
        GameScene s = Start(1, 1);
        s.pc.waterCurrent = 40;
        Play(s, "front RIVERFOOD", "eat");
        Assert.Equal(60, s.pc.waterCurrent);
        // The river adds 20 water and stays held in front.
        Assert.Equal("RIVERFOOD", s.pc.PTC.colobj.name);
        Play(s, "front BarrelFOOD", "eat");
        Assert.Equal(80, s.pc.waterCurrent);
        // Using the barrel clears the held object; with 2 drinks, the second use destroys the
        // barrel.
        Assert.Null(s.pc.PTC.colobj);
        Play(s, "front BarrelFOOD", "eat");
        Assert.Equal(100, s.pc.waterCurrent);
        Assert.Null(GameObject.Find("BarrelFOOD"));
        Play(s, "front RIVERFOOD", "eat");
        // At full water, eating from the river only clears the held object.
        Assert.Null(s.pc.PTC.colobj);
    }

    [Fact]
    public void JumpTowardTrJumpWaitsOutItsCooldown()
    {
        GameScene s = Start(1, 1);
        Rigidbody body = s.pc.player.GetComponent<Rigidbody>();
        Play(s, "jump");
        // Jump sets the body's velocity to (0, 6, 3) and plays getHit.
        Assert.Equal(new Vector3(0, 6, 3), body.velocity);
        Assert.True(s.pc.anim.IsPlaying("getHit"));
        body.velocity = Vector3.zero;
        // 70 frames after a jump, another jump is still refused; after 10 more frames (80 in all)
        // it works again, so the cooldown lies between 1.4 and 1.6 s.
        Play(s, "wait 1.4", "jump");
        Assert.Equal(Vector3.zero, body.velocity);
        Play(s, "wait 0.2", "jump");
        Assert.Equal(new Vector3(0, 6, 3), body.velocity);
    }

    [Fact]
    public void HungerAndThirstDrainAndEmptyBarsCostHealth()
    {
        GameScene s = Start(1, 1);
        Play(s, "wait 4.1");
        // 205 frames cost 2 food and 1 water, and no health.
        Assert.Equal(new[] { 98, 99, 100 }, new[] { s.pc.foodCurrent, s.pc.waterCurrent, s.pc.healthCurrent });
        Assert.False(s.pc.inFd.GetBool("LOW"));
        s.pc.foodCurrent = 1;
        s.pc.waterCurrent = 1;
        // Steps one frame at a time until health first drops, so the assertions see that exact
        // frame.
        while (s.pc.healthCurrent == 100)
        {
            Play(s, "wait 0.02");
        }
        Assert.Equal(new[] { 0, 0, 98 }, new[] { s.pc.foodCurrent, s.pc.waterCurrent, s.pc.healthCurrent });
        Assert.True(s.pc.inFd.GetBool("LOW") && s.pc.inWt.GetBool("LOW"));
        // The hit frame set FadeRed to full alpha; 50 frames of −0.02 each take it to 0.
        Assert.True(GameObject.Find("FadeRed").GetComponent<Image>().color.a > 0.9f);
        Play(s, "wait 1");
        Assert.Equal(0f, GameObject.Find("FadeRed").GetComponent<Image>().color.a);
    }

    [Fact]
    public void LevelUpsGrantAlliesChildrenAndAnAdOnLevelZero()
    {
        GameScene s = Start(0, 1);
        PlayerInfo info = s.gm.playerInfo;
        info.XP = 401;
        Play(s, "wait 0.02");
        // 401 XP raise PLEVEL to 2 and leave XP at 0.
        Assert.Equal(new[] { 2, 0 }, new[] { info.PLEVEL, info.XP });
        Assert.Equal("2", s.pc.counterLEVEL.text);
        // In level 0 the level-up also asks for one ad; the same level-up in level 1 below asks
        // for none.
        Assert.Equal(1, GMHZ_Show.Instance.asked);
        info.PLEVEL = 4;
        info.XP = 1001;
        Play(s, "wait 0.02");
        // A level-up from PLEVEL 4 with 1001 XP grants an ally; from PLEVEL 9 with 2001 XP, a
        // child.
        Assert.Equal(1, info.allyAmount);
        info.PLEVEL = 9;
        info.XP = 2001;
        Play(s, "wait 0.02");
        Assert.Equal(1, info.childAmount);

        s = Start(1, 1);
        s.gm.playerInfo.XP = 401;
        Play(s, "wait 0.02");
        Assert.Equal(0, GMHZ_Show.Instance.asked);
    }

    [Fact]
    public void DeathRespawnsInSurvivalButLosesTheStoryLevel()
    {
        GameScene s = Start(1, 1);
        // Half a second of walking moves the player off stPos, so the respawn check can tell a
        // move back to stPos from staying put.
        Play(s, "joy 0 1", "wait 0.5", "joy 0 0");
        s.pc.healthCurrent = 0;
        Play(s, "wait 0.02");
        Assert.True(s.pc.FadeDeath.GetComponent<Image>().enabled);
        Assert.True(s.pc.anim.IsPlaying("death"));
        // 70 frames after death the player is back at full health on stPos, and the game state is
        // still GAME.
        Play(s, "wait 1.4");
        Assert.Equal(100, s.pc.healthCurrent);
        Assert.Equal(s.pc.stPos.position, s.pc.player.transform.position);
        Assert.Equal(GameManager.TGameState.GAME, s.gm.gameState);
        Play(s, "wait 3.5");
        Assert.False(s.pc.FadeDeath.GetComponent<Image>().enabled);

        // Mode 0 at level 1: death loses the level, health ends at 25, and Lose's save writes
        // PLEVEL 1.
        s = Start(1, 0);
        s.pc.healthCurrent = 0;
        Play(s, "wait 0.02");
        Assert.Equal(GameManager.TGameState.LOSE, s.gm.gameState);
        Assert.Equal(25, s.pc.healthCurrent);
        Assert.Equal(1, PlayerPrefs.GetInt("PLEVEL"));
    }

    [Fact]
    public void MissionProgressWinsHidesTheMenuAndSavesProgress()
    {
        GameScene s = Start(5, 0);
        s.gm.playerInfo.XP = 30;
        Play(s, "front Chicken1", "bite", "wait 1", "bite", "wait 1");
        // Each chicken takes two bites, and the wait after the second lets BotController count it.
        Assert.Equal("Completed 1/3", s.pc.TEXTINFO.text);
        Assert.Equal(GameManager.TGameState.GAME, s.gm.gameState);
        Play(s, "front Chicken2", "bite", "wait 1", "bite", "wait 1", "front Chicken3", "bite", "wait 1", "bite", "wait 1");
        Assert.Equal("Completed 3/3", s.pc.TEXTINFO.text);
        Assert.Equal(GameManager.TGameState.WIN, s.gm.gameState);
        // Winning saved PlayerPrefs and removed the GameMenu object.
        Assert.Null(GameObject.Find("GameMenu"));

        // Built without Start, so the file the win saved is kept: the XP of 30 is read back, and
        // the level the constructor writes, 6, is what LoadPlayerData loads.
        s = new GameScene(6, 0);
        Assert.Equal(30, s.gm.playerInfo.XP);
        Assert.Equal(6, s.gm.playerInfo.LevelCurrent);
    }

    [Fact]
    public void HudShowsTheFourBarsAndTheLevelCounter()
    {
        GameScene s = Start(1, 1);
        s.pc.healthCurrent = 50;
        s.pc.energyCurrent = 40;
        s.pc.foodCurrent = 30;
        s.pc.waterCurrent = 20;
        Play(s, "wait 0.02");
        // Each bar's fill is current / 100, so 50, 40, 30 and 20 give 0.5, 0.4, 0.3 and 0.2.
        Assert.Equal(new[] { 0.5f, 0.4f, 0.3f, 0.2f }, new[] { s.pc.barHealth.fillAmount, s.pc.barEnergy.fillAmount, s.pc.barFood.fillAmount, s.pc.barWater.fillAmount });
        Assert.Equal("1", s.pc.counterLEVEL.text);
        // Health falling within its last quarter sets the LOW indicator.
        s.pc.healthCurrent = 20;
        Play(s, "wait 0.02");
        Assert.True(s.pc.inHp.GetBool("LOW"));
    }

    [Fact]
    public void RadarTurnsWithThePlayerAndColoursAnimalsInReach()
    {
        GameScene s = Start(1, 1);
        // Finds the marker at the index of the named object in pc.animals and reads its colour.
        string Marker(string name) => GameScene.Colour(s.radar.gr[Array.FindIndex(s.pc.animals, a => a.name == name)].GetComponent<Image>().color);
        Play(s, "joy 1 0", "wait 0.02");
        // The radar's z angle follows the player's heading.
        Assert.Equal(s.pc.player.transform.rotation.eulerAngles.y, s.radar.transform.rotation.eulerAngles.z, 3);
        Assert.Equal("red", Marker("Wolf1"));
        Assert.Equal("yellow", Marker("Rat1"));
        Assert.Equal("green", Marker("Statue"));
        // Horse1 stands at x = 150, and its marker has no colour.
        Assert.Equal("none", Marker("Horse1"));
        // Destroyed Rat1 is still found by name in pc.animals, but after a frame its marker has no
        // colour.
        UnityEngine.Object.Destroy(GameObject.Find("Rat1"));
        Play(s, "wait 0.02");
        Assert.Equal("none", Marker("Rat1"));
    }

    [Fact]
    public void TriggersHoldTheLastQualifyingObjectAndClearOnExit()
    {
        GameScene s = Start(1, 1);
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<Collider>();
        GameObject.Find("Mushroom").layer = 12;
        // The Ally, an untagged rock and the Mushroom on layer 12 all leave the front trigger
        // empty.
        Play(s, "front Ally", "front Rock", "front Mushroom");
        Assert.Null(s.pc.PTC.colobj);
        rock.tag = "neutral";
        // Once tagged neutral, Rock still does not replace Rat1 in front, while the rear trigger
        // takes Wolf1.
        Play(s, "front Rat1", "front Rock", "behind Wolf1");
        Assert.Equal("Rat1", s.pc.PTC.colobj.name);
        Assert.Equal("Animal", s.pc.PTC.coltag);
        Assert.Equal("Wolf1", s.pc.PTCBack.colobj.name);
        Play(s, "away");
        // Away clears the held tag as well as the held object.
        Assert.Null(s.pc.PTC.coltag);
        Assert.Null(s.pc.PTCBack.colobj);
    }

    [Fact]
    public void EachStatePlaysItsClip()
    {
        GameScene s = Start(1, 1);
        Play(s, "wait 0.02");
        Assert.True(s.pc.anim.IsPlaying("idle1") || s.pc.anim.IsPlaying("idle2"));
        Play(s, "joy 0 1", "wait 0.02");
        Assert.True(s.pc.anim.IsPlaying("run"));
        // Full stick plays run at speed 1.3; half stick plays walk.
        Assert.Equal(1.3f, s.pc.anim["run"].speed);
        Play(s, "joy 0 0.5", "wait 0.02");
        Assert.True(s.pc.anim.IsPlaying("walk"));
        Play(s, "front Wolf1", "bite", "wait 0.02");
        Assert.True(s.pc.anim.IsPlaying("bite"));
    }

    [Fact]
    public void TestBreedMovesBesideTheAllyAndGrantsLevelAlliesAndChildren()
    {
        GameScene s = Start(1, 1);
        Play(s, "testbreed");
        // The Ally stands at (−5, 0, −5), so the player lands at (−2, 0, −5); PLEVEL becomes 35,
        // and the ally and child counts both become 10.
        Assert.Equal(GameObject.Find("Ally").transform.position + Vector3.right * 3, s.pc.player.transform.position);
        Assert.Equal(new[] { 35, 10, 10 }, new[] { s.gm.playerInfo.PLEVEL, s.gm.playerInfo.allyAmount, s.gm.playerInfo.childAmount });
    }
}
