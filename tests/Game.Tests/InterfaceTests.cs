/*
 * Tests the interface scripts: InterfaceChanger switching element groups and linking stat bars,
 * the map legend and its marks, the records counter, text styles, the main menu's top panel, the
 * two swipe inputs and the loading screen. Helpers build each object inactive, set its fields and
 * then activate it, so its start-up code sees the test's values. The tests then advance with
 * Engine.Frame and read the results back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Legend = MapLegendController;

public class InterfaceTests : SceneTest
{
    /// <summary>
    /// Builds an InterfaceChanger over the given groups; it starts inactive so that the interfaces
    /// are set before it wakes.
    /// </summary>
    static InterfaceChanger Changer(params InterfaceElements[] groups)
    {
        var go = new GameObject("Changer");
        go.SetActive(false);
        var changer = go.AddComponent<InterfaceChanger>();
        changer.interfaces = groups;
        go.SetActive(true);
        return changer;
    }

    /// <summary>
    /// Makes one interface group from a single element carrying a StatBar with an Image, linked to
    /// stat through a BarAbility; bar lets the caller check that link later.
    /// </summary>
    static InterfaceElements Group(InterfaceTypes type, GameObject element, StatAbility stat, out StatBar bar)
    {
        bar = Demo.Child<StatBar>(element, "Bar");
        bar.image = bar.gameObject.AddComponent<Image>();
        var bars = new List<BarAbility> { new BarAbility { bar = bar, ability = stat } };
        return new InterfaceElements { interfaceName = type, StartGameObjects = new List<GameObject> { element }, abilities = bars };
    }

    /// <summary>
    /// Builds a Text with a TextStyle of the given type, adding a Shadow and an Outline first when
    /// effects is set. It activates the object only after the type is set, so the style applies on
    /// start-up.
    /// </summary>
    static GameObject Styled(TextStyleType type, bool effects)
    {
        var go = new GameObject(type.ToString());
        go.SetActive(false);
        go.AddComponent<Text>();
        if (effects)
        {
            go.AddComponent<Shadow>();
            go.AddComponent<Outline>();
        }
        go.AddComponent<TextStyle>().type = type;
        go.SetActive(true);
        return go;
    }

    static void StylesBase()
    {
        // Three styles. The tests expect TextStyleType.Text to take the second (size 30, black
        // text, a white shadow offset by (2, -2)) and Button to take the third, which turns both
        // effects off.
        new GameObject("Styles").AddComponent<TextStylesBase>().styles = new[]
        {
            new TStyle(),
            new TStyle { textSize = 30, textColor = Color.black, shadowColor = Color.white, shadowOffset = new Vector2(2, -2), outlineOffset = new Vector2(1, 1) },
            new TStyle { useShadow = false, useOutline = false },
        };
    }

    [Fact]
    public void InterfaceChangerShowsClassicForAnyAndLinksItsBars()
    {
        var classic = new GameObject("Classic");
        classic.SetActive(false);
        var other = new GameObject("Other");
        var stat = new GameObject("Stat").AddComponent<Satiety>();
        // The Classic group is shown and the Any group hidden, and the stat's statBar points at
        // the classic group's bar.
        Changer(Group(InterfaceTypes.Classic, classic, stat, out var bar), Group(InterfaceTypes.Any, other, stat, out _));
        Assert.True(classic.activeSelf && !other.activeSelf);
        Assert.Same(bar, stat.statBar);
        // A second changer removes itself after a frame and leaves the element it lists inactive.
        var second = Changer(Group(InterfaceTypes.Classic, other, stat, out _));
        Engine.Frame();
        Assert.True(second == null);
        Assert.False(other.activeSelf);
    }

    [Fact]
    public void MapLegendListsTheModesPointsAndMarksAnimalsUntilTheyDie()
    {
        // A map controller at height 50 and an interface changer come first; the wolf's mark below
        // ends at y 45.
        new GameObject("Map").AddComponent<MapController>().cameraHeight = 50;
        new GameObject("UI").AddComponent<InterfaceChanger>();
        var panel = new GameObject("Legend");
        var anyPanel = new GameObject("AnyLegend");
        var row = Demo.Child<Image>(panel, "Row");
        Demo.Child<Text>(row.gameObject, "Label");
        var mark = Engine.NewPrefab("Mark").AddComponent<SpriteRenderer>().gameObject;
        var sprite = new Sprite();
        var points = new[]
        {
            new Legend.LegendPoint { pointType = LegendPointType.Player, pointSprite = sprite, pointDescription = "You" },
            new Legend.LegendPoint { pointType = LegendPointType.Enemy, pointColor = Color.black, pointDescription = "Enemy" },
        };
        var go = new GameObject("Map legend");
        go.SetActive(false);
        var legend = go.AddComponent<Legend>();
        // The Classic panel lists the two points from the row template, while the Any panel has no
        // points and is hidden.
        legend.LegendPanels.Add(new Legend.MapPanel { legendPanel = panel, interfaceType = InterfaceTypes.Classic, mapMarks = points, templateLegendPoint = row.gameObject, MapMarkTemplate = mark });
        legend.LegendPanels.Add(new Legend.MapPanel { legendPanel = anyPanel, interfaceType = InterfaceTypes.Any });
        go.SetActive(true);
        // The template row is hidden. Each listed row's label reads " - " plus its description,
        // and its image shows the player's sprite or the enemy's colour.
        Assert.False(anyPanel.activeSelf || row.gameObject.activeSelf);
        var images = panel.GetComponentsInChildren<Image>();
        Assert.Equal(new[] { " - You", " - Enemy" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Same(sprite, images[0].sprite);
        Assert.Equal(Color.black, images[1].color);

        var wolf = new GameObject("Wolf");
        wolf.SetActive(false);
        wolf.transform.position = new Vector3(3, 0, 4);
        var bot = wolf.AddComponent<Bot>();
        // The wolf's Enemy mark is placed above it at (3, 45, 4) in the enemy colour and is
        // removed once its health reaches 0.
        wolf.AddComponent<MapMarkCreater>().ObjectType = LegendPointType.Enemy;
        var health = Demo.Child<Health>(wolf, "Health");
        wolf.SetActive(true);
        Engine.Frame();
        var wolfMark = bot.mapMark;
        Assert.True(new Vector3(3, 45, 4) == wolfMark.transform.position);
        Assert.Equal(Color.black, wolfMark.GetComponent<SpriteRenderer>().color);
        health.Value = 0;
        Engine.Frame();
        Assert.True(wolfMark == null);
    }

    [Fact]
    public void RecordsAddUpThePlayersMetres()
    {
        var demo = Demo.Build();
        var records = new GameObject("Records").AddComponent<RecordsCounter>();
        // A frame first gives the counter its starting point. Then steps of 5 m (a 3-4-5 triangle
        // from the origin) and 0.9 m along z add up to the 5.9 m checked below.
        Engine.Frame();
        demo.player.transform.position = new Vector3(3, 0, 4);
        Engine.Frame();
        demo.player.transform.position = new Vector3(3, 0, 4.9f);
        records.killedAnimals = 2;
        records.allies = 1;
        Engine.Frame();
        Assert.Equal(5.9f, records.meters, 3);
        var ui = demo.ui;
        // 5.9 m shows as "5", so the metres text drops the fraction, while the kill and ally
        // counts show as set.
        Assert.Equal(new[] { "5", "2", "1" }, new[] { ui.metersText.text, ui.killsText.text, ui.alliesText.text });
    }

    [Fact]
    public void TextStyleAppliesTheStyleOfItsType()
    {
        StylesBase();
        var go = Styled(TextStyleType.Text, false);
        var text = go.GetComponent<Text>();
        Assert.Equal((30, Color.black), (text.fontSize, text.color));
        Shadow shadow = go.GetComponent<Shadow>(), outline = go.GetComponent<Outline>();
        Assert.Equal((Color.white, new Vector2(2, -2)), (shadow.effectColor, shadow.effectDistance));
        // The outline comes out grey, though the style sets no outline colour, and it takes the
        // (1, 1) offset.
        Assert.Equal((Color.grey, new Vector2(1, 1)), (outline.effectColor, outline.effectDistance));
        Object.DestroyImmediate(shadow);
        var style = go.GetComponent<TextStyle>();
        // With isTest on, the next frame restores the removed Shadow. It is listed after the
        // Outline, which GetComponents<Shadow> also returns because Outline is a Shadow subclass.
        style.isTest = true;
        Engine.Frame();
        Assert.Equal(new[] { Color.grey, Color.white }, style.GetComponents<Shadow>().Select(s => s.effectColor));
    }

    [Fact]
    public void TextStyleNeedsABaseAndRemovesTheEffectsItsStyleTurnsOff()
    {
        // Made before any styles base exists, so it keeps the default size of 14.
        var unstyled = Styled(TextStyleType.Text, false);
        StylesBase();
        var button = Styled(TextStyleType.Button, true);
        Assert.Equal(14, unstyled.GetComponent<Text>().fontSize);
        // GetComponent<Shadow> would also find the Outline, so null means the Button style removed
        // both effects.
        Assert.Null(button.GetComponent<Shadow>());
    }

    [Fact]
    public void MainMenuRemovesTheTopPanelUnlessAsked()
    {
        new GameObject("PanelTop");
        var main = new GameObject("PanelMain").AddComponent<RectTransform>();
        main.localPosition = new Vector3(0, -50, 0);
        main.sizeDelta = new Vector2(0, -100);
        var go = new GameObject("Menu");
        go.SetActive(false);
        // With showTopPanel the menu keeps PanelTop. A menu without it destroys PanelTop and lets
        // the main panel fill the space, resetting its y offset of -50 and size delta of -100 both
        // to 0.
        go.AddComponent<LANRIDOR.MainMenuView>().showTopPanel = true;
        go.SetActive(true);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("PanelTop"));
        new GameObject("Menu").AddComponent<LANRIDOR.MainMenuView>();
        Engine.Frame();
        Assert.Null(GameObject.Find("PanelTop"));
        Assert.True(Vector3.zero == main.localPosition);
        Assert.Equal(new Vector2(0, 0), main.sizeDelta);
    }

    [Fact]
    public void SwipeGivesThePointerMovementForEveryPress()
    {
        var swipe = new GameObject("Swipe").AddComponent<LANRIDOR.SimpleSwipe>();
        for (int press = 0; press < 2; press++)
        {
            // On each press, a move of 10 px right and 5 px down reads as dx 0.2 and dy -0.1.
            // Moving after release gives 0, so nothing carries over to the next press.
            Input.mousePosition = new Vector3(100, 100, 0);
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.mousePosition = new Vector3(110, 95, 0);
            Engine.Frame();
            Assert.Equal(0.2f, swipe.dx, 4);
            Assert.Equal(-0.1f, swipe.dy, 4);
            Input.SetMouseButton(0, false);
            Engine.Frame();
            Input.mousePosition = new Vector3(300, 0, 0);
            Engine.Frame();
            Assert.Equal(0, swipe.dx);
        }
        Input.SetMouseButton(0, true);
        Engine.Frame();
        // Turning the swipe off during a press and on again after release leaves no movement
        // behind.
        swipe.SetIsOn(false);
        Input.SetMouseButton(0, false);
        Engine.Frame();
        swipe.SetIsOn(true);
        Engine.Frame();
        Assert.Equal(0, swipe.dx);
    }

    [Fact]
    public void SwipePanelFollowsThePointerBetweenItsBorders()
    {
        var panel = new GameObject("Levels").AddComponent<LANRIDOR.SwipePanelLevel>();
        panel.transform.position = new Vector3(300, 50, 0);
        panel.leftBorderX = 100;
        panel.speed = 25;
        // The swipe starts with the pointer at x 500 and the panel at x 300; when the pointer goes
        // far left, the left border holds the panel at 100.
        Input.mousePosition = new Vector3(500, 0, 0);
        panel.SetActiveSwipe(true);
        var xs = new List<float>();
        foreach (var x in new[] { 400, -1000, 500, 5000 })
        {
            Input.mousePosition = new Vector3(x, 300, 0);
            Engine.Frame();
            xs.Add(panel.transform.position.x);
        }
        Assert.Equal(new[] { 250f, 100f, 200f, 640f }, xs);
    }

    [Fact]
    public void LoadingSavesAndLoadsTheGameWhenAdsAnswer()
    {
        var path = PlayerPrefs.FilePath;
        // PlayerPrefs is pointed at a temporary file so the save can be read back, and afterwards
        // it is restored to its old path.
        PlayerPrefs.FilePath = Path.GetTempFileName();
        PlayerPrefs.SetInt("money", 7);
        new GameObject("Loading").AddComponent<LoadingManager>();
        var saved = File.ReadAllLines(PlayerPrefs.FilePath);
        File.Delete(PlayerPrefs.FilePath);
        PlayerPrefs.FilePath = path;
        Assert.Equal(new[] { "money=7" }, saved);
        // Adding the loading manager writes the prefs out at once and loads scene 1.
        Assert.Equal(1, SceneManager.LoadedScene);
    }
}
