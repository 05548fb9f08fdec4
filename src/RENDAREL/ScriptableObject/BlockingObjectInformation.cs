/*
 * Data asset for a BlockingObject: the item that grants access, the texts and sounds for granted
 * and refused access, and whether using it consumes the item.
 */
using UnityEngine;

namespace RENDAREL.ScriptableObject
{
    [CreateAssetMenu(fileName = "Blocking", menuName = "LD47/Blocking Object", order = 1)]
    public class BlockingObjectInformation : UnityEngine.ScriptableObject
    {
        public TextElement TextElementNoAccess;
        public TextElement TextElementAccess;
        public ItemInformation ItemNeeded;
        public bool removeFromBagOnUse;
        public string objectName = "the blocking object";

        public AudioClip ToPlayOnAccess;
        public AudioClip ToPlayOnAccessDenied;
    }
}
