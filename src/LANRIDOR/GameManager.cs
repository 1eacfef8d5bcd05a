/*
 * Scene-wide manager reached through Instance: it writes the info text, adds to a money total kept
 * in PlayerPrefs, and shows the win panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public Text info;
    public Text levelReward;
    public GameObject winPanel;

    void Awake()
    {
        Instance = this;
    }

    public void ShowInfo(string text)
    {
        info.text = text;
    }

    public void AddMoney(int amount)
    {
        // A missing key reads as 0, so the first AddMoney(5) stores 5.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + amount);
    }

    public void Win()
    {
        winPanel.SetActive(true);
    }
}
}
