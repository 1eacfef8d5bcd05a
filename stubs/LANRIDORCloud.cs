// Stand-in for the studio's cloud save: there is no cloud here, the saved values go to the local file.
using UnityEngine;

public static class LANRIDORCloud
{
    public static void WriteAllToFile()
    {
        PlayerPrefs.Save();
    }
}
