/*
 * Declares WidgetView, a UIView subclass that adds no members of its own.
 */
namespace PriviRio.UI {
    public class WidgetView : UIView {
    }
}
