/*
 * Runs the stone boss fight from Update once ActivateFightState is called. Every attackDelay
 * seconds it launches drones and picks a top-platform attack, an alternating basic attack or the
 * conveyor coroutine. The first visible frame of the fight widens the camera, and
 * RefreshFightCamera narrows it 5 s later. Player contact plays a throw-back, ends the conveyor
 * attack and pushes back nearby bodies 0.5 s later. StopFight restores the camera, joystick and
 * subscriptions, and is reached from deactivation, player death, level reload and boss death.
 */
using System.Collections;
using System.Collections.Generic;
using Platformer.Attack;
using Platformer.LevelLogic;
using Platformer.Stats;
using UnityEngine;

namespace Platformer.Enemy {
/// <summary>
/// Awake reads StatsSystem with GetComponent.
/// </summary>
[RequireComponent(typeof(StatsSystem))]
public class StoneBossLogic : MonoBehaviour, ITargetForBomb, IIsDied {
    [SerializeField]
    Animator animator;
    /// <summary>
    /// Both camera setups use this as the border limit passed to SetBorders.
    /// </summary>
    [SerializeField]
    Transform cameraMaximum;
    /// <summary>
    /// Seconds between attack choices, counted from each choice regardless of how long the attack
    /// lasts.
    /// </summary>
    [SerializeField]
    float attackDelay;

    /// <summary>
    /// Enabled only on death, when the head collider is switched off.
    /// </summary>
    [SerializeField]
    PolygonCollider2D deathCollider;
    [SerializeField]
    CircleCollider2D headCollider;

    [SerializeField]
    PoolManager trashTube;

    [SerializeField]
    AudioClip basicAttackSound;
    [SerializeField]
    GameObject frontSaw;
    [SerializeField]
    EnemyFlyDronesPoolManager dronePool;

    [Header("Repulsion")]
    [SerializeField]
    LayerMask repulsionLayers;
    [SerializeField]
    Vector2 repulsionForce;
    [SerializeField]
    ParticleSystem repulsionParticle;
    [SerializeField]
    AudioSource repulsionSound;

    [Header("Conveyer")]
    [SerializeField]
    ConveyorLogic conveyorLogic;
    [SerializeField]
    ParticleSystem cutterParticle;
    [SerializeField]
    AudioSource sawActiveSound;

    IUpdateLogicHandler skeletonAnimator;
    IRendererHandler rendererHandler;

    /// <summary>
    /// Death moves this renderer to the "Default" sorting layer.
    /// </summary>
    MeshRenderer mainRenderer;

    CameraPlatformer cameraPlatformer;
    PlayerController playerController;
    float timeNextAttack;
    bool isActive;
    /// <summary>
    /// Alternates the two basic attacks; it starts false, so Attack2Def comes first.
    /// </summary>
    bool basicAttackSwitch;
    /// <summary>
    /// Alternates the basic attack with the conveyor attack; it starts false, so the conveyor
    /// attack comes first.
    /// </summary>
    bool attackToggleGen;
    bool isPlayerOnTopPlatform;

    public StatsSystem statsSystem { get; private set; }

    /// <summary>
    /// The Animator's GameObject must carry the update and renderer handler interfaces and a
    /// MeshRenderer.
    /// </summary>
    void Awake() {
        statsSystem = GetComponent<StatsSystem>();
        skeletonAnimator = animator.GetComponent<IUpdateLogicHandler>();
        mainRenderer = animator.GetComponent<MeshRenderer>();
        rendererHandler = animator.GetComponent<IRendererHandler>();
        cameraPlatformer = Camera.main.GetComponent<CameraPlatformer>();

    }

