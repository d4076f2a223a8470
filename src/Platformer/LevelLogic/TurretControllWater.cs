/*
 * A turret whose fight is a drone wave. After the base setup, InitTurret asks the pool for a set
 * number of drones, subscribes to the pool's all-dead event and starts a watcher coroutine. Once
 * every drone has died, the watcher stops, the turret returns to its default parameters and the
 * final door opens. The turret implements the damage interfaces, but it takes no damage and never
 * dies.
 */
using Platformer.Attack;
using Platformer.Enemy;
using Platformer.Stats;
using System.Collections;
using UnityEngine;

namespace Platformer.LevelLogic
{
    public class TurretControllWater : TurretCore, IIsDied, ITakeDamageHandler
    {
        [SerializeField]
        protected WaterPlanetMoovableDoor finalDoor;

        [Header("Enemies")]
        public EnemyFlyDronesPoolManager flyDronesPoolManager;
        /// <summary>
        /// The number of drones passed to ActivateDrone for this fight.
        /// </summary>
        public int NumberOfDronesToKill = 50;

        public override void InitTurret()
        {
            base.InitTurret();
            flyDronesPoolManager.OnDieAllDrones += FlyDronesPoolManager_OnDieAllDrones;
            flyDronesPoolManager.ActivateDrone(NumberOfDronesToKill, true);
            // Started by name so that StopCoroutine with the same string can stop it.
            StartCoroutine("WaitEndSpawnDrones");
        }

        protected void FlyDronesPoolManager_OnDieAllDrones()
        {
            // Stopping by string works only because the coroutine was started by string.
            StopCoroutine("WaitEndSpawnDrones");
            SetDefaultParams();
            finalDoor.OpenDoorInAnyCase();
        }

        public bool IsDied => false;

        public bool IsCanTakeMeleeDamage => false;

        #region IHandlerDamage
        public float TakeDamage(float damageAmount, IUniqueAttack attackEffectComponent = null)
        {
            return 0f;
        }

        public float TakeDamagePercent(float damagePercentMaxHP)
        {
            return 0f;
        }

        public int GetUniqueID()
        {
            return gameObject.GetInstanceID();
        }
        #endregion

        private IEnumerator WaitEndSpawnDrones()
        {
            // MaxValue keeps the exit check false until spawning has ended and a real deadline has
            // been set.
            float timeExit = float.MaxValue;
            while (true)
            { // Ждем уничтожения всех дронов;
                yield return new WaitForEndOfFrame();
                if (flyDronesPoolManager.IsCanSpawnMore())
                {
                    // While the pool can still spawn, the deadline keeps moving, so it ends up 7
                    // seconds after the last frame on which spawning was possible. Example:
                    // spawning ends at t = 30, so drones still alive after about t = 37 are
                    // removed.
                    timeExit = Time.time + 7f;
                    continue;
                }
                if (Time.time > timeExit)
                { // Если вышло время, выключаем всех дронов;
                    // After the grace window, leftover drones are removed; the pool's OnDieAllDrones
                    // then ends the fight.
                    flyDronesPoolManager.DeactivateAllDrones(false, 0f);
                    break;
                }
            }
        }
    }
}
