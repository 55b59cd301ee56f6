/*
 * Loads the named scene through Unity's SceneManager.LoadScene and returns an already completed
 * UniTask, so awaiting it waits for no later frame.
 */
using Cysharp.Threading.Tasks;

namespace HeavisideCreations.Scene
{
	public interface ISceneManager
	{
		UniTask ChangeSceneAsync(string sceneName, object sceneArgs);
	}

	public sealed class SceneManager : ISceneManager
	{
		public UniTask ChangeSceneAsync(string sceneName, object sceneArgs)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			return UniTask.CompletedTask;
		}
	}
}
