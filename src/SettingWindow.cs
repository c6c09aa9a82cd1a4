/*
 * Settings window with music, sound and vibration toggles. On load it copies the three stored
 * flags into fields and buttons, then scales the panel to full size over 0.4 seconds. Each click
 * flips its field, writes it back to UserInfoUtils and updates its button, so field, store and
 * button stay equal.
 */
using DG.Tweening;
using PriviRio.UI;
using UnityEngine;
public class SettingWindow : WindowView
{
    [SerializeField] private TwoStatesButton statesButton_music;
    [SerializeField] private TwoStatesButton statesButton_sound;
    [SerializeField] private TwoStatesButton statesButton_shake;
    [SerializeField] private Transform transform_dis;

    bool music;
    bool sound;
    bool shake;
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        music = UserInfoUtils.bOpenMusic;
        sound = UserInfoUtils.bOpenSound;
        shake = UserInfoUtils.bOpenShake;

        statesButton_music.IsIn = music;
        statesButton_sound.IsIn = sound;
        statesButton_shake.IsIn = shake;
        transform_dis.DOScale(Vector3.one, .4f);
    }

    void OnBtnMusicClick()
    {
        music = !music;
        UserInfoUtils.bOpenMusic = music;
        statesButton_music.IsIn = music;
    }

    void OnBtnSoundClick()
    {
        sound = !sound;
        UserInfoUtils.bOpenSound = sound;
        statesButton_sound.IsIn = sound;
    }

    void OnBtnShakeClick()
    {
        shake = !shake;
        UserInfoUtils.bOpenShake = shake;
        statesButton_shake.IsIn = shake;
    }

    protected override void OnBtnCloseClick()
    {
        GameViewPresenters.CloseWindow("SettingWindow");
    }

    /// <summary>
    /// Back closes the window just as the close button does.
    /// </summary>
    protected override void OnAndroidBack()
    {
        OnBtnCloseClick();
    }
}
