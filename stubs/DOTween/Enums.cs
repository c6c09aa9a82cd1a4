// Stand-in for DOTween's enums (DG.Tweening): Ease, LoopType, RotateMode, LogBehaviour (members the project uses).
namespace DG.Tweening
{
    // In DOTween's documented order (OutQuad is the default ease). The project maps names to (Ease)index,
    // so values must follow declaration order.
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        OutQuad,
        OutBack,
        INTERNAL_Custom
    }

    // Restart is the default loop type (used when SetLoops gets none).
    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public enum LogBehaviour { ErrorsOnly }
}
