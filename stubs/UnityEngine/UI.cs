// Stand-in for UnityEngine.UI and UnityEngine.Events: the widgets keep their values (text, sprite,
// fill, colour) and a button's onClick runs its listeners when invoked. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool preserveAspect;
        public Type type;
        /// <summary>
        /// SetNativeSize does nothing here. Unity resizes the RectTransform to the sprite's own
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Image _image;
        public Image image
        {
            // Reading image finds or adds an Image on the object here. Unity returns the target
            // graphic cast to Image, which can be null.
            get => _image != null ? _image : (_image = GetComponent<Image>() ?? gameObject.AddComponent<Image>());
            set => _image = value;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        /// <summary>
        /// Setting isOn, or a slider's value, only changes the field here. Unity fires
        /// onValueChanged, and also clamps the slider value.
        /// </summary>
        public bool isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public float value, minValue, maxValue = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
