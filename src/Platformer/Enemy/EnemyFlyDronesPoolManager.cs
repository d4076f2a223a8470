using System;
using System.Collections.Generic;
using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// Spawns flying drones (a prefab with a StatsSystem) one by one at its position, and tells
    /// when every drone it spawned is dead.
    /// </summary>
    public class EnemyFlyDronesPoolManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject dronePrefab;
        [SerializeField]
        private float spawnInterval = 0.5f;

        public event Action OnDieAllDrones;

        private readonly List<StatsSystem> drones = new List<StatsSystem>();
        private int dronesToSpawn;
        private bool isRemoving;
        private bool isKillOnRemove;

        /// <summary>
        /// isAgression: true for a turret fight's wave that goes straight at the player, false for
        /// a boss's escort; the plain drone prefab flies the same either way.
        /// </summary>
        public void ActivateDrone(int count, bool isAgression)
        {
            dronesToSpawn += count;
            if (dronesToSpawn > 0 && !IsInvoking(nameof(SpawnNext)))
            {
                InvokeRepeating(nameof(SpawnNext), 0f, spawnInterval);
            }
        }

        public bool IsCanSpawnMore() => dronesToSpawn > 0;

        /// <summary>
        /// Cancels the spawning and, after the delay, takes every live drone away (killed through its
        /// StatsSystem first when isKill); then OnDieAllDrones fires once.
        /// </summary>
        public void DeactivateAllDrones(bool isKill, float delay)
        {
            dronesToSpawn = 0;
            CancelInvoke(nameof(SpawnNext));
            isKillOnRemove = isKill;
            if (delay > 0f)
            {
                Invoke(nameof(RemoveAllDrones), delay);
            }
            else
            {
                RemoveAllDrones();
            }
        }

        private void RemoveAllDrones()
        {
            isRemoving = true;
            foreach (StatsSystem drone in drones.ToArray())
            {
                if (isKillOnRemove)
                {
                    drone.KillSelf();
                }
                Destroy(drone.gameObject);
            }
            drones.Clear();
            isRemoving = false;
            OnDieAllDrones?.Invoke();
        }

        private void SpawnNext()
        {
            if (dronesToSpawn == 0)
            {
                CancelInvoke(nameof(SpawnNext));
                return;
            }
            dronesToSpawn--;
            StatsSystem drone = Instantiate(dronePrefab).GetComponent<StatsSystem>();
            drone.transform.position = transform.position;
            drone.OnDied += Drone_OnDied;
            drones.Add(drone);
        }

        private void Drone_OnDied(StatsSystem drone)
        {
            drones.Remove(drone);
            Destroy(drone.gameObject);
            PlayerController.CurrentPlayer.playerSounds.EnemyDie();
            if (!isRemoving && dronesToSpawn == 0 && drones.Count == 0)
            {
                OnDieAllDrones?.Invoke();
            }
        }
    }
}
