/*
 * Tests the player's group abilities in one shared scene: recruiting allies, having and hatching
 * children at a home, feeding them until they grow up, and a shop mannequin copying the player's
 * skin. Scene rebuilds the demo with Wolf and Cub prefabs and a player whose ability buttons all
 * hang off one trigger collider, and it stores these in static fields that Meet, AtHome and every
 * test read, so each test calls Scene first. Meet and AtHome stand in for walking up to an animal
 * or a home by calling the trigger's OnTriggerEnter directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GroupTests : SceneTest
{
    internal static Demo d;
    internal static Bot wolf, cub;
    internal static Player p;
    internal static PlayerTriggerCollider t;
    /// <summary>
    /// Each of these looks the ability up on p anew, so they follow whatever player the latest
    /// Scene made.
    /// </summary>
    internal static GetAllysAbility G => p.GetAbility<GetAllysAbility>();
    static ParentAbility P => p.GetAbility<ParentAbility>();
    internal static MakeChildAbility M => p.GetAbility<MakeChildAbility>();
    /// <summary>
    /// The text the game manager last showed, which the tests compare with the group messages.
    /// </summary>
    internal static string Info => LANRIDOR.GameManager.Instance.info.text;

    /// <summary>
    /// Adds the ability on a child with the given name and gives it a button through
    /// Demo.MakeButton, which Demo.Click presses later.
    /// </summary>
    static T Btn<T>(GameObject root, string name) where T : ActiveAbility
    {
        var a = Demo.Child<T>(root, name);
        Demo.MakeButton(root, a);
        return a;
    }

    /// <summary>
    /// Gives an animal what moving needs: a CharacterController, a Move ability child, then the
    /// animal component T and its Model animator; Scene calls it on an inactive root.
    /// </summary>
    static T Body<T>(GameObject r) where T : Animal
    {
        r.AddComponent<CharacterController>();
        Demo.Child<MoveAbility>(r, "Move");
        var a = r.AddComponent<T>();
        a.animators.Add(Demo.Child<Animator>(r, "Model"));
        return a;
    }

    static Bot Prefab(string name)
    {
        var r = Engine.NewPrefab(name);
        Demo.Child<AllyAbility>(r, "Ally");
        Demo.Child<Health>(r, "Health");
        Demo.Child<Satiety>(r, "Satiety");
        Demo.Child<CustomizeAbillity>(r, "Skin");
        // Only the Cub prefab gets the child and age abilities that the birth and feeding tests
        // read.
        if (name == "Cub")
        {
            Demo.Child<ChildAbility>(r, "Child");
            Demo.Child<AgeAbility>(r, "Age");
        }
        return Body<Bot>(r);
    }

    internal static void Scene()
    {
        d = Demo.Build();
        var gp = new GameObject("Prefabs").AddComponent<GamePrefabs>();
        gp.allys = new[] { wolf = Prefab("Wolf"), cub = Prefab("Cub") };
        // One Fx prefab serves as both the birth particles and the egg.
        gp.makeChildParticles = gp.egg = Engine.NewPrefab("Fx");
        var root = new GameObject("Me");
        // The root stays inactive until every ability is wired to the trigger t and then wakes all
        // at once; the closing frame lets the scene start before the test runs.
        root.SetActive(false);
        p = Body<Player>(root);
        t = Demo.Child<PlayerTriggerCollider>(root, "T");
        Btn<GetAllysAbility>(root, "G").triggerCollider = t;
        var m = Btn<MakeChildAbility>(root, "M");
        m.triggerCollider = t;
        // The make-child ability stays usable after a birth and makes two children each time,
        // which the birth tests count.
        m.disableAbilityItself = false;
        m.childsPerBirth = 2;
        Btn<FeedChildAbility>(root, "F").trigger = t;
        Btn<GrabAbility>(root, "Grab").triggerCollider = t;
        Demo.Child<ParentAbility>(root, "P");
        root.SetActive(true);
        Engine.Frame();
    }

    internal static AllyAbility Meet(Bot prefab = null, int side = 0, float hp = 1, int skin = -1)
    {
        // Clones a prefab (the wolf by default) and sets its side and skin. After one frame it
        // scales the health by hp, so hp 0 gives a dead animal. It then reports the clone to the
        // trigger and clicks the get-allies button, returning the clone's AllyAbility so the
        // caller can check isAlly.
        var b = Object.Instantiate(prefab ?? wolf);
        b.side = side;
        b.GetAbility<CustomizeAbillity>().selected = skin;
        Engine.Frame();
        b.GetAbility<Health>().Value *= hp;
        t.OnTriggerEnter(b.cc);
        Demo.Click(G.button);
        return b.GetAbility<AllyAbility>();
    }

    internal static Home AtHome()
    {
        // Builds a Home on a unit box three metres along x and reports its collider to the
        // trigger, as if the player stood at home.
        var home = Demo.Box("Home", new Vector3(3, 0, 0), Vector3.one, true).gameObject.AddComponent<Home>();
        t.OnTriggerEnter(home.GetComponent<BoxCollider>());
        return home;
    }

    [Fact]
    public void AnAllyJoinsAndIsLoadedNextStart()
    {
        Scene();
        // The ally is saved when it joins. After Engine.Reset and a fresh Scene it comes back from
        // PlayerPrefs under the prefab name Wolf, as a clone, with skin 2 kept and iFuckedWithYou
        // false.
        Assert.True(Meet(skin: 2).isAlly);
        Assert.Equal("You've got a new animal in your group!", Info);
        Engine.Reset();
        Scene();
        var back = G.allies.Single();
        Assert.True(back.isAlly && !back.iFuckedWithYou);
        Assert.Equal("Wolf", PlayerPrefs.GetString("ally_0_name"));
        Assert.Equal("Wolf(Clone)", back.animal.name);
        Assert.Equal(2, back.GetAbility<CustomizeAbillity>().selected);
    }

    [Fact]
    public void OnlyLiveAnimalsOfTheSideJoinUpToTheCap()
    {
        Scene();
        // Side 1 and a dead wolf are refused. At group level 0 the first live wolf joins, and the
        // next one is turned away with the upgrade message.
        Assert.False(Meet(null, 1).isAlly);
        Assert.False(Meet(null, 0, 0).isAlly);
        var a = Meet();
        Assert.False(Meet().isAlly);
        Assert.Equal("Upgrade your group ability in shop to get more animals!", Info);
        // Killing the ally removes it from the list, and the saved count goes to 0.
        a.GetAbility<Health>().Value = 0;
        Assert.Empty(G.allies);
        Assert.Equal(0, PlayerPrefs.GetInt("alliesCount"));
    }

    [Fact]
    public void ABirthMakesChildrenThatBlockTheNext()
    {
        Scene();
        // Level 1 lets two allies join: a wolf as the mother and a cub.
        G.level = 1;
        var a = Meet();
        var c = Meet(cub);
        var home = AtHome();
        int done = 0;
        M.Done += () => done++;
        Demo.Click(M.button);
        // At 3.5 s the birth is still running, so the eat button is hidden and the fade image is
        // fully opaque; three seconds later it is over.
        Engine.Run(3.5f);
        Assert.False(d.eat.button.gameObject.activeSelf);
        Assert.Equal(1, d.ui.fadeImage.color.a);
        Engine.Run(3);
        var kids = P.childs;
        Assert.Equal(2, kids.Count);
        // Each child knows the home and its mother, and each holds the make-child ability off as a
        // deactivator, which blocks the next birth until they grow up.
        Assert.True(kids.All(k => k.home == home && k.parentFemale == a.animal && M.deactivators.Contains(k)));
        Assert.Equal(1, done);
        // Only the cub is left in the allies list, while the mother stays active and can move
        // again, and the eat button is back.
        Assert.Same(c, G.allies.Single());
        Assert.True(a.active && a.GetAbility<MoveAbility>().active);
        Assert.True(d.eat.button.gameObject.activeSelf);
    }

    [Fact]
    public void EggsHatchAfterTheirTimer()
    {
        Scene();
        // Eggs with a ten-second timer: two eggs exist at 6.5 s, the progress bar is near half
        // full at 11.5 s, and by 17.5 s both have hatched into children.
        M.useEggs = true;
        M.eggGrowTimer = 10;
        Meet();
        AtHome();
        Demo.Click(M.button);
        Engine.Run(6.5f);
        Assert.Equal(2, M.eggs.Count);
        Engine.Run(5);
        Assert.True(d.ui.progressBar.activeSelf);
        Assert.InRange(d.ui.progressFill.fillAmount, 0.4f, 0.6f);
        Assert.Empty(P.childs);
        Engine.Run(6);
        Assert.Empty(M.eggs);
        Assert.Equal(2, P.childs.Count);
    }

    [Fact]
    public void FeedingFillsAndGrowsTheChildren()
    {
        Scene();
        Meet();
        AtHome();
        Demo.Click(M.button);
        // Seven seconds cover the whole birth.
        Engine.Run(7);
        var kids = P.childs.ToList();
        var feed = p.GetAbility<FeedChildAbility>();
        // Touching the first child turns the feed ability on.
        t.OnTriggerEnter(kids[0].animal.cc);
        Assert.True(feed.active);
        // Three feedings. Each time the grabbed meat is eaten and every child is refilled from 10
        // to 100; the first child stays active after the first two and switches off on the third,
        // when all the children are adults and no longer block births.
        for (int i = 0; i < 3; i++)
        {
            var food = new GameObject("Meat").AddComponent<Food>();
            p.GetAbility<GrabAbility>().foodInMouth = food;
            kids.ForEach(k => k.GetAbility<Satiety>().Value = 10);
            feed.Fed();
            Engine.Frame();
            Assert.True(food == null);
            Assert.All(kids, k => Assert.Equal(100, k.GetAbility<Satiety>().Value));
            Assert.Equal(i < 2, kids[0].active);
        }
        Assert.All(kids, k => Assert.Equal(Age.Adult, k.GetAbility<AgeAbility>().age));
        Assert.Empty(M.deactivators);
    }

    [Fact]
    public void ShopMannequinWearsPlayersSkin()
    {
        // Pairs of the skin the player has selected and the material index the mannequin should
        // wear: 1 wears material 1, while -1 keeps material 2, which the renderer already had.
        foreach (var (selected, worn) in new[] { (1, 1), (-1, 2) })
        {
            var go = new GameObject("Item");
            go.SetActive(false);
            var item = go.AddComponent<ShopItem>();
            var skin = go.AddComponent<CustomizeMaterialAbility>();
            skin.targetRenderer = go.AddComponent<MeshRenderer>();
            skin.materials = new[] { new Material(), new Material(), new Material() };
            skin.targetRenderer.sharedMaterial = skin.materials[2];
            item.mannequin = go.AddComponent<Mannequin>();
            item.mannequin.mainCustomize = skin;
            var checker = go.AddComponent<DeadAnimalChecker>();
            checker.deadAnimalItem = item;
            checker.playerCustomize = go.AddComponent<CustomizeMaterialAbility>();
            checker.playerCustomize.selected = selected;
            var log = new System.IO.StringWriter();
            // Standard error is redirected so that any error logged during start-up makes the
            // empty-log check fail.
            System.Console.SetError(log);
            go.SetActive(true);
            Engine.Frame();
            Assert.Empty(log.ToString());
            Assert.Equal(selected, skin.selected);
            Assert.Same(skin.materials[worn], skin.targetRenderer.sharedMaterial);
        }
    }
}
