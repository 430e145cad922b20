// Stand-in for Unity's UI (UnityEngine.UI) and scene manager (UnityEngine.SceneManagement):
// only the members that src/ calls.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Button : Component
	{
		public bool interactable = true;
	}

	public class Image : Component
	{
		public bool raycastTarget = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Engine.reload = true;
	}
}
