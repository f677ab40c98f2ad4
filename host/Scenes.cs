/*
 * Builds the game's scenes in code. Register hands SceneManager one builder for "load" and one for
 * "main"; each builder makes named objects, adds components and sets their fields as an inspector
 * would. Obj, Ui, Make and Many make the objects. Fill gives every still-unset serialized
 * reference a blank object named after its field, and Product turns a button into an in-app
 * purchase. Because Fill skips fields already set, BuildMain assigns shared or specially placed
 * references first and calls Fill afterwards, often twice: once with a parent and a list of
 * fields, then for the rest. Wired is shared state that Game.Press reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using EZObjectPools;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game's two scenes, built in code as Unity's scene files would hold them: the objects, their
    /// components, the inspector's references and numbers, and which objects are active at load.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Blank objects made for these fields start hidden: the code opens them.</summary>
        static readonly Regex HiddenAtLoad = new Regex("(?i)popup|loading|fade|gdpr|^imgCritical$|bosshpbarset|tapfireboss|newgunprice");

        /// <summary>Handlers ("Type.Method") the scene wires to a button: a press of one goes through its button.</summary>
        public static readonly Dictionary<string, Button> Wired = new Dictionary<string, Button>();

        public static void Register()
        {
            // Must run before SceneManager.LoadScene asks for either name; Game's constructor
            // calls it first.
            SceneManager.Register("load", BuildLoad);
            SceneManager.Register("main", BuildMain);
        }

        static GameObject Obj(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            // A new GameObject is active, so only the inactive case needs a call.
            if (!active) go.SetActive(false);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

        /// <summary>
        /// For T = RectTransform this casts go.transform, so it holds only if that transform is a
        /// RectTransform once the Image is on it; otherwise the cast throws.
        /// </summary>
        static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new() => (T)Make(typeof(T), name, parent, active);

        /// <summary>
        /// An object called name, answered as type t: a GameObject, a component of t on it, or for a
        /// Button or a transform one on an Image (the Button's target graphic).
        /// </summary>
        static object Make(Type t, string name, Transform parent, bool active)
        {
            GameObject go = Obj(name, parent, active);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Button) || t == typeof(RectTransform) || t == typeof(Transform))
            {
                // The Image goes on first, so a Button has a graphic to target and a transform
                // request still gets a visible element.
                var image = Add<Image>(go);
                if (t != typeof(Button)) return go.transform;
                var button = Add<Button>(go);
                button.targetGraphic = image;
                return button;
            }
            // Any other type is added through AddComponent<T>, built at run time because t is only
            // known as a Type here; Fill passes only GameObject and Component types.
            return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
        }

        static T[] Many<T>(string name, int count, Transform parent) where T : Component, new()
        {
            var items = new T[count];
            // Names are numbered from 0: Many<Text>("textDamage", 9, p) makes "textDamage 0" to
            // "textDamage 8", and a count of 0 gives an empty array.
            for (int i = 0; i < count; i++) items[i] = Ui<T>(name + " " + i, parent);
            return items;
        }

        /// <summary>
        /// Makes a blank object, named after the field, for every reference of c left unset, under
        /// parent (else c's own object), or only for the fields named.
        /// </summary>
        static void Fill(Component c, Transform parent = null, params string[] only)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Keeps the inspector's rule: public fields count, and non-public ones only with
                // [SerializeField].
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                // An empty list means every field.
                if (only.Length > 0 && Array.IndexOf(only, f.Name) < 0) continue;
                Type t = f.FieldType;
                // Arrays, lists and value fields are left alone, which is why BuildMain sets every
                // array itself.
                if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
                // A field that already holds a live object is kept; a destroyed one counts as
                // unset through UnityEngine.Object's bool conversion.
                if (f.GetValue(c) is UnityEngine.Object o && o) continue;
                // A type from the game's own assembly can't be stood in for by a blank, so it must
                // be assigned before Fill runs or the build throws here.
                if (t.Assembly == typeof(SuperManager).Assembly) throw new InvalidOperationException(c.GetType().Name + "." + f.Name + " must be wired");
                // Starts hidden when the field name matches HiddenAtLoad: goTapFireBoss matches
                // tapfireboss and starts inactive, while goTapFireEnemy matches nothing and starts
                // active.
                f.SetValue(c, Make(t, f.Name, parent ?? c.transform, !HiddenAtLoad.IsMatch(f.Name)));
            }
        }

        static void BuildLoad()
        {
            // The load scene holds only the Load script and its logo image as a child.
            var load = Add<Load>(Obj("Load", null));
            load.imgLogo = Ui<Image>("imgLogo", load.transform);
        }

        static void BuildMain()
        {
            // Cleared so that a second build of "main" doesn't keep buttons from the objects built
            // before.
            Wired.Clear();
            Add<Camera>(Obj("Main Camera", null)).backgroundColor = Color.black;

            // Active at load, so the store below can refresh once and StoreUI.Instance exists.
            var data = Add<GameDataManager>(Obj("GameDataManager", null));
            // Nine slots, the gun count that every per-gun array below uses.
            data.is_opened_gun = new bool[9];
            data.color_normalText = Color.white;
            data.color_DMGBoosterText = new Color(1f, 0.5f, 0f);
            var adsMode = Add<AdsMode>(Obj("AdsMode", null));
            // No parent is given, so AdsMode's blank references go under its own object.
            Fill(adsMode);

            // Managers that SuperManager brings up.
            var ui = Add<InGameUIManager>(Obj("UIManager", null, false));
            var gun = Add<GunManager>(Obj("GunManager", null, false));
            var enemy = Add<EnemyManager>(Obj("EnemyManager", null, false));
            var skill = Add<SkillManager>(Obj("SkillManager", null, false));
            var inapp = Add<IAPListener>(Obj("InappManager", null, false));
            var boss = Add<BossManager>(Obj("BossManager", null, false));
            var sound = Add<SoundManager>(Obj("SoundManager", null, false));
            var pause = Add<Pause>(Obj("Pause", null, false));
            var admob = Add<AdmobTest>(Obj("AdmobTest", null, false));
            var social = Add<SocialManager>(Obj("SocialManager", null, false));
            Add<AdsManager>(Obj("AdsManager", null));

            Transform canvas = Obj("Canvas", null).transform;
            // The templates are inactive images under the canvas; each pool gets one and a size,
            // 40 for coins and 15 for jam.
            var coinTemplate = Ui<Image>("coin", canvas, false);
            var coinPool = Add<EZObjectPool>(Obj("coinPool", canvas));
            coinPool.Template = coinTemplate.gameObject;
            coinPool.PoolSize = 40;
            var jamTemplate = Ui<Image>("jam", canvas, false);
            var jamPool = Add<EZObjectPool>(Obj("jamPool", canvas));
            jamPool.Template = jamTemplate.gameObject;
            jamPool.PoolSize = 15;

            // The store: active at load for its first refresh; the bottom bar hides it, going out shows it.
            GameObject storePanel = Obj("goInappStore", canvas);
            var store = Add<StoreUI>(storePanel);
            store.upgradedColor = new Color(0.4f, 1f, 0.4f);
            store.equippedColor = new Color(1f, 0.8f, 0.2f);
            // Nine prices, one per gun slot, in the same index order as the arrays that follow.
            store.i_gunPriceJAM = new[] { 0, 300, 1000, 3000, 10000, 30000, 100000, 0, 0 };
            // These ten arrays are parallel: index i of each belongs to the same gun, under names
            // such as "btn_GUN i" and "textGunName i".
            store.btn_GUN = Many<Button>("btn_GUN", 9, storePanel.transform);
            store.imgBorderSelected = Many<Image>("imgBorderSelected", 9, storePanel.transform);
            store.textGunName = Many<Text>("textGunName", 9, storePanel.transform);
            store.imgGUN = Many<Image>("imgGUN", 9, storePanel.transform);
            store.imgBulletIcon = Many<Image>("imgBulletIcon", 9, storePanel.transform);
            store.textDamage = Many<Text>("textDamage", 9, storePanel.transform);
            store.textUpgradedDMG = Many<Text>("textUpgradedDMG", 9, storePanel.transform);
            store.imgJAMIcon = Many<Image>("imgJAMIcon", 9, storePanel.transform);
            store.textJAMPrice = Many<Text>("textJAMPrice", 9, storePanel.transform);
            store.textEquip = Many<Text>("textEquip", 9, storePanel.transform);
            string[] gunNames = { "N-17", "KA-46", "STR-7", "TANG", "Loo2", "BTS2", "10GRAM", "Rich's", "Master's" };
            int[] gunDamage = { 20, 400, 1000, 1500, 3000, 5000, 10000, 10000, 100000 };
            for (int i = 0; i < 9; i++)
            {
                // Slot 1, for example, shows "KA-46" with damage "400".
                store.textGunName[i].text = gunNames[i];
                store.textDamage[i].text = gunDamage[i].ToString();
            }
            // Made inactive, and the buy popup's parts go under it, so they show only when it
            // opens.
            store.rtPopupBuyGun = Ui<RectTransform>("rtPopupBuyGun", storePanel.transform, false);
            var buyPopup = store.rtPopupBuyGun.transform;
            store.go_pu_ImgGUN = new GameObject[9];
            for (int i = 0; i < 9; i++) store.go_pu_ImgGUN[i] = Obj("go_pu_ImgGUN " + i, buyPopup);
            // These six must be filled here, before Fill(store) below, which would otherwise make
            // them under the store panel instead of the popup.
            Fill(store, buyPopup, "text_atkValue", "text_pu_jamPrice", "go_pu_BtnJAM", "go_pu_BTNInapp", "go_pu_BTNFloor", "text_pu_btnFloor");
            // go_pu_BTNFloor came from Fill as a bare GameObject, so it gets an Image and a Button
            // to be tappable.
            Add<Image>(store.go_pu_BTNFloor);
            Add<Button>(store.go_pu_BTNFloor);
            Fill(store);
            // btn_PKG exists only after Fill(store), so this line and the package product must
            // follow it.
            Add<PackageSoldOut>(store.btn_PKG.gameObject);
            Product(store.btn_PKG.gameObject, "package", ui, store.GetBtnPackage);
            Product(Ui<Button>("btn_JAM1", storePanel.transform).gameObject, "jam1", ui, store.GetBtnJAM1);
            Product(Ui<Button>("btn_JAM2", storePanel.transform).gameObject, "jam2", ui, store.GetBtnJAM2);
            Product(Ui<Button>("btn_JAM3", storePanel.transform).gameObject, "jam3", ui, store.GetBtnJAM3);
            // The gun button in the buy popup also sells through the store, with id "gun".
            Product(store.go_pu_BTNInapp, "gun", ui, store.GetBtnInappGun);

            // The bottom bar with the gun, skill and boss tabs, on the HUD: each tab's scripts are
            // enabled once when SuperManager brings the HUD up, then UIBottom hides all but the gun tab.
            GameObject bottomGroup = Obj("goBottomGroup", ui.transform);
            // UIBottom sits under the HUD object, which starts inactive, and is itself inactive;
            // the store panel is only referenced here and stays under the canvas.
            var bottom = Add<UIBottom>(Obj("UIBottom", bottomGroup.transform, false));
            bottom.goGunUpgrade = Obj("goGunUpgrade", bottomGroup.transform);
            bottom.goSkillUpgrade = Obj("goSkillUpgrade", bottomGroup.transform);
            bottom.goBoss = Obj("goBoss", bottomGroup.transform);
            bottom.goInappStore = storePanel;
            Fill(bottom);

            Transform gunTab = bottom.goGunUpgrade.transform;
            // Nine gun icons go under the upgrade script, one per gun slot.
            var gunUpgrade = Add<PlayerGunUpgradeUI>(Obj("PlayerGunUpgradeUI", gunTab));
            gunUpgrade.goIcon = new GameObject[9];
            for (int i = 0; i < 9; i++) gunUpgrade.goIcon[i] = Obj("goIcon " + i, gunUpgrade.transform);
            Fill(gunUpgrade);
            var fire = Add<AssistGunFire>(Obj("AssistGunFire", gunTab));
            var elec = Add<AssistElectronic>(Obj("AssistElectronic", gunTab));
            var cannon = Add<AssistCannon>(Obj("AssistCannon", gunTab));
            var magic = Add<AssistMagic>(Obj("AssistMagic", gunTab));
            // Each assist script gets its own blanks under itself.
            Fill(fire);
            Fill(elec);
            Fill(cannon);
            Fill(magic);

            Transform skillTab = bottom.goSkillUpgrade.transform;
            var coinDrop = Add<SkillCoinDrop>(Obj("SkillCoinDrop", skillTab));
            // Set before Fill so the skill drops coins from the HUD's shared pool rather than a
            // blank pool of its own.
            coinDrop.coinPool = coinPool;
            Fill(coinDrop);
            var fiveHit = Add<SkillDmgFive>(Obj("SkillDmgFive", skillTab));
            Fill(fiveHit);
            // btn_upgrade was made by the Fill just above; from now on Game.Press refuses this
            // handler while that button is disabled or hidden.
            Wired["SkillDmgFive.GetBtnSkillFiveHit"] = fiveHit.btn_upgrade;
            var leadership = Add<SkillLeadership>(Obj("SkillLeadership", skillTab));
            Fill(leadership);
            var speeder = Add<SkillSpeeder>(Obj("SkillSpeeder", skillTab));
            Fill(speeder);
            // The order here is coin drop, five hit, leadership, speeder.
            skill.goSkillScript = new[] { coinDrop.gameObject, fiveHit.gameObject, leadership.gameObject, speeder.gameObject };

            boss.btn_bossForRefresh = new Button[5];
            for (int i = 0; i < 5; i++)
            {
                // Boss buttons 0 to 4, each with a BossBtnSetting that holds its index and its own
                // Button.
                boss.btn_bossForRefresh[i] = Ui<Button>("BossBtn " + i, bottom.goBoss.transform);
                var setting = Add<BossBtnSetting>(boss.btn_bossForRefresh[i].gameObject);
                setting.index = i;
                setting.btn_this = boss.btn_bossForRefresh[i];
                Fill(setting);
            }

            var uiOut = Add<UIout>(Obj("UIout", canvas));
            uiOut.goBottomGroup = bottomGroup;
            // The store panel doubles as UIout's reset-store popup.
            uiOut.goPopupResetStore = storePanel;
            Fill(uiOut);

            // The HUD.
            ui.coinPool = coinPool;
            ui.jamPool = jamPool;
            ui.assistGunFire = fire;
            ui.assistElectronic = elec;
            ui.assistCannon = cannon;
            ui.assistMagic = magic;
            ui.playerGunUpgrade = gunUpgrade;
            ui.uiOut = uiOut;
            ui.goHPBARSet = Obj("goHPBARSet", ui.transform);
            ui.goFloorSet = Obj("goFloorSet", ui.transform);
            // Only the boss HP bar group starts inactive; the player HP bar and floor groups show
            // at load.
            ui.goBossHPBARSet = Obj("goBossHPBARSet", ui.transform, false);
            // Each group's fields are filled under that group before the general Fill(ui), which
            // would otherwise put them under the HUD itself.
            Fill(ui, ui.goHPBARSet.transform, "rtHPbarBG", "rtHP", "rtHPDamage", "rtDmgPos");
            Fill(ui, ui.goFloorSet.transform, "txt_floor");
            Fill(ui, ui.goBossHPBARSet.transform, "rtBossHPbar", "rtBossDMGbar", "rtBossHPEndPos");
            ui.rtAskNewGunPopup = Ui<RectTransform>("rtAskNewGunPopup", ui.transform, false);
            // txt_newGunPrice also matches HiddenAtLoad, so it starts inactive inside a popup that
            // is already inactive.
            Fill(ui, ui.rtAskNewGunPopup, "txt_newGunPrice");
            ui.rtGDPR = Ui<RectTransform>("rtGDPR", ui.transform, false);
            Add<GDPR>(ui.rtGDPR.gameObject);
            var tutorial = Add<Tutorial>(Obj("goTutorial", ui.transform));
            ui.goTutorial = tutorial.gameObject;
            // btn_Upgrade is made first because its transform is the parent of txtUpgeadePrice in
            // the next call.
            Fill(tutorial, null, "btn_Upgrade");
            Fill(tutorial, tutorial.btn_Upgrade, "txtUpgeadePrice");
            Fill(tutorial);
            Fill(ui);
            // The tap areas made by Fill(ui) get Buttons here; the enemy one must have its Button
            // before GunAnim takes it as btnTapToFire.
            Add<Button>(ui.goTapFireEnemy);
            Add<Button>(ui.goTapFireBoss);

            var gunAnim = Add<GunAnim>(Obj("GunAnim", gun.transform, false));
            gunAnim.btnTapToFire = ui.goTapFireEnemy.GetComponent<Button>();
            gunAnim.goGunRight = new GameObject[9];
            gunAnim.goGunLeft = new GameObject[9];
            gunAnim.ptclGunRight = new ParticleSystem[9];
            gunAnim.ptclGunLeft = new ParticleSystem[9];
            // Nine each of right guns, left guns and their particle systems, one per gun slot.
            for (int i = 0; i < 9; i++)
            {
                gunAnim.goGunRight[i] = Obj("goGunRight " + i, gunAnim.transform);
                gunAnim.goGunLeft[i] = Obj("goGunLeft " + i, gunAnim.transform);
                gunAnim.ptclGunRight[i] = Add<ParticleSystem>(Obj("ptclGunRight " + i, gunAnim.transform));
                gunAnim.ptclGunLeft[i] = Add<ParticleSystem>(Obj("ptclGunLeft " + i, gunAnim.transform));
            }
            Fill(gunAnim);
            gun.gunAnimScript = gunAnim;
            // The assist order is fire, electric, cannon, magic, matching the four prices set
            // next, each ten times the last, from 1000 to 1000000.
            gun.goAssist = new[] { fire.gameObject, elec.gameObject, cannon.gameObject, magic.gameObject };
            gun.i_firePrice = 1000;
            gun.i_elecPrice = 10000;
            gun.i_cannonPrice = 100000;
            gun.i_magicPrice = 1000000;

            enemy.goEnemy = new GameObject[71];
            for (int i = 0; i < 71; i++)
            {
                // Seventy-one enemies, all inactive, each with a sprite and an "arm" child sprite;
                // their "enemy i" names are what Game's show lists.
                enemy.goEnemy[i] = Obj("enemy " + i, enemy.transform, false);
                Add<SpriteRenderer>(enemy.goEnemy[i]);
                Add<SpriteRenderer>(Obj("arm", enemy.goEnemy[i].transform));
            }
            enemy.colorEnemyFloor = new Color[7];
            // Red steps from 0 to 0.6 in tenths over the seven floor colours.
            for (int i = 0; i < 7; i++) enemy.colorEnemyFloor[i] = new Color(0.1f * i, 0.2f, 0.3f);
            enemy.c_hitColor = new Color(1f, 0.4f, 0.4f);
            enemy.img_ui_enemyDot = Many<Image>("img_ui_enemyDot", 10, ui.goFloorSet.transform);
            // x = 110·i − 495 spaces the ten dots 110 apart around the centre: i = 0 sits at −495
            // and i = 9 at 495.
            for (int i = 0; i < 10; i++) enemy.img_ui_enemyDot[i].transform.localPosition = new Vector3(110 * i - 495, 0, 0);
            enemy.img_ui_playerGun = Ui<Image>("img_ui_playerGun", ui.goFloorSet.transform);
            enemy.rtPopupFloorClear = Ui<RectTransform>("rtPopupFloorClear", enemy.transform);
            // The floor-clear popup's fields go under it; the rest go under the enemy manager.
            Fill(enemy, enemy.rtPopupFloorClear, "rt_pu_chestbox", "txt_floorClear", "rt_pu_btnAds", "txt_floorRewardCoin", "txt_floorRewardJam", "txt_floorRewardCoinAds", "txt_floorRewardJamAds");
            Fill(enemy);

            string[] bossNames = { "Slime King", "Stone Golem", "Lich", "Red Dragon", "Demon Lord" };
            boss.str_bossName = bossNames;
            // Boss HP grows tenfold per boss, from 2000 for the first to 20,000,000 for the fifth,
            // and the jam rewards run from 100 to 10000.
            boss.i_bossHP = new[] { 2000, 20000, 200000, 2000000, 20000000 };
            boss.i_rewardJam = new[] { 100, 300, 1000, 3000, 10000 };
            boss.colorBossBG = new Color[5];
            boss.goBoss = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // Green steps from 0 to 0.4 over the five boss backgrounds; each boss object
                // starts inactive.
                boss.colorBossBG[i] = new Color(0.3f, 0.1f * i, 0.1f);
                boss.goBoss[i] = Obj("boss " + i, boss.transform, false);
                Add<SpriteRenderer>(boss.goBoss[i]);
            }
            boss.rtPopupClear = Ui<RectTransform>("rtPopupClear", boss.transform, false);
            Fill(boss, boss.rtPopupClear, "txt_pu_bossName", "goTxtClear", "txt_pu_coinValue", "txt_pu_jamValue", "txt_pu_coinValueAds", "txt_pu_jamValueAds", "rtBtnAds");
            Fill(boss);

            sound.bgmChannel = Add<AudioSource>(Obj("bgmChannel", sound.transform));
            // The music channel loops; four more sources serve the effects.
            sound.bgmChannel.loop = true;
            sound.effectChannel = new System.Collections.Generic.List<AudioSource>();
            for (int i = 0; i < 4; i++) sound.effectChannel.Add(Add<AudioSource>(Obj("effectChannel " + i, sound.transform)));
            Fill(sound);

            pause.rtPausePopup = Ui<RectTransform>("rtPausePopup", pause.transform);
            // The sound and effect toggles go inside the pause popup.
            Fill(pause, pause.rtPausePopup, "goBtnEffectON", "goBtnEffectOFF", "goBtnBGMON", "goBtnBGMOFF");
            Fill(pause);

            // Made last and active; every object it references already exists by this point, and
            // the AdmobTest object goes to goUnityAds.
            var super = Add<SuperManager>(Obj("SuperManager", null));
            super.goGameDataManger = data.gameObject;
            super.goUIManager = ui.gameObject;
            super.goGunManager = gun.gameObject;
            super.goEnemyManager = enemy.gameObject;
            super.goSkillManager = skill.gameObject;
            super.goInappManager = inapp.gameObject;
            super.goBossManager = boss.gameObject;
            super.goSoundManager = sound.gameObject;
            super.uiBottom = bottom;
            super.goPause = pause.gameObject;
            super.goUnityAds = admob.gameObject;
            super.goSocialManager = social.gameObject;
            super.goAdsMode = adsMode.gameObject;
        }

        /// <summary>An in-app button: a tap locks the screen; the store's answer unlocks it and runs the handler.</summary>
        static void Product(GameObject button, string productId, InGameUIManager ui, Action granted)
        {
            // Listeners run in the order added: a completed purchase unlocks the screen before
            // granted runs, and a failed one unlocks it before the failure popup opens.
            var iap = Add<IAPButton>(button);
            iap.productId = productId;
            iap.onClick.AddListener(ui.ScreenLock);
            iap.onPurchaseComplete.AddListener(ui.ScreenUnlcok);
            iap.onPurchaseComplete.AddListener(() => granted());
            iap.onPurchaseFailed.AddListener(ui.ScreenUnlcok);
            iap.onPurchaseFailed.AddListener(ui.InappFailedPopupOpen);
        }
    }
}
