/*
 * Drives the lava boss fight once ActivateFight has been called. Update advances the skeleton
 * animation. While the boss is active and not attacking, Update moves the body left toward
 * moveArea.min or back right toward moveArea.max. When the boss is visible and timeNextAttack has
 * passed, Update starts one of four attack coroutines. Each coroutine holds isAttackingNow for its
 * length, which pauses movement and attack choice, and sets the next attack time. Damage events
 * from StatsSystem can reverse the direction of movement and briefly pause it, while death stops
 * every coroutine, invoke and sound and starts a camera sequence.
 */
using System.Collections;
using Platformer.Attack;
using Platformer.Enemy;
using Platformer.LevelLogic;
using Platformer.Stats;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Platformer.Enemy {
/// <summary>
/// Start fetches both of these with GetComponent, so the attributes guarantee they are present.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(StatsSystem))]
public class LavaBossLogic : MonoBehaviour, ITargetForBomb, IIsDied {
    /// <summary>
    /// Start also reads the IUpdateLogicHandler and IRendererHandler from this Animator's
    /// GameObject, so that object must carry both.
    /// </summary>
    [SerializeField]
    Animator animator;

    [SerializeField]
    [Header("Attacks")]
    Transform attackPoint;
    [SerializeField]
    EnemyFlyDronesPoolManager droneManager;
    /// <summary>
    /// The left-hand attack spawns crystals near the player through this, and death deactivates all
    /// of them.
    /// </summary>
    [SerializeField]
    Platformer.LevelLogic.SpawnNearThePlayer emergingCrystalSpawn;

    [SerializeField]
    GameObject rollingStonePrefab;
    /// <summary>
    /// This class only switches this object off on death.
    /// </summary>
    [SerializeField] GameObject rollingStoneMoveOnTop;

    [SerializeField]
    ParticleSystem avalancheOfStones;

    [SerializeField]
    Transform spawnPointStone;

    [SerializeField]
    ParticleSystem fallOfStalactites;
    [SerializeField]
    ParticleSystem avalancheStalactites;
    [SerializeField]
    ParticleSystem takeDamageParticle;
    [SerializeField]
    ParticleSystem fireParticle;
    /// <summary>
    /// The death sequence points the camera here for 3 s, starting 2 s after the boss dies.
    /// </summary>
    [SerializeField]
    Transform friendPosition;
    [SerializeField]
    GameObject blockWayObject;

    [Header("Audio")]
    [SerializeField]
    AudioSource fireSound;
    [SerializeField]
    AudioSource attakOneHendSound;
    [SerializeField]
    AudioClip audioDie;
    [SerializeField]
    AudioClip rolingStoneSound;
    [SerializeField]
    AudioClip[] angrySound;
    [SerializeField]
    AudioClip erthquaqeAudio;

    [Header("Movement")]
    [SerializeField]
    ConstraintCoord moveArea;
    [SerializeField]
    float movementSpeed;
    /// <summary>
    /// -1 means no deadline. A hit during the return run sets it to Time.time + 2, and Update ends
    /// the return once that time has passed.
    /// </summary>
    float timeNextForwardMovement = -1;

    IRendererHandler mainRenderer;
    IUpdateLogicHandler skeletonAnimator;
    PlayerController playerController;
    CameraPlatformer cameraFollow;
    AudioSource erthquaqeAudioSource;
    StatsSystem statsSystem;
    Rigidbody2D rigidbody2D;
    /// <summary>
    /// 0 lets an attack start at once; ActivateFight delays the first attack by 2 s.
    /// </summary>
    float timeNextAttack = 0;
    /// <summary>
    /// Sums the damage taken during the forward phase. It resets 3 s after the last hit, or when it
    /// crosses 5% of max health.
    /// </summary>
    float takeDamageInARow;
    /// <summary>
    /// Set by ActivateFight and cleared on death. It gates Update and the impact step of each
    /// attack.
    /// </summary>
    bool isActive;
    bool playerOnTopPlatform;
    bool playerInDamageZone;
    bool isAttackingNow;
    bool isPlayerInTube;
    bool isMove;
    /// <summary>
    /// True while the boss runs left toward moveArea.min; false while it returns right toward
    /// moveArea.max.
    /// </summary>
    bool isMovementForward = true;
    /// <summary>
    /// Parameter hashes are computed once so SetMovement and the hit handler avoid looking up
    /// strings.
    /// </summary>
    int idMoveForward = Animator.StringToHash("MoveForward");
    int idMoveBack = Animator.StringToHash("MoveBack");
    int idTakeAttack = Animator.StringToHash("TakeDamage");
    /// <summary>
    /// The player and camera are captured once here and used for the rest of the fight.
    /// IsPossibilityDamage is handed to StatsSystem as its damage filter.
    /// </summary>
    void Start() {
        rigidbody2D = GetComponent<Rigidbody2D>();
        statsSystem = GetComponent<StatsSystem>();
        skeletonAnimator = animator.GetComponent<IUpdateLogicHandler>();
        mainRenderer = animator.GetComponent<IRendererHandler>();
        statsSystem.OnDied += StatsSystem_OnDied;
        statsSystem.OnTakeDamage += StatsSystem_OnTakeDamage;
        statsSystem.IsPossibilityDamage = IsPossibilityDamage;
        playerController = PlayerController.CurrentPlayer;
        cameraFollow = Camera.main.GetComponent<CameraPlatformer>();
        PlatformerUI.Instance.bossUIBar.SetParams(new Color32(227, 136, 0, 255), statsSystem);
        erthquaqeAudioSource = AudioPlatformer.Instance.InitAudioSource(erthquaqeAudio, AudioPlatformer.AudioGroups.Effect);
        AudioPlatformer.Instance.RegistrAudioSource(fireSound, AudioPlatformer.AudioGroups.Effect, 1f, true);
        AudioPlatformer.Instance.RegistrAudioSource(attakOneHendSound, AudioPlatformer.AudioGroups.Effect);
    }

    /// <summary>
    /// Tracks whether the player is inside this trigger; DealDamagePlayer only hurts the player
    /// while this flag is true.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision) {
        if (!playerInDamageZone) {
            if (collision.CompareTag("Player")) {
                playerInDamageZone = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (playerInDamageZone) {
            if (collision.CompareTag("Player")) {
                playerInDamageZone = false;
            }
        }
    }

    void Update() {
        // This runs even when the fight is inactive, so idle and death animations keep playing.
        if (skeletonAnimator.IsRequiredUpdate()) {
            skeletonAnimator.UpdateLogic();
        }
        if (isActive && !isAttackingNow) {
            if (isMove) {
                if (isMovementForward) {
                    // Past moveArea.min the boss stops and isMove goes false. Only a damage
                    // reversal or EnableMovement starts it again. The return also skips the attack
                    // check for this frame.
                    if (moveArea.min > transform.position.x) {
                        rigidbody2D.velocity = Vector2.zero;
                        SetMovement(false);
                        return;
                    } else {
                        SetMovement(true);
                        rigidbody2D.velocity = new Vector2(-movementSpeed, rigidbody2D.velocity.y);
                    }
                } else {
                    // The return ends 2 s after the last hit or past moveArea.max. Example: a hit
                    // at t=10 gives a deadline of 12, and at t=12.01 the boss stops and turns
                    // forward again.
                    if ((timeNextForwardMovement > 0 && timeNextForwardMovement < Time.time) || moveArea.max < transform.position.x) {
                        rigidbody2D.velocity = Vector2.zero;
                        isMovementForward = true;
                        SetMovement(true);
                        timeNextForwardMovement = -1;
                        return;
                    } else {
                        SetMovement(true);
                        rigidbody2D.velocity = new Vector2(movementSpeed, rigidbody2D.velocity.y);
                    }
                }
            }

            // No attack starts while the boss is off screen.
            if (mainRenderer.IsVisible && timeNextAttack < Time.time) {
                rigidbody2D.velocity = Vector2.zero;
                // A player in the tube always draws the fire attack.
                if (isPlayerInTube) {
                    StartCoroutine(AttackFire());
                } else {
                    // Random.Range(0, 2) on ints yields 0 or 1. That gives 25% fire, 25% left hand
                    // and 50% one of the right-hand attacks, chosen by whether the player is on
                    // the top platform.
                    if (Random.value < 0.5f) {
                        if (Random.Range(0, 2) == 1) {
                            StartCoroutine(AttackFire());
                        } else {
                            StartCoroutine(AttackLeftHand());
                        }
                    } else {

                        if (playerOnTopPlatform) {
                            StartCoroutine(AttackRightHand());
                        } else {
                            StartCoroutine(AttackRightHandStone());
                        }
                    }
                }
            }
        }
    }

    public bool IsDied => statsSystem.IsDied;

    /// <summary>
    /// A hit flagged isLatestDamageTaken is ignored entirely, with no flash and no effect on
    /// movement.
    /// </summary>
    private void StatsSystem_OnTakeDamage(StatsSystem.DamageEventHandler damageEventHandler) {
        if (damageEventHandler.isLatestDamageTaken) {
            return;
        }
        if (isMovementForward) {
            takeDamageInARow += damageEventHandler.damageTaken;
            // Each hit cancels the pending reset, so the 3 s window restarts from the latest hit.
            CancelInvoke(nameof(ClearDamageInARow));
            // Example: with MaxHealth 1000, hits of 30 and 25 within 3 s give 55/1000 = 0.055 >
            // 0.05, so the boss turns and starts its return run.
            if ((takeDamageInARow / statsSystem.MaxHealth) > 0.05f) {
                ClearDamageInARow();
                isMovementForward = false;
                SetMovement(true);
            } else {
                Invoke(nameof(ClearDamageInARow), 3);
            }
        } else {
            // During the return run, each hit pushes the end of the run to 2 s after that hit.
            if (isMove) {
                timeNextForwardMovement = Time.time + 2;
            }
        }

        mainRenderer.ShowFlashHit();
        // The flash always plays. The stagger animation and the 0.8 s movement pause apply only
        // outside an attack.
        if (!isAttackingNow) {
            if (damageEventHandler.isCriticalDamage) {
                animator.SetTrigger(idTakeAttack);
            }
            if (isMove) {
                isMove = false;
                Invoke(nameof(EnableMovement), 0.8f);
            }
        }
    }

    /// <summary>
    /// Only restores the flag; the animator bools keep whatever values they had.
    /// </summary>
    void EnableMovement() {
        isMove = true;
    }

    /// <summary>
    /// Every repeating Invoke and attack coroutine is stopped first, so nothing plays sounds or
    /// attacks on the dead boss; the fire attack's looping sound is stopped with it. ShowDeathBoss
    /// is started only after StopAllCoroutines for the same reason.
    /// </summary>
    private void StatsSystem_OnDied(StatsSystem statsSystem) {
        StopAllCoroutines();
        fireSound.Stop();

        CancelInvoke(nameof(PlayAngrySound));
        CancelInvoke(nameof(EnableLowHealthEffect));
        CancelInvoke(nameof(ClearDamageInARow));
        CancelInvoke(nameof(StopErthquaqeAudio));
        
        // Records the lava planet as completed in the level-progress state.
        LoadPlatformer.SetFinalPlanet(SpaceMap.ProgresStates.LavaPlanet);
        takeDamageParticle.Stop();

        rigidbody2D.velocity = Vector2.zero;
        // With the body kinematic, physics no longer moves the dead boss.
        rigidbody2D.isKinematic = true;
        
        AudioPlatformer.Instance.PlaySoundShortAtPoint(audioDie, AudioPlatformer.AudioGroups.Effect,
            gameObject);
        PlatformerUI.Instance.bossUIBar.HideBossUIBar();
        if (erthquaqeAudioSource) {
            Destroy(erthquaqeAudioSource);
        }
        isActive = false;
        emergingCrystalSpawn.DeactivateAll();
        rollingStoneMoveOnTop.SetActive(false);
        StartCoroutine(ShowDeathBoss());
        takeDamageParticle.Stop();

        droneManager.DeactivateAllDrones(true, 0.5f);
        
        playerController.playerSounds.PlayJoyful();
        // The player becomes invulnerable once the boss is dead.
        playerController.statsPlayer.IsInvulnerable = true;
        blockWayObject.SetActive(false);

        
        // Achievement progress is reported only when signed in, and both callbacks ignore the
        // result.
        if (GooglePlayGamesManager.IsAuthed())
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BEFORE_HELL_2", 100, (bool success) => 
            {
            });

            Social.ReportProgress("ACHIEVEMENT_ID_HERO", 0, (bool success) => 
            {
            });
        }
        
    }

    /// <summary>
    /// Assigned to StatsSystem in Start. It refuses all damage once the player has died, and
    /// otherwise allows damage only while the boss is visible.
    /// </summary>
    public bool IsPossibilityDamage(IUniqueAttack weaponName) {
        if (playerController.statsPlayer.IsDied) {
            return false;
        }
        return mainRenderer.IsVisible;
    }

    /// <summary>
    /// Calling this again has no effect. It sets the first attack for 2 s later, plays the angry
    /// sound every 6 s and checks for low health every second starting after 3 s.
    /// </summary>
    public void ActivateFight() {

        if (isActive) {
            return;
        }
        isActive = true;
        animator.SetTrigger("IdlePlus");
        cameraFollow.LookedRange = 8.0f;
        cameraFollow.LockDirection(1);
        cameraFollow.SetSize(13.5f, 2f, true);
        Earthquake(5f);

        isAttackingNow = false;
        timeNextAttack = Time.time + 2;
        PlatformerUI.Instance.bossUIBar.ShowBossUIBar();
        playerController.statsPlayer.StartFightWitchBoss();
        InvokeRepeating(nameof(PlayAngrySound), 0f, 6f);
        InvokeRepeating(nameof(EnableLowHealthEffect), 3, 1);
    }

    /// <summary>
    /// Read by Update to choose between the two right-hand attacks.
    /// </summary>
    public void PlayerOnTopPlatform(bool onTopPlatform) {
        playerOnTopPlatform = onTopPlatform;
    }

    public void FriendSaved() {
        LoadPlatformer.SwitchSceneToSaveFrien(OBTAVEL_Prototype.Scenes.LavaPlanet_FinalComic);
    }

    /// <summary>
    /// Read by Update; while it is true, every attack is the fire attack.
    /// </summary>
    public void IsPlayerInTube(bool inTube) {
        isPlayerInTube = inTube;
    }

    /// <summary>
    /// Timeline: the camera shakes on the boss for 2 s, then shows friendPosition for 3 s, then
    /// returns to the player with the UI restored, 5 s in all.
    /// </summary>
    IEnumerator ShowDeathBoss() {
        animator.SetBool("IsDie", true);
        cameraFollow.SetTarget(transform);
        PlatformerUI.Instance.HideUI(true);
        cameraFollow.Shake(3, true, 1, 10, 90, true);
        yield return new WaitForSeconds(2f);
        cameraFollow.SetTarget(friendPosition);
        yield return new WaitForSeconds(3f);
        cameraFollow.SetTargetPlayer();
        cameraFollow.UnlockDirection();
        PlatformerUI.Instance.HideUI(false);
    }

    /// <summary>
    /// Fire starts after a 0.67 s wind-up and lasts 3 s, then a 2 s cooldown follows. The attack
    /// also forces the forward direction and releases 2 or 3 drones, since the int upper bound is
    /// exclusive.
    /// </summary>
    IEnumerator AttackFire() {
        isAttackingNow = true;
        rigidbody2D.velocity = Vector2.zero;
        animator.SetTrigger("AttackFire");
        yield return new WaitForSeconds(0.67f);
        fireParticle.Play();
        fireSound.Play();
        yield return new WaitForSeconds(3);
        fireSound.Stop();
        isAttackingNow = false;
        timeNextAttack = Time.time + 2;
        isMovementForward = true; 
        droneManager.ActivateDrone(Random.Range(2, 4), false);
    }

    /// <summary>
    /// The impact lands at 0.6 s and spawns 1 to 3 crystals and 1 or 2 drones. With a 30% chance
    /// the next attack may start right after the 0.4 s recovery; otherwise the boss waits 4 s.
    /// </summary>
    IEnumerator AttackLeftHand() {
        isAttackingNow = true;
        rigidbody2D.velocity = Vector2.zero;
        animator.SetTrigger("AttackLeft");
        yield return new WaitForSeconds(0.6f);
        if (isActive) {
            attakOneHendSound.Play();
            cameraFollow.ShakeExplosion(attackPoint.position, 2.5f);
            PlayErthquaqeAudio(3);
            DealDamagePlayer();
            emergingCrystalSpawn.SpawnNearPlayer(Random.Range(1, 4),8);
            droneManager.ActivateDrone(Random.Range(1, 3), false);
        }
        yield return new WaitForSeconds(0.4f);
        isAttackingNow = false;
        if (Random.value < 0.3f) {
            timeNextAttack = 0;
        } else {
            timeNextAttack = Time.time + 4;
        }

    }

    /// <summary>
    /// The cooldown is set at impact, so its 1.5 s (30% chance) or 5 s counts from there. Movement
    /// resumes 0.7 s after impact, and the stalactites fall 0.4 s after that.
    /// </summary>
    IEnumerator AttackRightHand() {
        isAttackingNow = true;
        rigidbody2D.velocity = Vector2.zero;
        animator.SetTrigger("AttackRight");
        yield return new WaitForSeconds(1f);
        // Clears isAttackingNow before exiting early, so Update does not stay blocked.
        if (!isActive) {
            isAttackingNow = false;
            yield break;
        }
        attakOneHendSound.Play();
        cameraFollow.ShakeExplosion(attackPoint.position, 2.5f);
        PlayErthquaqeAudio(3);
        DealDamagePlayer();
        avalancheStalactites.Play();
        if (Random.value < 0.3f) {
            timeNextAttack = Time.time + 1.5f;
        } else {
            timeNextAttack = Time.time + 5;
        }
        yield return new WaitForSeconds(0.7f);
        isAttackingNow = false;
        yield return new WaitForSeconds(0.4f);
        if (isActive) {
            fallOfStalactites.Play();
            droneManager.ActivateDrone(Random.Range(1, 3), false);
        }

    }

    /// <summary>
    /// The cooldown of 5 s counts from impact. The boss is released after 1 s, and 0.5 s later the
    /// stone spawns at spawnPointStone and 1 or 2 drones launch.
    /// </summary>
    IEnumerator AttackRightHandStone() {
        isAttackingNow = true;
        rigidbody2D.velocity = Vector2.zero;
        animator.SetTrigger("AttackRight");
        yield return new WaitForSeconds(0.7f);
        if (!isActive) {
            isAttackingNow = false;
            yield break;
        }
        attakOneHendSound.Play();
        DealDamagePlayer();
        cameraFollow.ShakeExplosion(attackPoint.position, 2.5f);
        PlayErthquaqeAudio(3);
        avalancheOfStones.Play();
        timeNextAttack = Time.time + 5;
        yield return new WaitForSeconds(1f);
        isAttackingNow = false;
        yield return new WaitForSeconds(0.5f);
        AudioPlatformer.Instance.PlaySoundShort(rolingStoneSound, AudioPlatformer.AudioGroups.Effect, 0.8f);
        var instanceStone = Instantiate(rollingStonePrefab).transform;
        instanceStone.position = spawnPointStone.position;
        // Hands this boss's StatsSystem to the stone's RollingStoneAttack.
        instanceStone.GetComponent<RollingStoneAttack>().OnBossDie(statsSystem);
        droneManager.ActivateDrone(Random.Range(1, 3), false);
    }

    /// <summary>
    /// Every call in this class uses the default, so a hit takes 40% through TakeDamagePercent and
    /// pushes the player by (-20, 15) for 0.3 s.
    /// </summary>
    void DealDamagePlayer(bool isMeleeAttack = true) {
        if (playerInDamageZone) {
            if (isMeleeAttack) {
                playerController.statsPlayer.TakeDamagePercent(0.4f);
                playerController.PushInDirection(new Vector2(-20, 15), 0.3f);
            } else {
                playerController.statsPlayer.TakeDamagePercent(0.2f);
            }

            playerController.playerSounds.PlayTakeDamage();
        }
    }

    /// <summary>
    /// The audio stops after 70% of the shake duration, as PlayErthquaqeAudio computes.
    /// </summary>
    void Earthquake(float duration) {
        cameraFollow.Shake(duration, true, 1, 10, 90, true);
        PlayErthquaqeAudio(duration);

    }

    /// <summary>
    /// While moving, exactly one of the forward and back bools is true, following
    /// isMovementForward; when stopping, both are false.
    /// </summary>
    void SetMovement(bool isMove) {
        this.isMove = isMove;
        if (isMove) {
            if (isMovementForward) {
                animator.SetBool(idMoveForward, isMove);
                animator.SetBool(idMoveBack, !isMove);
            } else {
                animator.SetBool(idMoveForward, !isMove);
                animator.SetBool(idMoveBack, isMove);
            }
        } else {
            animator.SetBool(idMoveForward, false);
            animator.SetBool(idMoveBack, false);
        }
    }

    /// <summary>
    /// Stops after 70% of the duration, for example 3 → 2.1 s and 5 → 3.5 s. A duration of zero or
    /// less plays nothing.
    /// </summary>
    void PlayErthquaqeAudio(float duration) {
        if (duration > 0) {
            erthquaqeAudioSource.Play();
            Invoke(nameof(StopErthquaqeAudio), duration * 0.7f);
        }
    }
    /// <summary>
    /// The int upper bound is exclusive, so any clip in the array can be picked.
    /// </summary>
    void PlayAngrySound() {
        AudioPlatformer.Instance.PlaySoundShortAtPoint(angrySound[Random.Range(0, angrySound.Length)], AudioPlatformer.AudioGroups.Effect,
                        attackPoint.gameObject);
    }

    void StopErthquaqeAudio() {
        erthquaqeAudioSource.Stop();
    }


    /// <summary>
    /// Fires once: the first check below 50% health cancels its own repetition and starts the
    /// damage particles, which keep playing.
    /// </summary>
    void EnableLowHealthEffect() {
        if (statsSystem.CurrentHealthPercent() < 0.5f) {
            CancelInvoke(nameof(EnableLowHealthEffect));
            takeDamageParticle.Play();
        }
    }

    void ClearDamageInARow() {
        takeDamageInARow = 0f;
    }

    /// <summary>
    /// Bombs aim one unit above the boss's origin.
    /// </summary>
    public Vector3 GetPositionForAttack() {
        return transform.position + Vector3.up;
    }
}
}
