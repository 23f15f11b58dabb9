/*
 * Checks single rules that the task tests depend on, using the same Game harness. The rules are
 * that touch walking takes over from the joypad and that a completed level sends only some Play
 * Games achievements plus its score.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Touch_WalksWhereTheHeadFaces_FirstTouchTakesOverFromTheJoypad()
    {
        Game.Launch();
        // Rolling the gyro 90 degrees turns the head, so one second of touch walks about 3 units
        // along negative x.
        Game.Type("click Level0", "wait 1.1", "gyro 0 0 90", "touch 1", "wait 1", "touch 0");
        Assert.InRange(Game.Find("Player").transform.position.x, -3.2f, -2.9f);
        Assert.Null(Game.Find("VrModeMessagePanel"));
        // The first touch disables the joypad controller.
        Assert.False(Game.Get<JoypadController>("Player").enabled);
    }

    [Fact]
    public void LevelCompleted_SendsEachTimeAchievementEarned_NothingWhenSignedOut()
    {
        Game.Launch();
        // For Facility_B at 420000, B8 is sent but B6 is not, and the value goes to the
        // leaderboard unchanged.
        new GameObject("Centre").AddComponent<GameCentre_InGame>().LevelCompleted((int)GlobalVariables.GameLevels.Facility_B, 420000);
        Assert.True(PlayGamesPlatform.Instance.progress.ContainsKey("YOUR_ACHIEVEMENT_ID_FACILITY_B8"));
        Assert.False(PlayGamesPlatform.Instance.progress.ContainsKey("YOUR_ACHIEVEMENT_ID_FACILITY_B6"));
        Assert.Equal(420000, PlayGamesPlatform.Instance.scores["YOUR_LEADERBOARD_ID_FACILITY_B"]);

        Game.Launch(() => PlayGamesPlatform.RefuseSignIn = true);
        // When sign-in is refused, finishing a level logs no score.
        Assert.DoesNotContain("Play Games: score", Game.Type("click Level0", "wait 1.1", "end"));
    }
}
