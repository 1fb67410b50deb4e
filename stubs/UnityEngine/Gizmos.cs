// Engine stand-in: editor gizmos and the immediate-mode GUI. Draws nothing; no button is ever pressed.
namespace UnityEngine
{
    public static class Gizmos
    {
        static Color drawColor = new Color(1f, 1f, 1f, 1f);

        public static Color color { get { return drawColor; } set { drawColor = value; } }

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }

        internal static void Reset() { drawColor = new Color(1f, 1f, 1f, 1f); }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
