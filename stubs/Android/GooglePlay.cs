// Stand-in for the Android native plug-in's Google Play services (singletons, sign-in, achievements, leaderboards): a local player, no service.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SA_Singleton<T> where T : MonoBehaviour, new()
{
    static T made;

    public static T Instance
    {
        get
        {
            if (made == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                made = go.AddComponent<T>();
            }
            return made;
        }
    }

    public static T instance => Instance;
}

public class GooglePlayerTemplate
{
    public string name;
    public Texture2D icon;
    public bool hasIconImage => icon != null;
}

public class GooglePlayConnection : MonoBehaviour
{
    /// <summary>Signs in the local player: the machine's user name and a blank icon.</summary>
    public void Connect()
    {
        GooglePlayManager manager = SA_Singleton<GooglePlayManager>.Instance;
        if (manager.player == null)
        {
            manager.player = new GooglePlayerTemplate { name = Environment.UserName, icon = new Texture2D(96, 96) };
        }
    }
}

public class GooglePlayManager : MonoBehaviour
{
    /// <summary>Null until GooglePlayConnection.Connect() signs in.</summary>
    public GooglePlayerTemplate player;

    public List<string> UnlockedAchievements = new List<string>();

    public void UnlockAchievementById(string achievementId)
    {
        UnlockedAchievements.Add(achievementId);
        Debug.Log("Achievement unlocked: " + achievementId);
    }

    public void ShowAchievementsUI() => Debug.Log("Achievements shown: " + string.Join(", ", UnlockedAchievements));

    public void ShowLeaderBoardsUI() => Debug.Log("Leaderboards shown");
}
