using UnityEngine;
using UnityEngine.Serialization;
namespace Spine.Unity
{
    /// <summary>Sets the position and rotation of the Transform to match a bone</summary>
    [ExecuteInEditMode]
    public class BoneFollowerRigidbody : MonoBehaviour
    {

        #region Inspector
        /// <summary>The SkeletonRenderer to get skeleton data from.</summary>
        public SkeletonRenderer skeletonRenderer;

        [SpineBone(dataField: "skeletonRenderer")]
        public string boneName;
        public bool followZPosition = true;
        public bool followBoneRotation = true;

        [Tooltip("Follows the target bone's local scale. BoneFollower cannot inherit world/skewed scale because of UnityEngine.Transform property limitations.")]
        public bool followLocalScale = false;

        [Tooltip("Follows the skeleton's flip state by controlling this Transform's local scale.")]
        public bool followSkeletonFlip = true;

        [FormerlySerializedAs("resetOnAwake")] public bool initializeOnAwake = true;
        #endregion

        /// <summary>
        /// Stays false until Initialize finds a valid renderer, and FixedUpdate retries Initialize
        /// every step until then.
        /// </summary>
        [System.NonSerialized] public bool valid;
        [System.NonSerialized] public Bone bone;
        Transform skeletonTransform;

        public SkeletonRenderer SkeletonRenderer
        {
            get
            {
                return skeletonRenderer;
            }
            set
            {
                skeletonRenderer = value;
                Initialize();
            }
        }

        public void Awake()
        {
            if (initializeOnAwake) Initialize();
        }

        public void HandleRebuildRenderer(SkeletonRenderer skeletonRenderer)
        {
            Initialize();
        }

        /// <summary>Clears the previously cached bone and attempts to find the bone.
        /// Use this method when setting the bone directly after awake; when changing <code>boneName</code> after awake; or, when the Spine Skeleton's bone hierarchy changes.</summary>
        public void Initialize()
        {
            bone = null;
            valid = skeletonRenderer != null && skeletonRenderer.valid;
            if (!valid) return;

            skeletonTransform = skeletonRenderer.transform;
            // Unsubscribing first means repeated Initialize calls leave exactly one handler
            // attached.
            skeletonRenderer.OnRebuild -= HandleRebuildRenderer;
            skeletonRenderer.OnRebuild += HandleRebuildRenderer;
            // An empty boneName leaves bone null, and FixedUpdate then returns early.
            if (!string.IsNullOrEmpty(boneName)) bone = skeletonRenderer.skeleton.FindBone(boneName);
        }

        void OnDestroy()
        {
            if (skeletonRenderer != null) skeletonRenderer.OnRebuild -= HandleRebuildRenderer;
        }

        /// <summary>
        /// Runs in FixedUpdate because it moves through Rigidbody2D.MovePosition and MoveRotation.
        /// Needs a Rigidbody2D on this object.
        /// </summary>
        public void FixedUpdate()
        {
            if (!valid)
            {
                // The step that initializes doesn't move the body. Following starts on the next
                // step.
                Initialize();
                return;
            }

            if (bone == null)
            {
                if (string.IsNullOrEmpty(boneName)) return;
                bone = skeletonRenderer.skeleton.FindBone(boneName);
                if (bone == null)
                {
                    Debug.LogError("Bone not found: " + boneName, this);
                    return;
                }
            }

            Rigidbody2D _2dRigidBody = GetComponent<Rigidbody2D>();
            Transform thisTransform = transform;
            if (thisTransform.parent == skeletonTransform)
            {
                // As a direct child of the skeleton, the bone coordinates are mapped to the world
                // by the skeleton's transform, and the rotation adds the skeleton's z angle.
                Vector3 pos = new Vector3(bone.worldX, bone.worldY, followZPosition ? 0f : thisTransform.localPosition.z);
                pos = skeletonTransform.TransformPoint(pos);
                _2dRigidBody.MovePosition(pos); //Vector2 is implicitly convertible to Vector3 (inverse not true)

                if (followBoneRotation) _2dRigidBody.MoveRotation(skeletonTransform.rotation.eulerAngles.z + bone.WorldRotationX);
            }
            else
            {
                // Otherwise the bone position is mapped from skeleton space to world. Rotation
                // adds the skeleton's z angle and is set directly rather than interpolated.
                Vector3 targetWorldPosition = skeletonTransform.TransformPoint(new Vector3(bone.worldX, bone.worldY, 0f));
                if (!followZPosition) targetWorldPosition.z = thisTransform.position.z;
                _2dRigidBody.MovePosition(targetWorldPosition); //Vector2 is implicitly convertible to Vector3 (inverse not true)

                if (followBoneRotation)
                    _2dRigidBody.rotation = skeletonTransform.rotation.eulerAngles.z + bone.WorldRotationX;
            }

            // Handle scale and flip.
            bool isScaleFollowed = false;
            Vector3 localScale;
            if (followLocalScale)
            {
                localScale = new Vector3(bone.scaleX, bone.scaleY, 1f);
                isScaleFollowed = true;
            }
            else
                localScale = new Vector3(thisTransform.localScale.x, Mathf.Abs(thisTransform.localScale.y), thisTransform.localScale.z); // the flip below sets y's sign anew each step
            if (followSkeletonFlip)
            {
                // Y scale is negated when exactly one of flipX or flipY is set. For example, flipX
                // true and flipY false gives -1, and both true gives 1.
                localScale.y *= (bone.skeleton.flipX ^ bone.skeleton.flipY) ? -1f : 1f;
                isScaleFollowed = true;
            }
            // Scale is written only when one of the scale options is on. Otherwise the transform's
            // scale is left untouched.
            if (isScaleFollowed) thisTransform.localScale = localScale;

        }
    }
}
