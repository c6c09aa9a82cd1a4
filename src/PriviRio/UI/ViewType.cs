namespace PriviRio.UI
{
    /// <summary>
    /// The names are the first half of UIManager's view cache keys, such as "Screen.Shop".
    /// </summary>
    public enum ViewType
    {
        None,
        Screen,
        Window,
        Widget
    }

    /// <summary>
    /// The layers UIManager creates under its view root.
    /// </summary>
    public enum LayerName
    {
        Screen,
        Popup,
        Cache
    }
}
