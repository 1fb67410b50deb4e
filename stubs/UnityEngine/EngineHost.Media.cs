// Engine stand-in: the host side of the media module. Not part of the engine's own API: the start
// program and the tests use it to give an Animation its clips, fire an animation event as a scene's
// author would have wired it, and set the screen size; the loop uses it to run the clips' clocks and
// to tell scripts when their renderer comes into or goes out of the camera's view.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly bool mediaHooked = HookMedia();

        static bool HookMedia()
        {
            FrameUpdate += AdvanceMedia;
            Cleared += ClearMedia;
            return true;
        }

        /// <summary>Adds a clip of the given length (seconds) to the Animation; the first one added is its default clip.</summary>
        public static AnimationClip AddAnimationClip(Animation animation, string name, float length, bool loop = false)
        {
            return animation.AddClip(name, length, loop);
        }

        /// <summary>Calls the method, with its argument if given, on every script of the object, as an
        /// animation event does; false when no script has it.</summary>
        public static bool FireAnimationEvent(GameObject target, string method, object argument = null)
        {
            return Send(target, method, argument);
        }

        public static void SetScreenSize(int width, int height) { Screen.SetSize(width, height); }

        static void AdvanceMedia()
        {
            float dt = Time.deltaTime;
            foreach (Object o in FindObjects(typeof(Animation))) ((Animation)o).Advance(dt);
            foreach (Object o in FindObjects(typeof(AudioSource))) ((AudioSource)o).Advance(dt);
            foreach (Object o in FindObjects(typeof(Renderer)))
            {
                Renderer r = (Renderer)o;
                bool visible = r.isVisible;
                if (visible == r.seen) continue;
                r.seen = visible;
                Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }

        static void ClearMedia()
        {
            Screen.SetSize(Screen.DefaultWidth, Screen.DefaultHeight);
            AudioListener.Reset();
            Microphone.Reset();
            Gizmos.Reset();
        }
    }
}
