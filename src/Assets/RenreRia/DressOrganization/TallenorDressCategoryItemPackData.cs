/*
 * Groups icon item data for one dress category, keyed by icon item name, together with the
 * category info and an optional linked slot info. AddItemData creates and registers item data of a
 * chosen subtype the first time a name is requested and returns the stored entry on later
 * requests. Style packs carry a category info, while skin packs pass null for it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.DressOrganization
{
    public abstract class TallenorDressCategoryItemPackData
    {
        public TallenorDressCategoryItemPackData(TallenorDressGlobalCatetoryInfo pInfo)
        {
            this.Info = pInfo;
            this.ItemDatas = new Dictionary<string, TallenorDressIconCategoryItemData>(); // extra item data info

            this.LinkedSlotItemInfo = null;
        }

        public override string ToString()
        {
            string outpStr = this.GetType() + ": "
                + "info - {" + this.Info + "}, "
                + "item (" + this.ItemDatas.Count + ") ----------\n";
            foreach (var item in this.ItemDatas)
            {
                outpStr += item.Key + " - " + item.Value + "\n";
            }
            return outpStr;
        }

        public TallenorDressGlobalCatetoryInfo Info { get; private set; }
        public Dictionary<string, TallenorDressIconCategoryItemData> ItemDatas { get; private set; }

        public TallenorDressSlotItemInfo LinkedSlotItemInfo { get; set; }

        // public methods -------------------------------------
        public T AddItemData<T>(TallenorDressIconItemInfo pIconItemInfo, TallenorDressIconPackBundleRefData pIconPackBundleData) 
            where T : TallenorDressIconCategoryItemData, new()
        {
            // A repeated name returns the existing entry unchanged and ignores the bundle data
            // passed now; the cast throws if that entry was created as a different subtype, so
            // callers use one T per pack.
            if (this.ItemDatas.ContainsKey(pIconItemInfo.name))
            {
                return (T)this.ItemDatas[pIconItemInfo.name];
            }
            else
            {
                T newT = new T();
                {
                    newT.itemInfo = pIconItemInfo;
                    newT.linkedIconPackBundleData = pIconPackBundleData;
                }
                this.ItemDatas.Add(pIconItemInfo.name, newT);
                return newT;
            }
        }
    }

    public class TallenorDressStyleCategoryItemPackData : TallenorDressCategoryItemPackData
    {
        public TallenorDressStyleCategoryItemPackData(TallenorDressGlobalCatetoryInfo pInfo)
            : base(pInfo)
        {
        }
    }

    public class TallenorDressSkinCategoryItemPackData : TallenorDressCategoryItemPackData
    {
        /// <summary>
        /// Info stays null for skin packs, so ToString prints an empty info section.
        /// </summary>
        public TallenorDressSkinCategoryItemPackData()
            : base(null) // null info
        {
        }
    }
}
