/// <summary>
/// What DBManager.SetDBCtr does with a key.
/// </summary>
public enum DBCtrlType
{
    Type_Open,
    Type_Close,
    Type_Get,
    Type_Updata,
    Type_Del,
}

/// <summary>
/// Start and play phases; scripts set them by number (GameManager.SetCurGameState takes 0..12).
/// 10 to 12 have no name here: 11 is set while the city attack animation of the guide runs.
/// </summary>
public enum GameState
{
    Game_None = 0,
    Game_CheckDB = 1,
    Game_Update = 2,
    Game_LoadLua = 3,
    Game_ConnectSever = 4,
    Game_ReciveDataAndLoad = 5,
    Game_StartGame = 6,
    Game_LogFail = 7,
    Game_ChangeSever = 8,
    Game_Playing = 9,
}

/// <summary>
/// Load steps, given to GameManager.SetCurGameState as game state numbers.
/// </summary>
public enum LoadState
{
    Enter_City = GameState.Game_Playing,
}

/// <summary>
/// Points of the start that GameManager can log the time of.
/// </summary>
public enum GameStartTimeNode
{
    Game_Start,
    Game_CheckDB,
    Game_CheckDBOK,
    Game_LoadBaseLua,
    Game_LoadLUADll,
    Game_LoadGameLua,
    Game_RequireLua,
    Game_UiPic_equip_material,
    Game_UiPic_uipic,
    Game_UiPic_item,
    Game_UiPic_mapback,
    Game_AllLoadOk,
    Game_StartCreateCity,
}

/// <summary>
/// Device memory class, lowest first; LEVEL_MAX means not measured yet.
/// </summary>
public enum Phone_Performance_Level
{
    LEVEL_512M,
    LEVEL_1024M,
    LEVEL_2048M,
    LEVEL_MAX,
}

/// <summary>
/// Saved settings; the names are the PlayerPrefs keys.
/// </summary>
public enum SettingType
{
    set_music,
    set_sound,
    set_item,
    set_phonelv,
    set_Lang,
}

/// <summary>
/// Kind of message the local tip box shows.
/// </summary>
public enum MsgType
{
    None,
    Type_ConnectFail,
}

/// <summary>
/// Panel kinds as the scripts number them; each kind has its own parent root.
/// </summary>
public enum emFunType
{
    IS_WINDOW_TYPE,
    IS_OTHER_TYPE,
    IS_BOTTOM_TYPE,
    IS_LOGIN_TYPE,
    IS_SCENE_TYPE,
    IS_NEW_ROOT,
}

/// <summary>
/// Login channels, numbered as AppConst.nLoginType.
/// </summary>
public enum ChannelType
{
    google = 0,
    test_fj = 1,
}

/// <summary>
/// Game language ids (GameManager.nLang: 2 is the default, 3 simplified Chinese).
/// </summary>
public enum LANG_TYPE
{
    LT_TW = 1,
}

/// <summary>
/// Building type ids, as in the building data.
/// </summary>
public enum BuildType
{
    IronMIne = 4,
}

/// <summary>
/// March animation kind; every kind but Normal uses the shield controller.
/// </summary>
public enum AnimaType
{
    Normal,
    Sheild,
}

public enum InputType
{
    Input_None,
    Input_Down,
    Input_Drag,
    Input_Up,
}

/// <summary>
/// What a touch landed on.
/// </summary>
public enum ClickType
{
    Click_None,
    Click_ServerMap,
    Click_LandMap,
    Click_MapGround,
    Click_CityGround,
    Click_Build,
    Click_Town,
    Click_BuildUI,
    Click_GovernMent,
    Click_Soilder,
    Click_Repair,
    Click_Box,
    Click_HarvestIcon,
}

/// <summary>
/// Whether a button plays its bounce when clicked.
/// </summary>
public enum EButtonClickStatus
{
    BOUNCE,
    DO_NOT_BOUNCE,
}

namespace Assets.LuaFramework.Scripts.Game.Manager
{
    /// <summary>
    /// Connection events queued by the socket callbacks and handled on the main thread.
    /// </summary>
    public enum eReconennectMsgType
    {
        DoReconnect,
        ReconnectSuccess,
        ReconnectFail,
        ConnectServerFail,
        DoConnect,
    }
}

// The game's own namespace; AssertData.cs imports it.
namespace Game
{
}
