/*
 * Splash screen that starts the background music at volume zero. After one second it switches to
 * the GameIngView screen and opens MainUIWindow. OnLoad and Init run the same steps.
 */
using System.Collections;
using DG.Tweening;
using PriviRio.Common;
using PriviRio.UI;
using UnityEngine;
public class SplashWindow : WindowView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        AudioPlayer.Inst.MusicVolume = 0;
        AudioPlayer.Inst.PlayMusic(PublicPropertyManager.I.Audio_BG);
        StartCoroutine(waitTimeCreateMap());
    }

   

    public void Init()
    {
        AudioPlayer.Inst.MusicVolume = 0;
        AudioPlayer.Inst.PlayMusic(PublicPropertyManager.I.Audio_BG);
        StartCoroutine(waitTimeCreateMap());
    }

    IEnumerator waitTimeCreateMap()
    {
        yield return new WaitForSeconds(1);
        UIManager.Main.GoToScreen("GameIngView");
        GameViewPresenters.OpenWindow("MainUIWindow");
    }

    public void Close()
    {
        // Slides the splash left by one screen width over 0.3 seconds, then destroys it.
        rectTransform.DOAnchorPosX(-Screen.width, 0.3f).SetEase(Ease.Linear)
            .OnComplete(()=>Destroy(gameObject));
    }
}
