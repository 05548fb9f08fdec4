/*
 * An object the player can examine. Each examination shows the next of its text elements, and the
 * first one completed puts the item in the bag. Once every text has been shown, its collider is
 * disabled, so the player's overlap checks stop finding it.
 */
using System;
using UnityEngine;
using RENDAREL.Controller;
using RENDAREL.ScriptableObject;
using RENDAREL.UIElement;

namespace RENDAREL.Item
{
    public class Item : MonoBehaviour
    {
        public bool alreadyExamined { get; set; }
        public ItemInformation itemInformation;
        public Collider2D _collider2d;

        private Action<Item> _callback;
        private int textIndex;

        public void Examen(Action<Item> callback)
        {
            if(itemInformation.ToPlayOnAccess != null)
            {
                RENDAREL.Sound.SfxController.Instance.Play(itemInformation.ToPlayOnAccess);
            }

            // Shows the text for the current examination; textIndex advances only in
            // TextboxCallback.
            Textbox.Instance.Show(itemInformation.TextElement[textIndex], TextboxCallback);
            _callback = callback;
        }

        public void TextboxCallback()
        {
            if (!alreadyExamined)
            {
                BagController.Instance.InsertItem(this);
                alreadyExamined = true;
            }

            // Deactivating the object does not stop the rest of this method, so the callback below
            // still releases the player.
            if (itemInformation.removeFromLevel)
            {
                gameObject.SetActive(false);
            }

            textIndex++;
            if(textIndex >= itemInformation.TextElement.Length)
            {
                _collider2d.enabled = false;
            }

            _callback?.Invoke(this);
        }
    }
}
