/*
 * Chooses the current mission from the index stored in PlayerPrefs, then initializes and activates
 * it. The stored index survives restarts, and NextMission advances it without going past the last
 * mission.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;

    public bool missionMode;
    public List<Mission> missions;
    public Mission currentMission;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetMission(PlayerPrefs.GetInt("currentMission", 0));
    }

    public void NextMission()
    {
        // Starts from the stored index, not from currentMission, and clamps at the last one: with
        // three missions, index 2 stays 2. An empty list makes the index -1, and SetMission
        // throws.
        SetMission(Mathf.Min(PlayerPrefs.GetInt("currentMission", 0) + 1, missions.Count - 1));
    }

    void SetMission(int index)
    {
        PlayerPrefs.SetInt("currentMission", index);
        currentMission = missions[index];
        currentMission.Initialize();
        currentMission.Activate();
    }
}
