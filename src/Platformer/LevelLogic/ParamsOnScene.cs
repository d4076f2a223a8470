using UnityEngine;

namespace Platformer.LevelLogic
{
    /// <summary>
    /// Art shared by the scene's objects.
    /// </summary>
    public class ParamsOnScene : MonoBehaviour
    {
        /// <summary>
        /// Door lamps: [0] on, [1] off.
        /// </summary>
        public Sprite[] sprites;
    }
}
