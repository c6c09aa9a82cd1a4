using PriviRio.Common;
using PriviRio.Framework;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameView : MonoBehaviour
{
    private static GameView _i;
    [SerializeField] private TextAsset mapdata_1;
    [SerializeField] private TextAsset mapdata_2;
    [SerializeField] private TextAsset mapdata_3;
    [SerializeField] private TextAsset mapdata_4;

    public static GameView I
    {
        get
        {
            if (null == _i)
            {
                _i = FindObjectOfType<GameView>();
            }
            return _i;
        }
    }

    [SerializeField] private SplashWindow window;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // Runs before RegisteredEvent, which sets loadOver and may send statistics events.
        AdsManager.Init();
        DataStatisticsManager.Init();
        UIManager.Main.Init();
        RegisteredEvent();
        Application.targetFrameRate = 60;
    }

    private void RegisteredEvent()
    {
        MapCollector mapCollector_1 = new MapCollector();
        // The second argument names the JSON array field, matching MapJson.MapData.
        mapCollector_1.FromJson<MapJson>(mapdata_1.text, "MapData");
        GameContext.Inst.RegisterModel<MapCollector>(ModelConsts.MAP_DATA_S, mapCollector_1);

        MapCollector mapCollector_2 = new MapCollector();
        mapCollector_2.FromJson<MapJson>(mapdata_2.text, "MapData");
        GameContext.Inst.RegisterModel<MapCollector>(ModelConsts.MAP_DATA_M, mapCollector_2);

        MapCollector mapCollector_3 = new MapCollector();
        mapCollector_3.FromJson<MapJson>(mapdata_3.text, "MapData");
        GameContext.Inst.RegisterModel<MapCollector>(ModelConsts.MAP_DATA_D, mapCollector_3);

        MapCollector mapCollector_4 = new MapCollector();
        mapCollector_4.FromJson<MapJson>(mapdata_4.text, "MapData");
        GameContext.Inst.RegisterModel<MapCollector>(ModelConsts.MAP_DATA_H, mapCollector_4);

        

        UserModel user = new UserModel();
        // Saved data is read into user when present; otherwise a new user at level 1 is saved.
        if (PersistentDataIO.Exists(user))
        {
            PersistentDataIO.ReadOverwrite(user);
        }
        else
        {
            user = new UserModel()
            {
                level = 1,
            };
            user.Save();
        }
        // Levels below 1 are raised to 1 and saved, since userlevel counts from level 1.
        if (user.level < 1)
        {
            user.level = 1;
            user.Save();
        }
        DynamiPointUtils.UpdateDynamicPointType();
        GameContext.Inst.RegisterModel<UserModel>(ModelConsts.USER_MODEL, user);

        window.Init();
        // Set after the models are registered; AdsHandleResult ignores focus changes until then.
        GameViewPresenters.loadOver = true;

        if (!string.IsNullOrEmpty(UserInfoUtils.quitGameInfo))
        {
            string _contentStr = string.Empty;
            string quitDate = "";
            // AdsHandleResult stores the level followed by &, so 37& splits into 37 and an empty
            // second field.
            string[] arr = UserInfoUtils.quitGameInfo.Split('&');
            if (arr.Length >= 1)
            {
                _contentStr = arr[0];
            }
            if (arr.Length >= 2)
            {
                quitDate = arr[1];
            }
            DataStatisticsManager.EventComplete(DataStatisticsType.QuitGame, quitDate, _contentStr, UserInfoUtils.quitDate);
            // Cleared so the same quit is not reported again at the next launch.
            UserInfoUtils.quitGameInfo = string.Empty;
            UserInfoUtils.quitDate = string.Empty;
        }
    }

   

    public void CloseSplash()
    {
        SceneManager.UnloadSceneAsync(0);
        DataStatisticsManager.EventComplete(DataStatisticsType.StartGame, "", AdsManager.userlevel.ToString(), "");
        window.Close();
    }
}
