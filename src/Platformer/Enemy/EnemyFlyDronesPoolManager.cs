using System;
using System.Collections.Generic;
using Platformer.Stats;
using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// Spawns flying drones (a prefab with a StatsSystem) one by one at its position, reusing the
    /// dead ones, and tells when every drone it spawned is dead.
    /// </summary>
    public class EnemyFlyDronesPoolManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject dronePrefab;
        [SerializeField]
        private float spawnInterval = 0.5f;

        public event Action OnDieAllDrones;

        private readonly List<StatsSystem> drones = new List<StatsSystem>();
        // One entry a drone still to spawn: its isAgression.
        private readonly Queue<bool> queue = new Queue<bool>();
        private bool isRemoving;
        private bool isKillOnRemove;

        /// <summary>
        /// isAgression: true for a turret fight's wave that goes straight at the player, false for
        /// a boss's escort; handed to the drone's IElementInPool, if it has one.
        /// </summary>
        public void ActivateDrone(int count, bool isAgression)
        {
            for (int i = 0; i < count; i++)
            {
                queue.Enqueue(isAgression);
            }
            if (queue.Count > 0 && !IsInvoking(nameof(SpawnNext)))
            {
                InvokeRepeating(nameof(SpawnNext), 0f, spawnInterval);
            }
        }

        public bool IsCanSpawnMore() => queue.Count > 0;

        /// <summary>
        /// Clears the queue and, after the delay, takes every live drone away: killed through its
        /// StatsSystem (isKill) or just deactivated. OnDieAllDrones does not fire for this.
        /// </summary>
        public void DeactivateAllDrones(bool isKill, float delay)
        {
            queue.Clear();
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
                if (drone && drone.gameObject.activeSelf && !drone.IsDied)
                {
                    if (isKillOnRemove)
                    {
                        drone.KillSelf();
                    }
                    drone.gameObject.SetActive(false);
                }
            }
            isRemoving = false;
        }

        private void SpawnNext()
        {
            if (queue.Count == 0)
            {
                CancelInvoke(nameof(SpawnNext));
                return;
            }
            bool isAgression = queue.Dequeue();
            StatsSystem drone = TakeFreeDrone();
            drone.transform.position = transform.position;
            IElementInPool element = drone.GetComponent<IElementInPool>();
            if (element != null)
            {
                element.Activate(transform.position, isAgression);
            }
        }

        private StatsSystem TakeFreeDrone()
        {
            for (int i = drones.Count - 1; i >= 0; i--)
            {
                StatsSystem drone = drones[i];
                if (drone && drone.gameObject.activeSelf)
                {
                    continue;
                }
                if (drone)
                {
                    drone.gameObject.SetActive(true);
                    // A dead drone is reused only if its stats came back on enable.
                    if (!drone.IsDied)
                    {
                        return drone;
                    }
                    drone.gameObject.SetActive(false);
                    Destroy(drone.gameObject);
                }
                drones.RemoveAt(i);
            }
            StatsSystem newDrone = Instantiate(dronePrefab).GetComponent<StatsSystem>();
            newDrone.gameObject.SetActive(true);
            newDrone.OnDied += Drone_OnDied;
            drones.Add(newDrone);
            return newDrone;
        }

        private void Drone_OnDied(StatsSystem drone)
        {
            drone.gameObject.SetActive(false);
            if (PlayerController.CurrentPlayer)
            {
                PlayerController.CurrentPlayer.playerSounds.EnemyDie();
            }
            if (!isRemoving && queue.Count == 0 && !drones.Exists(d => d && d.gameObject.activeSelf && !d.IsDied))
            {
                OnDieAllDrones?.Invoke();
            }
        }
    }
}
