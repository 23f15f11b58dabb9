/*
 * Sets up Google Play Games as the Social platform on start, tries to sign in at once, and shows
 * either a login button or a panel of buttons depending on the result. The leaderboard and
 * achievement buttons open their native screens when signed in. Otherwise they fall back to the
 * same sign-in flow, so a failed sign-in keeps the login button showing.
 */
using UnityEngine;

// Google Play Games
using GooglePlayGames;
using GooglePlayGames.BasicApi;

// UNITY
using UnityEngine.SocialPlatforms;

public class GameCentre_Menu : MonoBehaviour
{
    // Assingn the inspector
    [SerializeField] private GameObject loginButton;
    [SerializeField] private GameObject buttonsPanel;


    private void Start()
    {
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration
            .Builder()
            .Build(); // Build it for not using saved games feature

        // Initialising and activating Play Games must come before Authenticate so that
        // Social.localUser refers to the Play Games user.
        PlayGamesPlatform.InitializeInstance(configuration);
        PlayGamesPlatform.Activate();

        // when launching the game, authenticate the user
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                LoggedIn();
            }
            else
            {
                LoggedOut();
            }
        });
    }

    public void Login_Button()
    {
        Login();
    }

    // When clicking the show leaderboard button
    public void ShowLeaderboard_Button()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }

        else
        {
            Login();
        }
    }

    // When clicking the show achievements button
    public void ShowAchievements_Button()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }

        else
        {
            Login();
        }
    }

    /// <summary>
    /// Authenticates only when not already signed in; otherwise it just restores the signed-in
    /// layout.
    /// </summary>
    private void Login()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    LoggedIn();
                }
                else
                {
                    LoggedOut();
                }
            });
        }

        else
        {
            LoggedIn();
        }
    }

    public bool IsAuthenticated { get { return Social.localUser.authenticated; } }


    /// <summary>
    /// LoggedIn and LoggedOut always leave exactly one of loginButton and buttonsPanel visible.
    /// </summary>
    private void LoggedIn()
    {
        loginButton.SetActive(false);
        buttonsPanel.SetActive(true);
    }

    private void LoggedOut()
    {
        loginButton.SetActive(true);
        buttonsPanel.SetActive(false);
    }
}
