// Engine stand-in: UnityEngine.Video. The game only declares fields of these types; nothing plays.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour { }
}
