/*
 * Ad window whose close handlers close the window registered under this class's name through
 * GameViewPresenters.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsShowWindow : PriviRio.UI.WindowView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
    }

    private void OnBtnGetClick()
    {
      
    }

    protected override void OnBtnCloseClick()
    {
        CloseClick();
    }
    private void CloseClick()
    {
        GameViewPresenters.CloseWindow(nameof(AdsShowWindow));
    }
}
