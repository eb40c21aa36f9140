/*
 * xUnit tests build a scene with Workshop, step it frame by frame, press buttons, hold axes and
 * click UI methods, then check the scripts' fields and the objects' positions. Helpers imported
 * statically from Shop start shifts and reach the smith and the manager. PlayerLoop, Input, Time,
 * Screen and the other stub classes keep static state between tests, so each test begins with
 * Workshop.Open or StartShift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Shop;

public class JobTests
{
    static readonly Vector3 forward = new Vector3(0, 0, 1);

    [Fact]
    public void ShiftRunsFromTheStoryToGameOver()
    {
        Workshop.Open("Game");
        // Five seconds without the Jump press leave the story shown and spawn no customer.
        Workshop.Run(5);
        Assert.True(PlayerLoop.Find("Story").activeSelf);
        Assert.Empty(Manager.activeNPCs);

        Workshop.Press("Jump");
        Workshop.Run(10);
        Assert.False(PlayerLoop.Find("Story").activeSelf);
        Assert.Equal("290", Get<TextMeshProUGUI>("Timer").text);
        Assert.NotEmpty(Manager.activeNPCs);

        Input.axes["Horizontal"] = 1;
        // Ten seconds after the press the timer reads 290. 290 more seconds, run as 14500 frames,
        // bring it to 0 and show the game over, with a score of 0 since nothing was repaired.
        Workshop.Run(290);
        Assert.Equal("0", Get<TextMeshProUGUI>("Timer").text);
        Assert.True(PlayerLoop.Find("GameOver").activeSelf);
        Assert.Equal("Score: 0", Get<TextMeshProUGUI>("GameOverScore").text);
        // A short run lets the game over settle before the smith's position is sampled. The held
        // axis must then not move him over the next second.
        Workshop.Run(0.1f);
        Vector3 stopped = Smith.transform.position;
        Workshop.Run(1);
        // The axis is cleared before the assert, so a failure cannot leave it held in the static
        // Input for later tests.
        Input.axes.Clear();
        Assert.Equal(stopped, Smith.transform.position);
    }

    [Fact]
    public void CustomerComesWithARandomWeaponAndQueues()
    {
        StartShift();
        Workshop.Run(10);
        SCR_NPCMovement customer = Manager.activeNPCs[0];
        SCR_Weapon weapon = customer.GetComponentInChildren<SCR_Weapon>();
        SCR_Icon icon = Manager.icons[0];
        Assert.Equal(customer.npc.weaponType, weapon.weaponType);
        Assert.Equal(customer.npc.repairNeeded, weapon.repairNeeded);
        Assert.Contains(customer.npc.model.material, Manager.NPCManager.npcMats);
        Assert.True(icon.gameObject.activeSelf && icon.weapons[weapon.weaponType].activeSelf && icon.repairs[weapon.repairNeeded].activeSelf);
        // Place1 is (0, 0, 6), the front of the queue. A forward with z below -0.99 means the
        // customer faces the counters along -z.
        Assert.Equal(PlayerLoop.Find("Place1").transform.position, customer.transform.position);
        Assert.True((customer.transform.rotation * forward).z < -0.99f);
    }

    [Fact]
    public void AxesMoveAndTurnTheSmith()
    {
        StartShift();
        Input.axes["Horizontal"] = 1;
        Workshop.Run(1);
        // One second is 50 frames, and the smith was given speed 5, so he moves about 5 units; the
        // range allows for frame steps.
        Assert.InRange(Smith.transform.position.x, 4.8f, 5.1f);
        Assert.True((Smith.transform.rotation * forward).x > 0.99f);
        Assert.True(Smith.anim.GetBool("isWalking"));
        Assert.True(Smith.GetComponent<AudioSource>().isPlaying);

        Walk("Horizontal", 0, 0);
        Assert.False(Smith.anim.GetBool("isWalking"));
        Assert.False(Smith.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void FireTakesTheWeaponInReachAndDropsIt()
    {
        StartShift();
        SCR_Weapon weapon = TakeWeapon();
        Workshop.Run(0.1f);
        Assert.Equal(Smith.transform, weapon.transform.parent);
        Assert.True(Smith.icons[weapon.repairNeeded].activeSelf);
        // A magnitude of 1 to three places checks that picking up left the weapon's rotation a
        // unit quaternion.
        Assert.Equal(1, (weapon.transform.rotation * forward).magnitude, 3);

        Workshop.Press("Fire1");
        Workshop.Run(0.1f);
        Assert.Null(weapon.transform.parent);
        Assert.False(Smith.pickedUp);
        Assert.DoesNotContain(Smith.icons, i => i.activeSelf);
    }

    [Fact]
    public void CounterOfTheRepairPlacesAndRepairsTheWeapon()
    {
        StartShift();
        SCR_Weapon weapon = TakeWeapon();
        // The right counter is the one whose index matches the weapon's repairNeeded. Counter 1
        // shows its Extra, and counter 0 turns it.
        SCR_Counter counter = Manager.counters[weapon.repairNeeded];
        ToCounter(weapon.repairNeeded);
        Workshop.Press("Fire1");
        Workshop.Run(1);
        Assert.Equal(counter.transform, weapon.transform.parent);
        Assert.True(counter.counterType != 1 || counter.extra.activeSelf);
        Assert.True(counter.counterType != 0 || counter.extra.transform.rotation != Quaternion.identity);

        Workshop.Run(weapon.timeNeeded);
        Assert.True(weapon.bRepaired);
        Assert.True(counter.done.activeSelf);
        // The reward is (20 + 10) * modifier, cut to int: 30, 45 or 60 for modifiers 1, 1.5 and 2.
        Assert.Equal((int)((Manager.moneyReward + Manager.timeBonus) * weapon.modifier), weapon.reward);

        Workshop.Press("Fire1");
        Workshop.Run(0.1f);
        Assert.Equal(Smith.transform, weapon.transform.parent);
        Assert.False(counter.done.activeSelf);
    }

    [Fact]
    public void RepairedWeaponAtItsOwnerPaysAndTheCustomerLeaves()
    {
        StartShift();
        SCR_Weapon weapon = Serve(9);
        SCR_NPCMovement customer = weapon.npc.GetComponent<SCR_NPCMovement>(), next = Manager.activeNPCs[1];
        Assert.Equal(customer.transform, weapon.transform.parent);
        // After Serve(9) the money is 2 short of the reward; after Serve(66) in RuleTests it is 10
        // short.
        Assert.Equal(weapon.reward - 2, Manager.money);
        Assert.Equal(Manager.money + "", Manager.scoreText.text);
        Assert.True(Manager.coin.isPlaying);

        Workshop.Run(4);
        Assert.DoesNotContain(customer, Manager.activeNPCs);
        // targetPoint 1 is Place1, so the next customer moved to the front.
        Assert.Equal(1, next.targetPoint);
        Assert.Equal(PlayerLoop.Find("Place1").transform.position, next.transform.position);
    }

    [Fact]
    public void EscapePausesAndTheSettingsButtonShowsTheOptions()
    {
        StartShift();
        Workshop.Press("Escape");
        Assert.True(PlayerLoop.Find("PauseMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Walk("Horizontal", 1, 1);
        // With timeScale 0 the frame skips FixedUpdate and the bodies, so the smith stays at x 0.
        Assert.Equal(0, Smith.transform.position.x);

        Workshop.Click("PauseMenu", "ShowSettings", "true");
        Assert.True(PlayerLoop.Find("Options").activeSelf);
        Workshop.Click("PauseMenu", "ShowSettings", "false");
        Assert.False(PlayerLoop.Find("Options").activeSelf);

        Workshop.Press("Escape");
        Assert.False(PlayerLoop.Find("PauseMenu").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionsAreKeptAndApplied()
    {
        Workshop.Open("Main Menu");
        Workshop.Click("Menu", "ShowSettings", "true");
        SCR_Options options = Get<SCR_Options>("Options");
        TMP_Dropdown dropdown = Get<TMP_Dropdown>("Options");
        Workshop.Click("Options", "Apply", null);
        Assert.True(Screen.fullScreen);
        Assert.Equal(Screen.resolutions.Select(r => r.width + "x" + r.height), dropdown.options);
        // Screen is static and this test later selects the first resolution, so the expected index
        // is read from the current resolution instead of being fixed at 2.
        Assert.Equal(Array.IndexOf(Screen.resolutions, Screen.currentResolution), dropdown.value);

        // Click converts each value to its method's parameter type. The final Apply, with no
        // argument, applies them.
        foreach ((string method, string value) in new[] { ("SetQuality", "1"), ("SetResolution", "0"), ("FullScreen", "false"), ("AdjustMusic", "-10"), ("AdjustSFX", "-20"), ("Apply", null) })
        {
            Workshop.Click("Options", method, value);
        }
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(Screen.resolutions[0], Screen.currentResolution);
        Assert.False(Screen.fullScreen);
        Assert.True(options.music.audioMixer.GetFloat("musicVol", out float music) && music == -10);
        Assert.True(options.sfx.audioMixer.GetFloat("sfxVol", out float sfx) && sfx == -20);
    }

    [Fact]
    public void MenuLoadsTheNamedSceneAndQuits()
    {
        bool quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Workshop.Open("Main Menu");
        Workshop.Click("LevelManager", "LoadLevelString", "Game");
        Assert.NotNull(PlayerLoop.Find("Counter0"));
        // The LevelManager is gone because a scene load clears every object before the loader
        // builds the game.
        Assert.Null(PlayerLoop.Find("LevelManager"));

        Workshop.Open("Main Menu");
        Workshop.Click("LevelManager", "Quit", null);
        // The handler is removed before the assert, so a failure cannot leave it on the static
        // event.
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void CreditsScrollAndGoBackToTheMenu()
    {
        Workshop.Open("Credits");
        Transform credits = PlayerLoop.Find("Credits").transform;
        Workshop.Run(1);
        // The credits object is made at y 0, so a y above 30 after one second shows it scrolls.
        Assert.True(credits.position.y > 30);
        Workshop.Run(60);
        Assert.NotNull(PlayerLoop.Find("Menu"));

        Workshop.Open("Credits");
        // A Pause press also leads back to the menu.
        Workshop.Press("Pause");
        Assert.NotNull(PlayerLoop.Find("Menu"));
    }

    [Fact]
    public void ForgeFireCyclesThroughItsTextures()
    {
        Workshop.Open("Game");
        SCR_AnimatedTexture fire = Get<SCR_AnimatedTexture>("ForgeFire");
        var seen = new List<Texture>();
        // Thirty samples, 0.1 s apart, cover 3 s. All three textures must show up, in any order.
        for (int i = 0; i < 30; i++)
        {
            Workshop.Run(0.1f);
            seen.Add(fire.material.mainTexture);
        }
        Assert.Equal(fire.textures.OrderBy(t => t.name), seen.Distinct().OrderBy(t => t.name));
    }
}

public class RuleTests
{
    [Fact]
    public void WaitingBonusStopsAtTen()
    {
        StartShift();
        SCR_Weapon weapon = Serve(66);
        Assert.True(weapon.bRepaired);
        // Serve(66) leaves the money 10 short of the reward, the cap the test's name gives.
        Assert.Equal(weapon.reward - 10, Manager.money);
    }

    [Fact]
    public void CounterOfAnotherRepairLeavesTheWeaponAlone()
    {
        StartShift();
        SCR_Weapon weapon = TakeWeapon();
        // (repairNeeded + 1) % 3 picks another counter; for example, repairNeeded 2 gives counter
        // 0.
        SCR_Counter other = Manager.counters[(weapon.repairNeeded + 1) % 3];
        ToCounter(other.counterType);
        Workshop.Press("Fire1");
        Workshop.Run(6);
        // The weapon is dropped, not placed, and after 6 s, longer than any timeNeeded of 3 to 5,
        // it is still not repaired.
        Assert.Null(weapon.transform.parent);
        Assert.False(weapon.bRepaired);
        Assert.False(other.done.activeSelf);

        Workshop.Press("Fire1");
        // No run follows the press because Press runs one frame itself.
        Assert.Equal(Smith.transform, weapon.transform.parent);
    }

    [Fact]
    public void WhenTheMiddleCustomerLeavesThoseBehindMoveUp()
    {
        StartShift();
        Workshop.Run(20);
        Assert.True(Manager.activeNPCs.Count >= 3);
        SCR_NPCMovement middle = Manager.activeNPCs[1], behind = Manager.activeNPCs[2];
        // Setting isDone on the middle customer's SCR_NPC is what lets the loop below see its
        // object removed.
        middle.npc.isDone = true;
        var fixedUpdate = PlayerLoop.FindMethod(typeof(SCR_NPCMovement), "FixedUpdate", 0);
        // Two physics steps a frame until the customer is gone.
        while (PlayerLoop.objects.Contains(middle.gameObject))
        {
            fixedUpdate.Invoke(middle, null);
            Workshop.Run(0.02f);
        }
        Workshop.Run(5);
        Assert.DoesNotContain(middle, Manager.activeNPCs);
        // targetPoint 2 is Place2 at (3, 0, 6), so the customer behind moved up one place.
        // icons[1] now shows that customer's weapon and repair.
        Assert.Equal(2, behind.targetPoint);
        Assert.Equal(PlayerLoop.Find("Place2").transform.position, behind.transform.position);
        SCR_Icon icon = Manager.icons[1];
        Assert.True(icon.weapons[behind.npc.weaponType].activeSelf && icon.repairs[behind.npc.repairNeeded].activeSelf);
    }

    [Fact]
    public void NoFifthCustomerWhileFourWait()
    {
        StartShift();
        Workshop.Run(40);
        // Four places hold four customers. Counting NPC(Clone) objects checks that no fifth one
        // was spawned outside activeNPCs.
        Assert.Equal(4, Manager.activeNPCs.Count);
        Assert.Equal(4, PlayerLoop.objects.Count(o => o.name == "NPC(Clone)"));
    }
}
