/*
 * Downloads the version list for a resource version in an engine coroutine and turns each line
 * into a VersionVO, whose url is the listed path appended to the version folder. Entries marked
 * required are also kept in a separate list. When parsing ends, it sets IsVersionPrepared and
 * dispatches VERSION_PREPARE_COMPLETE with itself as the EventManager target. A failed download
 * only logs the error, leaving the flag false and sending no event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZALMERIOEngine.Loader;

namespace ZALMERIOEngine.Managers;

// The version list of a resource version: VERSION/version.txt under resUrl, a line "ID PATH [required]" an asset.
public class VersionManager : ManagerTemplate<VersionManager>
{
    public const string VERSION_PREPARE_COMPLETE = "VERSION_PREPARE_COMPLETE";

    public bool IsVersionPrepared { get; private set; }
    private Dictionary<string, VersionVO> versions = new Dictionary<string, VersionVO>();
    private List<VersionVO> requiredAssets = new List<VersionVO>();

    public void Init(string resVersion)
    {
        IsVersionPrepared = false;
        ZALMERIOBaseEngine.instance.StartCoroutine(LoadVersion(ZALMERIOBaseEngine.instance.resUrl + "/" + resVersion + "/"));
    }

    private IEnumerator LoadVersion(string versionUrl)
    {
        WWW www = new WWW(versionUrl + "version.txt");
        yield return www;
        if (www.error != null)
        {
            JZLog.LogError("VersionManager load " + versionUrl + "version.txt : " + www.error);
            yield break;
        }
        versions.Clear();
        requiredAssets.Clear();
        foreach (string line in www.text.Split('\n'))
        {
            // A null separator splits on any whitespace, including a trailing carriage return. So
            // "LANG lang.txt required" gives three words, while a blank line gives none and is
            // skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                continue;
            }
            VersionVO versionVO = new VersionVO { id = words[0], url = versionUrl + words[1] };
            // A repeated id replaces the earlier entry here, but every required copy is added to
            // requiredAssets.
            versions[versionVO.id] = versionVO;
            if (words.Length > 2 && words[2] == "required")
            {
                requiredAssets.Add(versionVO);
            }
        }
        IsVersionPrepared = true;
        EventManager.instance.DispatchEvent(this, VERSION_PREPARE_COMPLETE);
    }

    public VersionVO GetVersionConfig(string id)
    {
        // An id that is not in the list throws KeyNotFoundException.
        return versions[id];
    }

    public List<VersionVO> GetRequiredAssets()
    {
        return requiredAssets;
    }
}
