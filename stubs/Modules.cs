// Stand-in for Unity 5's UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement and UnityEngine.EventSystems.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();
		public void AddListener (UnityAction call) { listeners.Add (call); }
		public void Invoke () { foreach (UnityAction call in listeners.ToArray ()) call (); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene (string sceneName) { Engine.LoadLater (sceneName); }
		public static void LoadScene (int sceneBuildIndex) { Engine.LoadLater (sceneBuildIndex); }
		public static Scene GetActiveScene () { return new Scene { name = Engine.scenes[Engine.sceneIndex].name, buildIndex = Engine.sceneIndex }; }
	}
}

namespace UnityEngine.EventSystems
{
	// The host selects the button it presses, for the time of the press.
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem ();
		public GameObject currentSelectedGameObject { get; set; }
		/// <summary>
		/// True whenever any object is selected, with no raycast, unlike Unity, which tests whether
		/// the pointer is over a UI object.
		/// </summary>
		public bool IsPointerOverGameObject () { return currentSelectedGameObject != null; }
	}
}
