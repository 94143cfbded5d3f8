/*
 * Builds every prefab the scenes use, inside one Host.Build callback: pooled effects, player and
 * enemy bullets, three helicopters, four enemy types, the managers object and the translation
 * dictionary. Each builder creates a GameObject through Make and sets up its components in Add
 * callbacks. It then passes the object to Host.MakeAsset and, for pooled kinds, returns the
 * PoolObject it adds afterwards. Results land in public static fields that Scenes reads while
 * building scenes, so Build has to run first. Inside the callback the effects come before the
 * bullets, because Bullet copies HitFx or Explosion into each bullet it makes.
 */
using System.Collections.Generic;
using UnityEngine;
using static Play.Make;

namespace Play
{
    /// <summary>The project's prefabs and resources, built once and kept as assets.</summary>
    static class Assets
    {
        /// <summary>
        /// Root object for the ad, store and portal managers; Scenes.Menu hands it to its
        /// ManagersLoader.
        /// </summary>
        public static GameObject Managers;
        /// <summary>
        /// Player helicopters in unlock order; Scenes.Hangar derives price and lock state from each
        /// index, and the mission scene's heliRef is index 0.
        /// </summary>
        public static GameObject[] Helis;
        /// <summary>
        /// Pooled effects; HitFx and Explosion double as the impact effects that Bullet hands to
        /// bullets.
        /// </summary>
        public static PoolObject HitFx, Explosion, AirStrike, HeliDestroyFx;
        /// <summary>
        /// Pooled enemy prefabs that the mission waves built in Scenes spawn.
        /// </summary>
        public static PoolObject GroundGun, GroundCannon, AirTracker, VeteranEmp;

        public static void Build()
        {
            Host.Build(() =>
            {
                // HitFx and Explosion must exist before any Bullet call, since Bullet reads them
                // into hitFx; if they were built later, the static fields would still be null when
                // read.
                HitFx = Effect("HitFx", 0.3f);
                Explosion = Effect("Explosion", 1f);
                // Explosion gets an AudioClipChooser that uses an AudioSource on the same object
                // and two clips to choose from.
                Add<AudioClipChooser>(Explosion.gameObject, a =>
                {
                    a.audioSource = Explosion.gameObject.AddComponent<AudioSource>();
                    a.clips = new[] { Clip("explosion1"), Clip("explosion2") };
                });
                AirStrike = Effect("AirStrike", 1f);
                HeliDestroyFx = Effect("HeliDestroyFx", 2f);

                // Player weapons hit layers 9 and 10: (1 << 9) | (1 << 10) = 512 + 1024 = 1536.
                int enemyMask = (1 << EnemyLayer) | (1 << GroundLayer);
                PoolObject gunBullet = Bullet("GunBullet", 2, 10, enemyMask, false);
                // The missile adds area damage, radiusDamage 20 within radius 3, on top of its
                // direct damage of 40; the other bullets leave both at 0.
                PoolObject missile = Bullet("Missile", 1.5f, 40, enemyMask, false, 20, 3);
                // Adds the trail child to the missile prefab itself; the returned reference is the
                // same object, so nothing needs reassigning.
                Missile(missile);
                PoolObject tracking = Bullet("TrackingMissile", 1.5f, 50, enemyMask, false);
                // All three helicopters share the same three bullet prefabs and differ only in
                // movement speed and health.
                Helis = new[]
                {
                    Heli("Heli1", 5, 100, gunBullet, missile, tracking),
                    Heli("Heli2", 6, 150, gunBullet, missile, tracking),
                    Heli("Heli3", 8, 200, gunBullet, missile, tracking),
                };

                // Enemy bullets hit only the player layer: 1 << 8 = 256.
                int playerMask = 1 << PlayerLayer;
                // Each enemy gets its own bullet prefab, followed by health and speed; GroundGun
                // has health 30 and speed 3, so Enemy sets its reward to 30 / 2 = 15.
                GroundGun = Enemy("GroundGun", EnemyController.EnemyType.ground, EnemyWeapon.WeaponType.gun,
                    Bullet("EnemyGunBullet", 1, 2, playerMask, true), 30, 3, EnemyWeapon.AttackType.moveShoot);
                GroundCannon = Enemy("GroundCannon", EnemyController.EnemyType.ground, EnemyWeapon.WeaponType.cannon,
                    Bullet("CannonShell", 1, 8, playerMask, true), 50, 2, EnemyWeapon.AttackType.stayShoot);
                AirTracker = Enemy("AirTracker", EnemyController.EnemyType.air, EnemyWeapon.WeaponType.tracker,
                    Bullet("TrackerRocket", 1, 8, playerMask, true), 40, 4, EnemyWeapon.AttackType.moveShoot);
                // The EMP shell deals 0 damage; with enemy true it still gets the enemy tag and
                // HitFx on impact.
                VeteranEmp = Enemy("VeteranEmp", EnemyController.EnemyType.veteran, EnemyWeapon.WeaponType.empCannon,
                    Bullet("EmpShell", 1, 0, playerMask, true), 60, 2, EnemyWeapon.AttackType.stayShoot);

                // Managers and the dictionary are plain GameObjects, not pooled; the dictionary is
                // also registered with Resources under the name Dictionary.
                Managers = ManagersPrefab();
                Host.MakeAsset(Managers);
                GameObject dictionary = Dictionary();
                Host.MakeAsset(dictionary);
                Resources.Register("Dictionary", dictionary);
            });
        }

