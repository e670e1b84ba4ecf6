/*
 * A suit is a named set of style items, each mapped to whether it is currently dressed. AddItem
 * registers an item as undressed and adds the suit to the item's linkedSuitDatas set, so the
 * item's LinkedSuitsDressed can later call ItemDressed to update the flag. AllItemIsDressed then
 * reports whether every flag is set.
 */
using System.Collections.Generic;

namespace RenreRia.DressOrganization
{
    public class TallenorDressSuitData
    {
        public string name; // name from resources files

        public Dictionary<TallenorDressStyleCategoryItemData, bool> containStyleItems
            = new Dictionary<TallenorDressStyleCategoryItemData, bool>();

        public TallenorDressSuitData(string pSuitName) {
            this.name = pSuitName;
        }

        public override string ToString()
        {
            string outpStr = "[DressSuitData]: " + this.name + "\n";
            foreach (var item in this.containStyleItems)
            {
                outpStr += "[" + ((TallenorDressStyleItemInfo)item.Key.itemInfo).modelItem + ", " + item.Value.ToString() + "], ";
            }
            return outpStr;
        }

        public void AddItem(TallenorDressStyleCategoryItemData pItemData)
        {
            if (!this.containStyleItems.ContainsKey(pItemData))
            {
                // New items start undressed, so the suit is not complete until each item reports
                // dressed.
                this.containStyleItems.Add(pItemData, false);

                //  in relation mode it could also is a style item
                if (pItemData.linkedSuitDatas == null) {
                    pItemData.linkedSuitDatas = new HashSet<TallenorDressSuitData>();
                }
                if (!pItemData.linkedSuitDatas.Contains(this)) {
                    pItemData.linkedSuitDatas.Add(this);
                }
            }
        }

        public void ItemDressed(TallenorDressStyleCategoryItemData pItemData, bool pIsDressed)
        {
            // Items that are not part of this suit are ignored.
            if (this.containStyleItems.ContainsKey(pItemData))
            {
                this.containStyleItems[pItemData] = pIsDressed;
            }
        }

        /// <summary>
        /// An empty suit counts as fully dressed, because the loop finds no false flag.
        /// </summary>
        public bool AllItemIsDressed
        {
            get
            {
                foreach (bool isDressed in this.containStyleItems.Values)
                {
                    if (!isDressed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
