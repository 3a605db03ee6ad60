using System;
using UnityEngine;
using ZALMERIOEngine;

public class LoadingData
{
    public float loadingValue;
}

public static class JZEventCommand
{
    public const string LOADING_UPDATE_LOAD_STATIC = "LOADING_UPDATE_LOAD_STATIC";
}

// The game's first state. The platform SDK's sign-in is not rebuilt: the state goes straight on to the data load.
public class SdkState : State
{
    public override void OnEnter()
    {
        DataManager.instance.LoadDataComplete = delegate
        {
            DataManager.instance.InitGameManager(delegate { Debug.Log("SdkState: the game is ready"); });
        };
        DataManager.instance.StartDataLoad(ZALMERIOBaseEngine.instance.resVersion);
    }
}

// The panel that SocketManager.DISCONNECT_SHOW_PANEL opens. Unity's UI is not drawn here: opening it logs its message.
public class ClosePanel
{
    public enum CloseType
    {
        RestartTips
    }

    public static ClosePanel current;
    public CloseType closeType;
    public string message;
    private Action<ClosePanel> onConfirm;

    public static void Show(params object[] args)
    {
        current = new ClosePanel { closeType = (CloseType)args[0], message = (string)args[1], onConfirm = (Action<ClosePanel>)args[2] };
        Debug.Log("ClosePanel " + current.closeType + ": " + current.message);
    }

    //确认按钮
    public void Confirm()
    {
        onConfirm(this);
    }

    public void Close()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
