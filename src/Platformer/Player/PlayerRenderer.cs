/*
 * Turns gameplay calls into the player's visuals: it sets Animator parameters, switches the Spine
 * ragdoll on death, mirrors the character left or right, tints a shader colour for hit flashes,
 * and drives the jetpack particle. Delayed effects use Invoke and CancelInvoke by method name, so
 * renaming SetAttackLayerZero, JatFireDeactivate or SetColor_BlackDefault silently stops them.
 * Awake caches the Animator, renderer, ragdoll and shader id that the other methods rely on.
 */
using UnityEngine;
using Spine.Unity.Modules;
namespace Platformer.Player
{
    /// <summary>
    /// These attributes guarantee the GetComponent calls in Awake find their components.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(SkeletonRagdoll2D))]
    [RequireComponent(typeof(Animator))]
    public class PlayerRenderer : MonoBehaviour
    {
        #region variables

        /// <summary>
        /// Serialized starting facing. Awake copies it to defaultFaceIsRight, and from then on it
        /// tracks the current facing.
        /// </summary>
        [SerializeField] bool isFaceRotatedRight = false;

        // Animator parametrs id
        readonly int idRunSpeedFloat = Animator.StringToHash("RunSpeedFloat");
        /// <summary>
        /// Hashed once here so the Set calls skip string lookups. Methods that pass literal names
        /// hash them on every call.
        /// </summary>
        readonly int idRunSpeedStop = Animator.StringToHash("StopRunTrigg");
        readonly int idAttackAngleFloat = Animator.StringToHash("AttackAngleFloat");
        readonly int idAttackBool = Animator.StringToHash("AttackBool");
        readonly int idIsGroundedBool = Animator.StringToHash("IsGroundedBool");
        readonly int idJumpVelocityFloat = Animator.StringToHash("JumpVelocityFloat");
        readonly int idHasControll = Animator.StringToHash("HasControll");
        readonly int idTurboJump = Animator.StringToHash("TurboJumpTrig");

        [SerializeField] ParticleSystem jetpackParticle;
        Animator animator;
        MeshRenderer mainRenderer;
        /// <summary>
        /// Time.time thresholds for cooldowns. They start at 0, so the first call always passes.
        /// </summary>
        float timeNextShowIDle = 0;
        float timeNextStopRunAnim = 0;

        // Face rotation
        bool defaultFaceIsRight;

        // Color shader id
        int blackColorID;
        public int BlackColorID { get => blackColorID; }

        SkeletonRagdoll2D skeletonRagdoll2D;

        #endregion
        #region Main

        void Awake()
        {
            animator = GetComponent<Animator>();
            // The facing at load is treated as the unrotated pose that SetFaceRotation measures
            // against.
            defaultFaceIsRight = isFaceRotatedRight;
            mainRenderer = GetComponent<MeshRenderer>();
            blackColorID = Shader.PropertyToID("_Black");
            skeletonRagdoll2D = GetComponent<SkeletonRagdoll2D>();
        }

        #endregion
        #region animations

        public void SetStopRunning()
        {
            // The stop trigger fires at most once every 2 seconds, while the speed is zeroed on
            // every call. Example: a call at t=5 fires it and sets the next time to 7, so a call
            // at t=6 only zeroes the speed.
            if (timeNextStopRunAnim < Time.time)
            {
                timeNextStopRunAnim = Time.time + 2;
                animator.SetTrigger(idRunSpeedStop);
            }
            animator.SetFloat(idRunSpeedFloat, 0);
        }
        public void ResetStopRunning()
        {
            animator.ResetTrigger(idRunSpeedStop);
        }

        public void SetRunning(float moveVelosity = 0, bool useAbs = true)
        {
            // With useAbs, a leftward velocity such as -3 still drives the speed parameter as 3.
            if (useAbs) moveVelosity = Mathf.Abs(moveVelosity);
            // Moving again within the 2-second window clears a stop trigger the Animator has not
            // consumed yet.
            if (moveVelosity != 0 && timeNextStopRunAnim > Time.time) ResetStopRunning();
            animator.SetFloat(idRunSpeedFloat, moveVelosity);
        }

