// Stands in for UnityEngine.SceneManagement: scenes are builders registered with EngineHost.RegisterScene.

namespace UnityEngine.SceneManagement
{
    // Loading happens at the start of the next frame (as in Unity): objects not kept by DontDestroyOnLoad go,
    // then the scene's builder runs.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.RequestLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestLoad(sceneName);
    }
}

namespace UnityEngine.Purchasing
{
    // Unity IAP's namespace: src imports it but uses nothing from it (the SIS stand-in answers purchases).
    internal static class PurchasingNamespace { }
}
