using Platformer;
using Platformer.Attack;
using UnityEngine;

namespace OBTAVEL_Prototype
{
    /// <summary>
    /// The saves: weapons through a WeaponsDataHandler kept across scenes, the bombshells through
    /// PlayerPrefs.
    /// </summary>
    public static class SaveManager
    {
        private const string BombshelsKey = "TotalBombshels";

        private static WeaponsDataHandler weapons;

        /// <summary>
        /// The handler, made again (and loaded) if it is missing or was destroyed.
        /// </summary>
        private static WeaponsDataHandler Weapons
        {
            get
            {
                if (!weapons)
                    Init();
                return weapons;
            }
        }

        public static void Init()
        {
            if (!weapons)
            {
                var handlerObject = new GameObject("WeaponsDataHandler");
                Object.DontDestroyOnLoad(handlerObject);
                weapons = handlerObject.AddComponent<WeaponsDataHandler>();
            }
            weapons.LoadWeapons();
        }

        public static int GetTotalBombshels() => PlayerPrefs.GetInt(BombshelsKey, 0);

        public static void SetTotalBombshels(int amount) => PlayerPrefs.SetInt(BombshelsKey, amount);

        public static bool IsUnlockWeapon(AttackType weapon) => Weapons.IsUnlock(weapon);

        public static void UnlockWeapon(AttackType weapon) => Weapons.UnlockWeapon(weapon).SaveWeapons();

        /// <summary>
        /// A locked weapon is not equipped.
        /// </summary>
        public static void EquipWeapon(AttackType weapon) => Weapons.EquipWeapon(weapon).SaveWeapons();
    }
}
