/*
 * Blocks progress until the player holds a given item. TryToAccess shows the granted or refused
 * text from its BlockingObjectInformation. When the textbox finishes, TextboxCallback checks the
 * bag again; if the item is held, it may consume the item and it swaps which GameObjects are
 * active. The callback passed to TryToAccess runs last in both cases, and that is how the player
 * regains control.
 */
using UnityEngine;
using RENDAREL.UIElement;
using RENDAREL.ScriptableObject;
using RENDAREL.Controller;

namespace RENDAREL.Item
{
    public class BlockingObject : MonoBehaviour
    {
        public BlockingObjectInformation objectInformation;
        public GameObject[] toBeTurnedOff;
        public GameObject[] toBeTurnedON;

        private System.Action<BlockingObject> _callback;

        public void TryToAccess(System.Action<BlockingObject> callback)
        {
            // Stored so that TextboxCallback can reach it once the textbox finishes.
            _callback = callback;

            if (BagController.DoesBagContain(objectInformation.ItemNeeded))
            {
                if(objectInformation.ToPlayOnAccess != null)
                {
                    RENDAREL.Sound.SfxController.Instance.Play(objectInformation.ToPlayOnAccess);
                }

                Textbox.Instance.Show(objectInformation.TextElementAccess, TextboxCallback);
            }
            else
            {
                Textbox.Instance.Show(objectInformation.TextElementNoAccess, TextboxCallback);
                if(objectInformation.ToPlayOnAccessDenied != null)
                {
                    RENDAREL.Sound.SfxController.Instance.Play(objectInformation.ToPlayOnAccessDenied);
                }
            }
        }

        public void TextboxCallback()
        {
            // The bag is checked again rather than remembered, so the outcome follows what the bag
            // holds when the textbox closes.
            if (BagController.DoesBagContain(objectInformation.ItemNeeded))
            {
                if (objectInformation.removeFromBagOnUse)
                {
                    BagController.Instance.RemoveFromBag(objectInformation.ItemNeeded);
                }

                foreach (GameObject obj in toBeTurnedOff)
                {
                    obj.SetActive(false);
                }
                foreach (GameObject obj in toBeTurnedON)
                {
                    obj.SetActive(true);
                }
            }

            _callback?.Invoke(this);
        }
    }
}
