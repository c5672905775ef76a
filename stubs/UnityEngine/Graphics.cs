// Stand-in for the Unity engine's rendering and UI components: plain components and objects that
// keep the values set on them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rendering and UI components here only keep the values set on them and draw nothing;
    /// EventSystem.current is the first enabled event system, and UnityEvent calls a copy of its
    /// listener list, so listeners added during Invoke first run on the next call.
    /// </summary>
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class Texture : Object { }
    public sealed class Texture2D : Texture
    {
        /// <summary>The encoded image bytes this texture was made from.</summary>
        public byte[] rawData { get; internal set; }
    }
    public sealed class Mesh : Object { }

    public class Renderer : Component { }
    public sealed class LineRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public sealed class MeshFilter : Component { public Mesh sharedMesh; }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour { }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { public Sprite sprite; }
    public class GraphicRaycaster : EventSystems.UIBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current { get { return s_Systems.Count > 0 ? s_Systems[0] : null; } }
        void OnEnable() { s_Systems.Add(this); }
        void OnDisable() { s_Systems.Remove(this); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var call in m_Calls.ToArray()) call(arg0);
        }
    }
}
