/*
 * Checks stats such as health, satiety, water and endurance, plus the eat, drink, grab and howl
 * abilities. Most tests use the Demo scene, with the player moved by Near to a given z and run for
 * 0.1 s so triggers register. The grab tests use a hand-built wolf from Grabber. Meat places a
 * food box and reports it straight to the grab trigger, and the tests then click ability buttons
 * and run frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatsFoodTests : SceneTest
{
    static Demo Near(float z)
    {
        var demo = Demo.Build();
        demo.player.transform.position = new Vector3(0, 0, z);
        demo.Frames(0.1f);
        return demo;
    }

    static GrabAbility Grabber(out Ability walk)
    {
        Demo.Ground();
        var root = new GameObject("Wolf");
        // The root stays inactive while its children and fields are wired. Awake and OnEnable only
        // run once it is activated, so they see every field already set.
        root.SetActive(false);
        root.AddComponent<Player>();
        walk = Demo.Child<Ability>(root, "Walk");
        var grab = Demo.Child<GrabAbility>(root, "Grab");
        grab.triggerCollider = Demo.Child<PlayerTriggerCollider>(root, "Trigger");
        grab.mouth = new GameObject("Mouth").transform;
        grab.mouth.SetParent(root.transform);
        grab.mouth.localPosition = new Vector3(0, 1, 1);
        Demo.MakeButton(new GameObject("Canvas"), grab);
        grab.buttonImage = grab.button.gameObject.AddComponent<Image>();
        grab.grabSprite = new Sprite();
        grab.releaseSprite = new Sprite();
        // The release raycast mask is 1, which selects layer 0 only.
        grab.releaseRaycastMask = 1;
        grab.abilitiesToDeactivate.Add(walk);
        root.SetActive(true);
        Engine.Frame();
        return grab;
    }

    static Food Meat(GrabAbility grab, float size, float x)
    {
        var food = Demo.Box("Meat", new Vector3(x, 0.5f, 2), Vector3.one, false).gameObject.AddComponent<Food>();
        food.size = size;
        // Calls the trigger handler directly instead of waiting for physics.
        grab.triggerCollider.OnTriggerEnter(food.GetComponent<Collider>());
        return food;
    }

    [Fact]
    public void StatsRegenerateClampAndFillThePlayersBar()
    {
        var demo = Demo.Build();
        var health = demo.health;
        health.level = 2;
        health.perLevelBonus = 10;
        health.maxValueMultiplier = 1.5f;
        demo.Frames(0.1f);
        // Health settles at a maximum of 180, and a write of 500 is clamped down to it.
        Assert.Equal(180, health.Value);
        health.Value = 500;
        Assert.Equal(180, health.Value);
        demo.satiety.Value = 50;
        demo.Frames(1);
        // Satiety drains by about 1 per second, and the bar's fill is the value over 100, so 49
        // gives 0.49.
        Assert.Equal(49, demo.satiety.Value, 2);
        Assert.Equal(0.49f, demo.satiety.statBar.fillAmount, 3);
    }

    [Fact]
    public void HealthDiesOnceAndAnInactiveStatIgnoresWrites()
    {
        var demo = Near(0);
        var health = demo.health;
        int deaths = 0;
        float loss = 0;
        health.Death += (h, source) => deaths++;
        health.ValueChanged += (s, change) => loss = change;
        health.Value = 30;
        // Dropping to 30 passes a change of 70 to ValueChanged.
        Assert.Equal(70, loss);
        health.Value = -5;
        health.Value = -1;
        // Two writes below zero raise Death only once.
        Assert.Equal(1, deaths);
        health.AddDeactivator(demo.player);
        health.Value = 50;
        // Once a deactivator is added, writes are ignored: the value stays 0 and the bar's fill
        // stays 1.
        Assert.Equal(0, health.Value);
        Assert.Equal(1, health.statBar.image.fillAmount);
    }

    [Fact]
    public void EatingRestoresHealthAndSatietyUntilTheFoodIsGone()
    {
        var demo = Near(4.5f);
        Food eaten = null;
        demo.eat.AteFood += f => eaten = f;
        demo.health.Value = 50;
        demo.satiety.Value = 40;
        Demo.Click(demo.eat.button);
        demo.Frames(1);
        // After one second of eating, health has gained 4.5 and satiety 12.5, and progress shows
        // 0.45.
        Assert.Equal(54.5f, demo.health.Value, 2);
        Assert.Equal(52.5f, demo.satiety.Value, 2);
        Assert.True(demo.ui.progressBar.activeSelf);
        Assert.Equal(0.45f, demo.ui.progressFill.fillAmount, 3);
        demo.Frames(1.5f);
        Assert.Same(demo.food, eaten);
        // Unity's == null is true for a destroyed object, so this confirms the food was destroyed.
        Assert.True(demo.food == null);
        Assert.Equal(60, demo.health.Value, 2);
    }

    [Fact]
    public void FoodLeavingTheTriggerStopsEating()
    {
        var demo = Near(4.5f);
        demo.health.Value = 50;
        Demo.Click(demo.eat.button);
        demo.Frames(0.2f);
        demo.player.transform.position = Vector3.zero;
        demo.Frames(1);
        // Health has grown only to 50.99, because eating stopped once the food left the trigger.
        Assert.Equal(50.99f, demo.health.Value, 2);
        Assert.True(demo.eat.currentFood == null);
    }

    [Fact]
    public void DrinkingAddsTwentyWater()
    {
        var demo = Near(10.5f);
        demo.water.Value = 50;
        Demo.Click(demo.drink.button);
        // Drinking adds 20 at once on the click, without running any frames.
        Assert.Equal(70, demo.water.Value, 3);
    }

    [Fact]
    public void DrinkingNeedsWaterInTheTriggerAndUnderThePivot()
    {
        var demo = Near(10.5f);
        // Drinking stays off at z 9.3, and it also stays off at 10.5 while the raycast reaches
        // only 0.3. It turns on once the reach is 1.
        demo.player.transform.position = new Vector3(0, 0, 9.3f);
        demo.Frames(0.1f);
        Assert.False(demo.drink.active);
        demo.drink.raycastDistance = 0.3f;
        demo.player.transform.position = new Vector3(0, 0, 10.5f);
        demo.Frames(0.1f);
        Assert.False(demo.drink.active);
        demo.drink.raycastDistance = 1;
        demo.Frames(0.1f);
        Assert.True(demo.drink.active);
    }

    [Fact]
    public void GrabCarriesTheLastFoodInReachAndDropsItOnTheGround()
    {
        var grab = Grabber(out var walk);
        // There are two meats in reach, at x -2 and x 2; the one entered last is the one grabbed.
        Meat(grab, 1, -2);
        var food = Meat(grab, 1, 2);
        Demo.Click(grab.button);
        Assert.Same(food, grab.foodInMouth);
        Assert.Same(grab.mouth, food.transform.parent);
        // While carried, the food's collider is a trigger, walking is off and the button shows the
        // release sprite.
        Assert.True(food.GetComponent<Collider>().isTrigger);
        Assert.False(walk.active);
        Assert.Same(grab.releaseSprite, grab.buttonImage.sprite);
        grab.animal.transform.position = new Vector3(5, 0, 0);
        Engine.Frame();
        Demo.Click(grab.button);
        // Released at x 5, the food drops from the mouth offset onto the ground, at (5, 0, 1).
        Assert.True(new Vector3(5, 0, 1) == food.transform.position);
        Assert.Null(food.transform.parent);
        Assert.True(walk.active);
        Assert.Same(grab.grabSprite, grab.buttonImage.sprite);
    }

    [Fact]
    public void GrabSkipsTooBigFoodAndKeepsTheCarriedFoodUntilItIsLost()
    {
        var grab = Grabber(out var walk);
        // Food of size 1.5 is too big at first. After the animal's size becomes 2 and the food
        // re-enters, it can be grabbed.
        var food = Meat(grab, 1.5f, 0);
        var box = food.GetComponent<Collider>();
        Assert.False(grab.active);
        grab.animal.size = 2;
        grab.triggerCollider.OnTriggerEnter(box);
        Demo.Click(grab.button);
        // Leaving the trigger does not drop food already in the mouth.
        grab.triggerCollider.OnTriggerExit(box);
        Engine.Frame();
        Assert.True(grab.active && grab.foodInMouth == food && !walk.active);
        // Destroying the carried food ends the grab within 0.1 s and turns walking back on.
        Object.Destroy(food.gameObject);
        Engine.Run(0.1f);
        Assert.False(grab.active);
        Assert.True(walk.active);
    }

    [Fact]
    public void HowlRefillsEnduranceHoldsMovementAndShortensTheCooldownByLevel()
    {
        var demo = Near(0);
        demo.howl.level = 2;
        demo.endurance.Value = 25;
        demo.player.Joystick = new Vector3(0, 1, 0);
        // At level 2 the howl refills endurance to 100 and sets the animator's "howl" flag. It
        // holds the player still for 1.4 s despite forward input, and the player is moving again
        // by 1.8 s. The button stays non-interactable at 8.3 s and is usable again by 8.5 s.
        Demo.Click(demo.howl.button);
        Assert.Equal(100, demo.endurance.Value);
        Assert.True(demo.player.animators[0].GetBool("howl"));
        demo.Frames(1.4f);
        Assert.Equal(0, demo.player.transform.position.z, 3);
        demo.Frames(0.4f);
        Assert.True(demo.player.transform.position.z > 0.5f);
        demo.Frames(6.5f);
        Assert.False(demo.howl.button.interactable);
        demo.Frames(0.2f);
        Assert.True(demo.howl.button.interactable);
    }
}
