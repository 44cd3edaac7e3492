// Stand-in for the Unity UI (UnityEngine, UnityEngine.UI): canvases, canvas groups, scaler and layout groups (state only, no layout pass).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // Layout and geometry are not computed here, so there is nothing pending to flush.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void SetLayoutVertical()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
