using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace OBTAVEL_Prototype
{
    /// <summary>
    /// Switches scenes by the Scenes value. Lives across scene loads and is made on first use.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        private static SceneLoader instance;

        public static SceneLoader Instance
        {
            get
            {
                if (!instance)
                    new GameObject("SceneLoader").AddComponent<SceneLoader>();
                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void SwitchToScene(Scenes scene)
        {
            SceneManager.LoadScene(scene.ToString());
        }

        /// <summary>
        /// Throws if the active scene is not one of Scenes.
        /// </summary>
        public Scenes GetCurrentScene()
        {
            return (Scenes)Enum.Parse(typeof(Scenes), SceneManager.GetActiveScene().name);
        }
    }
}
