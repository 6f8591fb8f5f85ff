using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    private static Bear bear => Bear.instance;

    [Fact]
    public void Bag_ARedSlotRefusesAndDropSpitsTheLastEatenBackHome()
    {
        Play.Gameplay();
        Item arm = Play.At<Item>("Arm"), leg = Play.At<Item>("Leg");
        Color dim = new Color(0, 0, 0, 0.5f);
        Play.WalkTo(1, bear, -20, 0);
        Play.Tap(1, CButton.A);
        // Slot 2 is filled and slot 3, the arm's, shows red while empty slots stay dim.
        Assert.Equal(new[] { dim, dim, Color.white, Color.red }, bear.colors);
        Assert.Equal(Color.red, Play.At<Image>("Bag/BagArm").color);

        Play.WalkTo(1, bear, -8, 0);
        Assert.Same(arm, bear.availableItem);
        Play.Tap(1, CButton.A);
        // A red slot refuses the arm: it is neither taken nor stored.
        Assert.False(arm.isTaken || bear.keyItems[3]);

        Play.Tap(1, CButton.B);
        // 51 frames let the spit finish before positions are read.
        Play.Frames(51);
        Assert.Equal(new[] { false, false, false, false }, bear.keyItems);
        Assert.Equal(new[] { dim, dim, dim, dim }, bear.colors);
        Assert.False(leg.isTaken);
        // Vectors are compared as strings, so only to the precision ToString prints.
        Assert.Equal(leg.homePosition.ToString(), leg.renderer.transform.position.ToString());
        Assert.Equal(Vector3.one.ToString(), leg.renderer.transform.localScale.ToString());

        Play.Tap(1, CButton.A);
        Assert.True(arm.isTaken && bear.keyItems[3]);

        // In Gameplay loaded once more, a spat key item is that scene's.
        SceneManager.LoadScene("Gameplay");
        // One frame starts the reloaded scene. bear and At then resolve to its new objects.
        Play.Frames(1);
        Play.WalkTo(1, bear, -8, 0);
        Play.Tap(1, CButton.A);
        Play.Tap(1, CButton.B);
        Play.Frames(51);
        Assert.False(Play.At<Item>("Arm").isTaken);
    }

    [Fact]
    public void Ability_DrainsIntoCooldownAndRechargesBeforeItRunsAgain()
    {
        Play.Gameplay();
        Mimic mimic = Mimic.instance;
        Image radial = Play.At<Image>("Mimic/MimicRadial");
        NavMeshAgent agent = mimic.GetComponent<NavMeshAgent>();
        Scenes.Button(3, CButton.X, true);
        Play.Frames(75);
        // With X held for 75 frames, charge and radial are both near half, compared to two
        // decimals. Speed meanwhile is 1.5 times the base 3.5.
        Assert.Equal(0.5f, mimic.abilityChargePercentage, 2);
        Assert.Equal(0.5f, radial.fillAmount, 2);
        Assert.Equal(3.5f * 1.5f, agent.speed);
        Play.Frames(80);
        Assert.True(mimic.isAbilityOnCooldown);
        Assert.Equal(3.5f, agent.speed);

        Scenes.Button(3, CButton.X, false);
        Play.Frames(2);
        Scenes.Button(3, CButton.X, true);
        Play.Frames(10);
        // Pressed during cooldown, the hold is not recorded and the speed stays at base.
        Assert.False(mimic.abilityButtonWasHeld);
        Assert.Equal(3.5f, agent.speed);
        Scenes.Button(3, CButton.X, false);
        Play.Frames(30);
        Assert.True(mimic.isAbilityOnCooldown);
        Play.Frames(30);
        Assert.False(mimic.isAbilityOnCooldown);
        Assert.Equal(1, mimic.abilityChargePercentage);
        // Fully recharged, the radial reads 0, not 1.
        Assert.Equal(0, radial.fillAmount);
    }

    [Fact]
    public void Tweener_WaitsItsDelayThenEndsOnceWhateverTheStepsPerFrame()
    {
        Play.Menu();
        var ticks = new List<(float value, float progress)>();
        int completed = 0;
        var tween = new Utility.Tweener(0.3f, 2, 4, 0.2f);
        tween.OnTick = (t) => ticks.Add((t.value, t.progress));
        tween.OnComplete = (t) => completed++;
        for (int i = 0; i < 30; i++)
        {
            Engine.Frame();
            // Each loop runs an engine frame and also steps the timer.
            Utility.Timer.Step();
        }
        // The first ten ticks hold the start value 2 at progress 0.
        Assert.All(ticks.GetRange(0, 10), (t) => Assert.Equal((2f, 0f), t));
        // By the twentieth tick the value is 3, halfway from 2 to 4.
        Assert.Equal(3, ticks[19].value, 3);
        // 25 or 26 ticks are accepted, but progress 1 is reached only once and the tween completes
        // once.
        Assert.InRange(ticks.Count, 25, 26);
        Assert.Single(ticks, (t) => t.progress == 1);
        Assert.Equal((4f, 1f), ticks[ticks.Count - 1]);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void Joins_PickupAndDropReadOnlyTheCharactersOwnPad()
    {
        Play.Gameplay();
        Mimic mimic = Mimic.instance;
        Item box = Play.At<Item>("Box");
        Play.WalkTo(3, mimic, 0, -7);
        Play.WalkTo(1, bear, 0, -3);
        Assert.Same(box, bear.availableItem);
        // Pad 3's A picks the box up for the Mimic even though the Bear stands by it too.
        Play.Tap(3, CButton.A);
        Play.Frames(50);
        Assert.Same(mimic.transform, box.transform.parent);
        Assert.Null(bear.heldItem);

        Play.Tap(1, CButton.B);
        Assert.Same(box, mimic.heldItem);
    }

    [Fact]
    public void Joins_APlainItemTheBearDropsStaysWhereItWasDropped()
    {
        Play.Gameplay();
        Transform box = Play.At("Box").transform;
        Play.WalkTo(1, bear, 0, -3);
        Play.Tap(1, CButton.A);
        Play.Frames(50);
        Assert.Same(bear.transform, box.parent);

        // Holding one, the Bear leaves a second plain item where it is.
        Play.WalkTo(1, bear, -8, -3);
        // Already holding the box, the Bear's A leaves the crate unparented.
        Play.Tap(1, CButton.A);
        Play.Frames(50);
        Assert.Same(box.GetComponent<Item>(), bear.heldItem);
        Assert.Null(Play.At("Crate").transform.parent);
        Play.WalkTo(1, bear, 0, -3);

        Play.Tap(1, CButton.B);
        Play.WalkTo(1, bear, 8, -3);
        Assert.Null(box.parent);
        // Dropped with the Bear at (0, -3), the box stays at (0, -2) after the Bear walks off.
        Assert.Equal(new Vector3(0, -2, 0).ToString(), box.position.ToString());
    }
}
