/*
 * Quit confirmation window. Cancel or the Android back button closes it, and confirm records a
 * quit event and exits the application.
 */
using System.Collections;
using PriviRio.UI;
using UnityEngine;

public class NomalQuitWindow : WindowView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
    }



    void OnBtnSureClick()
    {
        StartCoroutine(QuitGame());
    }

    void OnBtnCanelClick()
    {
        GameViewPresenters.CloseWindow("NomalQuitWindow");
    }
    protected override void OnAndroidBack()
    {
        GameViewPresenters.CloseWindow("NomalQuitWindow");
    }

    private IEnumerator QuitGame()
    {
        DataStatisticsManager.EventComplete(DataStatisticsType.QuitGame, "", AdsManager.userlevel + "", "");
        // The quarter-second wait falls between recording the event and exiting. Application.Quit
        // has no effect in the editor.
        yield return new WaitForSeconds(.25f);

        Application.Quit();
    }

}
