/*
 * Keeps the player's inventory. One scene-wide instance records which item assets are held,
 * creates a UI entry for each, and merges two selected entries into a new item. Items arrive
 * through InsertItem, selections come from BagItem clicks through BagItemClicked, and blocking
 * objects check and consume items through DoesBagContain and RemoveFromBag.
 */
using System.Collections.Generic;
using UnityEngine;
using RENDAREL.Item;
using RENDAREL.ScriptableObject;

namespace RENDAREL.Controller
{
    public class BagController : MonoBehaviour
    {
        /// <summary>
        /// Keyed by item asset, so one asset is held at most once; picked-up items map to true and
        /// combination results to false.
        /// </summary>
        private Dictionary<ItemInformation, bool> bag = new Dictionary<ItemInformation, bool>();
        /// <summary>
        /// Two selection slots filled in turn; clickedBagItemIndex names the slot the next new
        /// selection overwrites.
        /// </summary>
        private BagItem[] clickedBagItems = new BagItem[2];
        private int clickedBagItemIndex;

        public static BagController Instance { get; private set; }

        public BagItem bagItemPrefab;
        public Transform bagItemHolder;

        void Awake()
        {
            // A second controller removes only its own component, leaving the first as Instance.
            if(Instance != null)
            {
                DestroyImmediate(this);
            }
            else
            {
                Instance = this;
            }
        }

        public void InsertItem(Item.Item item)
        {
            if (item.itemInformation.putInBag)
            {
                // Already-held assets are ignored, so examining the same item again adds no second
                // entry.
                if (!bag.ContainsKey(item.itemInformation)) {
                    bag.Add(item.itemInformation, true);
                    BagItem bagItem = Instantiate(bagItemPrefab, bagItemHolder);
                    bagItem.Init(item.itemInformation);
                }
            }
        }

        public void BagItemClicked(BagItem bagItem)
        {
            // Clicking a selected item frees its slot without moving clickedBagItemIndex. For
            // example, with A in slot 0, B in slot 1 and index 0, clicking B clears slot 1, and
            // the next new item replaces A in slot 0.
            if(clickedBagItems[0] == bagItem)
            {
                clickedBagItems[0] = null;
            }
            else if(clickedBagItems[1] == bagItem)
            {
                clickedBagItems[1] = null;
            }
            else
            {
                // The displaced item is unhighlighted here; the clicked item toggles its own
                // indicator after this call returns.
                if(clickedBagItems[clickedBagItemIndex] != null)
                {
                    clickedBagItems[clickedBagItemIndex].selectedIndicator.enabled = false;
                }

                clickedBagItems[clickedBagItemIndex] = bagItem;
                clickedBagItemIndex = (clickedBagItemIndex + 1)% 2;
            }

            if(clickedBagItems[0] != null && clickedBagItems[1] != null)
            {
                // It is enough for either item to name the other in canCombineWith; the result
                // comes from whichever has combinesInto set, and slot 0 is checked first.
                if (clickedBagItems[0].itemInformation.canCombineWith == clickedBagItems[1].itemInformation || clickedBagItems[1].itemInformation.canCombineWith == clickedBagItems[0].itemInformation)
                {
                    ItemInformation combinesInto = clickedBagItems[0].itemInformation.combinesInto != null ? clickedBagItems[0].itemInformation.combinesInto : clickedBagItems[1].itemInformation.combinesInto;
                    BagItem newBagItem = Instantiate(bagItemPrefab, bagItemHolder);
                    newBagItem.Init(combinesInto);
                    bag.Add(combinesInto, false);
                    bag.Remove(clickedBagItems[0].itemInformation);
                    bag.Remove(clickedBagItems[1].itemInformation);
                    Destroy(clickedBagItems[0].gameObject);
                    Destroy(clickedBagItems[1].gameObject);

                    clickedBagItems[0] = null;
                    clickedBagItems[1] = null;
                }
            }
        }

        public static bool DoesBagContain(ItemInformation itemInformation)
        {
            return Instance.bag.ContainsKey(itemInformation);
        }

        public void RemoveFromBag(ItemInformation itemInformation)
        {
            if (Instance.bag.ContainsKey(itemInformation))
            {
                Instance.bag.Remove(itemInformation);
                // Destroys every child entry showing this asset; each child of bagItemHolder is
                // expected to carry a BagItem.
                foreach (Transform child in Instance.bagItemHolder)
                {
                    if (child.GetComponent<BagItem>().itemInformation == itemInformation)
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
    }
}
