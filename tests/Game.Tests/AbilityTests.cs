/*
 * Checks how abilities switch on and off and how they act once on: an ActiveAbility as activators
 * and deactivators come and go, passive stat abilities on their refresh schedules, and flight
 * values taken from per-level tables. Each test builds its animals with Spawn, drives time with
 * Engine.Frame or Engine.Run, and reads the abilities back through GetAbility or GetAbilities.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests : SceneTest
{
    /// <summary>
    /// Builds an animal root with a CharacterController, the animal component T and a Model child
    /// holding its Animator, then lets add attach the abilities under test. The root stays inactive
    /// until the end, so every component added here wakes together when SetActive(true) runs.
    /// </summary>
    internal static T Spawn<T>(Action<GameObject> add, float y = 0, float z = 0) where T : Animal
    {
        var root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        root.transform.position = new Vector3(0, y, z);
        root.AddComponent<CharacterController>();
        var animal = root.AddComponent<T>();
        animal.animators.Add(Demo.Child<Animator>(root, "Model"));
        add(root);
        root.SetActive(true);
        return animal;
    }

    [Fact]
    public void ActiveAbilityFollowsItsActivators()
    {
        var a = Spawn<Player>(r => Demo.Child<ActiveAbility>(r, "A")).GetAbility<ActiveAbility>();
        var bot = Spawn<Bot>(r => Demo.Child<ActiveAbility>(r, "A")).GetAbility<ActiveAbility>();
        var b = a.button = new GameObject().AddComponent<Button>();
        var cd = Demo.Child<Image>(b.gameObject, "Cd").gameObject.AddComponent<btnCd>().gameObject;
        // shown needs the ability, its button and the btnCd object all visible and the button
        // interactable; hidden needs only the ability and the button off, so later asserts check
        // interactable and cd separately.
        Func<bool> shown = () => a.active && a.gameObject.activeSelf && b.gameObject.activeSelf && b.interactable && cd.activeSelf;
        Func<bool> hidden = () => !a.active && !a.gameObject.activeSelf && !b.gameObject.activeSelf;
        Engine.Frame();
        // The bot's ability turns on from this button while the player's stays hidden, so
        // activators are kept per ability.
        bot.AddActivator(b);
        Assert.True(hidden() && bot.active);
        var items = new[] { new GameObject(), new GameObject() };
        Array.ForEach(items, a.AddActivator);
        Assert.True(shown());
        // The same deactivator is added twice and removed once, and the ability shows again, so a
        // repeated add is not counted twice.
        a.AddDeactivator(bot);
        a.AddDeactivator(bot);
        Assert.True(hidden() && !b.interactable && !cd.activeSelf);
        a.RemoveDeactivator(bot);
        Assert.True(shown());
        // Once destroyed, the activators stop counting after a short run, which leaves the ability
        // with no activator and hidden.
        Array.ForEach(items, o => GameObject.Destroy(o));
        Engine.Run(0.04f);
        Assert.True(hidden());
        // With no button set, an activator still turns the ability on.
        a.button = null;
        a.AddActivator(b);
        Assert.True(a.active);
    }

    [Fact]
    public void PassiveAbilityActsOnItsSchedule()
    {
        var bot = Spawn<Bot>(r =>
        {
            Demo.Child<Satiety>(r, "S");
            Demo.Child<WaterStat>(r, "W").type = PassiveAbility.RefreshType.FixedUpdate;
            var e = Demo.Child<Endurance>(r, "E");
            e.type = PassiveAbility.RefreshType.TimedDelay;
            e.refreshTime = 0.5f;
            e.delay = 0.25f;
        });
        var stats = bot.GetAbilities<StatAbility>();
        var s = stats[0];
        // Every stat drains at 10 per second. Satiety keeps its own default schedule, WaterStat
        // refreshes in FixedUpdate, and Endurance refreshes every 0.5 s after a 0.25 s delay;
        // after one second the test expects 90.4, 90 and 95.
        stats.ForEach(x => x.baseRegeneration = -10);
        Engine.Run(1, 0.04f);
        Assert.Equal(new[] { 90.4, 90, 95 }, stats.Select(x => Math.Round(x.Value, 3)));
        // A shorter delay and a deactivate-then-reactivate pair come before the second second,
        // after which the test expects Satiety to be 8 lower, at 82.4.
        s.delay = 0.2f;
        s.AddDeactivator(bot);
        s.RemoveDeactivator(bot);
        Engine.Run(1, 0.04f);
        Assert.Equal(82.4f, s.Value, 3);
    }

    [Fact]
    public void FlightStatsFollowTheirLevel()
    {
        var bot = Spawn<Bot>(r =>
        {
            Demo.Child<FlyAbility>(r, "F");
            Demo.Child<FlightSpeedAbility>(r, "S").perLevelStats = new[] { 1f, 2f };
            Demo.Child<FlightVectorAbility>(r, "V").perLevelStats = new[] { 3f, 4f };
            Demo.Child<FatigueAbility>(r, "T").perLevelStats = new[] { 5f, 6f };
            Demo.Child<FlightDistanceAbility>(r, "D").perLevelStats = new[] { 7f, 8f };
        });
        // Level 1 picks the second entry of each table, so after a frame the values read 2, 4, 6
        // and 8.
        bot.GetAbilities<Ability>().ForEach(a => a.level = 1);
        var fly = bot.GetAbility<FlyAbility>();
        var speed = bot.GetAbility<FlightSpeedAbility>();
        Engine.Frame();
        Assert.Equal((2f, 4f, 6f, 8f), (fly.moveSpeed, fly.rotateSpeed, bot.GetAbility<FatigueAbility>().currentFatigue, bot.GetAbility<FlightDistanceAbility>().currentDistance));
        // Dropping only the speed ability to level 0 and refreshing it brings moveSpeed back to
        // the first entry, 1, while rotateSpeed keeps 4 from the vector ability.
        speed.level = 0;
        speed.UpdateLevel();
        Assert.Equal((1f, 4f), (fly.moveSpeed, fly.rotateSpeed));
    }
}
