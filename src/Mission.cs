/*
 * Runs a chain of tasks. Progress sends game events to MissionManager's current mission, which
 * forwards them to the active task and moves on when that task completes. The current task index
 * and its progress are saved in PlayerPrefs under keys built from the object's name, and Activate
 * restores them from there. At the end of the list the mission wins, hands over to the next
 * mission, or appends a generated task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mission : MonoBehaviour {
	private static Mission instance;
	public bool generate;
	public bool launchNext;
	public bool canWin;
	public TaskType[] availableTasksToGenerate;
	public List<Task> tasks;
	public int currentTask;
	public int winReward;

	[NonSerialized]
	private bool initialized;
	[NonSerialized]
	private TaskType previousTaskType;

	public static Mission Instance {
		get { return MissionManager.Instance.currentMission; }
	}

	public static bool Progress (TaskType progressType, int count) {
		// With no manager, or outside mission mode, events are ignored and report no completion.
		if (MissionManager.Instance == null || !MissionManager.Instance.missionMode)
			return false;
		return Instance.TaskProgress (progressType, count);
	}

	public void Initialize () {
		if (!initialized) {
			if (generate)
				Generate ();

			initialized = true;
		}
	}

	public void Activate () {
		// Missing keys read as 0, so a fresh mission starts at its first task with no progress.
		currentTask = PlayerPrefs.GetInt ("Mission_" + name + "_currentTask");
		int progress = PlayerPrefs.GetInt ("Mission_" + name + "_taskProgress");
		tasks[currentTask].progress = progress;
		tasks[currentTask].Activate ();
	}

	public void Restart () {
		PlayerPrefs.SetInt ("Mission_" + name + "_taskProgress", 0);
	}

	private void Generate () {
		int v = PlayerPrefs.GetInt("difficulty", 1);

		TaskType taskType = TaskType.None;

		// Redraws until something other than None comes out, so the available list must hold a
		// non-None type; the previous type is redrawn only while another type is available.
		while (taskType == TaskType.None || (taskType == previousTaskType
			&& availableTasksToGenerate.Any(t => t != TaskType.None && t != previousTaskType))) {
			taskType = availableTasksToGenerate.RandomItem();
		}

		// The task level is the truncated square root of difficulty, so difficulty 5 gives 2.
		tasks.Add(new Task(taskType, (int)Mathf.Sqrt(v)));

		previousTaskType = taskType;
	}

	public void NextTask () {
		tasks[currentTask].progress = 0;
		currentTask++;
		
		if (currentTask >= tasks.Count) {
			if (canWin) {
				LANRIDOR.GameManager.Instance.levelReward.text = winReward.ToString();
				LANRIDOR.GameManager.Instance.AddMoney(winReward);
				LANRIDOR.GameManager.Instance.Win();
				return;
			} else if (launchNext) {
				PlayerPrefs.SetInt("Mission_" + name + "_currentTask", 0);
				PlayerPrefs.SetInt("Mission_" + name + "_taskProgress", 0);
				MissionManager.Instance.NextMission();

			} else {
				// Appending one task makes currentTask, which now equals the old count, point at
				// the new task, so it is activated below.
				Generate();
			}
		} else {
			PlayerPrefs.SetInt("Mission_" + name + "_currentTask", currentTask);
		}
		if (currentTask >= 0 && currentTask < tasks.Count) {
			tasks[currentTask].Activate();
		}
	}

	private bool TaskProgress (TaskType progressType, int count) {
		if (currentTask < tasks.Count) {
			bool completed = tasks[currentTask].SetProgress(progressType, count);
			// A completed task saves 0 because the next task starts fresh.
			PlayerPrefs.SetInt("Mission_" + name + "_taskProgress",
				completed ? 0 : tasks[currentTask].progress
				);

			if (completed) {
				NextTask();
			}
			return completed;
		}

		return false;
	}
}
