/*
 * Sets sprite sorting order from height so that lower objects draw in front. The order is applied
 * once in Awake and then every frame, unless runOnlyOnce is set.
 */
using UnityEngine;

namespace RENDAREL.Player
{
    public class YSorting : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer[] linkedSpriteRenderers;

        public bool runOnlyOnce;
        private int order;

        private void Awake()
        {
            // The order is minus y times 100, truncated toward zero: y 1.234 gives -123 and y -0.5
            // gives 50, so y values less than 0.01 apart can share an order.
            order = -(int)(transform.position.y * 100);
            spriteRenderer.sortingOrder = order;
            foreach(SpriteRenderer renderer in linkedSpriteRenderers)
            {
                renderer.sortingOrder = order;
            }
        }

        private void Update()
        {
            if(!runOnlyOnce)
            {
                order = -(int)(transform.position.y * 100);
                spriteRenderer.sortingOrder = order;
                foreach (SpriteRenderer renderer in linkedSpriteRenderers)
                {
                    renderer.sortingOrder = order;
                }
            }
        }
    }
}
