/*
 * Runs the client's startup data load in three stages. StartDataLoad asks VersionManager to
 * prepare version data and starts a coroutine that checks six seconds later, retrying or showing a
 * restart panel if nothing is ready. Once versions are ready, the required assets load, then the
 * "TBL" bundle, while this object ticks and Update reports loading progress. After the bundle
 * loads, Update runs the Init actions queued by InitGameManager one per tick, then stops ticking.
 * GetData reads typed assets out of the loaded bundle, and OnDispose resets the shared loader,
 * flags and listener so loading can start again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALMERIOEngine;
using ZALMERIOEngine.Interfaces;
using ZALMERIOEngine.Loader;
using ZALMERIOEngine.Managers;
using ZALMERIOEngine.Managers.Helper;
using ZALMERIOEngine.Managers.Net;
using ZALMERIOEngine.Extensions;
using PureMVC.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;
using Object = UnityEngine.Object;

/// <summary>
/// Singleton manager that ticks through ITickObject; it is registered with the engine's tick list
/// only while a load or the Init queue is in progress.
/// </summary>
public class DataManager : ManagerTemplate<DataManager>, ITickObject
{
    //回调函数
    public Action LoadDataComplete;
    /// <summary>
    /// Raised from the bundle loader's error callback, after ticking has stopped and the failed
    /// bundle has been unloaded.
    /// </summary>
    public Action LoadDataError;

    //资源加载
    private AssetsLoader loader;
    //是否加载完成
    private bool isLoadComplete = false;
    /// <summary>
    /// Length of ManagerList when InitGameManager finished, including onComplete; the denominator
    /// for the 0.4–0.5 progress range.
    /// </summary>
    private int listCount;

    //当前的资源版本号
    private string curResVersion = string.Empty;

    /// <summary>
    /// Counts version checks that found nothing prepared; it goes back to 0 on the third failure
    /// and in OnDispose.
    /// </summary>
    private int reGetCount=0;//重新
    /// <summary>
    /// Running sum of DateTime ticks (100 ns each) spent inside the queued Init calls.
    /// </summary>
    private long total = 0;

    //当前用的是哪个代码版本号
    private int CodeVersion = 1422551934;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// 开始数据加载
    /// </summary>
    public void StartDataLoad(string resVersion)
    {
        // Stored so CheckVersion can restart the load with the same version after a timeout.
        curResVersion = resVersion;

        JZLog.LogError("StartDataLoad : " + resVersion);
        // The handler is registered before VersionManager.Init runs, so it is already in place
        // whenever the prepare-complete event fires.
        EventManager.instance.AddEventListener(VersionManager.instance, VersionManager.VERSION_PREPARE_COMPLETE, _OnVersionPrepareComplete);
        VersionManager.instance.Init(resVersion);

        // Every call starts its own watchdog coroutine, so each retry made from CheckVersion gets
        // a fresh six-second window.
        ZALMERIOBaseEngine.instance.StartCoroutine(CheckVersion());
    }

    /// <summary>
    /// 检查版本，如果同样的时间没有获取到就重新开始获取
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckVersion()
    {
        // Waits one frame, then six seconds, before checking whether the version data arrived.
        yield return 0;
        yield return new WaitForSeconds(6);


        // If the version data is prepared, the coroutine ends here and the event handler carries
        // the load forward.
        if (!VersionManager.instance.IsVersionPrepared)
        {
            // The listener is removed before either branch: a retry adds it again through
            // StartDataLoad, and giving up leaves no handler.
            EventManager.instance.RemoveEventListener(VersionManager.instance, VersionManager.VERSION_PREPARE_COMPLETE, _OnVersionPrepareComplete);

            reGetCount++;
            // Failures 1 and 2 retry. On the third, reGetCount is 3 > 2, so the restart panel
            // appears after three attempts, about eighteen seconds plus frames.
            if (reGetCount > 2)
            {
                reGetCount = 0;
                //全部重启
                HttpUtil.MarkLoginProgress("DataManager_VersionManager_Fail");

                // Runs when the panel closes: the panel is dismissed and the state machine is sent
                // back to SdkState.
                Action<ClosePanel> f = delegate(ClosePanel e)
                {
                    e.Close();
                    //重新进入sdk
                    StateMachine.Instance.Init<SdkState>();
                };
                EventManager.instance.DispatchEvent(SocketManager.instance, SocketManager.DISCONNECT_SHOW_PANEL, ClosePanel.CloseType.RestartTips, "获取资源失败", f);

            }
            else
            {
                // Retries by starting the whole sequence again, which re-adds the listener and
                // starts a new CheckVersion.
                StartDataLoad(curResVersion);
                HttpUtil.MarkLoginProgress("VersionManager_get_version.txt_Fail_try_reget :" + reGetCount);
                
            }
        }
    }

    /// <summary>
    /// 准备好了开始
    /// </summary>
    /// <param name="args"></param>
    private void _OnVersionPrepareComplete(params object[] args)
    {
        // The handler removes itself, so one prepare-complete event starts the asset stage only
        // once.
        EventManager.instance.RemoveEventListener(VersionManager.instance, VersionManager.VERSION_PREPARE_COMPLETE, _OnVersionPrepareComplete);
        HttpUtil.MarkLoginProgress("Current Sript Code Version:    " + instance.CodeVersion);



        // Required assets load first, with UpdateAsset as their completion callback; with none
        // required, the bundle stage starts at once.
        if (VersionManager.instance.GetRequiredAssets().Count > 0)
        {
            AssetsLoader.Loads(VersionManager.instance.GetRequiredAssets(), UpdateAsset);
        }
        else
        {
            UpdateAsset();
        }
    }

    /// <summary>
    /// 开始加载资源文件
    /// </summary>
    public void UpdateAsset()
    {
        //更新配置
        VersionVO versionVO = VersionManager.instance.GetVersionConfig("TBL");
        // The TBL entry is always loaded as an asset bundle, whatever its version config says.
        versionVO.isAssetsBundle = true;
        // Any earlier loader under the same id is unloaded first, so a reload gets a new bundle.
        if (AssetsLoader.Get(versionVO.id) != null)
        {
            AssetsLoader.Unload(versionVO.id, true);
        }
        loader = AssetsLoader.Load(versionVO, delegate(AssetsLoader ld)
        {
            // Setting this flag moves Update from reporting bundle progress to running the queued
            // Init actions.
            isLoadComplete = true;
            if (LoadDataComplete != null)
            {
                LoadDataComplete();
            }
        }, delegate (AssetsLoader ld)
        {
            HttpUtil.MarkLoginProgress("DataManager_Load_TBL_ERROR", versionVO.url + "  loaderError: " + loader.GetLoaderError());
			HttpUtil.ReportError("DataManager_Load_TBL_ERROR : " + versionVO.url + "  loaderError: " + loader.GetLoaderError());

            // On failure, ticking stops and the loader is cleared, so Update neither reports
            // progress nor drains the queue until UpdateAsset runs again.
            ZALMERIOBaseEngine.RemoveTickObject(instance);
            Debug.Log("DataManger assetLoader unload "+ld.id);
            AssetsLoader.Unload(ld.id, true);
            loader = null;
            isLoadComplete = false;
            if (LoadDataError != null)
            {
                LoadDataError();
            }
        });

        // Ticking starts right after the load begins, so Update can report progress from the first
        // frame.
        ZALMERIOBaseEngine.AddTickObject(instance);
    }

    /// <summary>
    /// 加载具体的业务逻辑资源，图片、客户端表格等
    /// </summary>
    public void Update()
    {
        // Bundle progress is mapped into 0.1–0.4; for example, loader progress 0.5 gives 0.1 + 0.3
        // × 0.5 = 0.25.
        if (isLoadComplete==false && loader != null)
        {
            LoadingData loadData = new LoadingData();
            loadData.loadingValue = 0.1f + 0.3f * loader.GetProgress();
            Facade.Instance.SendNotification(JZEventCommand.LOADING_UPDATE_LOAD_STATIC, loadData);
        }
        else if (ManagerList.Count > 0)
        {
            Debug.Log("DataManager update " + ManagerList[0]);
            long start = System.DateTime.Now.Ticks;
            // Only the head of the queue runs each tick, so the manager Inits are spread over
            // frames rather than run all at once.
            ManagerList[0]();

            long elapsed = System.DateTime.Now.Ticks - start;
            total += elapsed;
            TimeManager.instance.nExData += ("   ****manger cout   " + ManagerList.Count + "       t:" + elapsed);
            ManagerList.RemoveAt(0);

            LoadingData loadData = new LoadingData();
            // Maps queue progress into 0.4–0.5; with listCount 50 and 20 left, this gives 0.4 +
            // 0.1 × 30 / 50 = 0.46, and 0.5 after the last entry.
            loadData.loadingValue = 0.4f + 0.1f * ((listCount - ManagerList.Count) * 1f / listCount);
            Facade.Instance.SendNotification(JZEventCommand.LOADING_UPDATE_LOAD_STATIC, loadData);
        }
        else
        {
            // Reached once the bundle has loaded and the queue is empty. If InitGameManager has
            // not filled the queue by then, its actions never run from here.
            ZALMERIOBaseEngine.RemoveTickObject(instance);
        }
    }
    /// <summary>
    /// Queues each manager's Init in a fixed order for Update to run one per tick. The list is not
    /// cleared first, so a second call adds the whole set again.
    /// </summary>
    public void InitGameManager(Action onComplete)
    {
        int count = 1;
        ManagerList.Add(UIManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(AniResManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(RedPointManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapSceneManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PlayerManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PlayerInputManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PackageLoaderManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(ItemManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(SkillManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
            ManagerList.Add(TipsManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(TimeManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PathGuideManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapAvatarManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MonsterManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapFlagManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapBuffItemManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapItemManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MapChestManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(FightManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PetManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(GuildManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(RewardManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(NewbieGuideManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PartyManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(PKModeManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(CraftManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(TradeManager.instance.Init);
		Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MailManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(NpcManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(BillboardManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(CampWarManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(SocialManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(ShopManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(DungeonManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(WakanManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(InstantMessageManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(WingManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MountManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(AuctionManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(SellManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MallManager.instance.Init);
		Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(LuckyManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MedalManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(RechargeManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(VipManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(GiftManager.instance.Init);
		Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(SpecialManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(ArenaManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(ActivityManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(MythManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
		ManagerList.Add(DailyLoginGiftManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
		ManagerList.Add(LoginAwardManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(NewActivityManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(DesignManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);
        ManagerList.Add(CrossServiceBattleManager.instance.Init);
        Debug.Log("UIManager.Init " + count++);

        // onComplete goes last, so it runs only after every queued Init has run.
        if (onComplete != null)
        {
            ManagerList.Add(onComplete);
        }
        // Snapshot taken after onComplete is added; Update uses it to turn the remaining count
        // into a fraction.
        listCount = ManagerList.Count;
    }

    /// <summary>
    /// FIFO queue of startup actions: InitGameManager appends to the end, and Update runs and
    /// removes the head.
    /// </summary>
    private List<Action> ManagerList = new List<Action>();


    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="name"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetData<T>(string name) where T : UnityEngine.Object
    {
        // Reads from the loader created in UpdateAsset, so it is only meaningful after the TBL
        // bundle has finished loading.
        Object obj = loader.GetAsset(name, typeof(T));
        if (obj == null)
        {
            JZLog.LogError(name + ":--------GetData----error--  " + obj);
        }
        // A missing asset is logged and returned as null; the "as" cast also yields null if the
        // object is not a T.
        return obj as T;
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnDispose()
    {
        // Resetting the counter and flag lets a later StartDataLoad begin with a full retry budget
        // and progress reporting.
        reGetCount = 0;
        isLoadComplete = false;
        EventManager.instance.RemoveEventListener(VersionManager.instance, VersionManager.VERSION_PREPARE_COMPLETE, _OnVersionPrepareComplete);
        ZALMERIOBaseEngine.RemoveTickObject(instance);
        if (loader != null)
        {
            // The bundle is unloaded by the id of the version entry the loader was created from,
            // the same id UpdateAsset checks before loading.
            AssetsLoader.Unload(loader.versionVO.id, true);
            loader = null;
        }
    }
}
