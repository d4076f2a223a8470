using UnityEngine;

namespace Platformer
{
    /// <summary>
    /// The main camera: follows its target with a look-ahead, inside the borders; eases its size
    /// and shakes. The setters return this, to chain them.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CameraPlatformer : MonoBehaviour
    {
        [SerializeField]
        private float followSpeed = 5;
        [SerializeField]
        private float defaultLookedRange = 3;

        private Camera mainCamera;
        private Transform target;
        private Vector2 lookedOffset;
        private bool isDirectionLocked;
        private float lockedDirection;
        private Vector3 appliedShake;

        private float defaultSize;
        private float sizeFrom, sizeTo, sizeDuration, sizeTime;
        private bool isSizeUnscaled, isSizing;

        private float borderSize;
        private Transform borderMin, borderMax;

        private float shakeDuration, shakeTime, shakeStrength, shakeVibrato, shakeRandomness;
        private float shakeAngle, shakeNextStep;
        private bool isShakeBothAxes, isShakeFadeOut;
        private Vector2 shakeOffset;

        public float LookedRange { get; set; }
        public Transform Target => target;

        private void Awake()
        {
            mainCamera = GetComponent<Camera>();
            defaultSize = mainCamera.orthographicSize;
            LookedRange = defaultLookedRange;
        }

        private void Start()
        {
            if (!target)
                SetTargetPlayer();
        }

        private void LateUpdate()
        {
            UpdateSize(isSizeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            // Starts from where the camera is, so a move made by someone else is kept.
            Vector3 position = transform.position - appliedShake;
            if (target)
            {
                Vector3 goal = target.position;
                goal.x += LookedRange * LookDirection() + lookedOffset.x;
                goal.y += lookedOffset.y;
                goal.z = position.z;
                position = ClampToBorders(Vector3.Lerp(position, goal, followSpeed * Time.deltaTime));
            }
            appliedShake = UpdateShake();
            transform.position = position + appliedShake;
        }

        public CameraPlatformer SetTarget(Transform target)
        {
            this.target = target;
            return this;
        }

        public CameraPlatformer SetTargetPlayer()
        {
            target = PlayerController.CurrentPlayer ? PlayerController.CurrentPlayer.transform : null;
            return this;
        }

        public CameraPlatformer SetDefaultLookedRange()
        {
            LookedRange = defaultLookedRange;
            return this;
        }

        public CameraPlatformer SetLookedOffset(float x, float y)
        {
            lookedOffset = new Vector2(x, y);
            return this;
        }

        /// <summary>
        /// Looks ahead to the side of the direction's sign, whatever the player's facing.
        /// </summary>
        public CameraPlatformer LockDirection(float direction)
        {
            isDirectionLocked = true;
            lockedDirection = Mathf.Sign(direction);
            return this;
        }

        public CameraPlatformer UnlockDirection()
        {
            isDirectionLocked = false;
            return this;
        }

        /// <summary>
        /// Eases the size to the value over the duration; isUnscaled: on unscaled time, so it also
        /// runs in a pause.
        /// </summary>
        public CameraPlatformer SetSize(float size, float duration, bool isUnscaled = false)
        {
            sizeFrom = mainCamera.orthographicSize;
            sizeTo = size;
            sizeDuration = duration;
            sizeTime = 0;
            isSizeUnscaled = isUnscaled;
            isSizing = true;
            UpdateSize(0);
            return this;
        }

        public CameraPlatformer SetSizeDefault(float duration, bool isUnscaled = false) => SetSize(defaultSize, duration, isUnscaled);

        /// <summary>
        /// Keeps the view of a camera of that size inside the two points; a null point is no border
        /// on its side.
        /// </summary>
        public CameraPlatformer SetBorders(float size, Transform minTransform, Transform maxTransform)
        {
            borderSize = size;
            borderMin = minTransform;
            borderMax = maxTransform;
            return this;
        }

        /// <summary>
        /// Shakes for the duration, vibrato steps a second, each turned up to randomness degrees
        /// from the opposite side. isBothAxes: also up and down (a quake); else only sideways.
        /// fadeOut: the strength fades to zero at the end. A weaker shake doesn't cut a stronger one.
        /// </summary>
        public CameraPlatformer Shake(float duration, bool isBothAxes, float strength, int vibrato, float randomness, bool fadeOut)
        {
            if (shakeTime < shakeDuration && CurrentShakeStrength() > strength)
                return this;
            shakeDuration = duration;
            shakeTime = 0;
            shakeStrength = strength;
            shakeVibrato = Mathf.Max(1, vibrato);
            shakeRandomness = randomness;
            isShakeBothAxes = isBothAxes;
            isShakeFadeOut = fadeOut;
            shakeNextStep = 0;
            return this;
        }

        /// <summary>
        /// A short shake, weaker the farther the explosion is from the camera.
        /// </summary>
        public CameraPlatformer ShakeExplosion(Vector3 position, float power)
        {
            float distance = Vector2.Distance(position, transform.position);
            return Shake(0.4f, true, power * 0.15f / (1 + distance * 0.1f), 30, 90, true);
        }

        private float LookDirection()
        {
            if (isDirectionLocked)
                return lockedDirection;
            return PlayerController.CurrentPlayer ? PlayerController.CurrentPlayer.GetPlayerFaceDirection() : 0;
        }

        private Vector3 ClampToBorders(Vector3 position)
        {
            float halfHeight = borderSize;
            float halfWidth = borderSize * mainCamera.aspect;
            if (borderMin)
            {
                position.x = Mathf.Max(position.x, borderMin.position.x + halfWidth);
                position.y = Mathf.Max(position.y, borderMin.position.y + halfHeight);
            }
            if (borderMax)
            {
                position.x = Mathf.Min(position.x, borderMax.position.x - halfWidth);
                position.y = Mathf.Min(position.y, borderMax.position.y - halfHeight);
            }
            return position;
        }

        private void UpdateSize(float deltaTime)
        {
            if (!isSizing)
                return;
            sizeTime += deltaTime;
            float t = sizeDuration > 0 ? Mathf.Clamp01(sizeTime / sizeDuration) : 1;
            mainCamera.orthographicSize = Mathf.Lerp(sizeFrom, sizeTo, t * t * (3 - 2 * t));
            isSizing = t < 1;
        }

        private float CurrentShakeStrength() =>
            isShakeFadeOut ? shakeStrength * (1 - shakeTime / shakeDuration) : shakeStrength;

        private Vector2 UpdateShake()
        {
            if (shakeTime >= shakeDuration)
                return Vector2.zero;
            if (shakeTime >= shakeNextStep)
            {
                shakeNextStep += 1 / shakeVibrato;
                shakeAngle += 180 + Random.Range(-shakeRandomness, shakeRandomness);
                float radians = shakeAngle * Mathf.Deg2Rad;
                shakeOffset = new Vector2(Mathf.Cos(radians), isShakeBothAxes ? Mathf.Sin(radians) : 0);
            }
            Vector2 offset = shakeOffset * CurrentShakeStrength();
            shakeTime += Time.deltaTime;
            return offset;
        }
    }
}
