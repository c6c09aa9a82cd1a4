/*
 * Declares impact feedback strengths and notification feedback outcomes as enums.
 */
namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light,
        Medium,
        Heavy
    }

    public enum NotificationFeedback
    {
        Success,
        Warning,
        Error
    }
}
