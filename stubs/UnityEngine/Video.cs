// Stand-in for the UnityEngine.Video namespace (a file of the UI library imports it; nothing in it is called).
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
