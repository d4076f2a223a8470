/*
 * Holds the player's weapon list and equipped weapon in one WeaponsData object and persists it as
 * XML under Application.persistentDataPath. LoadWeapons (or CreateDefaultFile) must run first,
 * since every query and equip method dereferences playerWeaponsData. Loading keeps the stored data
 * only when it parses and its version matches; otherwise it rebuilds the defaults in memory.
 * Public mutators return this, so calls chain, e.g. LoadWeapons().UnlockWeapon(x).SaveWeapons().
 * Subclasses react to a changed equipped weapon through EquipWeaponObject.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Collections.Generic;
namespace Platformer.Attack
{
    // Добавляем и записываем оружие
    public class WeaponsDataHandler : MonoBehaviour
    {
        #region params

        // Чтобы данные не переписать
        protected const int currentFileVersion = 19;
        /// <summary>
        /// Null until LoadWeapons or CreateDefaultFile assigns it.
        /// </summary>
        protected WeaponsData playerWeaponsData; // Основной класс с которым осуществляем все операции(и заполненние и считывание)

        /// <summary>
        /// Relative name, joined with Application.persistentDataPath by both SaveWeapons and
        /// LoadWeapons.
        /// </summary>
        const string fileName = "dfgGDRhgfgth345t5ge4t54"; // имя файла (просто название)

        // Contains weapons class information
        [System.Serializable]
        [XmlRoot("PlayerWeaponsData")]
        public class WeaponsData
        {
            /// <summary>
            /// Compared for equality with currentFileVersion on load. Any other value, older or
            /// newer, discards the stored weapons.
            /// </summary>
            [XmlAttribute] public int fileVersion;
            [XmlAttribute] public AttackType currEquipWeapon;
            /// <summary>
            /// XmlElement on a list writes each entry as a repeated "Weapons" element directly
            /// under the root, with no wrapping container element.
            /// </summary>
            [XmlElement("Weapons")] public List<WeaponStats> playerWeapons; // Weapons collection

        }

        // Weapon characteristics
        [System.Serializable]
        public class WeaponStats
        {
            /// <summary>
            /// These defaults also describe the detached object GetWeaponStats returns for a type
            /// with no entry.
            /// </summary>
            [XmlAttribute] public AttackType name = AttackType.None;
            [XmlAttribute] public float damage = 10; // 4/100
            [XmlAttribute] public bool canEquip = false;
            [XmlAttribute] public float ammUsage = 0;
        }
        #endregion
        #region Подготовка данных при запуске игры
        public AttackType GetCurrWeaponID() => playerWeaponsData.currEquipWeapon;

        // Временная функция чтобы запросить чтобы выдавать или нет
        public bool IsUnlock(AttackType weapon) => GetWeaponStats(weapon).canEquip;

        // Функция для разблокировки нового оружия
        public WeaponsDataHandler UnlockWeapon(AttackType weaponName)
        {
            // For a type with no entry, the flag lands on a detached object that is neither kept
            // in the list nor saved.
            GetWeaponStats(weaponName).canEquip = true;
            return this;
        }

        // Установка оружия текущим и отображение
        public WeaponsDataHandler EquipWeapon(AttackType weaponName)
        {
            // Re-equipping the current weapon returns early and does not call EquipWeaponObject
            // again.
            if (weaponName == playerWeaponsData.currEquipWeapon) return this;

            // Locked weapons and types with no entry leave the choice unchanged, because the
            // fallback stats have canEquip false.
            if (IsUnlock(weaponName))
            {
                playerWeaponsData.currEquipWeapon = weaponName;
                EquipWeaponObject();
            }
            return this;
        }
        /// <summary>
        /// Called only after currEquipWeapon has changed. The base version does nothing.
        /// </summary>
        protected virtual void EquipWeaponObject() { }


        /// <summary>
        /// Linear search in which the first matching name wins if there are duplicates. With no
        /// match it returns a new WeaponStats (None, damage 10, locked, ammUsage 0). Example:
        /// IsUnlock(AttackType.None) on the default data finds no None entry and gets false.
        /// </summary>
        protected WeaponStats GetWeaponStats(AttackType weaponName)
        {
            foreach (var weapon in playerWeaponsData.playerWeapons)
                if (weapon.name == weaponName) return weapon;
            return new WeaponStats();
        }


        // Запись данных
        public WeaponsDataHandler SaveWeapons()
        {
            string pathFile = Path.Combine(Application.persistentDataPath, fileName);
            XmlSerializer serializer = new XmlSerializer(typeof(WeaponsData));

            TextWriter textWriter = null;
            // Exceptions reach the caller only after the finally block has closed the writer.
            try
            {
                // Passing false for append truncates and overwrites any existing file. The text is
                // written as ASCII.
                textWriter = new StreamWriter(pathFile, false, System.Text.Encoding.ASCII);
                serializer.Serialize(textWriter, playerWeaponsData);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The writer stays null when the StreamWriter constructor itself throws, so there
                // is nothing to close.
                if (textWriter != null)
                {
                    textWriter.Close();
                }
            }
            return this;
        }


        // Считываем данные / Если нет то переписываем данные
        public WeaponsDataHandler LoadWeapons()
        {
            string pathFile = Path.Combine(Application.persistentDataPath, fileName);

            if (File.Exists(pathFile))
            {
                // Every failure is swallowed here, including malformed XML. That also covers a
                // null result from the as cast, which throws when fileVersion is read. Each such
                // case falls through to the defaults.
                try
                {
                    // create and read load file
                    XmlSerializer serializer = new XmlSerializer(typeof(WeaponsData));
                    FileStream dataFileStream = new FileStream(pathFile, FileMode.Open);
                    // DTDs are prohibited and there is no resolver, so the file can't pull in
                    // external entities. The reader closes the file also when reading throws.
                    XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = true };
                    // With CloseInput set, disposing the reader also closes dataFileStream.
                    using (XmlReader xmlReader = XmlReader.Create(dataFileStream, readerSettings))
                        playerWeaponsData = serializer.Deserialize(xmlReader) as WeaponsData;
                    dataFileStream.Close();

                    // Если старая чтобы записать новые данные
                    if (playerWeaponsData.fileVersion == currentFileVersion)
                        return this;

                }
                catch { }
            }

            // If create new file(cause new new) or update(cause not == current version)
            CreateDefaultFile();
            // The rebuilt defaults live only in memory until SaveWeapons is called.
            return this;
        }


        /// <summary>
        /// Replaces playerWeaponsData with six fixed entries and does not touch the file on disk.
        /// </summary>
        protected void CreateDefaultFile()
        {
            // MachineGun is both the equipped weapon and the only entry created unlocked, which
            // keeps the equipped weapon consistent with canEquip.
            playerWeaponsData = new WeaponsData
            {
                fileVersion = currentFileVersion,
                currEquipWeapon = AttackType.MachineGun
            };


            List<WeaponStats> playerWeapons = new List<WeaponStats>();
            WeaponStats weaponStats;

            weaponStats = new WeaponStats
            {
                name = AttackType.MachineGun,
                damage = 30,
                canEquip = true,
                ammUsage = .05f
            };
            playerWeapons.Add(weaponStats);

            weaponStats = new WeaponStats
            {
                name = AttackType.Shotgun,
                damage = 35,
                canEquip = false,
                ammUsage = .12f
            };
            playerWeapons.Add(weaponStats);

            weaponStats = new WeaponStats
            {
                name = AttackType.Howitzer,
                damage = 70,
                canEquip = false,
                ammUsage = .12f
            };
            playerWeapons.Add(weaponStats);

            weaponStats = new WeaponStats
            {
                name = AttackType.Flamethrower,
                damage = 30,
                canEquip = false,
                ammUsage = .06f
            };
            playerWeapons.Add(weaponStats);

            weaponStats = new WeaponStats
            {
                name = AttackType.LaserGun,
                damage = 23,
                canEquip = false,
                ammUsage = 0.04f
            };
            playerWeapons.Add(weaponStats);

            weaponStats = new WeaponStats
            {
                name = AttackType.Accelerator,
                damage = 39,
                canEquip = false,
                ammUsage = -0.045f
            };
            playerWeapons.Add(weaponStats);

            // Assigned last, so the object is complete before any other method reads the list.
            playerWeaponsData.playerWeapons = playerWeapons;
        }

        #endregion
    }
}