        /// <summary>
        /// Only the aim angle is written here.
        /// </summary>
        public void SetArrowAttack(float attackAngle, bool isActive = true)
        {
            animator.SetFloat(idAttackAngleFloat, attackAngle);
        }
        /// <summary>
        /// Layer 1 turns on at once, but turning off lowers its weight only 0.4 s later. The
        /// CancelInvoke first means a reactivation inside that window keeps the layer on.
        /// </summary>
        public void SetArrowAttack(bool isActive = true)
        {
            CancelInvoke("SetAttackLayerZero");
            if (isActive)
                animator.SetLayerWeight(1, 1);
            else
                Invoke("SetAttackLayerZero", 0.4f);
            animator.SetBool(idAttackBool, isActive);
        }
        void SetAttackLayerZero() => animator.SetLayerWeight(1, 0);
        public void SetAttackSpeed(float attackSpeed)
        {
            animator.SetFloat("AttackSpeedFloat", attackSpeed);
        }

        public void SetGrounded(bool isGrounded)
        {
            animator.SetBool(idIsGroundedBool, isGrounded);
        }


        public void SetJump(float jumpVelocity)
        {
            animator.SetFloat(idJumpVelocityFloat, jumpVelocity);
        }

        public void SetTurboJump()
        {
            animator.SetTrigger(idTurboJump);
        }
        public void ResetTurboJump()
        {
            animator.ResetTrigger(idTurboJump);
        }

        public void SetDie(bool isDie)
        {
            animator.SetBool("IsDieBool", isDie);
            if (isDie)
            {
                // The ragdoll's root body is launched with x of -10 or 10 by coin flip and y of
                // 15.
                skeletonRagdoll2D.Apply();
                skeletonRagdoll2D.RootRigidbody.velocity = new Vector2(Random.value < 0.5f ? -10 : 10, 15);
            }
            else
            {
                RefreshBody();
            }
        }

        /// <summary>
        /// Removes the ragdoll and returns the skeleton to its setup pose, which SetDie(false) uses
        /// on revival.
        /// </summary>
        public void RefreshBody()
        {
            skeletonRagdoll2D.Remove();
            GetComponent<Spine.Unity.SkeletonAnimator>().skeleton.SetToSetupPose();
        }

        public void SetBigJump()
        {
            animator.SetTrigger("BigJumpTrig");
        }

        public void SetJumpFromturret()
        {
            animator.SetTrigger("JumpFromTurretTrig");
        }

        public void SetHasControll(bool isControll)
        {
            animator.SetBool(idHasControll, isControll);
        }

        public void HitLeg()
        {
            // The integer Random.Range excludes its upper bound, so HitLeg picks 0 or 1 and HitArm
            // picks 0 to 2. RandomValue is set before the trigger fires.
            SetRandomValue(Random.Range(0, 2));
            animator.SetTrigger("HitLegTrig");
        }
        public void HitArm()
        {
            SetRandomValue(Random.Range(0, 3));
            animator.SetTrigger("HitArmTrig");
        }

        public void MeleeAttack() => HitLeg();

        public void SetRandomValue(int randomValue)
        {
            animator.SetInteger("RandomValue", randomValue);
        }

        public void SetRandomIdle()
        {
            // Runs at most once every 10 seconds and needs PlayerController.CurrentPlayer to be
            // set.
            if (timeNextShowIDle < Time.time)
            {
                timeNextShowIDle = Time.time + 10;
                PlayerController.CurrentPlayer.playerSounds.PlayIdleSound();
                SetRandomValue(Random.Range(0, 3));
                animator.SetTrigger("RandomIdleTrig");
            }
        }

