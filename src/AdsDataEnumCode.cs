/*
 * Declares enums for difficulty tiers, prop kinds, statistics events, ad formats and ad watch
 * states; the last three feed the ad and statistics interfaces.
 */
using melnotra.advertising;
using melnotra.datastatistics;
using UnityEngine;

public enum PointDiffcu
{
    Simple,//低级(玩法)
    Middle,//中级(玩法)
    Diffic,//高级(玩法)
    Hell,//课金
}
public enum PropType
{
    Grass,
    Stone,
    Floor,
}
public enum DataStatisticsType
{
    StartGame,
    QuitGame,
    Back,
    Return,
    Level,
}
public enum AdsType
{
    Inter,
    Video,
    Reward,
}
public enum WatchState
{
    Hidden,
    Close,
    Click,
    Start,
    End,
}
