/*
 * Records each beaten planet as a PlayerPrefs flag and passes scene switches on to SceneLoader.
 */
using OBTAVEL_Prototype;
using SpaceMap;
using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// Saves the beaten bosses and leaves the level.
    /// </summary>
    public static class LoadPlatformer
    {
        public static void SetFinalPlanet(ProgresStates planet)
        {
            PlayerPrefs.SetInt(BeatenKey(planet), 1);
        }

        public static bool IsPlanetBeaten(ProgresStates planet) => PlayerPrefs.GetInt(BeatenKey(planet), 0) == 1;

        public static void SwitchSceneToSaveFrien(Scenes scene)
        {
            SceneLoader.Instance.SwitchToScene(scene);
        }

        /// <summary>
        /// Builds one key per enum value from its name; an unset key reads as 0, meaning not
        /// beaten.
        /// </summary>
        private static string BeatenKey(ProgresStates planet) => "BossBeaten." + planet;
    }
}
