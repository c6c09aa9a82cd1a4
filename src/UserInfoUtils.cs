/*
 * Static facade over the UserModel fetched from GameContext. Each property reads the model on
 * access, and each setter writes one field and calls Save at once. The music and sound setters
 * also push a volume of 1 or 0 to AudioPlayer so a toggle takes effect immediately. SetQuitDate
 * and SetQuitGameInfo just pass their argument to the saving setters.
 */
using UnityEngine;
using PriviRio.Framework;

public static class UserInfoUtils
{

    /// <summary>
    /// 保存喇
    /// </summary>
    /// <param name="content"></param>
    public static void SetQuitDate(string content)
    {
        quitDate = content;
    }
    /// <summary>
    /// 保存喇
    /// </summary>
    /// <param name="content"></param>
    public static void SetQuitGameInfo(string content)
    {
        quitGameInfo = content;
    }


    public static UserModel userModel {
        get
        {
            return GameContext.Inst.GetModel<UserModel>(ModelConsts.USER_MODEL);
        }
    }

    public static int userLevel {
        get
        {
            return userModel.level;
        }
        set
        {
            userModel.level = value;
            userModel.Save();
        }
    }

    /// <summary>
    /// Backed by userModel.score. FailedWindow displays it next to the round score.
    /// </summary>
    public static int history
    {
        get
        {
            return userModel.score;
        }
        set
        {
            userModel.score = value;
            userModel.Save();
        }
    }

    /// <summary>
    ///  2020/5/12 9:30:00
    /// </summary>
    public static string quitGameInfo
    {
        get
        {
            return userModel.quitGameInfo;
        }
        set
        {
            userModel.quitGameInfo = value;
            userModel.Save();
        }
    }
    /// <summary>
    ///  2020/5/12 9:30:00
    /// </summary>
    public static string quitDate
    {
        get
        {
            return userModel.quitDate;
        }
        set
        {
            userModel.quitDate = value;
            userModel.Save();
        }
    }
    public static int goldNum
    {
        get
        {
            return userModel.goldNum;
        }
    }

    public static void GoldCoinsChange(int num)
    {
        // A negative num subtracts. The result is saved as is, without clamping.
        userModel.goldNum += num;
        userModel.Save();
    }

    public static bool bOpenMusic
    {
        get
        {
            return userModel.bOpenMusic;
        }
        // Saves first, then sets the AudioPlayer music volume. Reading the property does not touch
        // the volume.
        set
        {
            userModel.bOpenMusic = value;
            userModel.Save();
            PriviRio.Common.AudioPlayer.Inst.MusicVolume= (userModel.bOpenMusic ? 1 : 0);
        }
    }

    public static bool bOpenSound
    {
        get
        {
            return userModel.bOpenSound;
        }
        set
        {
            userModel.bOpenSound = value;
            userModel.Save();
            PriviRio.Common.AudioPlayer.Inst.SoundVolume = (userModel.bOpenSound ? 1 : 0);
        }
    }

    public static bool bOpenShake
    {
        get
        {
            return userModel.bOpenShake;
        }
        // Saved like the other toggles, but no audio or device call is made here.
        set
        {
            userModel.bOpenShake = value;
            userModel.Save();
        }
    }
}
