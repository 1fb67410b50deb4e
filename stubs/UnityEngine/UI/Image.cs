// Engine stand-in: UI images. Renders nothing; keeps what the game sets and reads back.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1f;

        /// <summary>Clamped to 0..1, as the engine does.</summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
