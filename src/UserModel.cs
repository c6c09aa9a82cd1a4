using UnityEngine;
using PriviRio.Common;
using PriviRio.Framework;

/// <summary>
/// 用户基础数据
/// </summary>
public class UserModel : IModel, IPersistentData
{
    public string NativePath
    {
        get { return nativePath; }
        set { nativePath = value; }
    }
    private string nativePath = "user.txt";

    #region 用户基础信息

    /// <summary>
    /// 等级
    /// </summary>
    public int level = 0;

    /// <summary>
    /// 游戏总点数
    /// </summary>
    public int score = 0;


    /// <summary>
    /// 金币数量
    /// </summary>
    public int goldNum = 0;

    /// <summary>
    /// 是否打开音乐
    /// </summary>
    public bool bOpenMusic = true;

    /// <summary>
    /// 是否打开音效
    /// </summary>
    public bool bOpenSound = true;

    /// <summary>
    /// 是否打开振动
    /// </summary>
    public bool bOpenShake = true;
    #endregion


    /// <summary>
    /// 离开游戏信息,信息
    /// </summary>
    public string quitGameInfo = string.Empty;
    public string quitDate = string.Empty;
    #region 实现模型
    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="textData"></param>
    public void Deserialize(string textData)
    {
        // Fields missing from the JSON keep their current values, so the defaults declared above
        // stay in place for older saves.
        JsonUtility.FromJsonOverwrite(textData, this);
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        PersistentDataIO.Save(this);
    }


    /// <summary>
    /// 销毁模型
    /// </summary>
    public void Dispose()
    {

    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <returns></returns>
    public string Serialize()
    {
        // JsonUtility writes only public or serialized fields; the nativePath backing field is
        // private and is not written.
        return JsonUtility.ToJson(this);
    }
    #endregion
}
