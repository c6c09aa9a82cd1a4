// Stand-in for UnityEngine's Resources and TextAsset: nothing to unload; a text asset holds its text.
namespace UnityEngine
{
    public static class Resources
    {
        // The stand-in holds no unloadable assets, so there is nothing to do.
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }
}
