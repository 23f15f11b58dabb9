/*
 * Reports a finished level to the active Social platform. It picks the level's leaderboard and
 * unlocks the level's completion achievement. It also unlocks any time-based achievements whose
 * limit the run met, then posts the time in milliseconds as the score. Nothing is sent unless the
 * local user is already authenticated.
 */
using UnityEngine;

// UNITY
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

// DELEGATE

// GPGS
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCentre_InGame : MonoBehaviour
{
    // Leaderboards
    private string LEAD_Facility_A = "YOUR_LEADERBOARD_ID_FACILITY_A";
    private string LEAD_Facility_B = "YOUR_LEADERBOARD_ID_FACILITY_B";
    private string LEAD_LiftRoom = "YOUR_LEADERBOARD_ID_LIFTROOM";

    // Achievements
    private string ACHI_FacilityA = "YOUR_ACHIEVEMENT_ID_FACILITY_A";
    private string ACHI_FacilityA6 = "YOUR_ACHIEVEMENT_ID_FACILITY_A6";
    private string ACHI_FacilityA4 = "YOUR_ACHIEVEMENT_ID_FACILITY_A4";
    private string ACHI_FacilityB = "YOUR_ACHIEVEMENT_ID_FACILITY_B";
    private string ACHI_FacilityB10 = "YOUR_ACHIEVEMENT_ID_FACILITY_B10";
    private string ACHI_FacilityB8 = "YOUR_ACHIEVEMENT_ID_FACILITY_B8";
    private string ACHI_FacilityB6 = "YOUR_ACHIEVEMENT_ID_FACILITY_B6";
    private string ACHI_LiftRoom = "YOUR_ACHIEVEMENT_ID_LIFTROOM";

    /// <summary>
    /// level is matched against GlobalVariables.GameLevels values; milliseconds is both the
    /// leaderboard score and the input to the time thresholds.
    /// </summary>
    public void LevelCompleted(int level, int milliseconds)
    {
        if (Social.localUser.authenticated) 
        {
            string leaderboardID = string.Empty;

            switch(level)
            {
                case (int)GlobalVariables.GameLevels.Facility_A:
                    leaderboardID = LEAD_Facility_A;
                    SendAchievement(ACHI_FacilityA);

                    // The thresholds are independent checks, not else-if: a 200000 ms run on
                    // Facility_A meets both 240000 and 360000 and unlocks both achievements.
                    if (milliseconds <= 240000) // 4 minutes
                    {
                        SendAchievement(ACHI_FacilityA4);
                    }

                    if (milliseconds <= 360000) // 6 minutes
                    {
                        SendAchievement(ACHI_FacilityA6);
                    }

                    break;


                case (int)GlobalVariables.GameLevels.Facility_B:
                    leaderboardID = LEAD_Facility_B;
                    SendAchievement(ACHI_FacilityB);

                    // A 450000 ms run passes the 10- and 8-minute checks but not the 6-minute one,
                    // so two of the three timed achievements are sent.
                    if (milliseconds <= 600000) // 10 minutes
                    {
                        SendAchievement(ACHI_FacilityB10);
                    }

                    if (milliseconds <= 480000) // 8 minutes
                    {
                        SendAchievement(ACHI_FacilityB8);
                    }

                    if (milliseconds <= 360000) // 6 minutes
                    {
                        SendAchievement(ACHI_FacilityB6);
                    }

                    break;


                case (int)GlobalVariables.GameLevels.LiftRoom_A:
                    leaderboardID = LEAD_LiftRoom;
                    SendAchievement(ACHI_LiftRoom);

                    break;
            }


            // For a level value outside the three cases, leaderboardID stays empty and the score
            // is still reported with it.
            Social.ReportScore(milliseconds, leaderboardID, success => UnityEngine.Debug.LogWarning ("success: " + success));
        }
    }

    /// <summary>
    /// Progress of 100 marks the achievement as fully unlocked; the callback discards the result.
    /// </summary>
    private void SendAchievement(string achievement)
    {
        Social.ReportProgress(achievement, 100.0f, success => { });
    }
}
