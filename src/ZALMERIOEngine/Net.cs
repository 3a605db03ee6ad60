using UnityEngine;

namespace ZALMERIOEngine.Managers.Net;

// The connection to the game's server is not part of this project: only its panel event is used.
public class SocketManager : ManagerTemplate<SocketManager>
{
    public const string DISCONNECT_SHOW_PANEL = "DISCONNECT_SHOW_PANEL";
}

// The stats server that these marks and errors are reported to is a game server, not rebuilt: they go to the log.
public static class HttpUtil
{
    public static void MarkLoginProgress(string step, string detail = null)
    {
        Debug.Log("MarkLoginProgress " + step + " " + detail);
    }

    public static void ReportError(string message)
    {
        JZLog.LogError("ReportError " + message);
    }
}
