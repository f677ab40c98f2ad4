/*
 * Plays the tab, skill, boss, ad-mode and option features through the host. Each scenario seeds
 * the save with Saved, starts with Start, switches the bottom tab before pressing a panel's
 * handlers, and reads back texts, buttons and GameDataManager values. Timed modes are first
 * checked by their countdown text. They are then ended by saving a time one second in the past and
 * restarting, which shows that their timing is read from the save. Restarts on the same save also
 * show that spent jam, levels and settings are kept.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Tabs, skills, bosses, the ad modes and the options.</summary>
    public class SkillBossOptionTests : GameTest
    {
        [Fact]
        public void Each_tab_shows_its_panel_and_selected_image()
        {
            Start();
            var tabs = new[] { ("GetButtonGunUpgrade", "goGunUpgrade", "img_gunUpgrade"), ("GetButtonSkillUpgrade", "goSkillUpgrade", "img_skillUpgrade"), ("GetButtonBossUpgrade", "goBoss", "img_boss"), ("GetButtonInappstore", "goInappStore", "img_inappStore") };
            // For each tab press, only that tab's panel and selected image are active, and every
            // other tab shows its Deselected image.
            foreach (var (handler, panel, _) in tabs)
            {
                Run("press UIBottom." + handler);
                foreach (var (_, other, image) in tabs)
                {
                    Assert.Equal(other == panel, Obj(other).activeSelf);
                    Assert.Equal(other == panel, Obj(image).activeSelf);
                    Assert.Equal(other != panel, Obj(image + "Deselected").activeSelf);
                }
            }
        }

        [Fact]
        public void Coin_drop_trades_jam_for_coins_and_the_reward_waits_three_minutes()
        {
            Saved("I_jam", 15);
            Saved("I_EnemyLevel", 2);
            Saved("I_EnemySpawnIndex", 2);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            // With 15 jam, short of the 20 price, the press spends nothing and only swaps the
            // price text to Need Jam for about a second.
            Run("press SkillCoinDrop.GetBtnSkillCoinDrop");
            Assert.Equal("Need Jam", TextOf("SkillCoinDrop/text_jamPrice"));
            Assert.Equal(15, Data.i_jam);
            game.Wait(1.1f);
            Assert.Equal("20", TextOf("SkillCoinDrop/text_jamPrice"));

            Saved("I_jam", 100);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            // With 100 jam the drop costs 20 and pays 20,000 coins at level 2. The coin text shows
            // 200B once the loading text has gone, two seconds later.
            Run("press SkillCoinDrop.GetBtnSkillCoinDrop");
            Assert.Equal(80, Data.i_jam);
            Assert.Equal("20000", Data.big_coin.ToString());
            Assert.True(Obj("goTxtLoading").activeSelf);
            game.Wait(0.5f);
            Assert.True(Obj("coinPool").transform.GetChild(0).gameObject.activeSelf);
            game.Wait(1.5f);
            Assert.Equal("200B", TextOf("txt_coin"));
            Assert.False(Obj("goTxtLoading").activeSelf);

            // The reward adds 40 jam and starts a three-minute wait, read as 2 : 58 or 2 : 59. A
            // second press inside the wait pays nothing.
            Run("press SkillCoinDrop.GetRewardButton");
            Assert.Equal(120, Data.i_jam);
            game.Wait(0.1f);
            Assert.Matches("^2 : 5[89]$", TextOf("text_TimeRewardLoading"));
            Assert.False(Obj("btn_Reward").GetComponent<Button>().interactable);
            Run("press SkillCoinDrop.GetRewardButton");
            Assert.Equal(120, Data.i_jam);

            // The wait survives a restart: at level 700 the reward press still pays nothing, and
            // the coin value reads 245G, that is 2,450,000,000.
            Saved("I_EnemyLevel", 700);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            Run("press SkillCoinDrop.GetRewardButton");
            Assert.Equal(120, Data.i_jam);
            Assert.Equal("245G", TextOf("SkillCoinDrop/text_coinValue"));
            Saved("I_jam", 7000);
            Start();
            string coins = Data.big_coin.ToString();
            Run("press UIBottom.GetButtonSkillUpgrade");
            Run("press SkillCoinDrop.GetBtnSkillCoinDrop");
            // At level 700 a drop pays 700 × 700 × 5000 coins, computed in long because the
            // product exceeds the int range.
            Assert.Equal((long.Parse(coins) + 700L * 700 * 5000).ToString(), Data.big_coin.ToString());
        }

        [Fact]
        public void Five_hit_makes_shots_five_times_stronger_for_a_minute_and_costs_more_each_use()
        {
            Saved("I_jam", 1000);
            Saved("I_EnemyLevel", 19);
            Saved("I_EnemySpawnIndex", 19);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            // The first use costs 50 jam. While the skill is active its button is locked, and a
            // second press reaches no handler, which the host reports as pressed nothing.
            Assert.Equal("50", TextOf("SkillDmgFive/text_Price"));
            Run("press SkillDmgFive.GetBtnSkillFiveHit");
            Assert.Equal(950, Data.i_jam);
            game.Wait(0.1f);
            Assert.False(Obj("SkillDmgFive/btn_upgrade").GetComponent<Button>().interactable);
            Assert.StartsWith("pressed nothing", Run("press SkillDmgFive.GetBtnSkillFiveHit"));
            Assert.Equal(950, Data.i_jam);
            // The countdown starts just under one minute.
            Assert.Matches("^0 : 5[89]$", TextOf("text_timmer"));
            var enemy = Find<EnemyManager>();
            int before = enemy.i_enemyHP;
            Shoot();
            // A normal 20 shot becomes 100, or 140, and the gun panel shows 100 attack in the
            // booster colour.
            Assert.Contains(before - enemy.i_enemyHP, new[] { 100, 140 });
            Run("press UIBottom.GetButtonGunUpgrade");
            Assert.Equal("100", TextOf("text_gunAtkValue"));
            Assert.Equal(Data.color_DMGBoosterText, Obj("text_gunAtkValue").GetComponent<Text>().color);
            Run("press BossManager.GetBtnBoss 0");
            game.Wait(0.6f);
            Run("press GunAnim.GetTapToPlayerGunFireToBoss");
            // The boss bar's scale times 2000 gives boss HP, so a fresh boss losing 5 or 7 shows
            // the boost applies to boss shots too.
            float hit = (1 - Obj("rtBossHPbar").transform.localScale.x) * 2000;
            Assert.True(Math.Abs(hit - 5) < 0.1f || Math.Abs(hit - 7) < 0.1f, "boss hit " + hit);

            // After a restart the mode is still on.
            Start();
            enemy = Find<EnemyManager>();
            before = enemy.i_enemyHP;
            Shoot();
            Assert.Contains(before - enemy.i_enemyHP, new[] { 100, 140 });

            // A saved time one second in the past ends the mode on restart without giving back the
            // jam. The next use then costs 100, twice the first.
            Saved("TimeFiveMode", DateTime.Now.AddSeconds(-1).ToString());
            Start();
            Assert.Equal(950, Data.i_jam);
            Run("press UIBottom.GetButtonSkillUpgrade");
            game.Wait(0.1f);
            Assert.False(Find<SkillManager>().isSkillFiveHitMode);
            Assert.Equal("100", TextOf("SkillDmgFive/text_Price"));
        }

        [Fact]
        public void Leadership_adds_ten_percent_a_level_and_its_jam_stays_spent()
        {
            Saved("I_jam", 1000);
            Saved("I_assistFireLevel", 1);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            // Level 1 costs 50 jam and adds 10%: +2 on the gun's 20 and +200 on the level-1 fire
            // blaster, whose attack is 2001.
            Run("press SkillLeadership.GetButtonLvUP");
            Assert.Equal(950, Data.i_jam);
            Assert.Equal("Lv.1(+10%)", TextOf("SkillLeadership/text_skillLv"));
            Run("press UIBottom.GetButtonGunUpgrade");
            Assert.Equal("+2", TextOf("PlayerGunUpgradeUI/text_skillDMG"));
            Assert.Equal("+200", TextOf("AssistGunFire/text_skillDMG"));

            // Both the spent jam and the level survive a restart.
            Start();
            Assert.Equal(950, Data.i_jam);
            Assert.Equal(1, Data.i_skillLeadershipLv);
        }

        [Fact]
        public void Speeder_shortens_the_assistants_interval_up_to_level_ten()
        {
            Saved("I_jam", 30000);
            Saved("I_assistFireLevel", 1);
            Saved("I_EnemyLevel", 200);
            Saved("I_EnemySpawnIndex", 40);
            Start();
            Run("press UIBottom.GetButtonSkillUpgrade");
            // Eleven presses check the cap: the level stops at 10, the ten levels cost 28,550 jam
            // in all, and the button is hidden at the top level.
            for (int i = 0; i < 11; i++) Run("press SkillSpeeder.GetButtonSkillSpeeder");
            Assert.Equal(10, Data.i_skillAssistantSpeedLv);
            Assert.Equal(30000 - 28550, Data.i_jam);
            Assert.False(Obj("SkillSpeeder/btn_upgrade").activeSelf);

            Run("press UIBottom.GetButtonGunUpgrade");
            var enemy = Find<EnemyManager>();
            var hits = new System.Collections.Generic.List<int>();
            int hp = enemy.i_enemyHP;
            // HP is sampled every 0.1 seconds for 10.5 seconds, and each tick with a loss is
            // recorded. At least three hits are needed for the index-from-end reads. The last
            // three hits are 30 ticks, three seconds, apart, against the four-second fire blaster
            // interval.
            for (int tick = 0; tick < 105; tick++)
            {
                game.Wait(0.1f);
                if (enemy.i_enemyHP < hp) hits.Add(tick);
                hp = enemy.i_enemyHP;
            }
            Assert.Equal(new[] { 30, 30 }, new[] { hits[^2] - hits[^3], hits[^1] - hits[^2] });
        }

        [Fact]
        public void A_boss_fight_from_the_boss_tab_to_its_reward_or_giving_up()
        {
            Saved("I_playerGunLevel", 20);
            Start();
            Run("press UIBottom.GetButtonBossUpgrade");
            // At first only the first boss can be fought; the second shows Lock.
            Assert.Equal("Fight", TextOf("BossBtn 0/txt_fight"));
            Assert.Equal("Lock", TextOf("BossBtn 1/txt_fight"));
            Assert.Equal("Slime King", TextOf("BossBtn 0/txt_BossName"));
            Assert.Equal("100", TextOf("BossBtn 0/txt_jamValue"));

            // Starting the fight swaps the floor HP and floor bars for the boss bar at once, and
            // the boss replaces the enemy 0.6 seconds later.
            Run("press BossManager.GetBtnBoss 0");
            Assert.False(Obj("goHPBARSet").activeSelf || Obj("goFloorSet").activeSelf);
            Assert.True(Obj("goBossHPBARSet").activeSelf);
            game.Wait(0.6f);
            Assert.True(Obj("boss 0").activeSelf);
            Assert.False(Obj("enemy 1").activeSelf);
            Assert.Equal("Slime King", TextOf("txt_bossTitle"));
            Assert.Equal("Fighting", TextOf("BossBtn 0/txt_fight"));

            Shoot(1, "GetTapToPlayerGunFireToBoss");
            float left = Obj("rtBossHPbar").transform.localScale.x * 2000;
            // With gun level 20 the boss, 2000 HP on its bar, loses 21 per shot or seven times
            // that, 147.
            Assert.True(Math.Abs(left - (2000 - 21)) < 0.1f || Math.Abs(left - (2000 - 147)) < 0.1f, "boss HP " + left);
            while (!Obj("rtPopupClear").activeSelf) Shoot(1, "GetTapToPlayerGunFireToBoss");
            // The clear popup offers 100 jam, or 500 by ad. The normal claim adds 100 and moves
            // i_bossIndex to 1, which marks boss 0 Clear and unlocks boss 1.
            Assert.Equal("100", TextOf("txt_pu_jamValue"));
            Assert.Equal("500", TextOf("txt_pu_jamValueAds"));
            int jam = Data.i_jam;
            Run("press BossManager.GetBtnReward");
            game.Wait(0.6f);
            Assert.Equal(jam + 100, Data.i_jam);
            Assert.Equal(1, Data.i_bossIndex);
            Assert.True(Obj("goHPBARSet").activeSelf && Obj("enemy 1").activeSelf);
            Assert.False(Obj("boss 0").activeSelf || Obj("rtPopupClear").activeSelf);
            Assert.Equal("Clear", TextOf("BossBtn 0/txt_fight"));
            Assert.Equal("Fight", TextOf("BossBtn 1/txt_fight"));

            Run("press BossManager.GetBtnBoss 1");
            game.Wait(0.6f);
            // Cancel only closes the give-up popup. Giving up removes the boss and brings back the
            // floor's enemy.
            Run("press BossManager.GetBtnGiveUpPopupOpen");
            Assert.True(Obj("rtPopupGiveup").activeSelf);
            Run("press BossManager.GetBtnGiveUpCancel");
            Assert.False(Obj("rtPopupGiveup").activeSelf);
            Run("press BossManager.GetBtnGiveup");
            Assert.False(Obj("boss 1").activeSelf);
            Assert.True(Obj("goHPBARSet").activeSelf && Obj("enemy 1").activeSelf);

            // Giving up leaves the saved boss index at 1.
            Start();
            Assert.Equal(1, Data.i_bossIndex);
        }

        [Fact]
        public void Double_and_auto_modes_run_come_back_after_a_restart_and_end_on_time()
        {
            Saved("I_EnemyLevel", 19);
            Saved("I_EnemySpawnIndex", 19);
            Start();
            // Double mode adds a left gun, locks its button and runs for ten minutes, read as 9 :
            // 58 or 9 : 59.
            Run("press AdsMode.GetBtnDoubleMode");
            game.Wait(0.3f);
            Assert.True(Obj("goGunLeft 0").activeSelf);
            Assert.Matches("^9 : 5[89]$", TextOf("textDoubleModeTimmer"));
            Assert.False(Obj("btn_doubleMode").GetComponent<Button>().interactable);

            var enemy = Find<EnemyManager>();
            int hp = enemy.i_enemyHP;
            Shoot();
            // A shot then takes 40, twice the normal 20, or 280.
            Assert.Contains(hp - enemy.i_enemyHP, new[] { 40, 280 });
            hp = enemy.i_enemyHP;
            // Auto mode fires with no tap: nothing in the first 0.25 seconds, one shot by 0.65 and
            // at least two by 1.05.
            Run("press AdsMode.GetBtnAutoMode");
            game.Wait(0.25f);
            Assert.Equal(hp, enemy.i_enemyHP);
            game.Wait(0.4f);
            Assert.Contains(hp - enemy.i_enemyHP, new[] { 40, 280 });
            game.Wait(0.4f);
            Assert.True(hp - enemy.i_enemyHP >= 80);

            // Both modes come back after a restart, and auto keeps firing.
            Start();
            game.Wait(0.3f);
            Assert.True(Obj("goGunLeft 0").activeSelf);
            Assert.StartsWith("9 : 5", TextOf("textAutoModeTimmer"));
            hp = Find<EnemyManager>().i_enemyHP;
            game.Wait(0.5f);
            Assert.True(Find<EnemyManager>().i_enemyHP < hp);

            Run("press BossManager.GetBtnBoss 0");
            game.Wait(0.6f);
            float before = Obj("rtBossHPbar").transform.localScale.x * 2000;
            Run("press GunAnim.GetTapToPlayerGunFireToBoss");
            float hit = before - Obj("rtBossHPbar").transform.localScale.x * 2000;
            // On the boss, a shot in double mode takes 2, or 14.
            Assert.True(Math.Abs(hit - 2) < 0.1f || Math.Abs(hit - 14) < 0.1f, "boss hit " + hit);

            // With double mode ended by a past saved time, auto shots take the single 20 or 140.
            Saved("StrTimeDoubleMode", DateTime.Now.AddSeconds(-1).ToString());
            Start();
            game.Wait(0.3f);
            enemy = Find<EnemyManager>();
            hp = enemy.i_enemyHP;
            game.Wait(0.4f);
            Assert.Contains(hp - enemy.i_enemyHP, new[] { 20, 140 });

            // With both times in the past, both flags are off, the left gun is hidden and the ad
            // icons for both modes show again.
            Saved("StrTimeAutoMode", DateTime.Now.AddSeconds(-1).ToString());
            Start();
            game.Wait(0.3f);
            Assert.False(Find<AdsMode>().isTimeDoubleMode || Find<AdsMode>().isAutoShootMode);
            Assert.False(Obj("goGunLeft 0").activeSelf);
            Assert.True(Obj("goIconDoubleModeAd").activeSelf && Obj("goIconAutoModeAd").activeSelf);
        }

        [Fact]
        public void Options_switch_music_and_effects_and_keep_them()
        {
            Start();
            SoundManager sound = SoundManager.Instance;
            // Music plays from the start. The BGM toggle stops it and swaps its on and off
            // buttons, and the effect toggle swaps its own pair.
            Assert.True(sound.bgmChannel.isPlaying);
            Run("press Pause.GetBtnOption");
            Assert.True(Obj("rtPausePopup").activeSelf);
            Run("press Pause.GetBtnBGM");
            Assert.False(sound.bgmChannel.isPlaying);
            Assert.True(Obj("goBtnBGMOFF").activeSelf && !Obj("goBtnBGMON").activeSelf);
            Run("press Pause.GetBtnEffect");
            Assert.True(Obj("goBtnEffectOFF").activeSelf && !Obj("goBtnEffectON").activeSelf);
            Run("press Pause.GetBtnRate");
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.tapshooter", log.ToString());
            Run("press Pause.GetBtnClose");
            game.Wait(0.6f);
            Assert.False(Obj("rtPausePopup").activeSelf);
            // With effects off, a shot loads no gun clip, so effect channel 0 still holds the clip
            // named normal_button.
            Shoot();
            Assert.Equal("normal_button", sound.effectChannel[0].clip.name);

            // Both settings are kept after a restart. Switching them back on restarts the music,
            // and a shot then loads a clip whose name starts with gun_.
            Start();
            sound = SoundManager.Instance;
            Assert.False(sound.bgmChannel.isPlaying);
            Assert.True(Obj("goBtnBGMOFF").activeSelf && Obj("goBtnEffectOFF").activeSelf);
            Run("press Pause.GetBtnEffect");
            Run("press Pause.GetBtnBGM");
            Assert.True(sound.bgmChannel.isPlaying);
            Shoot();
            Assert.StartsWith("gun_", sound.effectChannel[0].clip.name);
        }
    }
}
