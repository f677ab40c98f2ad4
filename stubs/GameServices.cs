// Stand-in for the sign-in and leaderboard plug-ins (SA.Common.Pattern.Singleton, UM_GameServiceManager,
// UM_ConnectionState, GooglePlayGames, UnityEngine.SocialPlatforms) and for the analytics one
// (SA.Analytics.Google.Manager). Connecting always succeeds; each leaderboard keeps the best score
// submitted to it while the game runs, and showing the leaderboards prints them.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>One object of T for the whole game, made on first use and kept across scene loads.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
    }
}

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();

    public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.UNDEFINED;

    public bool IsConnected => ConnectionSate == UM_ConnectionState.CONNECTED;

    public void Connect()
    {
        if (IsConnected) return;
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Debug.Log("Game service: signed in");
    }

    public void SubmitScore(string leaderboardId, long score, long context)
    {
        if (!boards.TryGetValue(leaderboardId, out long best) || score > best) boards[leaderboardId] = score;
        Debug.Log("Game service: score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("Leaderboards:" + (boards.Count == 0 ? " none" : ""));
        foreach (var board in boards) Debug.Log("  " + board.Key + ": " + board.Value);
    }
}

namespace GooglePlayGames
{
    internal static class Namespace { }
}

namespace GooglePlayGames.BasicApi
{
    internal static class Namespace { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Namespace { }
}

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static void StartTracking() => Debug.Log("Analytics: tracking started");
    }
}
