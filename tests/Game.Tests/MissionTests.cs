/*
 * Each test runs missions through a MissionManager built on fresh GameObjects. Make fills a
 * Mission with tasks, and Manager registers the missions, sets missionMode and runs one frame.
 * Progress then arrives either from group scene events or from direct Mission.Progress calls. The
 * tests check the current task text in Info, the PlayerPrefs entries, the win reward, and how a
 * finished mission chains to the next one or generates new tasks.
 */
using UnityEngine;
using Xunit;
using static GroupTests;
using static TaskType;

public class MissionTests : SceneTest
{
    static Mission Make(string name, params Task[] tasks)
    {
        var m = new GameObject(name).AddComponent<Mission>();
        m.tasks.AddRange(tasks);
        return m;
    }

    static MissionManager Manager(bool mode, params Mission[] missions)
    {
        var mm = new GameObject("Missions").AddComponent<MissionManager>();
        mm.missionMode = mode;
        mm.missions.AddRange(missions);
        // Runs one frame before returning, because callers read Info straight away and expect the
        // first task to be shown already.
        Engine.Frame();
        return mm;
    }

    [Fact]
    public void GroupEventsCompleteTasksAndWin()
    {
        Scene();
        var m = Make("M", new Task(FindFemale, 1), new Task(MoveFemaleToHome, 1), new Task(MakeAChild, 1));
        m.canWin = true;
        m.winReward = 50;
        Manager(true, m);
        Assert.Equal("FindFemale: 0/1", Info);
        Meet();
        Assert.Equal("MoveFemaleToHome: 0/1", Info);
        // The finished task moves the index to 1, and it is stored under a key built from the
        // mission name "M".
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_M_currentTask"));
        AtHome();
        Assert.Equal("MakeAChild: 0/1", Info);
        Demo.Click(M.button);
        Engine.Run(7);
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal("50", LANRIDOR.GameManager.Instance.levelReward.text);
        Assert.True(LANRIDOR.GameManager.Instance.winPanel.activeSelf);
    }

    [Fact]
    public void OnlyItsTypeCountsInMissionModeAndProgressIsKept()
    {
        Demo.Build();
        var mm = Manager(false, Make("M", new Task(FindFemale, 1), new Task(GetChildToAGroup, 2)));
        // With missionMode off, a matching task type still returns false.
        Assert.False(Mission.Progress(FindFemale, 1));
        mm.missionMode = true;
        Assert.False(Mission.Progress(MakeAChild, 1));
        Assert.True(Mission.Progress(FindFemale, 1));
        Assert.False(Mission.Progress(GetChildToAGroup, 1));
        Engine.Reset();
        Demo.Build();
        Manager(true, Make("M", new Task(FindFemale, 1), new Task(GetChildToAGroup, 2)));
        Assert.Equal("GetChildToAGroup: 1/2", Info);
    }

    [Fact]
    public void AFinishedMissionLaunchesNextOrGenerates()
    {
        Demo.Build();
        // With difficulty set to 9, the generated MakeAChild task asks for 3, as Info shows below.
        PlayerPrefs.SetInt("difficulty", 9);
        var a = Make("A", new Task(FindFemale, 1));
        a.launchNext = true;
        var b = Make("B");
        b.generate = true;
        b.availableTasksToGenerate = new[] { MakeAChild };
        var mm = Manager(true, a, b);
        Mission.Progress(FindFemale, 1);
        // A finished mission with launchNext switches to the next one in the list and saves its
        // index 1 under "currentMission".
        Assert.Same(b, mm.currentMission);
        Assert.Equal(1, PlayerPrefs.GetInt("currentMission"));
        Assert.Equal("MakeAChild: 0/3", Info);
        Assert.True(Mission.Progress(MakeAChild, 3));
        // Finishing a generated task appends a fresh one, so the list grows to 2 and the index
        // moves to 1.
        Assert.Equal(2, b.tasks.Count);
        Assert.Equal(1, b.currentTask);
        b.availableTasksToGenerate = new[] { MakeAChild, FindFemale };
        // Twenty more rounds each finish the current task with its required count of 3.
        for (int i = 0; i < 20; i++)
            Assert.True(Mission.Progress(b.tasks[b.currentTask].type, 3));
        // When two types are available, consecutive generated tasks never repeat a type.
        for (int i = 2; i < b.tasks.Count; i++)
            Assert.NotEqual(b.tasks[i - 1].type, b.tasks[i].type);
    }
}
