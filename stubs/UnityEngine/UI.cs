// Stand-in for the Unity engine's uGUI (RectTransform, Canvas, UnityEngine.UI components, UnityEvent): state holders.
// A RectTransform whose size changes sends OnRectTransformDimensionsChange to its object, as the engine does.
// Each frame the enabled canvases draw their texts and images to the screen list, and a focused InputField takes
// the host's typed text and ends its edit on Return or Escape.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) { listeners.Add(call); }
		public void Invoke(T arg) { foreach (UnityAction<T> a in listeners.ToArray()) a(arg); }
	}
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 _sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), anchoredPosition;

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { if (_sizeDelta == value) return; _sizeDelta = value; DimensionsChanged(); }
		}
		Vector2 ParentSize { get { RectTransform p = parent as RectTransform; return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height); } }
		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize;
				Vector2 size = new Vector2(_sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), _sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y));
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(_sizeDelta, pivot); } set { Vector2 max = offsetMax; SetOffsets(value, max); } }
		public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - pivot); } set { Vector2 min = offsetMin; SetOffsets(min, value); } }
		void SetOffsets(Vector2 min, Vector2 max)
		{
			anchoredPosition = min + Vector2.Scale(max - min, pivot);
			sizeDelta = max - min;
		}
		void DimensionsChanged() { if (gameObject != null) gameObject.SendMessage("OnRectTransformDimensionsChange", SendMessageOptions.DontRequireReceiver); }
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}
}

namespace UnityEngine.UI
{
	public class UIBehaviour : MonoBehaviour
	{
		public RectTransform rectTransform { get { return gameObject.AddComponent<RectTransform>(); } }
	}

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		/// What a canvas draws of it, a line for the host's screen list; null for nothing.
		internal virtual string Drawn() { return null; }
		/// Drawn when it is live under at least one canvas and every canvas above it is enabled.
		internal bool OnCanvas()
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Canvas c in t.GetComponents<Canvas>()) { if (!c.enabled) return false; any = true; }
			return any && isActiveAndEnabled;
		}
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		internal override string Drawn() { return sprite != null ? "Image " + name + ": " + sprite.name : null; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
		internal override string Drawn() { return texture != null ? "RawImage " + name + ": " + texture.name : null; }
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		internal override string Drawn() { return string.IsNullOrEmpty(text) ? null : "Text " + name + ": " + text; }
	}

	public class Selectable : UIBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
		public class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
		public string text = "";
		public bool isFocused;
		/// The last edit ended with Escape.
		public bool wasCanceled;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		/// Each frame while focused: the host's typed text replaces the text; Return or Escape ends the edit.
		internal void Process()
		{
			if (World.typed != null) { text = World.typed; onValueChanged.Invoke(text); }
			wasCanceled = Input.GetKeyDown(KeyCode.Escape);
			if (wasCanceled || Input.GetKeyDown(KeyCode.Return)) { isFocused = false; onEndEdit.Invoke(text); }
		}
	}

	public class LayoutGroup : UIBehaviour { }
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
	}
}
