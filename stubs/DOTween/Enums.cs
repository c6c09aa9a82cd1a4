// Stand-in for DOTween's enums (DG.Tweening): Ease, LoopType, RotateMode, LogBehaviour (members the project uses).
namespace DG.Tweening
{
    // DOTween's documented order: the project maps names to (Ease)index, so values must follow declaration order.
    public enum Ease
    {
        Unselected, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash,
        INTERNAL_Zero, INTERNAL_Custom
    }

    // Restart is the default loop type (used when SetLoops gets none).
    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public enum LogBehaviour { ErrorsOnly }
}
