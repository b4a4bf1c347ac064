// Stand-in for the Unity engine's uGUI (RectTransform, Canvas, UnityEngine.UI components, UnityEvent): state holders.
// A RectTransform whose size changes sends OnRectTransformDimensionsChange to its object, as the engine does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T arg) { foreach (UnityAction<T> a in listeners.ToArray()) a(arg); }
	}
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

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
		public void SetSizeWithCurrentAnchors(int axis, float size) { sizeDelta = axis == 0 ? new Vector2(size, _sizeDelta.y) : new Vector2(_sizeDelta.x, size); }
		void DimensionsChanged() { if (gameObject != null) gameObject.SendMessage("OnRectTransformDimensionsChange", SendMessageOptions.DontRequireReceiver); }
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float scaleFactor = 1f;
		public int sortingOrder;
	}
	public class CanvasGroup : Component { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true; }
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
		public bool raycastTarget = true;
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite, overrideSprite;
		public Type type;
		public float fillAmount = 1f;
		public bool preserveAspect;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;
		public bool supportRichText = true;
	}

	public class Selectable : UIBehaviour { public bool interactable = true; }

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
		public int characterLimit;
		public bool isFocused;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
		public void Select() { isFocused = true; }
	}

	public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f), spacing;
	}
}
