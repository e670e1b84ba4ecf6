/*
 * Skin icon item data that tracks which style items use the skin, keyed by style item name.
 * UseByStyleItem records a style item only when its linked model material lists this skin's name,
 * and it ignores names already present; UnuseByStyleItem drops the entry if it is there.
 * SkinItemInfo casts the inherited itemInfo, so itemInfo must be a TallenorDressSkinItemInfo.
 */
using System.Collections.Generic;

namespace RenreRia.DressOrganization
{
    public class TallenorDressSkinCategoryItemData : TallenorDressIconCategoryItemData
    {
        public Dictionary<string, TallenorDressStyleCategoryItemData> usedByStyleItems = new Dictionary<string, TallenorDressStyleCategoryItemData>(); // style item uses this item

        public TallenorDressSkinItemInfo SkinItemInfo {
            get { return (TallenorDressSkinItemInfo)this.itemInfo; }
        }

        // public methods ------------------------
        public bool IsUsedByStyleItem(string pStyleItemName)
        {
            return this.usedByStyleItems.ContainsKey(pStyleItemName);
        }

        public void UseByStyleItem(string pStyleItemName, TallenorDressStyleCategoryItemData pStyleItemData)
        {
            if (this.usedByStyleItems.ContainsKey(pStyleItemName))
            {
                return; // already contained
            }
            if (pStyleItemData.ContainSkin(this.SkinItemInfo.name))
            {
                this.usedByStyleItems.Add(pStyleItemName, pStyleItemData);
            }
        }

        public void UnuseByStyleItem(string pStyleItemName)
        {
            if (this.usedByStyleItems.ContainsKey(pStyleItemName))
            {
                this.usedByStyleItems.Remove(pStyleItemName);
            }
        }
    }
}
