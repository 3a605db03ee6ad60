/*
 * Fetches assets by URL in coroutines on the engine component and keeps each loader in a static
 * table by id, where Get finds it for its progress, error or bundle contents. Load registers the
 * loader before its coroutine starts. Loading checks that it is still the registered loader before
 * it takes the bundle or calls back, so Unload, or a newer Load with the same id, silences a
 * pending fetch. Loads counts successes and failures alike toward one completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZALMERIOEngine.Loader;

public class VersionVO
{
    public string id;
    public string url;
    public bool isAssetsBundle;
}

// Loads one asset through WWW, a bundle when isAssetsBundle; loaders are kept by id until unloaded.
public class AssetsLoader
{
    private static Dictionary<string, AssetsLoader> loaders = new Dictionary<string, AssetsLoader>();

    public string id;
    public VersionVO versionVO;
    private WWW www;
    private AssetBundle bundle;

    public static AssetsLoader Get(string id)
    {
        AssetsLoader loader;
        loaders.TryGetValue(id, out loader);
        return loader;
    }

    public static AssetsLoader Load(VersionVO versionVO, Action<AssetsLoader> onComplete, Action<AssetsLoader> onError)
    {
        AssetsLoader loader = new AssetsLoader { id = versionVO.id, versionVO = versionVO };
        loaders[loader.id] = loader;
        ZALMERIOBaseEngine.instance.StartCoroutine(loader.Loading(onComplete, onError));
        return loader;
    }

    /// <summary>
    /// With an empty list, left starts at zero and is never decremented, so onComplete is not
    /// called. With two entries, it fires on the second callback, whether each one was a success or
    /// an error.
    /// </summary>
    public static void Loads(List<VersionVO> versionVOs, Action onComplete)
    {
        int left = versionVOs.Count;
        Action<AssetsLoader> onFinish = delegate(AssetsLoader loader)
        {
            if (--left == 0)
            {
                onComplete();
            }
        };
        foreach (VersionVO versionVO in versionVOs)
        {
            Load(versionVO, onFinish, onFinish);
        }
    }

    /// <summary>
    /// The id is removed even when it has no bundle, so a later Get returns null and a pending
    /// Loading for it stops without any callback.
    /// </summary>
    public static void Unload(string id, bool unloadAll)
    {
        AssetsLoader loader = Get(id);
        if (loader != null && loader.bundle != null)
        {
            loader.bundle.Unload(unloadAll);
        }
        loaders.Remove(id);
    }

    private IEnumerator Loading(Action<AssetsLoader> onComplete, Action<AssetsLoader> onError)
    {
        www = new WWW(versionVO.url);
        yield return www;
        // Unloaded while loading: the bundle is not taken and no callback comes.
        if (Get(id) != this)
        {
            yield break;
        }
        if (www.error != null)
        {
            onError(this);
            yield break;
        }
        if (versionVO.isAssetsBundle)
        {
            bundle = www.assetBundle;
        }
        onComplete(this);
    }

    public float GetProgress()
    {
        return www.progress;
    }

    public string GetLoaderError()
    {
        return www.error;
    }

    public Object GetAsset(string name, Type type)
    {
        return bundle == null ? null : bundle.LoadAsset(name, type);
    }
}
