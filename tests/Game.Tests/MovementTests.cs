/*
 * Covers walking, flying, swimming and long jumping on animals assembled from child abilities with
 * AbilityTests.Spawn and Demo.Child. Simulated time advances through Engine.Run and Engine.Frame,
 * and results are compared after R rounds them to two decimals. Button wraps a delegate in a UI
 * button, so Demo.Click triggers it the way a player tap would. Many assertions check that
 * switching move type turns the previous ability off and swaps the fly and land buttons.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MovementTests : SceneTest
{
    /// <summary>
    /// Widens the float to double and rounds it to two places, so asserts can compare with literals
    /// such as 2.94.
    /// </summary>
    static double R(float v) => Math.Round(v, 2);

    static Button Button(UnityEngine.Events.UnityAction click)
    {
        var b = new GameObject().AddComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    [Fact]
    public void WalkingFollowsTheJoystickOrTheLeader()
    {
        var demo = Demo.Build();
        var p = demo.player.transform;
        // The bot carries move, path-find and ally abilities and is made the player's ally so that
        // it follows the player.
        var bot = AbilityTests.Spawn<Bot>(r =>
        {
            Demo.Child<MoveAbility>(r, "M").moveSpeed = 4;
            Demo.Child<PathFindAbility>(r, "P");
            Demo.Child<AllyAbility>(r, "A");
        }, 0, -10);
        bot.GetAbility<AllyAbility>().SetAlly(demo.player);
        // Each tuple gives joystick x and y and the player's z after one second. Forward reaches
        // 2.94 and back returns to 2.12. A pure x input then moves sideways, and zero input stands
        // still, so z stays 2.1 for both.
        foreach (var (x, y, z) in new[] { (0, 1, 2.94), (0, -1, 2.12), (1, 0, 2.1), (0, 0, 2.1) })
        {
            demo.player.Joystick = new Vector3(x, y, 0);
            Engine.Run(1);
            Assert.Equal(z, R(p.position.z));
        }
        // The sideways input leaves the player facing yaw 90.
        Assert.Equal(90, R(p.eulerAngles.y));
        // The following bot ends between 0.9 and 1 unit from the player.
        Assert.InRange(Vector3.Distance(p.position, bot.transform.position), 0.9f, 1);
    }

    [Fact]
    public void AnAnimalContactTrimsTheNextStep()
    {
        var demo = Demo.Build();
        var p = demo.player.transform;
        demo.player.Joystick = new Vector3(0, 1, 0);
        Engine.Run(0.1f);
        // There are three cases. A contact with the bot's collider, whose normal is (-1, 0, -1),
        // turns the next 0.06 forward step into (0.03, 0, 0.03). A frame with no contact steps
        // straight ahead, and a contact with the water box leaves the step unchanged.
        foreach (var (c, x) in new (Collider, float)[] { (AbilityTests.Spawn<Bot>(r => { }, 0, 2).cc, 0.03f), (null, 0), (demo.waterBox, 0) })
        {
            // A null collider means no collision message is sent for that frame.
            if (c != null)
                p.gameObject.SendMessage("OnCollisionStay", new Collision(c, new ContactPoint(Vector3.zero, new Vector3(-1, 0, -1))));
            var from = p.position;
            Engine.Frame();
            // Vector3 == compares within a small tolerance, so float rounding in the step does not
            // fail the check.
            Assert.True(p.position - from == new Vector3(x, 0, 0.06f - x));
        }
    }

    [Fact]
    public void TheFlyAndLandButtonsSwitchMoves()
    {
        var ground = Demo.Ground();
        var p = AbilityTests.Spawn<Player>(r =>
        {
            Demo.Child<MoveAbility>(r, "M");
            Demo.Child<FlyAbility>(r, "F").trigger = Demo.Child<PlayerTriggerCollider>(r, "T");
            Demo.Child<ChangeMoveTypeAbility>(r, "C");
        });
        var fly = p.GetAbility<FlyAbility>();
        var move = p.GetAbility<MoveAbility>();
        var change = p.GetAbility<ChangeMoveTypeAbility>();
        var up = Button(() => change.ChangeMoveType(fly));
        var down = Button(() => change.ChangeMoveType(move));
        fly.flyButton = up.gameObject;
        fly.landButton = down.gameObject;
        fly.moveSpeed = 5;
        fly.rotateSpeed = 90;
        // The private groundLayerMask is set by reflection; mask value 1 selects layer 0 only.
        typeof(FlyAbility).GetField("groundLayerMask", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fly, (LayerMask)1);
        // The tuple reads fly active, move active, gravity, fly button shown, land button shown.
        Func<(bool, bool, bool, bool, bool)> state = () => (fly.active, move.active, p.useGravity, up.gameObject.activeSelf, down.gameObject.activeSelf);
        Engine.Run(1);
        Assert.Equal((false, true, true, true, false), state());
        Demo.Click(up);
        // Flying turns gravity off and hides both buttons until ground is touched.
        Assert.Equal((true, false, false, false, false), state());
        p.Joystick = new Vector3(1, 1, 1);
        Engine.Run(1);
        // One second of (1, 1, 1) input turns the flyer to yaw 88.2 and lifts it to 4.9, 3.48 from
        // the origin horizontally.
        Assert.Equal((88.2, 4.9, 3.48), (R(p.transform.eulerAngles.y), R(p.transform.position.y), R(p.transform.position.XZ().magnitude)));
        // Entering the ground trigger while flying brings up the land button.
        fly.trigger.OnTriggerEnter(ground);
        Assert.Equal((true, false, false, false, true), state());
        Demo.Click(down);
        Assert.Equal((false, true, true, true, false), state());
        Engine.Run(0.5f);
        // Once gravity is back, the animal falls to 3.62 after 0.5 s and reaches the ground within
        // another 0.6 s.
        Assert.Equal(3.62, R(p.transform.position.y));
        Engine.Run(0.6f);
        Assert.Equal(0, p.transform.position.y);
    }

    [Fact]
    public void FlyingIntoWaterSwitchesWithFallOnWater()
    {
        // The water box is a trigger on the "Water" layer, with its top at y 0.1.
        var water = Demo.Box("Water", new Vector3(0, -0.4f, 0), new Vector3(10, 1, 10), true);
        water.gameObject.layer = LayerMask.NameToLayer("Water");
        // There are three bots: one can swim and falls on water, one falls on water but cannot
        // swim, and one keeps flying over water.
        var b = new[] { true, false, false }.Select((swim, i) => AbilityTests.Spawn<Bot>(r =>
        {
            Demo.Child<MoveAbility>(r, "M");
            if (swim)
                Demo.Child<SwimAbility>(r, "S");
            var fly = Demo.Child<FlyAbility>(r, "F");
            fly.trigger = Demo.Child<PlayerTriggerCollider>(r, "T");
            fly.fallOnWater = i < 2;
            Demo.Child<ChangeMoveTypeAbility>(r, "C");
        }, 0, i).GetAbility<FlyAbility>()).ToArray();
        Engine.Frame();
        foreach (var fly in b)
        {
            fly.GetAbility<ChangeMoveTypeAbility>().ChangeMoveType(fly);
            // Switching to flight lifts each bot to height 0.6 before it touches the water.
            Assert.Equal(0.6, R(fly.animal.transform.position.y));
            fly.trigger.OnTriggerEnter(water);
        }
        // The swimmer switches to swimming with gravity, the non-swimmer falls back to walking,
        // and the third bot stays airborne.
        Assert.True(b[0].GetAbility<SwimAbility>().active && b[0].animal.useGravity && b[1].GetAbility<MoveAbility>().active && b[2].active);
        Assert.False(b[0].active || b[1].active || b[0].GetAbility<MoveAbility>().active);
    }

    // refreshTime as an inspector sets it: the launch uses it before the loop runs.
    static LongJumpAbility Jumper<T>(float y) where T : Animal
    {
        // Builds an animal at the given spawn value with an endurance bar plus flight speed,
        // flight vector and fatigue stats of 10, 30 and 20.
        var jump = AbilityTests.Spawn<T>(r =>
        {
            Demo.Child<MoveAbility>(r, "M").moveSpeed = 4;
            Demo.Child<LongJumpAbility>(r, "J").refreshTime = 0.02f;
            var bar = Demo.Child<Endurance>(r, "E").statBar = Demo.Child<StatBar>(r, "Bar");
            bar.image = bar.gameObject.AddComponent<Image>();
            Demo.Child<FlightSpeedAbility>(r, "S").perLevelStats = new[] { 10f };
            Demo.Child<FlightVectorAbility>(r, "V").perLevelStats = new[] { 30f };
            Demo.Child<FatigueAbility>(r, "T").perLevelStats = new[] { 20f };
        }, y).GetAbility<LongJumpAbility>();
        // The jump button calls Act directly.
        jump.jumpButton = Button(jump.Act);
        return jump;
    }

    [Fact]
    public void LongJumpFliesAnArc()
    {
        Demo.Ground();
        var jump = Jumper<Player>(0);
        var p = jump.animal.transform;
        Func<(bool, bool, bool)> state = () => (jump.active, jump.GetAbility<MoveAbility>().active, jump.jumpButton.gameObject.activeSelf);
        ((Player)jump.animal).Joystick = new Vector3(0, 1, 0);
        // Two seconds at speed 4 bring the player to z 8, which is the takeoff point asserted
        // below.
        Engine.Run(2);
        ((Player)jump.animal).Joystick = Vector3.zero;
        Engine.Run(1);
        Assert.Equal((false, true, true), state());
        float top = 0, from = p.position.z, start = Time.time;
        Demo.Click(jump.jumpButton);
        Assert.Equal((true, false, false), state());
        // Steps frame by frame until the jump ends, with a 10 s cap, and keeps the highest y seen.
        for (; jump.active && Time.time < 10; top = Mathf.Max(top, p.position.y))
            Engine.Frame();
        // The jump starts at z 8, peaks at 0.69 and lands at y 0. It covers 4.5 forward in 0.52 s
        // and leaves endurance at 90.
        Assert.Equal((8, 0.69, 0, 4.5, 0.52, 90), (R(from), R(top), R(p.position.y), R(p.position.z - from), R(Time.time - start), R(jump.GetAbility<Endurance>().Value)));
        Assert.Equal((false, true, true), state());
    }

    [Fact]
    public void LongJumpEndsEarly()
    {
        var j = new[] { Jumper<Bot>(50), Jumper<Bot>(60), Jumper<Bot>(70) };
        // Jump 0 gets a 0.5 s limit, jump 1 is left with only 4 endurance, and jump 0 hits jump
        // 1's controller.
        j[0].maxJumpTime = 0.5f;
        Engine.Frame();
        j[1].GetAbility<Endurance>().Value = 4;
        Array.ForEach(j, x => x.Act());
        j[0].animal.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(j[1].animal.cc));
        Engine.Run(0.5f);
        // At exactly 0.5 s jump 0 is still airborne and jump 1 has already stopped.
        Assert.Equal((true, false, true), (j[0].active, j[1].active, j[2].active));
        Engine.Frame();
        // Acting on jump 1 again does not restart it. Adding and then removing a deactivator on
        // jump 2 still leaves it stopped.
        j[1].Act();
        j[2].AddDeactivator(j[0]);
        j[2].RemoveDeactivator(j[0]);
        Assert.False(j[0].active || j[1].active || j[2].active);
        // Every animal's controller detects collisions again once its jump is over.
        Assert.True(j.All(x => x.animal.cc.detectCollisions));
    }
}
