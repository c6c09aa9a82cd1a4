namespace PriviRio.UI
{
    /// <summary>
    /// EffectHelper reads the lower-case name: a from/to prefix slides in from or out to the named
    /// side, and a fadein/fadeout suffix fades as well.
    /// </summary>
    public enum EffectType
    {
        None,
        FromRight,
        ToLeft,
        FromTopFadeIn,
        ToBottomFadeOut
    }

    /// <summary>
    /// Mapped by name to DOTween's Ease.
    /// </summary>
    public enum EffectEase
    {
        Linear,
        OutSine
    }
}
