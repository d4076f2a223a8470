// Stand-in for the Spine runtime (Spine, Spine.Unity, Spine.Unity.Modules): a skeleton of named
// bones that the host adds (it stands for the skeleton data asset), its renderer and the 2D ragdoll.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Bone
    {
        public readonly string name;
        public readonly Skeleton skeleton;
        public float worldX, worldY, scaleX = 1, scaleY = 1;
        public float WorldRotationX { get; set; }
        internal readonly float setupX, setupY;

        internal Bone(string name, Skeleton skeleton, float x, float y)
        {
            this.name = name;
            this.skeleton = skeleton;
            worldX = setupX = x;
            worldY = setupY = y;
        }

        internal void SetToSetupPose()
        {
            worldX = setupX;
            worldY = setupY;
            scaleX = scaleY = 1;
            WorldRotationX = 0;
        }
    }

    public class Skeleton
    {
        readonly List<Bone> bones = new List<Bone>();
        public bool flipX, flipY;

        // For the host: adds a bone whose setup pose is at (x, y), scale 1, rotation 0.
        public Bone AddBone(string name, float x = 0, float y = 0)
        {
            Bone bone = new Bone(name, this, x, y);
            bones.Add(bone);
            return bone;
        }

        public Bone FindBone(string name) => bones.Find(b => b.name == name);

        public void SetToSetupPose() => bones.ForEach(b => b.SetToSetupPose());

        // A fresh skeleton with the same bones in their setup pose, as a rebuild from the data gives.
        internal Skeleton Rebuild()
        {
            Skeleton copy = new Skeleton { flipX = flipX, flipY = flipY };
            bones.ForEach(b => copy.AddBone(b.name, b.setupX, b.setupY));
            return copy;
        }
    }
}

namespace Spine.Unity
{
    public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

    public class SkeletonRenderer : MonoBehaviour
    {
        public Skeleton skeleton;
        [System.NonSerialized] public bool valid;
        public event SkeletonRendererDelegate OnRebuild;

        public virtual void Awake() => Initialize(false);

        // Builds the skeleton (again when overwrite) and tells OnRebuild.
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            skeleton = skeleton != null ? skeleton.Rebuild() : new Skeleton();
            valid = true;
            OnRebuild?.Invoke(this);
        }
    }

    public class SkeletonAnimator : SkeletonRenderer
    {
    }

    // Marks a field naming a bone of the renderer in dataField (an inspector picker in Spine).
    public class SpineBoneAttribute : PropertyAttribute
    {
        public SpineBoneAttribute(string startsWith = "", bool includeNone = true, string dataField = "")
        {
        }
    }
}

namespace Spine.Unity.Modules
{
    // Apply hands the skeleton to a ragdoll whose root body sits on a child object; Remove ends it.
    public class SkeletonRagdoll2D : MonoBehaviour
    {
        public Rigidbody2D RootRigidbody { get; private set; }

        public void Apply()
        {
            Remove();
            GameObject root = new GameObject("RagdollRoot");
            root.transform.SetParent(transform, false);
            RootRigidbody = root.AddComponent<Rigidbody2D>();
        }

        public void Remove()
        {
            if (RootRigidbody)
            {
                Destroy(RootRigidbody.gameObject);
            }
            RootRigidbody = null;
        }
    }
}
