/*
 * Starts a fresh game, checks the first screen, accepts consent, and confirms the tutorial
 * appears. A restart with agree false then shows consent is remembered and that the login count
 * was saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void Fresh_start_asks_consent_then_runs_the_tutorial_and_counts_logins()
        {
            Start(agree: false);
            string shown = Run("show");
            Assert.Contains("UIManager/txt_coin: 0\n", shown);
            Assert.Contains("UIManager/txt_jam: 0\n", shown);
            Assert.Contains("goFloorSet/txt_floor: 1F\n", shown);
            Assert.Contains("rtGDPR", shown);
            Assert.True(Obj("enemy 1").activeInHierarchy);
            Assert.Equal(Vector3.one, Obj("rtHP").transform.localScale);

            Run("press InGameUIManager.GDPRAgree");
            // Time passes before the checks, so any delayed hiding or showing has already run.
            game.Wait(0.5f);
            Assert.False(Obj("rtGDPR").activeSelf);
            Assert.True(Obj("goTutorial").activeInHierarchy);
            Assert.True(Obj("img_Handle0").activeSelf || Obj("img_Handle1").activeSelf);

            // The second start reuses the same save. The consent panel stays hidden even though
            // agree is false again, and the saved login line holds the key, i and 2 separated by
            // tabs.
            Start(agree: false);
            Assert.False(Obj("rtGDPR").activeSelf);
            Assert.Contains("I_login_count\ti\t2", File.ReadAllText(save));
        }
    }
}
