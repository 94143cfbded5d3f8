/*
 * Plays missions through the Fresh helpers and checks combat: the player's tracker, gun and
 * missile, bullet damage and the boundary, enemy fire against health, the cannon mark and the EMP
 * jam, and the specials with their cooldowns. Time advances through Until, Run and Host.Frame.
 * Results are read off UI text, fill and colour, GUI draws, audio sources and static lists such as
 * HeliController.targets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class CombatTests
{
    /// <summary>
    /// The drawn width of the health bar serves as the measure of the player's health.
    /// </summary>
    static float HealthWidth() => GUI.Drawn.First(d => d.texture == "healthUI").rect.width;
    static AudioSource Empty() => Fresh.Find<AudioSource>("emptyAudioSource");

    [Fact]
    public void PlayerWeaponsHeatClipLockAndDamage()
    {
        HeliController hc = Fresh.Mission(1, true);
        Assert.True(Fresh.Until(() => HeliController.targets.Count > 0, 5));
        // A pull before any lock leaves the ammo at 2 and draws the tracking crosshair; once a
        // target is locked, a pull spends a round.
        Fresh.Run("TrackerButton.triggerPull");
        Assert.Equal("2", TextOf("TrackerAmmo"));
        Assert.Contains(GUI.Drawn, d => d.texture == "trackCrosshair");
        Assert.True(Fresh.Until(() => HeliController.targets.Any(t => t.locked), 5));
        Fresh.Run("TrackerButton.triggerPull");
        Assert.NotEqual("2", TextOf("TrackerAmmo"));

        Image gun = HeliGeneral.getWeaponUI1();
        // Held fire drives the gun fill to 0.95, which then drops below 0.9 within 0.3 s with the
        // key still down and is 0 by 1.5 s after release.
        Input.SetKey(KeyCode.Space, true);
        Assert.True(Fresh.Until(() => gun.fillAmount >= 0.95f, 3));
        Fresh.Run("wait 0.3");
        Assert.True(gun.fillAmount < 0.9f);
        Input.SetKey(KeyCode.Space, false);
        Fresh.Run("wait 1.5");
        Assert.Equal(0, gun.fillAmount);

        // Four pulls empty the missile clip, and a fifth plays the empty sound, which is stopped
        // beforehand so that a new play shows; the clip later refills to 4.
        for (int i = 0; i < 4; i++) Fresh.Run("MissileButton.triggerPull", "wait 0.3");
        Assert.Equal("0", TextOf("MissileAmmo"));
        Empty().Stop();
        Fresh.Run("MissileButton.triggerPull");
        Assert.True(Empty().isPlaying);
        Assert.True(Fresh.Until(() => TextOf("MissileAmmo") == "4", 10));
    }

    [Fact]
    public void BulletsDamageEnemiesByTheDamageLevelAndLeaveAtTheBoundary()
    {
        HeliController hc = Fresh.Mission(1, true);
        HeliGeneral.damageUpgrade = 5;
        Assert.True(Fresh.Until(() => HeliController.enemies.Any(e => e.type == EnemyController.EnemyType.ground), 5));
        EnemyController ground = HeliController.enemies.First(e => e.type == EnemyController.EnemyType.ground);
        Assert.True(Fresh.Until(() => Mathf.Abs(ground.transform.position.x) < 0.1f, 10));
        HeliBullet missile = PoolManager.Fetch(hc.missile.bullet, new Vector3(0, 10, 0), Quaternion.identity).GetComponent<HeliBullet>();
        // At damage level 5, a blast 2.5 units to the side leaves the ground enemy's health bar at
        // 10/30, about 0.333, and a gun burst then kills it.
        missile.destroy(ground.transform.position + new Vector3(2.5f, 0, 0));
        Assert.Equal(10 / 30f, ground.healthT.localScale.x, 3);
        Fresh.Run("GunButton.triggerPull", "GunButton.triggerRelease");
        Assert.True(Fresh.Until(ground.isDead, 2));

        // A gun bullet at z = 100 is past the boundary, so within 0.1 s it is back in the pool and
        // the next Fetch returns it.
        PoolObject far = PoolManager.Fetch(hc.gun.bullet, new Vector3(0, 5, 100), Quaternion.identity);
        Fresh.Run("wait 0.1");
        Assert.False(far.gameObject.activeSelf);
        Assert.Same(far, PoolManager.Fetch(hc.gun.bullet, Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void EnemyGunsFireInClipsAndCostHealthUntilTheFall()
    {
        HeliController hc = Fresh.Mission(1, true);
        float full = HealthWidth();
        var shots = new List<float>();
        var before = new HashSet<HeliBullet>();
        // Over 720 frames, note the time each new EnemyGunBullet appears; gaps under 0.7 s fall
        // within a clip and gaps over 1.9 s fall between clips.
        for (int frame = 0; frame < 60 * 12; frame++)
        {
            Host.Frame();
            var now = Object.FindObjectsOfType<HeliBullet>().Where(b => b.name.StartsWith("EnemyGunBullet")).ToHashSet();
            if (now.Except(before).Any()) shots.Add(Time.time);
            before = now;
        }
        var gaps = shots.Zip(shots.Skip(1), (a, b) => b - a).ToList();
        Assert.Contains(gaps, g => g < 0.7f);
        Assert.Contains(gaps, g => g > 1.9f);
        // Health is still full after all that fire and falls only once GodMode is off; after that,
        // god mode and the shield each block a 20-point hit.
        Assert.Equal(full, HealthWidth());
        MissionController.inst.GodMode = false;
        Assert.True(Fresh.Until(() => HealthWidth() < full, 15));
        MissionController.inst.GodMode = true;
        float health = HealthWidth();
        MissionController.hitPlayer(20);
        Fresh.Run("wait 0.1");
        Assert.Equal(health, HealthWidth());
        MissionController.inst.GodMode = false;
        Fresh.Run("click ShieldButton");
        MissionController.hitPlayer(20);
        Assert.True(hc.shieldGo.activeSelf);
        Fresh.Run("wait 0.1");
        Assert.Equal(health, HealthWidth());

        Fresh.Run("wait 3");
        Assert.False(hc.shieldGo.activeSelf);
        float y = hc.transform.position.y;
        // After a fatal hit, a later hit must not restart the stopped help call, and within 2.5 s
        // the helicopter falls more than 1 unit and the retry screen replaces the main UI.
        MissionController.hitPlayer(1000);
        AudioSource help = Fresh.Find<AudioSource>("helpAudioSource");
        help.Stop();
        MissionController.hitPlayer(10);
        Assert.False(help.isPlaying);
        Fresh.Run("wait 2.5");
        Assert.True(hc.transform.position.y < y - 1);
        Assert.True(Shown("retryGameUI"));
        Assert.False(Shown("mainUI"));
    }

    [Fact]
    public void CannonMarksThePlayerAndEmpJamsTheWeaponsForAWhile()
    {
        HeliController hc = Fresh.Mission(4, true);
        Assert.True(Fresh.Until(() => GUI.Drawn.Any(d => d.texture == "cannonLockedUI"), 20));
        Text ammo = HeliGeneral.getWeaponAmmoUI1();
        // An alpha under 0.5 on the ammo text and the shield button marks the jam, which must lift
        // again afterwards.
        Assert.True(Fresh.Until(() => ammo.color.a < 0.5f, 40));
        Assert.True(hc.isJammed());
        Assert.True(HeliGeneral.GetShieldUI().color.a < 0.5f);
        Assert.True(Fresh.Until(() => ammo.color.a == 1, 4));
    }

    [Fact]
    public void SpecialsWithTheirButtonsKeysAndCooldown()
    {
        HeliController hc = Fresh.Mission(42, true);
        Assert.True(Fresh.Until(() => HeliController.targets.Count > 0, 5));
        Fresh.Run("click AllInButton");
        Assert.All(HeliController.targets, t => Assert.True(t.locked));
        Assert.True(Fresh.Until(() => TextOf("MissileAmmo") != "4" && TextOf("TrackerAmmo") != "2", 1));

        EnemyController ground = null;
        // The ground enemy near x = 0 and past z = -12.5 must still be alive 2.5 s after the air
        // strike call and die soon after; a second call 5 s later is still cooling down.
        Assert.True(Fresh.Until(() => (ground = HeliController.enemies.FirstOrDefault(e => Mathf.Abs(e.transform.position.x) < 0.1f && e.transform.position.z < -12.5f)) != null, 15));
        Fresh.Run("click CallButton", "wait 2.5");
        Assert.False(ground.isDead());
        Assert.True(Fresh.Until(ground.isDead, 1));
        Fresh.Run("wait 5", "click CallButton");
        Assert.False(Fresh.Until(() => Object.FindObjectsOfType<PoolObject>().Any(p => p.name.StartsWith("AirStrike")), 4));

        Empty().Stop();
        Fresh.Run("click ShieldButton");
        Assert.True(hc.isShielded() && hc.shieldGo.activeSelf);
        // A second press while shielded plays the empty sound; the shield lasts about 3 s and
        // anti-radar about 5 s.
        Fresh.Run("click ShieldButton");
        Assert.True(Empty().isPlaying);
        Fresh.Run("wait 3.1");
        Assert.False(hc.isShielded());

        Fresh.Run("click AntiRadarButton");
        Assert.True(hc.isInvisible());
        Fresh.Run("wait 5.1");
        Assert.False(hc.isInvisible());

        float full = HealthWidth();
        MissionController.inst.GodMode = false;
        MissionController.hitPlayer(40);
        MissionController.inst.GodMode = true;
        // The widths trace health out of 80 with a repair of 20: 80 - 40 + 20 = 60 after the
        // button, then 60 - 40 + 20 = 40 after the Alpha5 key.
        Fresh.Run("click RepairButton");
        Assert.Equal(full * 60 / 80, HealthWidth(), 1);
        MissionController.inst.GodMode = false;
        MissionController.hitPlayer(40);
        MissionController.inst.GodMode = true;
        Fresh.Run("key Alpha5 0.1");
        Assert.Equal(full * 40 / 80, HealthWidth(), 1);

    }
}
