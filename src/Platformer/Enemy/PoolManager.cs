using System.Collections.Generic;
using Platformer.Stats;
using UnityEngine;

namespace Platformer.Enemy
{
    /// <summary>
    /// While isSpawned, activates an element (an IElementInPool, such as a barrel) at its position
    /// every interval: a dead one first, else a new one while under the max count.
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject elementPrefab;
        [SerializeField]
        private float interval = 5f;
        [SerializeField]
        private int maxCount = 5;

        public bool isSpawned;

        private readonly List<IElementInPool> elements = new List<IElementInPool>();
        private float timeNextSpawn;

        private void Update()
        {
            if (!isSpawned || Time.time < timeNextSpawn)
            {
                return;
            }
            timeNextSpawn = Time.time + interval;
            IElementInPool element = elements.Find(item => !item.IsNowAlive());
            if (element == null)
            {
                if (elements.Count >= maxCount)
                {
                    return;
                }
                element = Instantiate(elementPrefab).GetComponent<IElementInPool>();
                elements.Add(element);
            }
            element.Activate(transform.position);
        }
    }
}
