/*
 * Keeps one persistent object that activates the Play Games platform, asks the user to sign in,
 * and forwards achievement and leaderboard calls to Unity's Social API. The first instance
 * registers itself as Instance and survives scene loads. Any later copy destroys itself, so the
 * sign-in request and the menu intro animation run only once, for the first instance.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayManager : MonoBehaviour
{
    #region Variables

    public static GooglePlayManager Instance { get; private set; }  //Singleton.

    public bool menuLoaded;     //Load menu while logging to prevent freezes.

    #endregion

    private void Awake()
    {
        //Singleton implemented.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            //Start Google Play.
            PlayGamesPlatform.Activate();

            //Can auto-login only first time.
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                // The sign-in result is ignored; UnlockAchievement checks authentication on its
                // own.
                Social.localUser.Authenticate((bool success) =>
                {
                });
            }

            if(menuLoaded==false)
            {
                // Needs an object named Canvas with an Animator in the loaded scene.
                GameObject.Find("Canvas").GetComponent<Animator>().Play("MenuIntro");
                menuLoaded = true;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Tries to log in player, but user has to allow it.
    /// </summary>
    public void TryToLogIn()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.localUser.Authenticate((bool success) =>
            {
            });
        }
    }

    /// <summary>
    /// Unlocks achievement.
    /// </summary>
    /// <param name="id"> Id of the achievement. </param>
    public void UnlockAchievement(string id)
    {
        // Progress 100 marks the achievement as unlocked. Nothing is sent when the user is not
        // signed in.
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(id, 100f, (bool success) =>
            {
            });
        }
    }

    /// <summary>
    /// Shows the achievement UI.
    /// </summary>
    public void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Adds score to a leaderboard.
    /// </summary>
    /// <param name="id"> Id of a leaderboard. </param>
    /// <param name="score"> Score to add. </param>
    public void AddScoreToLeaderboard(string id, int score)
    {
        // Unlike UnlockAchievement, this reports without checking sign-in, and the result is
        // ignored.
        Social.ReportScore(score, id, (bool success) =>
        {
        });
    }

    /// <summary>
    /// Shows the leaderboard UI.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
