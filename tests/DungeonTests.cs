/*
 * Drives the game through the host one scenario at a time. Each scenario seeds the save file with
 * Saved, starts the app with Start, presses handlers by name through Run and advances time with
 * game.Wait, then reads scene objects, texts and GameDataManager values. Saved must come before
 * Start so the new game loads those values. A second Start restarts on the same save file, which
 * shows that what was spent or unlocked is kept. Where a shot's outcome varies, a value passes if
 * it is either the plain or the multiplied amount.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Shooting, kills, floors, the chest, the gun upgrade, assistants, the tutorial and offers.</summary>
    public class DungeonTests : GameTest
    {
        [Fact]
        public void A_shot_takes_the_gun_damage_and_a_critical_multiplies_it()
        {
            Saved("I_EnemyLevel", 19);
            Saved("I_EnemySpawnIndex", 19);
            // With critical level 2, a critical hit is expected to take 20 × 9 = 180 instead of
            // the normal 20.
            Saved("I_OutStoreCriticalLevel", 2);
            Start();
            var enemy = Find<EnemyManager>();
            // With level and spawn index both saved as 19, the expected full HP is 2 × 19 × 19 × 3
            // = 2166.
            Assert.Equal(2 * 19 * 19 * 3, enemy.i_enemyFullHP);
            bool normal = false, critical = false;
            // The loop stops once HP is 200 or less, so even a 180 critical never kills. Every
            // measured shot therefore lands on the same enemy, and each HP difference is a single
            // hit.
            while (enemy.i_enemyHP > 200)
            {
                int before = enemy.i_enemyHP;
                Run("press GunAnim.GetTapToPlayerGunFire");
                // The fire button is locked straight after a tap and unlocked again within the
                // next 0.17 seconds.
                Assert.False(Obj("goTapFireEnemy").GetComponent<Button>().interactable);
                game.Wait(0.12f);
                // Whether the critical image is showing is what tells a critical apart from a
                // normal hit.
                bool shown = Obj("imgCritical").activeSelf;
                Assert.Equal(shown ? 20 * 9 : 20, before - enemy.i_enemyHP);
                normal |= !shown;
                critical |= shown;
                // The HP bar's x scale is the remaining fraction of full HP, compared to three
                // decimal places.
                Assert.Equal((float)enemy.i_enemyHP / enemy.i_enemyFullHP, Obj("rtHP").transform.localScale.x, 3);
                game.Wait(0.05f);
                Assert.True(Obj("goTapFireEnemy").GetComponent<Button>().interactable);
                game.Wait(0.6f);
            }
            // Which kind a shot is varies, so this passes only if both a normal and a critical hit
            // turned up before HP fell to 200.
            Assert.True(normal && critical);
        }

        [Fact]
        public void A_kill_pays_coins_and_jam_and_the_floors_move_on()
        {
            Saved("I_OutStoreCoinLevel", 2);
            // Gun level 100 makes one shot kill, so a single tap is a kill.
            Saved("I_playerGunLevel", 100);
            Start();
            Run("press GunAnim.GetTapToPlayerGunFire");
            game.Wait(0.2f);
            // The bar drops to zero or below on the kill and is back at full 0.2 seconds later,
            // once the next enemy is up.
            Assert.True(Obj("rtHP").transform.localScale.x <= 0);
            game.Wait(0.2f);
            Assert.Equal(1, Obj("rtHP").transform.localScale.x);
            // With coin level 2 the kill pays 275 coins and one jam. The data changes at once,
            // while the coin and jam texts catch up within the following second.
            Assert.Equal("275", Data.big_coin.ToString());
            Assert.Equal(1, Data.i_jam);
            Transform pool = Obj("coinPool").transform;
            // At least one coin from the pool is on screen after the kill.
            Assert.Contains(Enumerable.Range(0, pool.childCount), i => pool.GetChild(i).gameObject.activeSelf);
            Assert.True(Obj("enemy 2").activeInHierarchy);
            game.Wait(1);
            Assert.Equal("275", TextOf("txt_coin"));
            Assert.Equal("1", TextOf("txt_jam"));
            // After the first kill the second progress dot is red and the gun icon sits at x = 110
            // − 495 − 55 = −440.
            Assert.Equal(Color.red, Find<EnemyManager>().img_ui_enemyDot[1].color);
            Assert.Equal(110 - 495 - 55, Obj("img_ui_playerGun").transform.localPosition.x, 3);

            // Eight more kills reach the tenth enemy of the floor, labelled as the boss. One more
            // kill moves to floor 2, whose first enemy is level 11.
            Shoot(8);
            Assert.Equal("1F (Boss)", TextOf("txt_floor"));
            Shoot();
            Assert.Equal("2F", TextOf("txt_floor"));
            Assert.Equal(11, Data.i_EnemyLevel);
            Assert.True(Obj("enemy 11").activeInHierarchy);
        }

        [Fact]
        public void Clearing_a_floor_offers_the_chest_and_its_rewards()
        {
            // Level and index 10 is the boss of floor 1, as the previous scenario shows, so one
            // kill clears the floor and offers the chest.
            Saved("I_EnemyLevel", 10);
            Saved("I_EnemySpawnIndex", 10);
            Saved("I_playerGunLevel", 100);
            Start();
            Shoot();
            game.Wait(1);
            Assert.True(Obj("rtBtnChestBox").activeSelf);
            Run("press EnemyManager.GetBtnFloorClearPopupOpen");
            Assert.Equal("1F Clear!", TextOf("txt_floorClear"));
            // The ad rewards are ten times the normal ones: 605B is 60,500 coins and 605C is
            // 605,000, against 55 and 550 jam.
            Assert.Equal("605B", TextOf("txt_floorRewardCoin"));
            Assert.Equal("55", TextOf("txt_floorRewardJam"));
            Assert.Equal("605C", TextOf("txt_floorRewardCoinAds"));
            Assert.Equal("550", TextOf("txt_floorRewardJamAds"));
            string coins = Data.big_coin.ToString();
            int jam = Data.i_jam;
            Run("press EnemyManager.GetBtnNormalReward");
            game.Wait(0.5f);
            // The normal claim adds exactly 60,500 coins and 55 jam and closes the popup.
            Assert.Equal((long.Parse(coins) + 60500).ToString(), Data.big_coin.ToString());
            Assert.Equal(jam + 55, Data.i_jam);
            Assert.False(Obj("rtPopupFloorClear").activeSelf);

            // The popup can be opened again after a claim, and the ad claim adds the tenfold
            // rewards on top of the first.
            Run("press EnemyManager.GetBtnFloorClearPopupOpen");
            Run("press EnemyManager.GetBtnAdsReward");
            game.Wait(0.5f);
            Assert.Equal((long.Parse(coins) + 60500 + 605000).ToString(), Data.big_coin.ToString());
            Assert.Equal(jam + 55 + 550, Data.i_jam);
            Assert.False(Obj("rtPopupFloorClear").activeSelf);

            // At level 700 the ad reward is 700 × 700 × 5000 = 2,450,000,000, which is beyond the
            // int range, hence the long arithmetic below.
            Saved("I_EnemyLevel", 700);
            Start();
            coins = Data.big_coin.ToString();
            Run("press EnemyManager.GetBtnFloorClearPopupOpen");
            Run("press EnemyManager.GetBtnAdsReward");
            Assert.Equal((long.Parse(coins) + 700L * 700 * 5000).ToString(), Data.big_coin.ToString());
        }

        [Fact]
        public void The_gun_upgrade_spends_its_price_and_the_coins_left_are_kept()
        {
            Saved("Str_savedata_coin", "1000");
            Saved("I_playerGunLevel", 2);
            Saved("I_DungeonFloor", 2);
            Saved("I_EnemyLevel", 11);
            Saved("I_EnemySpawnIndex", 11);
            Start();
            // With 1000 coins, gun level 2 costs 800 to upgrade, which leaves 200 coins and
            // reaches level 3 with 29 attack.
            Assert.Equal(800, Find<GunManager>().i_gunUpgradePrice);
            Run("press PlayerGunUpgradeUI.GetButtonUpgrade");
            Assert.Equal("200", Data.big_coin.ToString());
            Assert.Equal(3, Data.i_playerGunLevel);
            Assert.Equal("29", TextOf("text_gunAtkValue"));
            Assert.Equal("N-17 Lv.3", TextOf("text_gunLv"));

            // A second press with only 200 coins changes nothing, and the upgrade button is no
            // longer interactable.
            Run("press PlayerGunUpgradeUI.GetButtonUpgrade");
            Assert.Equal("200", Data.big_coin.ToString());
            Assert.Equal(3, Data.i_playerGunLevel);
            Assert.False(Obj("PlayerGunUpgradeUI/btn_upgrade").GetComponent<Button>().interactable);

            // After a restart on the same save 200 coins show, so the spent price was written to
            // the save.
            Start();
            Assert.Equal("200", Data.big_coin.ToString());
            Assert.Equal("200", TextOf("txt_coin"));
        }

        [Theory]
        [InlineData("AssistGunFire", "GetButtonAssistFireLevelUp", 1000, 10000 + 120, "Fire blaster Lv.", 2001, 1.1f, 4f)]
        [InlineData("AssistElectronic", "GetButtonAssistElectronicLevelUp", 10000, 100000 + 170, "Taser Gun Lv.", 8001, 0.3f, 4.5f)]
        [InlineData("AssistCannon", "GetButtonAssistCannonLevelUp", 100000, 500000 + 300, "Cannon Lv.", 60001, 1.4f, 5.5f)]
        [InlineData("AssistMagic", "GetButtonAssistMagicLevelUp", 1000000, 1000000 + 600, "Magic Stick Lv.", 200001, 3.85f, 6.5f)]
        public void An_assistant_is_bought_levelled_and_fires_by_itself(string type, string handler, int price, int levelPrice, string name, int damage, float firstHit, float interval)
        {
            // One coin short of the price, the buy press spends nothing and the buy button stays
            // locked.
            Saved("Str_savedata_coin", (price - 1).ToString());
            Saved("I_EnemyLevel", 200);
            Saved("I_EnemySpawnIndex", 40);
            Start();
            Run("press " + type + "." + handler);
            Assert.Equal((price - 1).ToString(), Data.big_coin.ToString());
            Assert.False(Obj(type + "/btn_buy").GetComponent<Button>().interactable);

            // price + levelPrice coins buy the assistant and leave exactly the price of its next
            // level, which the last press below spends down to zero.
            Saved("Str_savedata_coin", (price + levelPrice).ToString());
            Start();
            var enemy = Find<EnemyManager>();
            string levelText = type + "/" + (type == "AssistGunFire" ? "text_GunName_Lv" : "text_lv");
            Run("press " + type + "." + handler);
            Assert.Equal(levelPrice.ToString(), Data.big_coin.ToString());
            Assert.Equal(name + "1", TextOf(levelText));
            Assert.Equal(BigIn.Tostringbig(levelPrice), TextOf(type + "/text_price"));
            Assert.Equal(BigIn.Tostringbig(damage), TextOf(type + "/text_atkValue"));
            int full = enemy.i_enemyHP;
            // The first automatic hit lands by firstHit plus 0.1 seconds and takes either the
            // listed damage or seven times it.
            game.Wait(firstHit + 0.1f);
            int hit = full - enemy.i_enemyHP;
            Assert.True(hit == damage || hit == damage * 7, type + " hit " + hit);
            game.Wait(interval);
            // After one more interval the enemy has lost more than that first hit, so the
            // assistant fired again with no tap.
            Assert.True(full - enemy.i_enemyHP > hit, type + " fired once");

            Run("press " + type + "." + handler);
            Assert.Equal("0", Data.big_coin.ToString());
            Assert.Equal(name + "2", TextOf(levelText));
            // Level 2 raises the shown attack by 3 over level 1.
            Assert.Equal(BigIn.Tostringbig(damage + 3), TextOf(type + "/text_atkValue"));
        }

        [Fact]
        public void The_tutorial_prompts_the_upgrade_then_is_done_for_good()
        {
            // A fresh save starts the tutorial, which shows one of two hand hints.
            Start();
            Assert.True(Obj("img_Handle0").activeSelf || Obj("img_Handle1").activeSelf);
            Shoot();
            // After a kill and three seconds the hints are gone, and the upgrade prompt shows the
            // first price, 100.
            game.Wait(3);
            Assert.False(Obj("img_Handle0").activeSelf || Obj("img_Handle1").activeSelf);
            Assert.True(Obj("btn_Upgrade").activeSelf);
            Assert.Equal("100", TextOf("txtUpgeadePrice"));

            Run("press PlayerGunUpgradeUI.GetButtonUpgrade");
            game.Wait(0.1f);
            Assert.False(Obj("btn_Upgrade").activeSelf || Obj("txtUpgeadePrice").activeInHierarchy);
            // Upgrading hides the prompt and sets isTutorialOnce, which is saved: after the
            // restart below no goTutorial object is found.
            Assert.True(Data.isTutorialOnce);

            Start();
            Assert.Null(Obj("goTutorial"));
        }

        [Fact]
        public void The_new_gun_and_rate_offers_open_once()
        {
            // Starting one jam short, the one-shot kill below lifts jam to at least 300, the new
            // gun's price, and both the new gun offer and the rate offer are then open.
            Saved("I_jam", 299);
            Saved("I_EnemyLevel", 5);
            Saved("I_EnemySpawnIndex", 65);
            Saved("I_playerGunLevel", 100);
            Start();
            Shoot();
            game.Wait(1);
            Assert.True(Data.i_jam >= 300);
            Assert.True(Obj("rtAskNewGunPopup").activeSelf);
            Assert.Equal("300", TextOf("txt_newGunPrice"));
            Assert.True(Obj("rtRatePopup").activeSelf);
            Run("press InGameUIManager.GetBtnCloseNewGunPopup");
            Run("press EnemyManager.GetBtnRate");
            // The rate button hands a store link to the platform, which shows up as an OpenURL
            // line in the captured output.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.tapshooter", log.ToString());
            game.Wait(0.5f);
            Assert.False(Obj("rtAskNewGunPopup").activeSelf);
            Assert.False(Obj("rtRatePopup").activeSelf);

            // Once closed, neither offer opens again on a later kill, in the same run or after a
            // restart.
            Shoot();
            game.Wait(1);
            Assert.False(Obj("rtAskNewGunPopup").activeSelf || Obj("rtRatePopup").activeSelf);
            Start();
            Shoot();
            game.Wait(1);
            Assert.False(Obj("rtAskNewGunPopup").activeSelf || Obj("rtRatePopup").activeSelf);
        }
    }
}
