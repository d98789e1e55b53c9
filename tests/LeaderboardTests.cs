/*
 * Drives the score popup through a simulated scene and a shared score board. Each test starts from
 * Phone, which signs nobody in, builds a TestScene with or without internet and only then sets the
 * medal total. SignIn passes the user through the FB_USER environment variable, taps the login
 * handler and advances the scene until the score view opens or the connection failure is logged.
 * Rows reads the board back as name and position pairs, in the order of the ScoreItem components
 * under the list. The first test uses two scenes in turn, so the second player's board must still
 * hold the first player's entry.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
    /// <summary>A new phone: nobody signed in (the sign-in stand-in keeps its token for the process).</summary>
    static TestScene Phone(bool internet, double medals)
    {
        // The static CurrentAccessToken is set to null through reflection, and the static player
        // is cleared, so a new scene does not inherit the previous test's sign-in.
        typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
        FacebookManager.player = null;
        TestScene scene = new TestScene(internet);
        // Set after the scene is built.
        VangManager.GetInstance().TotalHuyChuong = medals;
        return scene;
    }

    static bool On(string path)
    {
        return Program.Find(path).activeInHierarchy;
    }

    static void SignIn(TestScene scene, string user)
    {
        Environment.SetEnvironmentVariable("FB_USER", user);
        scene.Tap("PopupScore", "OnClickLogin");
        // There are at most 200 rounds, each a 5 ms real sleep plus 0.02 s of scene time, so the
        // wait is at most about 1 s real and 4 s simulated. The loop stops early on either
        // outcome, so callers assert which one happened.
        for (int i = 0; i < 200 && !On("PopupScore/scoreView") && !scene.Logged("Cannot connect"); i++)
        {
            Thread.Sleep(5);
            scene.Run(0.02f);
        }
    }

    /// <summary>Name to position of the rows shown, in their order.</summary>
    static List<KeyValuePair<string, string>> Rows()
    {
        List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
        foreach (ScoreItem item in Program.Find("PopupScore/listScore").GetComponentsInChildren<ScoreItem>())
        {
            rows.Add(new KeyValuePair<string, string>(item.textName.text, item.textPosition.text));
        }
        return rows;
    }

    [Fact]
    public void SignedInPlayersPostTheirMedalsAndSeeTheBoardInScoreOrder()
    {
        // The "N" format gives 32 hex digits with no hyphens. These unique names keep rows left on
        // the board by other runs from matching.
        string ann = "Ann" + Guid.NewGuid().ToString("N"), bob = "Bob" + Guid.NewGuid().ToString("N");
        using (TestScene scene = Phone(true, 9e11))
        {
            scene.Tap("PopupScore", "Active");
            Assert.True(On("PopupScore/loginView"));
            Assert.False(On("PopupScore/scoreView"));
            SignIn(scene, "ann1:" + ann);
            Assert.False(On("PopupScore/loadingView"));
            Assert.Equal(ann, TestScene.Text("PopupScore/playerScore/textName"));
            Assert.Equal(Constant.ToDoubleString(9e11), TestScene.Text("PopupScore/playerScore/textScore"));
            // The position shown for the player must be the position on the board row that carries
            // the player's name.
            Assert.Contains(new KeyValuePair<string, string>(ann, TestScene.Text("PopupScore/playerScore/textPosition")), Rows());
            Assert.Empty(scene.Errors());
        }
        // Bob posts 9.5e11 against Ann's 9e11, so Bob must sit directly above Ann. For example, if
        // Bob is at index 2 with position 3, Ann must be at index 3 with position 4.
        using (TestScene scene = Phone(true, 9.5e11))
        {
            scene.Tap("PopupScore", "Active");
            SignIn(scene, "bob1:" + bob);
            List<KeyValuePair<string, string>> rows = Rows();
            int a = rows.FindIndex(r => r.Key == ann), b = rows.FindIndex(r => r.Key == bob);
            Assert.True(b >= 0 && a == b + 1);
            Assert.Equal(int.Parse(rows[b].Value) + 1, int.Parse(rows[a].Value));
            Assert.Equal(rows[b].Value, TestScene.Text("PopupScore/playerScore/textPosition"));
            scene.Tap("PopupScore", "OnBack");
            // The popup is closed before the medals rise to 9.7e11 and reopened after. The loop
            // then waits up to 200 rounds for the new score to be shown.
            VangManager.GetInstance().TotalHuyChuong = 9.7e11;
            scene.Tap("PopupScore", "Active");
            string score = Constant.ToDoubleString(9.7e11);
            for (int i = 0; i < 200 && TestScene.Text("PopupScore/playerScore/textScore") != score; i++)
            {
                Thread.Sleep(5);
                scene.Run(0.02f);
            }
            Assert.Equal(score, TestScene.Text("PopupScore/playerScore/textScore"));
            // An unchanged row count means Bob's entry was updated in place, not added a second
            // time.
            Assert.Equal(rows.Count, Rows().Count);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void CancelledSignInOrServerDownLeavesLoadingAndBackCloses()
    {
        using (TestScene scene = Phone(true, 5))
        {
            scene.Tap("PopupScore", "Active");
            // A login tap without going through SignIn is expected to log a cancelled login and
            // leave no player.
            scene.Tap("PopupScore", "OnClickLogin");
            Assert.True(scene.Logged("Facebook login failed: cancelled"));
            Assert.Null(FacebookManager.player);
            Assert.False(On("PopupScore/scoreView"));
            Environment.SetEnvironmentVariable("GAME_HOSTS", "scores.example=127.0.0.1:1");
            SignIn(scene, "cara1:Cara");
            Assert.True(scene.Logged("The server did not answer"));
            Assert.True(On("PopupScore/loadingView"));
            Assert.False(On("PopupScore/scoreView"));
            scene.Tap("PopupScore", "OnBack");
            // OnBack hides the whole popup, not just the loading view.
            Assert.False(On("PopupScore"));
            Assert.Empty(scene.Errors());
        }
    }
}
