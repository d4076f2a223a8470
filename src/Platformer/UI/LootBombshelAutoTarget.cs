/*
 * Inventory bomb item: when used, it finds up to three enemies in line of sight within a circle
 * ahead of the player and sends one pooled bomb at each. Apply checks cooldown and player control,
 * collects targets with GetMultipleTargetsInCircle, starts a 3-second cooldown and activates one
 * bomb per target from GetOnceForActivate. The pool lives under a parent object created on every
 * scene load while the component is enabled, or on first use, and three bombs are added to it over
 * several frames. IsCanNowUsed runs a single-target search to switch lightActivate on when a
 * target exists.
 */
using OBTAVEL_Prototype;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Platformer.UI
{
    /// <summary>
    /// Компонент бомботрона (для инвентаря). Взаимодействует с UI для отображения нужного текста
    /// </summary>
    [RequireComponent(typeof(PanelCooldown))]
    public class LootBombshelAutoTarget : MonoBehaviour, ILootComponent
    {
        /// <summary>
        /// Pairs the ray hit that reached an enemy with that enemy's damage interface; the two are
        /// passed together to IBombAttack.Apply.
        /// </summary>
        public class TargetsForBomb
        {
            public RaycastHit2D hit;
            public ITargetForBomb target;

            public TargetsForBomb(RaycastHit2D hit, ITargetForBomb target)
            {
                this.hit = hit;
                this.target = target;
            }
        }

        /// <summary>
        /// Префаб бомбы
        /// </summary>
        public GameObject bombPrefab;
        /// <summary>
        /// Слой цели
        /// </summary>
        public LayerMask targetLayer;
        /// <summary>
        /// Слой для рейкаста до цели
        /// </summary>
        public LayerMask layerForRaycast;

        [SerializeField]
        private AudioClip[] bombActivate;

        [SerializeField]
        private GameObject lightActivate;

        // Размер массива целей
        private const int sizeArrayTargets = 10;
        // Дистанция бомбушки
        public const float distanceBombshell = 20f;

        /// <summary>
        /// Parent of the current pool; Unity's bool test on it is false when it was never built or
        /// has been destroyed, and GetOnceForActivate then rebuilds the pool.
        /// </summary>
        private Transform parentBombs;
        /// <summary>
        /// Pooled bombs; each rebuild replaces this with a new list.
        /// </summary>
        private List<Platformer.Attack.IBombAttack> bombsPool;
        // Ссылка на панель кулдауна
        private PanelCooldown panelCooldown;
        // Здесь будут лежать все возможные цели для атаки
        private Collider2D[] targetsEnemyAttack = new Collider2D[sizeArrayTargets];

        private void Awake()
        {
            panelCooldown = GetComponent<PanelCooldown>();
        }

        private void OnEnable()
        {
            // Scene loads that happen while this object is enabled rebuild the pool;
            // GetOnceForActivate builds one that none of them built.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        }

        /// <summary>
        /// Paired with OnEnable so that repeated enabling doesn't stack handlers; scene loads while
        /// the object is disabled leave the pool untouched.
        /// </summary>
        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }

        /// <summary>
        /// Creates a fresh parent and list, then fills the pool in a coroutine; both scene
        /// parameters are ignored, which lets GetOnceForActivate call this directly.
        /// </summary>
        private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            parentBombs = new GameObject("Bombshells pool").transform;
            bombsPool = new List<Platformer.Attack.IBombAttack>();
            StartCoroutine(PreInitiateBombshells());
        }

        /// <summary>
        /// Returns false without starting the cooldown when the panel is cooling down, the player
        /// has no control or no visible target is found; otherwise it starts a 3-second cooldown
        /// and fires one bomb per target, at most three.
        /// </summary>
        public bool Apply()
        {
            if (panelCooldown.IsCooldownNow || PlayerController.CurrentPlayer.PlayerHasNoControl())
                return false;

            Vector2 playerPosition = PlayerController.CurrentPlayer.transform.position;
            var targetsHit = GetMultipleTargetsInCircle(playerPosition);

            if(targetsHit.Count == 0)
                return false;

            panelCooldown.StartCooldown(3f);

            bool isFirstBombActivete = true;

            // Any exception while recording the use is swallowed, so the bombs still launch.
            try
            {
                TableOfResults.Instance.AddUsedRocket(1);
            }
            catch
            { }

            for (int i = 0; i < targetsHit.Count ; i++)
            {
                var bombInstance = GetOnceForActivate();
                // Only the first bomb of this use receives true.
                bombInstance.Activate(playerPosition, isFirstBombActivete);
                bombInstance.Apply(targetsHit[i].target, targetsHit[i].hit);
                isFirstBombActivete = false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first pooled bomb whose IsNowAlive is false; an empty pool, or one where
        /// every bomb is alive, gets a newly instantiated bomb. Example: three bombs all alive, so
        /// the check at the last index adds a fourth.
        /// </summary>
        private Platformer.Attack.IBombAttack GetOnceForActivate()
        {
            Platformer.Attack.IBombAttack bombInstance;

            // No scene load reached this object while it was enabled: the pool is built now.
            if (!parentBombs)
                SceneManager_sceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);

            if (bombsPool.Count == 0)
                bombInstance = InstantiateNewBomb();
            else
            {
                bombInstance = null;

                for (int i = 0; i < bombsPool.Count; i++)
                {
                    if (!bombsPool[i].IsNowAlive())
                    {
                        bombInstance = bombsPool[i];
                        break;
                    }
                    else if (i == bombsPool.Count - 1)
                        bombInstance = InstantiateNewBomb();
                }
            }

            return bombInstance;
        }

        /// <summary>
        /// Waits for two frame ends, then instantiates three bombs one frame apart; it runs on this
        /// component, so it stops if the object is deactivated first.
        /// </summary>
        IEnumerator PreInitiateBombshells()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < 3; i++)
            {
                InstantiateNewBomb();
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// bombPrefab must carry a component implementing IBombAttack; without one, GetComponent
        /// returns null, and that null is pooled and returned.
        /// </summary>
        private Platformer.Attack.IBombAttack InstantiateNewBomb()
        {
            GameObject bombInstance = Instantiate(bombPrefab, parentBombs);
            Platformer.Attack.IBombAttack bombAttack = bombInstance.GetComponent<Platformer.Attack.IBombAttack>();
            bombsPool.Add(bombAttack);
            return bombAttack;
        }

        /// <summary>
        /// Вернуть надбость попаданий вокруг игрока в бомбу
        /// </summary>
        private List<TargetsForBomb> GetMultipleTargetsInCircle(Vector2 playerPosition)
        {
            // The circle's centre lies 4 units along x from the player, scaled by
            // GetPlayerFaceDirection; with a value of -1 and the player at (0, 0), the centre is
            // (-4, 0) and the radius-20 circle spans x from -24 to 16.
            Vector2 checkCirclePosition = playerPosition + Vector2.right * 4 * PlayerController.CurrentPlayer.GetPlayerFaceDirection();
            List<TargetsForBomb> nearestTarget = new List<TargetsForBomb>();
            // Fills the shared ten-slot buffer; overlaps beyond ten colliders are not reported,
            // and only the first countTargets entries belong to this search.
            int countTargets = Physics2D.OverlapCircleNonAlloc(checkCirclePosition, distanceBombshell, targetsEnemyAttack, targetLayer.value);
            if (countTargets > 0)
                RayToTargetInCircle(nearestTarget, playerPosition, countTargets);
            return nearestTarget;
        }

        /// <summary>
        /// Проверяет targetsEnemy и добавляет в nearestTarget цели только если есть видимость (смотреть на на слой layerForRaycast)
        /// </summary>
        private void RayToTargetInCircle(List<TargetsForBomb> nearestTarget, Vector2 playerPosition, int countTargets)
        {
            RaycastHit2D hit;
            for (int i = 0; i < countTargets; i++)
            {
                // Stops after three distinct targets.
                if(nearestTarget.Count == 3)
                    return;

                Vector2 posToEnemy = (Vector2)targetsEnemyAttack[i].transform.position - playerPosition;
                // The ray starts at the player, not at the circle centre, and runs up to 30 units
                // against layerForRaycast; whatever it hits first must be tagged Enemy, so
                // anything else on that layer blocks the shot, and the hit object can differ from
                // the overlapped collider.
                hit = Physics2D.Raycast(playerPosition, posToEnemy, 30, layerForRaycast.value);
                if (hit && hit.transform.CompareTag("Enemy"))
                {
                    ITargetForBomb targetForDamge = hit.transform.GetComponent<ITargetForBomb>();
                    if (targetForDamge != null && !targetForDamge.IsDied && targetForDamge.IsPossibilityDamage())
                    {
                        bool isEnemyForDamage = true;

                        // Several colliders or rays can land on the same enemy; this check keeps
                        // one entry per target.
                        for (int y = 0; y < nearestTarget.Count; y++)
                        {
                            if (nearestTarget[y].target == targetForDamge)
                            {
                                isEnemyForDamage = false;
                                break;
                            }
                        }

                        if (isEnemyForDamage)
                            nearestTarget.Add(new TargetsForBomb(hit, targetForDamge));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same circle as GetMultipleTargetsInCircle, but stops at the first valid target
        /// and returns null when there is none.
        /// </summary>
        private TargetsForBomb GetFirstTargetsInCircle(Vector2 playerPosition)
        {
            Vector2 checkCirclePosition = playerPosition + Vector2.right * 4 * PlayerController.CurrentPlayer.GetPlayerFaceDirection();
            int countTargets = Physics2D.OverlapCircleNonAlloc(checkCirclePosition, distanceBombshell, targetsEnemyAttack, targetLayer.value);

            if (countTargets > 0)
                return RayToTargetInCircleFirst(playerPosition, countTargets);
            else
                return null;
        }

        /// <summary>
        /// Проверяет targetsEnemy и возвращет первую цель только если есть видимость (смотреть на на слой layerForRaycast)
        /// </summary>
        private TargetsForBomb RayToTargetInCircleFirst(Vector2 playerPosition, int countTargets)
        {
            RaycastHit2D hit;
            for (int i = 0; i < countTargets; i++)
            {
                Vector2 posToEnemy = (Vector2)targetsEnemyAttack[i].transform.position - playerPosition;
                hit = Physics2D.Raycast(playerPosition, posToEnemy, 30, layerForRaycast.value);
                if (hit && hit.transform.CompareTag("Enemy"))
                {
                    ITargetForBomb targetForDamge = hit.transform.GetComponent<ITargetForBomb>();
                    if (targetForDamge != null && !targetForDamge.IsDied && targetForDamge.IsPossibilityDamage())
                        return new TargetsForBomb(hit, targetForDamge);
                }
            }

            return null;
        }

        #region ILootComponent
        public string GetLootName()
        {
            return "Bombshell";
        }

        /// <summary>
        /// The cooldown is not checked here; lightActivate is switched on or off on every call to
        /// match the result.
        /// </summary>
        public bool IsCanNowUsed()
        {
            bool isCanNowUsed = true;

            var currPlayer = PlayerController.CurrentPlayer;

            if (currPlayer.PlayerHasNoControl())
                isCanNowUsed = false;

            if (isCanNowUsed)
            {
                isCanNowUsed = GetFirstTargetsInCircle(currPlayer.transform.position) != null;
            }

            lightActivate.SetActive(isCanNowUsed);
            return isCanNowUsed;
        }

        public bool IsNeedUseFirstItem()
        {
            return false;
        }

        public bool IsSelected()
        {
            return true;
        }

        /// <summary>
        /// The remaining count is kept in SaveManager's bombshell total.
        /// </summary>
        public int LoadAmountPrefs()
        {
            return SaveManager.GetTotalBombshels();
        }

        public void OnPickUp(int amount)
        {

        }

        public void SaveAmountPrefs(int currAmount)
        {
            SaveManager.SetTotalBombshels(currAmount);
        }

        /// <summary>
        /// Toggling the object also runs OnEnable or OnDisable, which subscribes or unsubscribes
        /// the scene-load rebuild.
        /// </summary>
        public void SetObjectActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
        #endregion
    }
}
