/*
 * List item view that shows a background sprite and caption text, tints the background on select
 * and deselect, and refreshes the caption and interactable state from its Data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI
{
	public class UIListItemViewStandard : UIListView.UIListItemViewBase
	{
		[SerializeField]
		private Image m_BgImage;
		public Image BgImage
		{
			get { return m_BgImage; }
			set { m_BgImage = value; }
		}

		[SerializeField]
		private Text m_CaptionText;
		public Text CaptionText
		{
			get { return m_CaptionText; }
			set { m_CaptionText = value; }
		}

		[SerializeField]
		private Sprite m_BgSprite;
		public Sprite BgSprite
		{
			get { return m_BgSprite; }
			set { m_BgSprite = value; }
		}

		protected override void Awake()
		{
			base.Awake();
			// The serialized sprite is applied when the item wakes, replacing the sprite the Image
			// already had.
			m_BgImage.sprite = m_BgSprite;
		}

		void OnItemSelect()
		{
			if (m_BgImage != null)
			{
				// A light warm tint marks the selected item; deselect restores plain white.
				Color selectedColor = new Color(245f / 255f, 231f / 255f, 180f / 255f);
				m_BgImage.color = selectedColor;
			}
		}
		void OnItemDeselect()
		{
			if (m_BgImage != null)
			{
				Color normalColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);
				m_BgImage.color = normalColor;
			}
		}

		protected override void OnDataPropertyChanged(string key, object newValue, object oldValue)
		{
			base.OnDataPropertyChanged(key, newValue, oldValue);

			// Only the "caption" key updates the text here; OnCommitData refreshes the caption
			// together with the interactable state.
			if (key == "caption")
			{
				if (m_CaptionText != null)
					m_CaptionText.text = Data.Caption;
			}
		}

		protected override void OnCommitData(UIListView.ListItem item)
		{
			base.OnCommitData(item);

			if (Data != null)
			{
				if (m_CaptionText != null)
					m_CaptionText.text = Data.Caption;

				interactable = Data.Interactable;
			}
		}
	}
}
