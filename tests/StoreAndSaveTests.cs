/*
 * Seeds saved values, starts the game, presses UI buttons through text commands, and checks both
 * the shared game data and which objects are active. The tests cover leaving a run for the store
 * and buying guns and permanent upgrades there. They also cover in-app purchases with and without
 * payment, ads that fail to load, and leaderboard submission of a new top floor. Persistence
 * across restarts and a full data reset is checked too. The one test that sets the static
 * IAPListener.paid flag clears it in a finally block, so the other tests see unpaid purchases.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Going out, the store, in-app offers, ads, the leaderboard and the saves.</summary>
    public class StoreAndSaveTests : GameTest
    {
        [Fact]
        public void Going_out_resets_the_run_keeps_jam_and_upgrades_and_comes_back_to_the_store()
        {
            // Coin is seeded as a string and the levels as ints, so the checks after leaving can
            // separate what is reset from what is kept.
            Saved("I_jam", 5000);
            Saved("Str_savedata_coin", "777");
            Saved("I_playerGunLevel", 5);
            Saved("I_assistFireLevel", 2);
            Saved("I_EnemyLevel", 15);
            Saved("I_EnemySpawnIndex", 15);
            Saved("I_skillLeadershipLv", 3);
            Saved("I_OutStoreDMGLevel", 2);
            Start();
            Run("press UIout.GetBtnGoOutPopupOpen");
            game.Wait(0.6f);
            Assert.True(Obj("UIout/rtPopup").activeSelf);
            Run("press UIout.GetBtnClose");
            game.Wait(0.6f);
            Assert.False(Obj("UIout/rtPopup").activeSelf);

            // Jam is read after the popup opens, so the comparison after exiting uses the value at
            // that moment rather than the seeded 5000.
            Run("press UIout.GetBtnGoOutPopupOpen");
            int jam = Data.i_jam;
            // No interstitial loads here, so exiting logs error code 2 and still goes on to reset
            // the run.
            Run("press UIout.GetBtnOutEXIT");
            Assert.Contains("Interstitial is failed to load. Error Code: 2", log.ToString());
            game.Wait(1);
            Assert.Equal("0", Data.big_coin.ToString());
            // Gun level, enemy level and floor return to 1, while assist fire and leadership
            // return to 0. Jam and the store DMG level of 2 are untouched.
            Assert.Equal(new[] { 1, 0, 1, 1, 0 }, new[] { Data.i_playerGunLevel, Data.i_assistFireLevel, Data.i_EnemyLevel, Data.i_DungeonFloor, Data.i_skillLeadershipLv });
            Assert.Equal(jam, Data.i_jam);
            Assert.Equal(2, Data.i_OutStoreDMGLevel);
            Assert.True(Obj("goInappStore").activeInHierarchy);
            Assert.False(Obj("goBottomGroup").activeSelf);
            Assert.True(Obj("btn_DungeonIn").activeSelf);

            // The store flag survives the restart, so the game reopens on the store with the
            // bottom bar hidden.
            Start();
            game.Wait(1);
            Assert.True(Data.isOutStoreNow);
            Assert.True(Obj("goInappStore").activeInHierarchy);
            Assert.False(Obj("goBottomGroup").activeSelf);
        }

        [Fact]
        public void The_store_sells_and_equips_guns_and_permanent_upgrades_and_leads_back_in()
        {
            Saved("I_jam", 3000);
            Start();
            // Opened from the bottom bar during a run, the store answers a gun press with an info
            // popup instead of the buy popup.
            Run("press UIBottom.GetButtonInappstore");
            Run("press StoreUI.GetBtnGunBuyOrEquip 2");
            Assert.True(Obj("rtOutInfo").activeSelf);
            Assert.False(Obj("rtPopupBuyGun").activeSelf);
            Run("press StoreUI.OutStorInfoPopupClose");
            game.Wait(0.5f);
            Assert.False(Obj("rtOutInfo").activeSelf);

            Run("press UIout.GetBtnOutEXIT");
            game.Wait(1);
            // After going out, gun 4 opens no buy popup, but gun 2 does and shows its price.
            Run("press StoreUI.GetBtnGunBuyOrEquip 4");
            Assert.False(Obj("rtPopupBuyGun").activeSelf);
            Run("press StoreUI.GetBtnGunBuyOrEquip 2");
            Assert.True(Obj("rtPopupBuyGun").activeSelf);
            Assert.Equal("100A", TextOf("text_pu_jamPrice"));
            Run("press StoreUI.PopupClose");
            game.Wait(0.5f);
            Assert.False(Obj("rtPopupBuyGun").activeSelf);
            Run("press StoreUI.GetBtnGunBuyOrEquip 2");
            // Buying gun 2 takes 1000 jam (3000 to 2000), unlocks it and equips it at once.
            // Pressing an owned gun later only switches the equipped index.
            Run("press StoreUI.GetBtnPopupBUY");
            Assert.Equal(2000, Data.i_jam);
            Assert.True(Data.is_opened_gun[2]);
            Assert.Equal(2, Data.i_gun_equiped_index);
            Assert.Equal("Equipped", TextOf("textEquip 2"));
            Run("press StoreUI.GetBtnGunBuyOrEquip 0");
            Assert.Equal(0, Data.i_gun_equiped_index);
            Run("press StoreUI.GetBtnGunBuyOrEquip 2");
            Assert.Equal(2, Data.i_gun_equiped_index);

            // With no high max floor saved yet, the floor gun stays locked.
            Run("press StoreUI.GetBtnFloorGunUnlcok");
            Assert.False(Data.is_opened_gun[8]);

            // The four upgrade presses together take 800 jam, leaving 1200. DMG reaches level 2
            // and its next price shows 200A.
            Run("press StoreUI.GetBtnOutStoreDMGUpgrade");
            Run("press StoreUI.GetBtnOutStoreCoinUpgrade");
            Run("press StoreUI.GetBtnOutStoreCriticalUpgrade");
            Run("press StoreUI.GetBtnOutStoreDMGUpgrade");
            Assert.Equal(2000 - 300 - 500, Data.i_jam);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { Data.i_OutStoreDMGLevel, Data.i_OutStoreCoinLevel, Data.i_OutStoreCriticalLevel });
            Assert.Equal("Lv.2", TextOf("text_DMGLevel"));
            Assert.Equal("200A", TextOf("text_price_DMG"));

            // Entering shows the store loading overlay, and after 1.5 seconds the run resumes at
            // enemy level 21 on floor 3F.
            Run("press StoreUI.GetBtnDungeonIn");
            Assert.True(Obj("goInappStore/goLoading").activeSelf);
            game.Wait(1.5f);
            Assert.False(Data.isOutStoreNow);
            Assert.Equal(21, Data.i_EnemyLevel);
            Assert.Equal("3F", TextOf("txt_floor"));
            Assert.True(Obj("enemy 21").activeInHierarchy);
            // DMG level 2 gives a 10% bonus, so base damage 1000 becomes 1100, checked to one
            // decimal place.
            Assert.Equal(1000 * 1.1f, Find<GunManager>().f_gunDmg, 1);
            var enemy = Find<EnemyManager>();
            // The private reward field is read by reflection. For level 21 it is 21*21*250 =
            // 110250, plus 5% truncated to 5512, giving 115762.
            Assert.Equal(21 * 21 * 250 + (int)(21 * 21 * 250 * 0.05f), (int)typeof(EnemyManager).GetField("i_enemyReward", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy));

            // A saved max floor of 100 lets the floor gun unlock, which also equips gun 8.
            // Entering the dungeon then goes to level 301 and floor 31F.
            Saved("i_maxFloor", 100);
            Saved("IsOutStoreNow", 1);
            Start();
            game.Wait(1);
            Run("press StoreUI.GetBtnFloorGunUnlcok");
            Assert.True(Data.is_opened_gun[8]);
            Assert.Equal(8, Data.i_gun_equiped_index);
            Run("press StoreUI.GetBtnDungeonIn");
            game.Wait(1.5f);
            Assert.Equal(301, Data.i_EnemyLevel);
            Assert.Equal("31F", TextOf("txt_floor"));
            // The object named enemy 21 is still the one shown at level 301, and a shot lowers its
            // HP below full.
            Assert.StartsWith("EnemyManager/enemy 21: active=True shown=True", Run("show enemy 21"));
            Shoot();
            Assert.True(Find<EnemyManager>().i_enemyHP < Find<EnemyManager>().i_enemyFullHP);
        }

        [Fact]
        public void Unpaid_purchases_lock_the_screen_then_fail_and_grant_nothing()
        {
            Start();
            int jam = Data.i_jam;
            // Each product shows the loading overlay at purchase, then after a second the fail
            // popup, which its close button hides.
            foreach (string product in new[] { "package", "jam1", "jam2", "jam3", "gun" })
            {
                Run("buy " + product);
                Assert.True(Obj("UIManager/goLoading").activeSelf);
                game.Wait(1);
                Assert.False(Obj("UIManager/goLoading").activeSelf);
                Assert.True(Obj("rtPopupInappFail").activeSelf);
                Run("press InGameUIManager.GetBtnCloseFailPopup");
                game.Wait(0.5f);
                Assert.False(Obj("rtPopupInappFail").activeSelf);
            }
            // Nothing is granted: jam is unchanged, gun 7 stays locked and no-ads mode stays off.
            Assert.Equal(jam, Data.i_jam);
            Assert.False(Data.is_opened_gun[7] || Find<AdsMode>().isNoadsMode);
        }

        [Fact]
        public void Paid_purchases_grant_their_goods()
        {
            // The flag is static, so it is cleared in finally even when an assertion throws.
            IAPListener.paid = true;
            try
            {
                Start();
                foreach (string product in new[] { "package", "jam1", "jam2", "jam3", "gun" })
                {
                    Run("buy " + product);
                    game.Wait(1);
                }
                // Jam equals the sum of four grants, 14400000. No-ads mode turns on, the package
                // button is disabled, and gun 7 is unlocked and equipped.
                Assert.Equal(200000 + 200000 + 4000000 + 10000000, Data.i_jam);
                Assert.True(Find<AdsMode>().isNoadsMode);
                Assert.False(Obj("btn_PKG").GetComponent<Button>().interactable);
                Assert.True(Data.is_opened_gun[7]);
                Assert.Equal(7, Data.i_gun_equiped_index);
                Assert.False(Obj("rtPopupInappFail").activeSelf);

                Start();
                Assert.False(Obj("btn_PKG").GetComponent<Button>().interactable);
                // Split length is one more than the number of occurrences. Equal lengths before
                // and after showing an ad and exiting mean no new interstitial request was logged
                // under no-ads mode.
                int requests = log.ToString().Split("interstitial requested").Length;
                Run("press AdmobTest.ShowInterstitialAd");
                Run("press UIout.GetBtnOutEXIT");
                Assert.Equal(requests, log.ToString().Split("interstitial requested").Length);
            }
            finally
            {
                IAPListener.paid = false;
            }
        }

        [Fact]
        public void Ads_fail_to_load_here_and_banners_get_no_ad()
        {
            Start();
            Run("press AdmobTest.ShowInterstitialAd");
            Assert.Contains("Interstitial is failed to load. Error Code: 2", log.ToString());
            Run("press InGameUIManager.AdsLoadFail");
            Assert.True(Obj("rtAdsLoadFailPopup").activeSelf);
            Run("press InGameUIManager.GetBTnClosePopupAdsLoadFail");
            game.Wait(0.5f);
            Assert.False(Obj("rtAdsLoadFailPopup").activeSelf);

            // The banner calls log "no ad to show" and "no banner" lines instead of error code 2.
            Run("press AdsManager.CreateBanner");
            Assert.Contains(" has no ad to show", log.ToString());
            Run("press AdsManager.HideBanner");
            Run("press AdmobTest.Banner");
            Run("press AdmobTest.ShowBanner");
            Assert.Contains("Ads: no banner -1", log.ToString());
            Run("press AdsManager.ShowInterstitialAd");
            // Exactly two error code 2 lines exist: one from the AdmobTest interstitial and one
            // from the AdsManager interstitial.
            Assert.Equal(2, log.ToString().Split("Error Code: 2").Length - 1);
        }

        [Fact]
        public void A_new_highest_floor_goes_to_the_leaderboard_and_is_kept()
        {
            // Shooting at enemy level 10 with gun level 100 raises the max floor to 2, which is
            // submitted as a new score.
            Saved("I_EnemyLevel", 10);
            Saved("I_EnemySpawnIndex", 10);
            Saved("I_playerGunLevel", 100);
            Start();
            Shoot();
            Assert.Equal(2, Data.i_maxFloor);
            Assert.Contains("Game service: score 2 submitted to leaderboard_goflychicken", log.ToString());
            Run("press SocialManager.OnShowLeaderBoard");
            Assert.EndsWith("Leaderboards:\n  leaderboard_goflychicken: 2\n", log.ToString());

            // After the restart the max floor loads as 2. Shooting again does not resubmit score
            // 2, so only one submission line exists.
            Start();
            Assert.Equal(2, Data.i_maxFloor);
            Shoot();
            Assert.Single(log.ToString().Split('\n'), l => l.Contains("score 2 submitted"));
        }

        [Fact]
        public void A_restart_loads_what_the_last_run_left_and_a_reset_starts_a_new_game()
        {
            // Coin and jam are seeded high enough for every upgrade and skill press below.
            Saved("I_jam", 2000);
            Saved("Str_savedata_coin", "200000");
            Start();
            Shoot(3);
            Run("press PlayerGunUpgradeUI.GetButtonUpgrade");
            Run("press AssistGunFire.GetButtonAssistFireLevelUp");
            Run("press UIBottom.GetButtonSkillUpgrade");
            Run("press SkillLeadership.GetButtonLvUP");
            Run("press SkillSpeeder.GetButtonSkillSpeeder");
            Run("press SkillCoinDrop.GetBtnSkillCoinDrop");
            Run("press SkillDmgFive.GetBtnSkillFiveHit");
            game.Wait(3);
            Run("press UIBottom.GetButtonGunUpgrade");
            Run("press UIBottom.GetButtonBossUpgrade");
            Run("press BossManager.GetBtnBoss 0");
            game.Wait(1);
            Run("press BossManager.GetBtnGiveup");
            game.Wait(1);

            // Snapshots every public GameDataManager field whose name starts with i, plus
            // big_coin. Bool arrays are written as strings of 1s and 0s, so one string compare
            // checks the whole saved state.
            FieldInfo[] fields = typeof(GameDataManager).GetFields().Where(f => f.Name.StartsWith("i") || f.Name == "big_coin").ToArray();
            string Values() => string.Join(", ", fields.Select(f => f.Name + "=" + (f.GetValue(Data) is bool[] b ? string.Join("", b.Select(x => x ? 1 : 0)) : f.GetValue(Data))));
            // The restart itself adds a login, so the expected snapshot bumps the count from 1 to
            // 2. The five-hit count of 1 shows that skill press was saved.
            string before = Values().Replace("i_login_count=1", "i_login_count=2");
            Assert.Contains("i_skillFiveHitCout=1", before);
            Start();
            Assert.Equal(before, Values());

            // Auto mode is switched on before the reset, so the final check shows the reset turns
            // it off.
            Run("press AdsMode.GetBtnAutoMode");
            game.Wait(0.5f);
            Run("press GameDataManager.DataRESET");
            // After the reset, consent and tutorial show again, and coin, jam and levels return to
            // their fresh-start values.
            Start(agree: false);
            Assert.True(Obj("rtGDPR").activeSelf);
            Assert.True(Obj("goTutorial").activeSelf);
            Assert.Equal("0", Data.big_coin.ToString());
            Assert.Equal(new[] { 0, 1, 1, 0, 0, 0 }, new[] { Data.i_jam, Data.i_playerGunLevel, Data.i_EnemyLevel, Data.i_assistFireLevel, Data.i_skillLeadershipLv, Data.i_skillFiveHitCout });
            Assert.False(Find<AdsMode>().isAutoShootMode);
        }
    }
}
