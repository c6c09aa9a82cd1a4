/*
 * Main menu window. On load it hides the in-game label, pads the menu past a negative safe-area
 * offset, and shows the user's level and history score. Two seconds later it closes the splash,
 * starts the music and shows the scene. The start button hands control to GameIngView and closes
 * this window.
 */
using DG.Tweening;
using PriviRio.Common;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.UI;
public class MainUIWindow : MenuWindow
{
    [SerializeField] private LevelView levelView;
    [SerializeField] private Text text_Score;
    [SerializeField] private MenuWindow menuWindow;
    private int _level;
    private int _level_1;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        if (null != GameIngView.I)
        {
            GameIngView.I.m_tfLabelPar.gameObject.SetActive(false);
        }
        RectTransform Rect_SafeAreaBg = SafeAreaContainer;
        // A bottom offset of (0,-80) becomes a menu offsetMin of (0,80). The zero max vector
        // leaves offsetMax unchanged, because SetArea skips zero vectors.
        if (Rect_SafeAreaBg.offsetMin.y < 0)
        {
            menuWindow.SetArea(new Vector2(Rect_SafeAreaBg.offsetMin.x, -Rect_SafeAreaBg.offsetMin.y), new Vector2());
        }
        levelView.ShowLevel(UserInfoUtils.userLevel);
        text_Score.text = UserInfoUtils.history + "";
        TimerEventManager.I.AddEvent(2f, () =>
        {
             GameView.I.CloseSplash();
            AudioPlayer.Inst.MusicLoop = true;
            if (UserInfoUtils.bOpenMusic == true)
            {
                // When music is on, its volume rises linearly from its current value to 1 over one
                // second.
                DOTween.To(() => { return AudioPlayer.Inst.MusicVolume; }, v => AudioPlayer.Inst.MusicVolume = v, 1, 1).SetEase(Ease.Linear);
            }
            else
            {
                AudioPlayer.Inst.SoundVolume = 0;
            }
             GameIngView.I.ShowScene();
        });
    }

    void OnBtnStartClick()
    {
        // The click is ignored while the player object is inactive, and the window stays open.
        if (GameIngView.I.player.gameObject.activeSelf == false) return;

        GameIngView.I.ClickEvent(false, true, true);
        GameViewPresenters.CloseWindow("MainUIWindow");
        GameIngView.I.m_tfLabelPar.gameObject.SetActive(true);
    }

    void OnBtnNextClick()
    {
        _level_1++;
        MapData data = DynamiPointUtils.getMapdata(_level, _level_1);
       GameIngView.I.InitMap(data, true, false);
    }
   

    protected override void OnAndroidBack()
    {
        GameViewPresenters.OpenWindow("NomalQuitWindow");
    }
}
