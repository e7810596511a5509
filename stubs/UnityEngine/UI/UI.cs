// Stand-in for the Unity engine (UnityEngine.UI): the UI components without drawing or layout. Graphics keep
// their colour and sprite; Button and Toggle take clicks that the host hands them through ExecuteEvents.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_defaultMaterial;

        Material _material;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_defaultMaterial == null)
                {
                    s_defaultMaterial = new Material(Shader.Find("UI/Default"));
                    s_defaultMaterial.name = "Default UI Material";
                }
                return s_defaultMaterial;
            }
        }

        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual Material material
        {
            get => _material != null ? _material : defaultGraphicMaterial;
            set => _material = value;
        }

        /// <summary>
        /// A graphic with no texture gives null here; Unity's Graphic gives a shared white texture.
        /// </summary>
        public virtual Texture mainTexture => null;

        public virtual void SetNativeSize() { }
        /// <summary>
        /// This does nothing in the stub; Unity marks the graphic's layout, vertices and material
        /// for rebuilding.
        /// </summary>
        public virtual void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        Sprite _overrideSprite;
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get => _overrideSprite != null ? _overrideSprite : sprite;
            set => _overrideSprite = value;
        }

        public Type type { get; set; } = Type.Simple;
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }

        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;

        /// <summary>Sizes the rect to the sprite's rect in pixels; nothing without a sprite.</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null)
                return;
            // The sprite's pixel size is used as is; Unity divides it by the sprite's pixels per
            // unit relative to the canvas's reference pixels per unit.
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        /// <summary>
        /// Only the flag counts here; Unity also treats a selectable as not interactable when a
        /// parent CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A left click on an active, enabled and interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!IsActive() || !IsInteractable())
                return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Setting a new value invokes onValueChanged; setting the same value does nothing.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A left click on an active, enabled and interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
}
