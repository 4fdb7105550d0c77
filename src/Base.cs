/*
 * Gives each subclass typed access to the other managers: each property looks its manager up in
 * AppFacade by the registered name and keeps it in a field. The game manager's field is static, so
 * one lookup serves every instance and the static gamemager property; the other fields are per
 * instance. Reset is the hook AppFacade.RestartApp drives on each registered manager.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// Base of the managers: each manager is looked up once through AppFacade and kept. A kept
/// manager that was destroyed compares equal to null, so it is looked up again.
/// </summary>
public class Base : MonoBehaviour
{
    /// <summary>
    /// Static because the static gamemager property reads it, so all subclasses share one cached
    /// value.
    /// </summary>
    private static GameManager m_GameMgr;
    private DBManager m_DBMgr;
    private MapManager m_MapMgr;
    private CityManager m_CityMgr;
    private ImageManger m_ImageMgr;
    private MusicManager m_MusicMgr;
    private LogManager m_LogMgr;
    private UpdateManager m_UpdateMgr;
    private SDKManager m_SDKMgr;
    private PanelManager m_PanelMgr;
    private NetworkManager m_NetMgr;
    private TimerManager m_TimerMgr;
    private LuaManager m_LuaMgr;
    private MarchManager m_MarchMgr;
    private WarManager m_WarMgr;
    private CacheManager m_CacheMgr;
    private Transform m_Transform;

    /// <summary>
    /// If AppFacade holds nothing under the name, or holds an object of another type, the as-cast
    /// gives null and nothing is kept. The next call then tries the lookup again.
    /// </summary>
    private static T Find<T>(ref T mgr, string name) where T : Object
    {
        if (mgr == null)
            mgr = AppFacade.Instance.GetManager<T>(name);
        return mgr;
    }

    /// <summary>
    /// Each string must equal the name passed to AppFacade.AddManager for that manager. A mismatch
    /// makes the property return null.
    /// </summary>
    protected static GameManager gamemager { get { return Find(ref m_GameMgr, "GameManager"); } }
    protected DBManager dbmager { get { return Find(ref m_DBMgr, "DBManager"); } }
    protected MapManager mapManager { get { return Find(ref m_MapMgr, "MapManager"); } }
    protected CityManager citymager { get { return Find(ref m_CityMgr, "CityManager"); } }
    protected ImageManger imagemager { get { return Find(ref m_ImageMgr, "ImageManager"); } }
    protected MusicManager musicMager { get { return Find(ref m_MusicMgr, "MusicManager"); } }
    protected LogManager Logmager { get { return Find(ref m_LogMgr, "LogManager"); } }
    protected UpdateManager UpdateMager { get { return Find(ref m_UpdateMgr, "UpdateManager"); } }
    protected SDKManager SDKMager { get { return Find(ref m_SDKMgr, "SDKManager"); } }
    protected PanelManager Panelmager { get { return Find(ref m_PanelMgr, "PanelManager"); } }
    protected NetworkManager NetManager { get { return Find(ref m_NetMgr, "NetworkManager"); } }
    protected TimerManager TimerManager { get { return Find(ref m_TimerMgr, "TimerManager"); } }
    protected LuaManager LuaManager { get { return Find(ref m_LuaMgr, "LuaManager"); } }
    protected MarchManager marchmager { get { return Find(ref m_MarchMgr, "MarchManager"); } }
    protected WarManager Warmager { get { return Find(ref m_WarMgr, "WarManager"); } }
    protected CacheManager Cachemager { get { return Find(ref m_CacheMgr, "CacheManager"); } }

    /// <summary>
    /// Keeps the Transform after the first read so that later reads reuse it.
    /// </summary>
    protected Transform _transform
    {
        get
        {
            if (m_Transform == null)
                m_Transform = transform;
            return m_Transform;
        }
    }

    /// <summary>
    /// Puts the manager back to its starting state; AppFacade.RestartApp calls it on every manager.
    /// </summary>
    public virtual void Reset()
    {
    }
}
