/*
 * In Awake, the component becomes the static instance that other code starts coroutines on. On its
 * first frame, it wires the disconnect event to ClosePanel.Show and enters SdkState; on every
 * frame, it ticks the registered objects. Error logging, the state base class and the state
 * machine are declared here too.
 */
using System.Collections.Generic;
using UnityEngine;
using ZALMERIOEngine.Interfaces;
using ZALMERIOEngine.Managers;
using ZALMERIOEngine.Managers.Net;

namespace ZALMERIOEngine;

// The component that Unity calls every frame; it ticks the registered tick objects.
public class ZALMERIOBaseEngine : MonoBehaviour
{
    public static ZALMERIOBaseEngine instance;
    private static List<ITickObject> tickObjects = new List<ITickObject>();

    //资源服务器的根地址和资源版本号
    public string resUrl;
    public string resVersion;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // ClosePanel.Show takes params object[], so it converts to Action<object[]>. Removing it
        // later needs the same target, the same type and the same method.
        EventManager.instance.AddEventListener(SocketManager.instance, SocketManager.DISCONNECT_SHOW_PANEL, ClosePanel.Show);
        StateMachine.Instance.Init<SdkState>();
    }

    private void Update()
    {
        // Iterating over a copy lets a tick object add or remove itself during its own Update.
        foreach (ITickObject tickObject in tickObjects.ToArray())
        {
            tickObject.Update();
        }
    }

    public static void AddTickObject(ITickObject tickObject)
    {
        if (!tickObjects.Contains(tickObject))
        {
            tickObjects.Add(tickObject);
        }
    }

    public static void RemoveTickObject(ITickObject tickObject)
    {
        tickObjects.Remove(tickObject);
    }
}

public static class JZLog
{
    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}

public abstract class State
{
    public abstract void OnEnter();
}

public class StateMachine
{
    public static readonly StateMachine Instance = new StateMachine();
    public State current;

    public void Init<T>() where T : State, new()
    {
        current = new T();
        current.OnEnter();
    }
}
