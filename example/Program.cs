/*
 * Builds a player whose root stays inactive until all its move, stat and ability children are
 * attached, adds a food trigger box and a water trigger box, then advances the scene through
 * Engine.Frame. After every frame, Touch turns the distance between the player and each box into
 * trigger enter and exit calls, and Click presses a UI button only when a user could. Run sets the
 * joystick, clicks the eat, drink and howl buttons, and prints the time, position and four stat
 * values after every half second of play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The host's part: builds a small scene in code, as the engine would load it, runs frames and prints what happens.
public class Demo
{
    public Player player;
    public Health health;
    public Satiety satiety;
    public WaterStat water;
    public Endurance endurance;
    public MoveAbility move;
    public EatAbility eat;
    public DrinkAbility drink;
    public HowlAbility howl;
    public PlayerTriggerCollider trigger;
    public Food food;
    public BoxCollider waterBox;
    public UIController ui;
    /// <summary>
    /// Boxes currently overlapping the player, so Touch sends exactly one enter and one exit per
    /// overlap instead of one every frame.
    /// </summary>
    public List<Collider> touching = new List<Collider>();

    TextWriter output;

    /// <summary>
    /// With worldPositionStays false the new object keeps a zero local position, so it sits at its
    /// parent's origin.
    /// </summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static T Stat<T>(GameObject parent, string name, GameObject bars) where T : StatAbility
    {
        var stat = Child<T>(parent, name);
        // The bar lives under the canvas, not under the player, and receives an Image because
        // StatBar.Update writes image.fillAmount every frame.
        stat.statBar = Child<StatBar>(bars, name + "Bar");
        stat.statBar.image = stat.statBar.gameObject.AddComponent<Image>();
        return stat;
    }

    public static Button MakeButton(GameObject canvas, ActiveAbility ability)
    {
        // The button is named after the ability and a click calls ability.Act directly, so
        // anything that blocks Click also blocks the ability.
        ability.button = Child<Button>(canvas, ability.name + "Button");
        ability.button.onClick.AddListener(ability.Act);
        return ability.button;
    }

    public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool isTrigger)
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        box.transform.position = position;
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// A centre of -0.5 and a height of 1 put the ground's top surface at y = 0.
    /// </summary>
    public static BoxCollider Ground() => Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), false);

    public static Demo Build()
    {
        var demo = new Demo();
        Ground();
        // A trigger spanning z 10 to 14 and topping out at y 0.1; its layer is what the drink
        // raycast mask at 102 selects.
        demo.waterBox = Box("Water", new Vector3(0, -0.4f, 12), new Vector3(10, 1, 4), true);
        demo.waterBox.gameObject.layer = LayerMask.NameToLayer("Water");

        var canvas = new GameObject("Canvas");
        demo.ui = canvas.AddComponent<UIController>();
        demo.ui.progressBar = new GameObject("Progress");
        demo.ui.progressIcon = Child<Image>(demo.ui.progressBar, "Icon");
        demo.ui.progressFill = Child<Image>(demo.ui.progressBar, "Fill");
        demo.ui.fadeImage = Child<Image>(canvas, "Fade");
        demo.ui.metersText = Child<Text>(canvas, "Meters");
        demo.ui.killsText = Child<Text>(canvas, "Kills");
        demo.ui.alliesText = Child<Text>(canvas, "Allies");
        var manager = canvas.AddComponent<LANRIDOR.GameManager>();
        manager.info = Child<Text>(canvas, "Info");
        manager.levelReward = Child<Text>(canvas, "Reward");
        manager.winPanel = new GameObject("WinPanel");
        manager.winPanel.SetActive(false);

        var root = new GameObject("Player");
        // Animal.Awake collects abilities only once, with GetComponentsInChildren, so the root
        // stays inactive until every child ability exists; SetActive(true) at 111 then wakes them
        // all together.
        root.SetActive(false);
        root.AddComponent<CharacterController>();
        demo.player = root.AddComponent<Player>();
        demo.player.animators.Add(Child<Animator>(root, "Model"));
        demo.move = Child<MoveAbility>(root, "Move");
        demo.move.moveSpeed = 3;
        demo.move.rotateSpeed = 90;
        demo.health = Stat<Health>(root, "Health", canvas);
        demo.satiety = Stat<Satiety>(root, "Satiety", canvas);
        demo.satiety.baseRegeneration = -1;
        demo.water = Stat<WaterStat>(root, "WaterStat", canvas);
        demo.endurance = Stat<Endurance>(root, "Endurance", canvas);
        demo.trigger = Child<PlayerTriggerCollider>(root, "Trigger");
        demo.eat = Child<EatAbility>(root, "Eat");
        demo.eat.trigger = demo.trigger;
        demo.drink = Child<DrinkAbility>(root, "Drink");
        demo.drink.transform.localPosition = new Vector3(0, 0.5f, 0.8f);
        demo.drink.trigger = demo.trigger;
        // The mask has only the water box's layer bit set, so the drink raycast ignores the ground
        // and the food.
        demo.drink.raycastLayerMask = 1 << demo.waterBox.gameObject.layer;
        demo.howl = Child<HowlAbility>(root, "Howl");
        demo.howl.disableButtonOnDeactivate = false;
        demo.howl.changeInteractableValue = false;
        MakeButton(canvas, demo.eat);
        MakeButton(canvas, demo.drink);
        // The Image must come first because btnCd.Awake, which runs as soon as it is added to this
        // live canvas child, looks up its own Image and the parent Button. coolDown is read on
        // each click, so setting it after Awake still takes effect.
        var howlCd = Child<Image>(MakeButton(canvas, demo.howl).gameObject, "Cooldown").gameObject.AddComponent<btnCd>();
        howlCd.coolDown = 10;
        // These are the objects UIController.SetControlButtons turns on and off together.
        demo.ui.controlButtons.AddRange(new[] { demo.eat.button.gameObject, demo.drink.button.gameObject, demo.howl.button.gameObject });
        root.SetActive(true);

        // The food box sits at z = 5 and is one unit wide.
        demo.food = Box("Food", new Vector3(0, 0, 5), Vector3.one, true).gameObject.AddComponent<Food>();
        demo.food.satietyRestore = 3;
        return demo;
    }

    // The host delivers trigger events: what lies within half a metre of the player's feet touches its trigger.
    public void Touch()
    {
        var feet = player.transform.position;
        // The food reference becomes equal to null once the Food is destroyed, and the null check
        // then skips it.
        foreach (var box in new[] { food ? food.GetComponent<BoxCollider>() : null, waterBox })
        {
            if (box == null)
                continue;
            // The box is widened by 0.5 on x and z and by 1 on y. For the food (size 1, centre z
            // 5) the half depth becomes 1, so contact starts at z = 4; for the water (depth 4,
            // centre z 12) it becomes 2.5, so contact starts at z = 9.5.
            var half = box.size * 0.5f + new Vector3(0.5f, 1, 0.5f);
            var d = feet - box.transform.position;
            bool inside = Mathf.Abs(d.x) <= half.x && Mathf.Abs(d.y) <= half.y && Mathf.Abs(d.z) <= half.z;
            // An enter is sent only on the frame the player first comes inside, and an exit only
            // if the box was on the list (Remove returns true).
            if (inside && !touching.Contains(box))
            {
                touching.Add(box);
                trigger.OnTriggerEnter(box);
            }
            else if (!inside && touching.Remove(box))
            {
                trigger.OnTriggerExit(box);
            }
        }
    }

    public void Frames(float seconds)
    {
        // The 0.001 margin absorbs float drift when 0.02 is added repeatedly: 0.5 s gives exactly
        // 25 frames and 0.1 s gives 5, never one extra.
        for (float t = 0; t < seconds - 0.001f; t += 0.02f)
        {
            Engine.Frame(0.02f);
            Touch();
        }
    }

    public static void Click(Button button)
    {
        // This mirrors the UI: a button that btnCd has made non-interactable, or that
        // SetControlButtons has hidden, ignores the click.
        if (button.interactable && button.gameObject.activeInHierarchy)
            button.onClick.Invoke();
    }

    void Print(string step)
    {
        var p = player.transform.position;
        output.WriteLine("{0,5:0.00}s {1,-6} pos=({2:0.00}, {3:0.00}, {4:0.00}) health={5:0.0} satiety={6:0.0} water={7:0.0} endurance={8:0.0}",
            Time.time, step, p.x, p.y, p.z, health.Value, satiety.Value, water.Value, endurance.Value);
    }

    public void Run(TextWriter output)
    {
        this.output = output;
        // The first frames run Start, and through it Animal.Start and every AbilityStart, before
        // any stat value is set.
        Frames(0.1f);
        satiety.Value = 40;
        water.Value = 50;
        endurance.Value = 25;
        Print("start");

        player.Joystick = new Vector3(0, 1, 0);
        // Each pass runs 25 frames and prints once; the loop has no bound and ends only when
        // eat.active becomes true.
        while (!eat.active)
        {
            Frames(0.5f);
            Print("walk");
        }
        player.Joystick = Vector3.zero;
        Click(eat.button);
        // Food.Eat destroys the food on its last bite, after which this reference compares equal
        // to null.
        while (food != null)
        {
            Frames(0.5f);
            Print("eat");
        }
        output.WriteLine("food gone");

        player.Joystick = new Vector3(0, 1, 0);
        while (!drink.active)
        {
            Frames(0.5f);
            Print("walk");
        }
        player.Joystick = Vector3.zero;
        Frames(0.1f);
        Click(drink.button);
        Print("drink");

        player.Joystick = new Vector3(0, 1, 0);
        // The howl is clicked while the player walks; btnCd on this button then keeps it
        // non-interactable for 10 s, longer than the 3 s printed below.
        Click(howl.button);
        Print("howl");
        for (int i = 0; i < 6; i++)
        {
            Frames(0.5f);
            Print("howl");
        }
    }
}

public static class Program
{
    public static void Main()
    {
        // Output goes to the console; Run accepts any TextWriter.
        Demo.Build().Run(Console.Out);
    }
}
