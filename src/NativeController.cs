/*
 * Registers itself as Virtual.Native, stays across scene loads, and forwards achievement and
 * leaderboard calls to the GooglePlayManager that SA_Singleton provides.
 */
using UnityEngine;

public class NativeController : MonoBehaviour
{
    public bool AllProductsAdded;
    public Texture2D Sprite;

    void Awake()
    {
        Virtual.Native = this;
        DontDestroyOnLoad(gameObject);
    }

    public void OpenAchivement(string id)
    {
        SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
    }

    public void ShowAchivement()
    {
        SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    public void ShowAllLeaderboard()
    {
        SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
    }
}
