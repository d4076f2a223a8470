using System.Collections.Generic;
using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Puts crystals from a prefab near the player, reusing the hidden ones.
    /// </summary>
    public class SpawnNearThePlayer : MonoBehaviour
    {
        [SerializeField]
        private GameObject crystalPrefab;

        private readonly List<GameObject> crystals = new List<GameObject>();

        /// <summary>
        /// Each crystal at a random x within ±range of the player, at the player's height.
        /// </summary>
        public void SpawnNearPlayer(int count, float range)
        {
            Vector3 playerPosition = PlayerController.CurrentPlayer.transform.position;
            for (int i = 0; i < count; i++)
            {
                GameObject crystal = crystals.Find(item => !item.activeSelf);
                if (!crystal)
                {
                    crystal = Instantiate(crystalPrefab, transform);
                    crystals.Add(crystal);
                }
                crystal.transform.position = new Vector3(playerPosition.x + Random.Range(-range, range), playerPosition.y, playerPosition.z);
                crystal.SetActive(true);
            }
        }

        public void DeactivateAll()
        {
            foreach (GameObject crystal in crystals)
            {
                crystal.SetActive(false);
            }
        }
    }
}
