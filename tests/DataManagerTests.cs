/*
 * Drives the whole start-up through the stubbed frame loop. Each test writes a resource folder,
 * creates the engine component and plays frames of 0.1 seconds. It then checks the console log,
 * the progress values sent as LOADING_UPDATE_LOAD_STATIC, and the singletons. The constructor
 * tears down whatever the previous test left behind, redirects Console output into log so that
 * Count can read it, and records every progress value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using PureMVC.Patterns;
using UnityEngine;
using Xunit;
using ZALMERIOEngine;
using ZALMERIOEngine.Loader;
using ZALMERIOEngine.Managers;
using ZALMERIOEngine.Managers.Net;

// The game's classes are static singletons: the tests stay in this one class, each on a fresh engine component.
public class DataManagerTests
{
    private static GameObject engineObject;
    private readonly StringWriter log = new StringWriter();
    private readonly List<float> progress = new List<float>();

    public DataManagerTests()
    {
        // engineObject is static, so the previous test's component is still in the frame list. It
        // must be destroyed, and its listener removed, before a new one is made.
        if (engineObject != null)
        {
            UnityEngine.Object.Destroy(engineObject);
            EventManager.instance.RemoveEventListener(SocketManager.instance, SocketManager.DISCONNECT_SHOW_PANEL, ClosePanel.Show);
            DataManager.instance.Dispose();
        }
        Console.SetOut(log);
        Facade.Instance.RegisterObserver(JZEventCommand.LOADING_UPDATE_LOAD_STATIC, body => progress.Add(((LoadingData)body).loadingValue));
    }

    // Writes resource version 1.0 to a temporary folder, then makes the engine component as the scene does.
    private void Start(string versionList, bool withTables)
    {
        string root = Directory.CreateTempSubdirectory().FullName;
        string folder = Directory.CreateDirectory(Path.Combine(root, "1.0")).FullName;
        if (versionList != null)
        {
            File.WriteAllText(Path.Combine(folder, "version.txt"), versionList);
        }
        File.WriteAllText(Path.Combine(folder, "lang.txt"), "zh-CN");
        if (withTables)
        {
            // The bundle is a zip archive with the entries item.txt and skill.txt, whose texts are
            // "item table" and "skill table".
            using (ZipArchive bundle = ZipFile.Open(Path.Combine(folder, "tbl.unity3d"), ZipArchiveMode.Create))
            {
                foreach (string table in new[] { "item", "skill" })
                {
                    using (StreamWriter writer = new StreamWriter(bundle.CreateEntry(table + ".txt").Open()))
                    {
                        writer.Write(table + " table");
                    }
                }
            }
        }
        engineObject = new GameObject("ZALMERIOBaseEngine");
        ZALMERIOBaseEngine engine = engineObject.AddComponent<ZALMERIOBaseEngine>();
        // resUrl points at the root folder, so VersionManager reads root/1.0/version.txt.
        engine.resUrl = new Uri(root).AbsoluteUri;
        engine.resVersion = "1.0";
    }

    private void Play(double seconds)
    {
        // Math.Round makes the frame count exact; for example, Play(6.1) plays 61 frames.
        for (int frame = 0; frame < Math.Round(seconds * 10); frame++)
        {
            MonoBehaviour.PlayFrame(0.1f);
        }
    }

    private int Count(string text)
    {
        // Split gives one piece more than there are matches: text that appears twice yields three
        // pieces, so Count returns 2.
        return log.ToString().Split(text).Length - 1;
    }

    [Fact]
    public void StartLoadsTheTablesThenInitsTheManagersOneAFrame()
    {
        Start("LANG lang.txt required\nTBL tbl.unity3d\n", true);
        List<bool> ready = new List<bool>();
        Facade.Instance.RegisterObserver(JZEventCommand.LOADING_UPDATE_LOAD_STATIC, body => ready.Add(log.ToString().Contains("the game is ready")));
        Play(0.1);
        Assert.IsType<SdkState>(StateMachine.Instance.current);
        Play(0.3);
        Assert.NotNull(AssetsLoader.Get("LANG"));
        // The stub's WWW always reports progress 1, so the single value expected here is 0.4.
        Assert.Equal(new[] { 0.1f + 0.3f * AssetsLoader.Get("TBL").GetProgress() }, progress);

        Play(6);
        Assert.Equal(57, progress.Count);
        // The remaining 56 values climb evenly from 0.4 to 0.5; for example, progress[28] is 0.45.
        // The log first says that the game is ready when the last of these values is sent.
        for (int done = 1; done <= 56; done++)
        {
            Assert.Equal(0.4 + 0.1 * done / 56, progress[done], 5);
        }
        Assert.Equal(56, ready.IndexOf(true));
    }

    [Fact]
    public void GetDataReadsATableUntilDisposeReleasesIt()
    {
        Start("TBL tbl.unity3d\n", true);
        Play(7);
        // The table is looked up by its entry name without the extension. An absent table gives
        // null and logs an error line naming it.
        Assert.Equal("item table", DataManager.instance.GetData<TextAsset>("item").text);
        Assert.Null(DataManager.instance.GetData<TextAsset>("weapon"));
        Assert.Contains("weapon:--------GetData----error--", log.ToString());

        AssetsLoader tables = AssetsLoader.Get("TBL");
        DataManager.instance.Dispose();
        Assert.Null(AssetsLoader.Get("TBL"));
        Assert.Null(tables.GetAsset("item", typeof(TextAsset)));
        progress.Clear();
        // Disposed while the version list, then the table bundle, loads.
        foreach (double loading in new[] { 0, 0.1 })
        {
            DataManager.instance.StartDataLoad("1.0");
            Play(loading);
            DataManager.instance.Dispose();
            Play(7);
            Assert.Empty(progress);
        }
        DataManager.instance.StartDataLoad("1.0");
        Play(7);
        // A fresh load after those still runs to the end, and its last value is 0.5.
        Assert.Equal(0.5, progress[progress.Count - 1], 5);
    }

    [Fact]
    public void VersionListThatNeverArrivesIsFetchedAgainThenShowsTheRestartPanel()
    {
        // With no version.txt, every fetch fails. The log shows one try by 6.1 seconds and three
        // by 12.4 seconds, and the restart panel appears only at 18.5 seconds.
        Start(null, false);
        Play(6.1);
        Assert.Equal(1, Count("VersionManager load"));
        Play(6.3);
        Assert.Equal(3, Count("VersionManager load"));
        Assert.Null(ClosePanel.current);
        Play(6.1);
        Assert.Equal(ClosePanel.CloseType.RestartTips, ClosePanel.current.closeType);
        Assert.Equal("获取资源失败", ClosePanel.current.message);
        Assert.Contains("DataManager_VersionManager_Fail", log.ToString());

        State state = StateMachine.Instance.current;
        // Confirm runs the callback that the panel was opened with. The test expects that callback
        // to close the panel and enter a new SdkState, after which the same cycle of fetches and a
        // panel repeats.
        ClosePanel.current.Confirm();
        Assert.Null(ClosePanel.current);
        Assert.NotSame(state, Assert.IsType<SdkState>(StateMachine.Instance.current));
        Play(18.2);
        Assert.Equal(6, Count("VersionManager load"));
        Assert.Null(ClosePanel.current);
        Play(0.1);
        Assert.NotNull(ClosePanel.current);
    }

    [Fact]
    public void TableBundleThatFailsIsReportedAndUnloaded()
    {
        // Without withTables, the listed bundle is missing, so its WWW gets an error and
        // LoadDataError must fire. Both error lines are logged twice, the loader is no longer
        // registered, and only one progress value is sent.
        Start("TBL tbl.unity3d\n", false);
        bool failed = false;
        DataManager.instance.LoadDataError = () => failed = true;
        Play(1);
        Assert.True(failed);
        Assert.Equal(2, Count("DataManager_Load_TBL_ERROR"));
        Assert.Equal(2, Count("tbl.unity3d  loaderError: Could not find file"));
        Assert.Null(AssetsLoader.Get("TBL"));
        Assert.Single(progress);
    }
}
