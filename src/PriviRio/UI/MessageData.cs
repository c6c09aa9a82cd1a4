namespace PriviRio.UI
{
    /// <summary>
    /// A message waiting to be shown by UIManager.PopupMessage.
    /// </summary>
    public class MessageData
    {
        public readonly string msg;
        public readonly string title;
        public readonly object args;

        public MessageData(string msg, string title, object args)
        {
            this.msg = msg;
            this.title = title;
            this.args = args;
        }
    }
}