    void Start() {
        playerController = PlayerController.CurrentPlayer;
        statsSystem.OnDied += StatsSystem_OnDied;
        statsSystem.OnTakeDamage += StatsSystem_OnTakeDamage;
        statsSystem.IsPossibilityDamage = IsPossibilityDamage;
        PlatformerUI.Instance.bossUIBar.SetParams(new Color32(255, 205, 0, 255), statsSystem);

        AudioPlatformer.Instance.RegistrAudioSource(sawActiveSound, AudioPlatformer.AudioGroups.Effect, 1f, true);
        AudioPlatformer.Instance.RegistrAudioSource(repulsionSound, AudioPlatformer.AudioGroups.Effect);
        var sawCollider = frontSaw.GetComponent<CircleCollider2D>();
        // The saw and the head no longer collide with each other.
        Physics2D.IgnoreCollision(sawCollider, headCollider);
    }

    bool isFirstShowBoss = true;
    void Update() {
        if (skeletonAnimator.IsRequiredUpdate()) {
            skeletonAnimator.UpdateLogic();
        }
        if (isActive) {

            // The wide view (size 18) holds for 5 s before RefreshFightCamera sets size 11.
            if (isFirstShowBoss && rendererHandler.IsVisible) {
                isFirstShowBoss = false;
                cameraPlatformer.SetBorders(18, null, cameraMaximum);
                cameraPlatformer.SetSize(18, 3, false).SetLookedOffset(13, -1);
                Invoke(nameof(RefreshFightCamera), 5);
            }
            // Checked after the camera step, so a dead boss schedules no further attacks.
            if (statsSystem.IsDied) {
                return;
            }
            // Example: with attackDelay 6, choices come 6 s apart, each launching 2 to 4 drones
            // (upper bound exclusive).
            if (timeNextAttack < Time.time) {
                timeNextAttack = Time.time + attackDelay;
                dronePool.ActivateDrone(Random.Range(2, 5), false);

                // The top platform takes priority unless the player has no control. The toggle
                // below flips on top-platform attacks too.
                if (isPlayerOnTopPlatform && !playerController.PlayerHasNoControl()) {
                    AttackTopPlatform();
                } else {
                    if (attackToggleGen) {
                        BasitAttack();
                    } else {
                        // Started by name so the StopCoroutine("AttackOnConveyer") calls can end
                        // it.
                        StartCoroutine(nameof(AttackOnConveyer));
                    }
                }
                attackToggleGen = !attackToggleGen;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (isActive && !statsSystem.IsDied) {
            if (collision.gameObject.CompareTag("Player")) {
                // Cuts any conveyor attack short and resets the belt before the delayed push.
                animator.SetTrigger("ThrovPlayerBack");
                StopCoroutine("AttackOnConveyer");
                cutterParticle.Stop();
                sawActiveSound.Stop();
                animator.SetBool("ConveyerSpeedUp", false);
                conveyorLogic.SetSpeedDefault();
                Invoke(nameof(RepulsionAll), 0.5f);
            } else if (collision.gameObject.CompareTag("Enemy")) {
                // Enemies that touch the active boss are killed through their IDiedHandler.
                collision.gameObject.GetComponent<IDiedHandler>().KillSelf();
            }
        }
    }

    public bool IsDied => statsSystem.IsDied;

    /// <summary>
    /// Calling this again has no effect. The player's boss-fight start is called only when the boss
    /// is at full health.
    /// </summary>
    public void ActivateFightState() {
        if (isActive) {
            return;
        }
        isActive = true;

        RefreshFightCamera();
        PlatformerUI.Instance.attackJoystick.SetHalfAngleAttack(50);
        PlatformerUI.Instance.bossUIBar.ShowBossUIBar();
        playerController.statsPlayer.OnDied += DeactivateFightState;
        PlatformerUI.Instance.OnReloadLevel += StopFight;
        if (statsSystem.CurrentHealthPercent() == 1) {
            PlayerController.CurrentPlayer.statsPlayer.StartFightWitchBoss();
        }
    }

    public void DeactivateFightState() {
        if (isActive) {
            isActive = false;
            StopFight();
        }
    }

    /// <summary>
    /// Matches the OnDied signature so it can be subscribed to and unsubscribed from the player's
    /// death event.
    /// </summary>
    private void DeactivateFightState(StatsSystem statsSystem) {
        DeactivateFightState();
    }

    public void OnPlayerBehindePulte(bool isEnabled) {
        isPlayerOnTopPlatform = isEnabled;
    }

    /// <summary>
    /// Cancels the conveyor attack the same way contact does, then plays the push effects without
    /// applying force and kills the boss.
    /// </summary>
    public void DestroySelfByBarel() {
        animator.SetTrigger("ThrovPlayerBack");
        StopCoroutine("AttackOnConveyer");
        animator.SetBool("ConveyerSpeedUp", false);
        conveyorLogic.SetSpeedDefault();
        repulsionParticle.Play();
        repulsionSound.Play();
        cameraPlatformer.ShakeExplosion(transform.position, 5);
        statsSystem.KillSelf();
    }

    /// <summary>
    /// A null weapon is always accepted while the player lives; any other weapon hits only while
    /// the boss is visible.
    /// </summary>
    public bool IsPossibilityDamage(IUniqueAttack weaponName) {
        if (playerController.statsPlayer.IsDied) {
            return false;
        }
        if (weaponName == null) {
            return true;
        }
        return rendererHandler.IsVisible;
    }

    private void StatsSystem_OnTakeDamage(StatsSystem.DamageEventHandler damageEventHandler) {
        // Below half health every hit plays the roar, so the critical-hit animation no longer
        // shows.
        var showRoarAnimation = statsSystem.CurrentHealthPercent() < 0.5f;
        rendererHandler.ShowFlashHit();
        if (showRoarAnimation) {
            animator.SetTrigger("RoarTrigg");
        } else if (damageEventHandler.isCriticalDamage) {
            animator.SetTrigger("TakeDamageHead");
        }
    }

    private void StatsSystem_OnDied(StatsSystem statsSystem) {
        StopAllCoroutines();

        animator.SetBool("IsDie", true);
        headCollider.enabled = false;
        PlatformerUI.Instance.bossUIBar.HideBossUIBar();
        isActive = false;
        // The death collider replaces the head collider.
        deathCollider.enabled = true;
        cutterParticle.Stop();
        sawActiveSound.Stop();
        mainRenderer.sortingLayerName = "Default";
        trashTube.isSpawned = false;
        conveyorLogic.SetActive(false);
        frontSaw.SetActive(false);
        playerController.playerSounds.PlayJoyful();
        playerController.statsPlayer.IsInvulnerable = true;
        
        LoadPlatformer.SetFinalPlanet(SpaceMap.ProgresStates.StonePlanet);
        PlatformerUI.Instance.HideUI(true);

        cameraPlatformer.SetTarget(transform);
        // Restores the camera settings, joystick angle and subscriptions before the 3 s wait for
        // the comic.
        StopFight();
        Invoke(nameof(GoToFinalComic), 3f);

        if (GooglePlayGamesManager.IsAuthed())
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BEFORE_HELL_3", 100, (bool success) => 
            {
            });
        }
    }