        /// <summary>
        /// Builds a pooled effect from an empty particle system whose DestroyMe timeout ends each
        /// use: 0.3 for HitFx, 1 for Explosion and AirStrike, 2 for HeliDestroyFx.
        /// </summary>
        static PoolObject Effect(string name, float timeout)
        {
            GameObject go = Obj(name);
            go.AddComponent<ParticleSystem>();
            Add<DestroyMe>(go, d => d.timeout = timeout);
            Host.MakeAsset(go);
            return go.AddComponent<PoolObject>();
        }

        /// <summary>
        /// Builds a pooled bullet. With enemy true the shot is tagged enemy and uses the small
        /// HitFx; player shots use Explosion. The hit sound is a clip named after the bullet plus
        /// Hit, e.g. GunBulletHit. radiusDamage and radius default to 0, which leaves area damage
        /// off.
        /// </summary>
        static PoolObject Bullet(string name, float speed, int damage, int mask, bool enemy, int radiusDamage = 0, int radius = 0)
        {
            GameObject go = Obj(name);
            if (enemy) go.tag = "enemy";
            Add<HeliBullet>(go, b =>
            {
                b.speed = speed;
                b.damage = damage;
                b.mask = mask;
                b.radiusDamage = radiusDamage;
                b.radius = radius;
                b.hitFx = enemy ? HitFx : Explosion;
                b.hitSfx = Clip(name + "Hit");
            });
            Host.MakeAsset(go);
            return go.AddComponent<PoolObject>();
        }

        /// <summary>A trail that stays behind a missile's impact until its own timer hides it.</summary>
        static PoolObject Missile(PoolObject missile)
        {
            // The trail is a child of the missile prefab, so every pooled copy of the missile
            // carries one.
            GameObject trail = Obj("Trail", missile.transform);
            trail.AddComponent<ParticleSystem>();
            HeliBullet b = missile.GetComponent<HeliBullet>();
            b.extraFX = trail.transform;
            // Add returns the component it created, so the same DestroyMe, timeout 0.5, is both
            // attached to the trail and stored on the bullet.
            b.destroyExtraFx = Add<DestroyMe>(trail, d => d.timeout = 0.5f);
            return missile;
        }

