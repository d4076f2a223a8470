/*
 * Checks the weapons save, reading each state back through a newly loaded WeaponsDataHandler. Also
 * checks that a save with another file version, or one cut in half, gives the default weapons, and
 * how ConstraintCoord2D clamps and samples points.
 */
using System;
using System.IO;
using System.Linq;
using OBTAVEL_Prototype;
using Platformer;
using Platformer.Attack;
using UnityEngine;
using Xunit;

public class GameSavesTests : EngineTest
{
    /// <summary>
    /// A new handler on each call, so every check reads the saved data afresh instead of one
    /// object's state.
    /// </summary>
    static WeaponsDataHandler LoadedWeapons() => new GameObject("Weapons").AddComponent<WeaponsDataHandler>().LoadWeapons();

    [Fact]
    public void WeaponsStartWithTheMachineGunAndSaveUnlockAndEquip()
    {
        Assert.Equal(AttackType.MachineGun, LoadedWeapons().GetCurrWeaponID());
        Assert.Equal(new[] { AttackType.MachineGun }, Enum.GetValues<AttackType>().Where(SaveManager.IsUnlockWeapon));
        // Equipping the still-locked shotgun changes nothing. Once the shotgun is unlocked,
        // equipping it is saved.
        SaveManager.EquipWeapon(AttackType.Shotgun);
        Assert.Equal(AttackType.MachineGun, LoadedWeapons().GetCurrWeaponID());
        SaveManager.UnlockWeapon(AttackType.Shotgun);
        SaveManager.EquipWeapon(AttackType.Shotgun);
        var loaded = LoadedWeapons();
        Assert.Equal(AttackType.Shotgun, loaded.GetCurrWeaponID());
        Assert.Equal(new[] { AttackType.MachineGun, AttackType.Shotgun }, Enum.GetValues<AttackType>().Where(loaded.IsUnlock));
    }

    [Fact]
    public void AnotherFileVersionOrABrokenFileGivesTheDefaults()
    {
        SaveManager.UnlockWeapon(AttackType.Howitzer);
        SaveManager.EquipWeapon(AttackType.Howitzer);
        // The save file written by the calls above, under this name in the data folder.
        string path = Path.Combine(Application.persistentDataPath, "dfgGDRhgfgth345t5ge4t54");
        string saved = File.ReadAllText(path);
        // Changing the version from 19 to 18 makes the loader fall back to the defaults: machine
        // gun equipped, howitzer locked. Cutting the file in half does the same.
        File.WriteAllText(path, saved.Replace("fileVersion=\"19\"", "fileVersion=\"18\""));
        var loaded = LoadedWeapons();
        Assert.Equal((AttackType.MachineGun, false), (loaded.GetCurrWeaponID(), loaded.IsUnlock(AttackType.Howitzer)));
        File.WriteAllText(path, saved.Substring(0, saved.Length / 2));
        loaded = LoadedWeapons();
        Assert.Equal((AttackType.MachineGun, false), (loaded.GetCurrWeaponID(), loaded.IsUnlock(AttackType.Howitzer)));
    }

    [Fact]
    public void RangeKeepsValuesInside()
    {
        // x is kept within 0 to 10 and y within -2 to 2. ClampVerific by ref clamps in place,
        // returning true for 5, which is inside, and false for -1, which becomes 0.
        var range = new ConstraintCoord2D(0, 10, -2, 2);
        Assert.Equal(new Vector2(0, 2), range.Clamp(new Vector2(-5, 7)));
        Assert.Equal(new Vector2(10, -2), range.ClampVerific(new Vector2(12, -9)));
        var position = new Vector2(12, 1);
        range.ClampVerific(ref position);
        Assert.Equal(new Vector2(10, 1), position);
        float inside = 5, outside = -1;
        Assert.True(range.xAxis.ClampVerific(ref inside));
        Assert.False(range.xAxis.ClampVerific(ref outside));
        Assert.Equal((5f, 0f), (inside, outside));
        // A hundred random points all fall inside both ranges.
        for (int i = 0; i < 100; i++)
        {
            var random = range.GetRandom();
            Assert.InRange(random.x, 0, 10);
            Assert.InRange(random.y, -2, 2);
        }
    }
}
