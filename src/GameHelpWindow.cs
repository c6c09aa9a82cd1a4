/*
 * Help window that closes itself from the close button and from the Android back key.
 */
using UnityEngine;

public class GameHelpWindow : PriviRio.UI.WindowView
{
    protected override void OnBtnCloseClick()
    {
        GameViewPresenters.CloseWindow(nameof(GameHelpWindow));
    }

    protected override void OnAndroidBack()
    {
        OnBtnCloseClick();
    }

}
