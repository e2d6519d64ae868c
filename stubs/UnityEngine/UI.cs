// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems). Not the engine itself; a plain replacement for this game.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray()) call();
		}

		internal UnityEvent Copy()
		{
			UnityEvent copy = (UnityEvent)MemberwiseClone();
			copy.m_Calls = new List<UnityAction>(m_Calls);
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 position { get; set; }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : Behaviour
	{
		static readonly Material s_DefaultMaterial = new Material("Default UI Material");
		Material m_Material;

		public Color color = Color.white;
		public Material material { get { return m_Material ?? s_DefaultMaterial; } set { m_Material = value; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.CrossFade(alpha, duration, ignoreTimeScale);
		}
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	/// <summary>
	/// Unlike Unity's Button, this one handles no pointer events, so nothing in it invokes onClick
	/// and interactable blocks nothing.
	/// </summary>
	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition = 1f;
	}
}