    /// <summary>
    /// The box is 60x25, centred on the boss and not rotated. Bodies are counted by Rigidbody2D
    /// hash, so a body with several colliders is pushed once. Each velocity is zeroed and the
    /// impulse is scaled by mass, so each body ends with the same velocity change. Example: with
    /// mass 2 and repulsionForce (10, 5), the impulse is (20, 10) and the change is (10, 5).
    /// </summary>
    void RepulsionAll() {
        repulsionParticle.Play();
        repulsionSound.Play();
        cameraPlatformer.ShakeExplosion(transform.position, 4);
        var touchedObjects = Physics2D.OverlapBoxAll(transform.position, new Vector2(60, 25), 0, repulsionLayers);
        if (touchedObjects.Length > 0) {
            List<int> hashListRepulsionObject = new List<int>();
            foreach (var item in touchedObjects) {
                var itemRig2D = item.GetComponent<Rigidbody2D>();
                if (!itemRig2D) {
                    continue;
                }
                var hashRepulsionElement = itemRig2D.GetHashCode();
                if (!hashListRepulsionObject.Contains(hashRepulsionElement)) {
                    hashListRepulsionObject.Add(hashRepulsionElement);
                    var stuningHandler = item.GetComponent<IStunningHandller>();
                    if (stuningHandler != null) {
                        stuningHandler.SetStunned(0.5f);
                    }
                    itemRig2D.velocity = Vector2.zero;
                    itemRig2D.AddForce(repulsionForce * itemRig2D.mass, ForceMode2D.Impulse);
                }
            }
        }
    }

