/// <summary>
/// Registry keys for GameContext models. Changing a value breaks any lookup that uses the old key.
/// </summary>
public static class ModelConsts
{
    /// <summary>
    /// 用户数据
    /// </summary>
    public static string USER_MODEL = "user_model";

    /// <summary>
    /// 玩法数据
    /// </summary>
    public static string MAP_DATA_S = "map_data_s";

    /// <summary>
    /// 玩法数据
    /// </summary>
    public static string MAP_DATA_M = "map_data_m";

    /// <summary>
    /// 玩法数据
    /// </summary>
    public static string MAP_DATA_D = "map_data_d";

    /// <summary>
    /// 玩法数据
    /// </summary>
    public static string MAP_DATA_H = "map_data_h";
}
