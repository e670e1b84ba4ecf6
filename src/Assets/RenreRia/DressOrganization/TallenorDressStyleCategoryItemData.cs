/*
 * Style icon item data links a style item to its model bundle, model item info, model asset info
 * and the suits that contain it. ContainSkin reports whether the linked model item's material
 * lists a given skin name, and returns false when no model item is linked or the material has no
 * skin names; skin item data relies on it before recording a style item. LinkedSuitsDressed pushes
 * a dressed flag into every linked suit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.DressOrganization
{
    public class TallenorDressStyleCategoryItemData : TallenorDressIconCategoryItemData
    {
        public TallenorDressModelPackBundleRefData linkedModelPackBundleData;   // current linked model item's model asset bundle

        public TallenorDressModelItemInfo linkedModelItemInfo;                  // current linked model item info

        public TallenorDressModelAssetInfo linkedAssetItemInfo;                 // current linked model asset item info

        /// <summary>
        /// Stays null until TallenorDressSuitData.AddItem creates it.
        /// </summary>
        public HashSet<TallenorDressSuitData> linkedSuitDatas;                   // this item linked suit data

        public TallenorDressStyleItemInfo StyleItemInfo {
            get { return (TallenorDressStyleItemInfo)this.itemInfo; }
        }

        public bool ContainSkin(string pSkinName)
        {
            if (this.linkedModelItemInfo == null)
            {
                return false;
            }

            TallenorDressMaterialInfo materialInfo = this.linkedModelItemInfo.materialInfo;
            if (materialInfo.skinNames == null)
            {
                return false;
            }
            for (int i = 0; i < materialInfo.skinNames.Length; i++)
            {
                if (materialInfo.skinNames[i] == pSkinName)
                {
                    return true;
                }
            }

            return false;
        }

        public void LinkedSuitsDressed(bool pIsDressed)
        {
            if (this.linkedSuitDatas == null)
            {
                return;
            }

            foreach (TallenorDressSuitData cdsd in this.linkedSuitDatas)
            {
                cdsd.ItemDressed(this, pIsDressed);
            }
        }
    }
}