        /// <summary>
        /// Builds one helicopter prefab. It sits on the player layer with tag Player and a 3x3x3
        /// box collider, and has a rotor, a hidden shield and three muzzles. It carries a
        /// HeliController holding three HeliWeapon components, plus five HeliSpecial components.
        /// move fills both movement axes, e.g. Heli3 gets (8, 8).
        /// </summary>
        static GameObject Heli(string name, float move, int health, PoolObject gunBullet, PoolObject missile, PoolObject tracking)
        {
            GameObject h = Obj(name);
            h.tag = "Player";
            h.layer = PlayerLayer;
            Add<BoxCollider>(h, c => c.size = new Vector3(3, 3, 3));
            h.AddComponent<AudioSource>();
            // The rotor sits one unit above a Model child and gets a Flap whose throll is (0, 30,
            // 0).
            GameObject rotor = Obj("Rotor", Obj("Model", h.transform).transform, 0, 1);
            rotor.AddComponent<MeshRenderer>();
            Add<Flap>(rotor, f => f.throll = new Vector3(0, 30, 0));
            // The shield starts inactive and is handed to HeliController as shieldGo.
            GameObject shield = Obj("Shield", h.transform);
            shield.SetActive(false);
            Transform gunMuzzle = Obj("GunMuzzle", h.transform, 0, -0.5f, -1).transform;
            // Both missile weapons share this one array of left and right muzzle points.
            Transform[] missileMuzzles = { Obj("MuzzleLeft", h.transform, -1, -0.5f).transform, Obj("MuzzleRight", h.transform, 1, -0.5f).transform };
            Add<HeliController>(h, hc =>
            {
                hc.movement = new Vector2(move, move);
                hc.health = health;
                // The controller uses the same 1536 mask as player bullets: enemy and ground
                // layers.
                hc.mask = (1 << EnemyLayer) | (1 << GroundLayer);
                hc.shieldGo = shield;
                // After the muzzles come frequency, clip, jamSpeed and cool-down speed. The gun's
                // clip of 0 turns its ammo check off, while the missile holds 4 and the tracker 2.
                hc.gun = Weapon(h, HeliWeapon.WeaponType.gun, gunBullet, KeyCode.Space, new[] { gunMuzzle }, 0.05f, 0, 0.05f, 0.02f);
                hc.missile = Weapon(h, HeliWeapon.WeaponType.missile, missile, KeyCode.X, missileMuzzles, 0.3f, 4, 1, 0.01f);
                hc.trackerMissile = Weapon(h, HeliWeapon.WeaponType.trackinMissile, tracking, KeyCode.C, missileMuzzles, 0.3f, 2, 1, 0.01f);
            });
            // One HeliSpecial per entry, each with its own number key and value, e.g. shield on
            // Alpha1 with 3 and repair on Alpha5 with 0.25.
            var keys = new Dictionary<HeliSpecial.SpecialType, (KeyCode, float)>
            {
                { HeliSpecial.SpecialType.shield, (KeyCode.Alpha1, 3) },
                { HeliSpecial.SpecialType.call, (KeyCode.Alpha2, 0) },
                { HeliSpecial.SpecialType.allin, (KeyCode.Alpha3, 0) },
                { HeliSpecial.SpecialType.antiRadar, (KeyCode.Alpha4, 5) },
                { HeliSpecial.SpecialType.repair, (KeyCode.Alpha5, 0.25f) },
            };
            // Add runs its callback before returning, so each lambda reads k for its own entry.
            foreach (var k in keys)
                Add<HeliSpecial>(h, s => { s.type = k.Key; s.fireKey = k.Value.Item1; s.value = k.Value.Item2; });
            Host.MakeAsset(h);
            return h;
        }

