/*
 * Data asset for an examinable item: its text sequence, whether it enters the bag or leaves the
 * level, its bag sprite and sound, and the pairing BagController uses to combine it with another
 * item.
 */
using UnityEngine;

namespace RENDAREL.ScriptableObject
{
    [CreateAssetMenu(fileName = "Item", menuName = "LD47/Item", order = 1)]
    public class ItemInformation : UnityEngine.ScriptableObject
    {
        public TextElement[] TextElement;
        public bool putInBag;
        public bool removeFromLevel;
        public string containerName = "The object holding the bagable object";
        public string objectName = "the bagable object";

        public Sprite bagSprite;
        /// <summary>
        /// combinesInto may be set on either item of a combining pair.
        /// </summary>
        public ItemInformation combinesInto;
        public ItemInformation canCombineWith;

        public AudioClip ToPlayOnAccess;
    }
}
