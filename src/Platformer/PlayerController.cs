/*
 * Registers itself as the current player and gathers its stats, sounds, body and child renderer.
 * It reacts to damage by flashing, updating the health bar and toggling breathing, and to death by
 * telling the renderer and playing the death sound. Control is lost while dead, pushed or stunned,
 * or while the UI hides the controls.
 */
using Platformer.Player;
using Platformer.Stats;
using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// The player's root: hands the stats on to the renderer, sounds and health bar, and tells
    /// whether the player can be controlled now.
    /// </summary>
    [RequireComponent(typeof(StatsSystem), typeof(Rigidbody2D), typeof(PlayerSounds))]
    public class PlayerController : MonoBehaviour, IStunningHandller
    {
        /// <summary>
        /// Set by the latest Awake and cleared on destroy only if it still points here.
        /// </summary>
        public static PlayerController CurrentPlayer { get; private set; }

        public StatsSystem statsPlayer { get; private set; }
        public PlayerSounds playerSounds { get; private set; }

        private Rigidbody2D body;
        private PlayerRenderer playerRenderer;
        private float pushedUntil;
        private float stunnedUntil;
        private bool isBreathing;

        private void Awake()
        {
            CurrentPlayer = this;
            statsPlayer = GetComponent<StatsSystem>();
            playerSounds = GetComponent<PlayerSounds>();
            body = GetComponent<Rigidbody2D>();
            playerRenderer = GetComponentInChildren<PlayerRenderer>();
            statsPlayer.OnTakeDamage += StatsPlayer_OnTakeDamage;
            statsPlayer.OnDied += StatsPlayer_OnDied;
        }

        private void OnDestroy()
        {
            if (CurrentPlayer == this)
                CurrentPlayer = null;
        }

        public bool PlayerHasNoControl()
        {
            // The push and stun windows end on their own, so no reset call is needed when one runs
            // out.
            return statsPlayer.IsDied || Time.time < pushedUntil || Time.time < stunnedUntil
                || (PlatformerUI.Instance && PlatformerUI.Instance.IsControllHidden);
        }

        public int GetPlayerFaceDirection() => playerRenderer.IsFaceRotatedRight ? 1 : -1;

        public void PushInDirection(Vector2 force, float duration)
        {
            body.velocity = force;
            // Max keeps a longer window: with pushedUntil at 10, a 0.5 s push at time 9 gives 9.5,
            // so 10 stays.
            pushedUntil = Mathf.Max(pushedUntil, Time.time + duration);
        }

        public void SetStunned(float duration)
        {
            stunnedUntil = Mathf.Max(stunnedUntil, Time.time + duration);
        }

        private void StatsPlayer_OnTakeDamage(StatsSystem.DamageEventHandler damage)
        {
            playerRenderer.ShowFlashHit(damage);
            float health = statsPlayer.CurrentHealthPercent();
            var ui = PlatformerUI.Instance;
            // Without the UI or its health bar, breathing is left unchanged as well.
            if (!ui || !ui.healthBarPlatformer)
                return;
            ui.healthBarPlatformer.SetHealth(health);
            // Breathing starts below 35 % health, for example at 0.3, unless the event's
            // isLatestDamageTaken flag is set.
            SetBreathing(health < 0.35f && !damage.isLatestDamageTaken);
        }

        private void StatsPlayer_OnDied(StatsSystem stats)
        {
            playerRenderer.SetDie(true);
            playerSounds.PlayDieSound();
        }

        private void SetBreathing(bool isEnabled)
        {
            // Only a change plays or stops the sound, so repeated hits don't restart it.
            if (isBreathing == isEnabled)
                return;
            isBreathing = isEnabled;
            if (isEnabled)
                playerSounds.PlayBreathing();
            else
                playerSounds.StopBreathing();
        }
    }
}
