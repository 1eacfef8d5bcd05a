/*
 * Counts progress toward a target count for one task type and shows it as info text, for example
 * "FindFemale: 1/3".
 */
using System;

[Serializable]
public class Task
{
    public TaskType type;
    public int count;
    public int progress;

    public Task(TaskType type, int count)
    {
        this.type = type;
        this.count = count;
    }

    public void Activate()
    {
        LANRIDOR.GameManager.Instance.ShowInfo(type + ": " + progress + "/" + count);
    }

    public bool SetProgress(TaskType type, int value)
    {
        // Progress for another type is ignored, yet the call still reports whether this task is
        // complete.
        if (this.type == type)
            progress += value;
        return progress >= count;
    }
}
