/*
 * One entry in the bag UI. Init shows an item's bag sprite at its pixel size, and a click reports
 * to BagController before toggling the entry's own highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RENDAREL.ScriptableObject;
using RENDAREL.Controller;
using UnityEngine.U2D;

namespace RENDAREL.Item
{
    public class BagItem : MonoBehaviour, IPointerClickHandler
    {
        public ItemInformation itemInformation { get; private set; }

        public Image image;
        public Image selectedIndicator;

        /// <summary>
        /// Shared by all entries; it is read from the main camera's PixelPerfectCamera only while
        /// still zero.
        /// </summary>
        private static int ppu = 0;

        private void Awake()
        {
            if(ppu == 0)
                ppu = Camera.main.GetComponent<PixelPerfectCamera>().assetsPPU;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            BagController.Instance.BagItemClicked(this);
            selectedIndicator.enabled = !selectedIndicator.enabled;
        }

        public void Init(ItemInformation itemInformation)
        {
            this.itemInformation = itemInformation;
            image.sprite = itemInformation.bagSprite;
            // Sprite bounds in world units times assetsPPU give pixels: bounds of 2 by 1 at 16 PPU
            // give a 32 by 16 image.
            image.rectTransform.sizeDelta = new Vector3(itemInformation.bagSprite.bounds.size.x * ppu, itemInformation.bagSprite.bounds.size.y * ppu);
        }
    }
}
