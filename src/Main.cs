using UnityEngine;
using LuaFramework;

/// <summary>
/// The game's start, on the scene object that holds the world map (GameRoot) and the GameManager
/// with its saved settings. Puts the other managers on this object, registers them and the world
/// map's managers with AppFacade, and starts the game once every object of the scene is awake.
/// </summary>
public class Main : MonoBehaviour
{
    void Awake()
    {
        AppFacade facade = AppFacade.Instance;
        facade.AddManager("WarManager", transform.FindChild("GameRoot/WorldMap").GetComponent<WarManager>());
        facade.AddManager("MapManager", transform.FindChild("GameRoot/WorldMap/MapCenter/Map/island").GetComponent<MapManager>());
        facade.AddManager("ImageManager", gameObject.AddComponent<ImageManger>());
        facade.AddManager("MarchManager", gameObject.AddComponent<MarchManager>());
        facade.AddManager("GameManager", GetComponent<GameManager>());
        facade.AddManager("LogManager", gameObject.AddComponent<LogManager>());
        facade.AddManager("DBManager", gameObject.AddComponent<DBManager>());
        facade.AddManager("UpdateManager", gameObject.AddComponent<UpdateManager>());
        facade.AddManager("MusicManager", gameObject.AddComponent<MusicManager>());
        facade.AddManager("TimerManager", gameObject.AddComponent<TimerManager>());
        facade.AddManager("LuaManager", gameObject.AddComponent<LuaManager>());
        facade.AddManager("SDKManager", gameObject.AddComponent<SDKManager>());
        facade.AddManager("PanelManager", gameObject.AddComponent<PanelManager>());
        facade.AddManager("NetworkManager", gameObject.AddComponent<NetworkManager>());
        facade.AddManager("CityManager", gameObject.AddComponent<CityManager>());
        facade.AddManager("CacheManager", gameObject.AddComponent<CacheManager>());
    }

    void Start()
    {
        AppFacade.Instance.GetManager<GameManager>("GameManager").Init();
    }
}
