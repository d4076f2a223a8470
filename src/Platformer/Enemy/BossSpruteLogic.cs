using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// The water boss (the octopus): its stats and the wide camera of its fight.
    /// </summary>
    [RequireComponent(typeof(StatsSystem))]
    public class BossSpruteLogic : MonoBehaviour
    {
        [SerializeField]
        private float bigCameraSize = 14f;
        [SerializeField]
        private float cameraSizeDuration = 2f;

        public StatsSystem statsSystem { get; private set; }

        private void Awake()
        {
            statsSystem = GetComponent<StatsSystem>();
        }

        public void SetCameraBigSize()
        {
            Camera.main.GetComponent<CameraPlatformer>().SetSize(bigCameraSize, cameraSizeDuration);
        }
    }
}
