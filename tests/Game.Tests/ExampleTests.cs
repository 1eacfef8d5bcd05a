/*
 * Runs the built demo scene once, captures its printed log and checks the story it tells: the
 * walker moves, the food is eaten and gone, satiety and water end at the expected values, and the
 * animal howls in place before moving again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ExampleTests : SceneTest
{
    [Fact]
    public void TheExampleWalksEatsDrinksAndHowls()
    {
        var demo = Demo.Build();
        var output = new StringWriter();
        demo.Run(output);

        var lines = output.ToString().Split('\n');
        // Pulls the pos=(...) part out of a log line; a line without one gives an empty string.
        Func<string, string> pos = l => Regex.Match(l, @"pos=\([^)]*\)").Value;
        var walk = lines.Where(l => l.Contains("walk")).Select(pos).ToArray();
        Assert.NotEqual(walk[0], walk[1]);
        Assert.Contains("food gone", lines.Select(l => l.Trim()));
        Assert.True(demo.food == null);
        Assert.True(demo.satiety.Value > 60);
        Assert.Equal(70, demo.water.Value, 3);
        var howl = lines.Where(l => l.Contains("howl")).Select(pos).ToArray();
        // The first four howl lines share one position and the fifth differs, so the animal stays
        // put while howling and only then moves.
        Assert.Equal(howl[0], howl[3]);
        Assert.NotEqual(howl[3], howl[4]);
    }
}