        /// <summary>
        /// Adds one HeliWeapon to the helicopter and sets it from the arguments. checkAmmo follows
        /// clip &gt; 0, only the trackinMissile type can track, and every weapon gets trackTimeOut
        /// 1. The shot sound is named after the enum value plus Shot, e.g. missileShot.
        /// </summary>
        static HeliWeapon Weapon(GameObject h, HeliWeapon.WeaponType type, PoolObject bullet, KeyCode key, Transform[] muzzles,
            float frequency, int clip, float jamSpeed, float coolDown) =>
            Add<HeliWeapon>(h, w =>
            {
                w.weaponType = type;
                w.bullet = bullet;
                w.fireKey = key;
                w.muzzlePoints = muzzles;
                w.frequency = frequency;
                w.ammoClip = clip;
                w.checkAmmo = clip > 0;
                w.canTrack = type == HeliWeapon.WeaponType.trackinMissile;
                w.trackTimeOut = 1;
                w.jamSpeed = jamSpeed;
                w.coolDownSpeed = coolDown;
                w.shootSfx = Clip(type + "Shot");
            });

        /// <summary>
        /// Builds a pooled enemy on the enemy layer with the enemy tag, a 2x2x2 box collider and an
        /// Animator holding a StateTest behaviour. Its weapon gets a Model, Turret, Cannon, Muzzle
        /// chain. A camera-facing health bar sits two units up. The reward is health / 2 in integer
        /// division, e.g. 50 gives 25 for GroundCannon.
        /// </summary>
        static PoolObject Enemy(string name, EnemyController.EnemyType type, EnemyWeapon.WeaponType weapon, PoolObject bullet,
            int health, float speed, EnemyWeapon.AttackType attack)
        {
            GameObject e = Obj(name);
            e.tag = "enemy";
            e.layer = EnemyLayer;
            Add<BoxCollider>(e, c => c.size = new Vector3(2, 2, 2));
            Add<Animator>(e, a => a.behaviours.Add(new StateTest()));
            Transform turret = Obj("Turret", Obj("Model", e.transform).transform, 0, 1).transform;
            Transform cannon = Obj("Cannon", turret).transform;
            Transform muzzle = Obj("Muzzle", cannon, 0, 0, 1).transform;
            Transform healthBar = Obj("HealthBar", e.transform, 0, 2).transform;
            healthBar.gameObject.AddComponent<FaceCamera>();
            Add<EnemyController>(e, ec =>
            {
                ec.type = type;
                ec.health = health;
                ec.speed = speed;
                ec.reward = health / 2;
                ec.healthT = healthBar;
                ec.explodeFx = Explosion;
            });
            // Every enemy weapon shares frequency 0.5, clip size 3, reload time 2 and aim speed 2.
            // Only the gun type gets a targeting timeout of 0; all other types get 0.8.
            Add<EnemyWeapon>(e, w =>
            {
                w.type = weapon;
                w.bullet = bullet;
                w.attackType = attack;
                w.muzzlePoints = new[] { muzzle };
                w.frequency = 0.5f;
                w.clipSize = 3;
                w.reloadTime = 2;
                w.aimSpeed = 2;
                w.targetingTimeout = weapon == EnemyWeapon.WeaponType.gun ? 0 : 0.8f;
                w.turret = turret;
                w.cannon = cannon;
                // The shot sound is named after the enemy, e.g. GroundGunShot.
                w.shootSfx = Clip(name + "Shot");
            });
            Host.MakeAsset(e);
            return e.AddComponent<PoolObject>();
        }

        /// <summary>
        /// Builds the managers object. It holds the ad manager with one provider list per ad kind
        /// plus key, zone and banner settings, and the store manager mapping five item ids to store
        /// ids. It also holds the portal manager's bundle, developer and page settings.
        /// </summary>
        static GameObject ManagersPrefab()
        {
            GameObject m = Obj("Managers");
            Add<AdManager>(m, a =>
            {
                a.BazaarBannerAdTypesArr = new[] { AdTypes.Adad };
                a.BazaarFullScreenAdTypesArr = new[] { AdTypes.Admob, AdTypes.Chartboost };
                a.BazaarVideoAdTypesArr = new[] { AdTypes.Tapsell };
                a.TapsellKey = "tapsell-key-heli";
                a.TapsellZoneId = "zone-rewarded-coins";
                a.BannerOnTop = true;
            });
            // ItemId values are the strings Scenes.Menu passes to StoreController.BuyItem; heli3
            // is also the purchaseId Scenes.Hangar gives the last helicopter.
            Add<StoreManager>(m, s => s.ProductsArr = new[]
            {
                new ProductData { ItemId = "coin1", BazaarId = "com.example.heli.coin1" },
                new ProductData { ItemId = "coin2", BazaarId = "com.example.heli.coin2" },
                new ProductData { ItemId = "coin3", BazaarId = "com.example.heli.coin3" },
                new ProductData { ItemId = "removead", BazaarId = "com.example.heli.removead" },
                new ProductData { ItemId = "heli3", BazaarId = "com.example.heli.heli3" },
            });
            Add<PortalManager>(m, p =>
            {
                p.BazzarBundleIdentifier = "com.example.heli";
                p.BazaarDeveloperId = "example-studio";
                p.FacebookPage = "https://facebook.example/heli";
            });
            return m;
        }

