// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes the host registers, loaded/unloaded by build index on the next frame.
namespace UnityEngine
{
    // Nothing reads an operation's progress: it only stands for the queued work.
    public class AsyncOperation : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive = 1
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!PlayerLoop.IsRegistered(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return PlayerLoop.QueueSceneOp(() => PlayerLoop.LoadSceneNow(sceneBuildIndex, mode == LoadSceneMode.Additive));
        }

        // Destroys the scene's root objects on the next frame; a scene that is not loaded gives null.
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneSlot slot = PlayerLoop.FindLoaded(sceneBuildIndex);
            if (slot == null) return null;
            return PlayerLoop.QueueSceneOp(() => PlayerLoop.UnloadNow(slot));
        }
    }
}