        public void ActivateCigarSmoke()
        {
        }
        public void DeactivateCigarSmoke()
        {
        }
        /// <summary>
        /// The untimed form cancels any pending timed stop, so the jet runs until JatFireDeactivate
        /// is called.
        /// </summary>
        public void JatFireActivate()
        {
            jetpackParticle.Play(true);
            PlayerController.CurrentPlayer.playerSounds.PlayJetPack();
            CancelInvoke("JatFireDeactivate");
        }
        public void JatFireActivate(float duration)
        {
            jetpackParticle.Play(true);
            PlayerController.CurrentPlayer.playerSounds.PlayJetPack();
            // A later activation replaces the pending end of an earlier timed one.
            CancelInvoke("JatFireDeactivate");
            // A duration of 0 or less schedules no stop, leaving the jet running like the untimed
            // form.
            if (duration > 0) Invoke("JatFireDeactivate", duration);
        }
        public void JatFireDeactivate()
        {
            jetpackParticle.Stop();
            // The sound stops only while the JetPack priority still holds the player's audio
            // source.
            PlayerController.CurrentPlayer.playerSounds.StopPlayerSound(PlayerSounds.SoundPriority.JetPack);
        }
        /// <summary>
        /// Shows the object for 0.6 s, then hides it.
        /// </summary>
        System.Collections.IEnumerator EffectOnAttack(GameObject effectObj)
        {
            effectObj.SetActive(true);
            yield return new WaitForSeconds(0.6f);
            effectObj.SetActive(false);
        }
        System.Collections.IEnumerator EffectOnAttack(ParticleSystem effectObj)
        {
            effectObj.Play(true);
            yield return new WaitForSeconds(0.6f);
            effectObj.Stop();
        }
        #endregion
        #region Face rotation
        public bool IsFaceRotatedRight => isFaceRotatedRight;
        public void FlipFaceRotation() => SetFaceRotation(!isFaceRotatedRight);
        public void LookAtTarget(Transform target)
        {
            Vector2 dirToTarget = target.position - transform.position;
            // A target at exactly the same x leaves the facing unchanged.
            if ((dirToTarget.x > 0 && !isFaceRotatedRight) || (dirToTarget.x < 0 && isFaceRotatedRight))
                FlipFaceRotation();
        }
        public void SetFaceRotation(bool isFaceRotatedRight)
        {
            if (this.isFaceRotatedRight == isFaceRotatedRight) return;
            this.isFaceRotatedRight = isFaceRotatedRight;
            // Rotation is relative to the starting facing. Example: with a default of right,
            // turning left gives (0,180,0) and turning back gives zero.
            transform.localEulerAngles = isFaceRotatedRight == defaultFaceIsRight ? Vector3.zero : Vector3.up * 180;
        }
        public void SetFaceRotation(float horizontalValue)
        {
            // An input of 0 keeps the current facing.
            if (horizontalValue < 0 && isFaceRotatedRight)
                SetFaceRotation(false);
            else if (horizontalValue > 0 && !isFaceRotatedRight)
                SetFaceRotation(true);
        }
        #endregion
        #region Layer
        [System.Obsolete("Not supported.")]
        public void SetLayerOrderOver(bool isOverAll)
        {
            if (isOverAll)
                GetComponent<MeshRenderer>().sortingLayerName = "UFO";
            else
                GetComponent<MeshRenderer>().sortingLayerName = "Character";
        }
        #endregion

        #region Color
        public void SetColor_BlackDefault()
        {
            // Color.clear is the untinted value for the _Black property.
            mainRenderer.material.SetColor(blackColorID, Color.clear);
        }
        public void SetColor_Black(Color newColorBlack)
        {
            mainRenderer.material.SetColor(blackColorID, newColorBlack);
        }

        public void ShowFlashHit(StatsSystem.DamageEventHandler arg1)
        {
            // While a flash is pending, new hits are ignored, so a flash is never extended beyond
            // 0.2 s.
            if (IsInvoking("SetColor_BlackDefault"))
                return;

            SetColor_Black(Color.gray);
            Invoke("SetColor_BlackDefault", 0.2f);
        }
        #endregion
    }
}
