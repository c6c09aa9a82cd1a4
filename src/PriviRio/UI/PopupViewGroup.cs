namespace PriviRio.UI
{
    /// <summary>
    /// UIManager's bookkeeping for one open window or widget.
    /// </summary>
    public class PopupViewGroup
    {
        /// <summary>
        /// The view's ViewName.
        /// </summary>
        public readonly string key;
        public readonly bool isModal;
        public readonly UIView view;

        public bool isOpening;
        public bool isClosing;
        public int sortingOrder;

        /// <summary>
        /// Null unless this group holds the shared modal overlay.
        /// </summary>
        public ModalOverlay overlay;
        public string openEffectTag;
        public string closeEffectTag;

        public PopupViewGroup(string key, bool isModal, UIView view)
        {
            this.key = key;
            this.isModal = isModal;
            this.view = view;
        }
    }
}