        /// <summary>Sentences for the keys the code translates: the Persian key itself, then English.</summary>
        static readonly string[,] Sentences =
        {
            { "ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ", "Not enough coins" },
            { "ﺪﯿﻨﻛ ﺎﺷﺎﻤﺗ ﺎﻬﺘﻧﺍ ﺎﺗ ﺍﺭ ﻮﺋﺪﯾﻭ ﻪﻜﺳ ﺖﻓﺎﯾﺭﺩ ىﺍﺮﺑ", "Watch the video to the end\\nto get the coins" },
            { "ﻪﻜﺒﺷ ﺎﺑ ﻁﺎﺒﺗﺭﺍ ﺭﺩ ﺎﻄﺧ", "No network connection" },
            { "ﺪﯿﻨﻛ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ", "Please try again later" },
            { "! ﺪﺷﺎﺑ ﻩﺪﺷ ﺯﺎﺑ ﺪﯾﺎﺑ ﻞﺒﻗ ﻪﻠﺣﺮﻣ", "Finish the mission before it first!" },
        };

        /// <summary>Button labels: the English key, shaped Persian, then English.</summary>
        static readonly string[,] Labels =
        {
            { "Play", "بازی" }, { "Store", "فروشگاه" }, { "Hangar", "آشیانه" }, { "Back", "بازگشت" },
        };

        /// <summary>
        /// Builds the translation object with Persian as the current language. A Sentences row uses
        /// its first column as key and as Persian text, and its second as English. A Labels row
        /// uses the English word as key and as English text, and runs the second column through
        /// Persian.Convert for the Persian text. Translated captions in Scenes such as Play, Store,
        /// Hangar and Back match these keys.
        /// </summary>
        static GameObject Dictionary()
        {
            GameObject d = Obj("Dictionary");
            Add<LanguageManager>(d, lm =>
            {
                lm.fonts = new[] { new Font { name = "PersianFont" }, new Font { name = "EnglishFont" } };
                lm.currentLanguage = LanguageManager.Language.FA;
                for (int i = 0; i < Sentences.GetLength(0); i++)
                {
                    var s = new LanguageManager.Sentence { key = Sentences[i, 0] };
                    s.translates.Add(new LanguageManager.Sentence.Translate { translate = Sentences[i, 0], language = LanguageManager.Language.FA });
                    s.translates.Add(new LanguageManager.Sentence.Translate { translate = Sentences[i, 1], language = LanguageManager.Language.EN });
                    lm.sentences.Add(s);
                }
                for (int i = 0; i < Labels.GetLength(0); i++)
                {
                    var s = new LanguageManager.Sentence { key = Labels[i, 0] };
                    // Only this loop converts text; Sentences rows are stored exactly as written.
                    s.translates.Add(new LanguageManager.Sentence.Translate { translate = Skill.Framework.Text.Persian.Convert(Labels[i, 1]), language = LanguageManager.Language.FA });
                    s.translates.Add(new LanguageManager.Sentence.Translate { translate = Labels[i, 0], language = LanguageManager.Language.EN });
                    lm.sentences.Add(s);
                }
            });
            return d;
        }
    }
}