    /// <summary>
    /// The shake hits at the saw 1 s later.
    /// </summary>
    void AttackTopPlatform() {
        animator.SetTrigger("AttackTopPlatform");
        Invoke(nameof(ShakeCameraSav), 1f);
    }

    /// <summary>
    /// Attack1Def shakes at the head at 1.3 s and 2 s and plays its sound now; Attack2Def shakes at
    /// the saw at 0.7 s.
    /// </summary>
    void BasitAttack() {
        if (basicAttackSwitch) {
            animator.SetTrigger("Attack1Def");
            Invoke(nameof(ShakeCameraHead), 1.3f);
            Invoke(nameof(ShakeCameraHead), 2f);
            AudioPlatformer.Instance.PlaySoundShortAtPoint(basicAttackSound, AudioPlatformer.AudioGroups.Effect, transform.position);
        } else {
            animator.SetTrigger("Attack2Def");
            Invoke(nameof(ShakeCameraSav), 0.7f);
        }
        basicAttackSwitch = !basicAttackSwitch;
    }

    IEnumerator AttackOnConveyer() {
        // Skips the attack entirely while the skeleton needs no update.
        if (!skeletonAnimator.IsRequiredUpdate()) {
            yield break;
        }

        // Timeline: a 1 s wind-up, 4 s with the belt at -7 and the saw running, then 0.2 s before
        // the animation bool drops, 5.2 s in all.
        animator.SetBool("ConveyerSpeedUp", true);
        yield return new WaitForSeconds(1f);
        conveyorLogic.SetSpeed(-7);
        cameraPlatformer.Shake(6, false, 1.2f, 15, 90, true);
        cutterParticle.Play();
        sawActiveSound.Play();
        yield return new WaitForSeconds(4f);
        cutterParticle.Stop();
        conveyorLogic.SetSpeedDefault();
        sawActiveSound.Stop();
        yield return new WaitForSeconds(0.2f);

        animator.SetBool("ConveyerSpeedUp", false);
    }

    void GoToFinalComic() {
        LoadPlatformer.SwitchSceneToSaveFrien(OBTAVEL_Prototype.Scenes.StonePlanet_FinalComic);
    }

    void StopFight() {
        // Cancelling keeps a pending refresh from narrowing the camera after the reset.
        CancelInvoke(nameof(RefreshFightCamera));
        PlatformerUI.Instance.OnReloadLevel -= StopFight;
        cameraPlatformer.SetSizeDefault(1.8f, true).UnlockDirection().SetDefaultLookedRange();
        PlatformerUI.Instance.attackJoystick.SetDefaultAngleAttack();
        PlatformerUI.Instance.bossUIBar.HideBossUIBar();
        playerController.statsPlayer.OnDied -= DeactivateFightState;
    }

    void ShakeCameraSav() {
        cameraPlatformer.ShakeExplosion(frontSaw.transform.position, 4);
    }

    void ShakeCameraHead() {
        cameraPlatformer.ShakeExplosion(headCollider.transform.position, 4);
    }

    /// <summary>
    /// Sets the regular fight framing: size 11 and direction locked to -1.
    /// </summary>
    void RefreshFightCamera() {
        cameraPlatformer.SetBorders(11, null, cameraMaximum);
        cameraPlatformer.SetSize(11, 2.5f, false).LockDirection(-1).SetDefaultLookedRange();
    }

    /// <summary>
    /// Bombs aim one unit above the boss's origin.
    /// </summary>
    public Vector3 GetPositionForAttack() {
        return transform.position + Vector3.up;
    }
}
}
