/*
 * Base menu window with a helper that overrides the offsets of _rectTransform. It also has buttons
 * that open the settings and help windows.
 */
using PriviRio.UI;
using UnityEngine;
public class MenuWindow : WindowView
{
    [SerializeField] protected RectTransform _rectTransform;
    public void SetArea(Vector2 vector2_min = new Vector2(), Vector2 vector2_max = new Vector2())
    {
        // A zero vector means keep the current offset, so neither offset can be set to exactly
        // zero through this method.
        if (vector2_max.Equals(new Vector2()) == false)
        {
            _rectTransform.offsetMax = vector2_max;
        }
        if (vector2_min.Equals(new Vector2()) == false)
        {
            _rectTransform.offsetMin = vector2_min;
        }
    }
    protected void OnBtnHouseClick() { }
    protected void OnBtnSettingClick()
    {
        GameViewPresenters.OpenWindow("SettingWindow");
    }
    protected void OnBtnHelpClick()
    {
        GameViewPresenters.OpenWindow("GameHelpWindow");
    }

}
