// Engine stand-in: UI layout and scrolling components. Renders and lays out nothing; the game only
// requires them on its objects or switches them on and off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour { }

    public class VerticalLayoutGroup : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour { }
}
