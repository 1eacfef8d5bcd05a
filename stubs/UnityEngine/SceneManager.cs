// Stand-in for the Unity engine: SceneManager, which only records the scene asked for.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Host side: the build index of the last LoadScene, -1 before any.
    public static int LoadedScene { get; internal set; } = -1;

    public static void LoadScene(int sceneBuildIndex) => LoadedScene = sceneBuildIndex;
}
