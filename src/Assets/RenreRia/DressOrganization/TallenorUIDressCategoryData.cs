using System.Collections.Generic;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
    /// <summary>
    /// A tab of the dress panel: its button look and the dress categories it shows.
    /// Made before the packs are loaded, so the category datas are looked up when asked.
    /// </summary>
    public abstract class TallenorUIDressCategoryData
    {
        protected TallenorUIDressCategoryData(string pName, TallenorUIWidgetData pUIItemData, string[] pCategories)
        {
            this.Name = pName;
            this.UIItemData = pUIItemData;
            this.Categories = pCategories ?? new string[0];
        }

        public string Name { get; private set; }
        public TallenorUIWidgetData UIItemData { get; private set; }
        public string[] Categories { get; private set; }

        /// <summary>
        /// The category datas this tab shows; null while the packs are not linked yet.
        /// </summary>
        public abstract List<TallenorDressCategoryItemPackData> CategoryItemPackDatas { get; }

        /// <summary>
        /// True when the tab has at least one item that is not in a hidden model pack.
        /// </summary>
        public bool ShouldShowInPanel
        {
            get
            {
                TallenorDressAssetManager assetManager = TallenorDressAssetManager.SharedManager;
                return AnyItem(styleItemData => styleItemData == null || !assetManager.DressModelPackIsHidden(styleItemData.StyleItemInfo.modelPack));
            }
        }

        /// <summary>
        /// True when the tab holds a newly unlocked item that is not locked.
        /// </summary>
        public bool IsNew
        {
            get
            {
                TallenorDressAssetManager assetManager = TallenorDressAssetManager.SharedManager;
                return AnyItem(styleItemData =>
                {
                    TallenorDressStylePackInfo stylePackInfo = styleItemData == null || styleItemData.linkedIconPackBundleData == null
                        ? null : styleItemData.linkedIconPackBundleData.IconPackInfo as TallenorDressStylePackInfo;
                    return stylePackInfo != null
                        && (!assetManager.DressModelPackIsLocked(styleItemData.StyleItemInfo.modelPack)
                            || TallenorDressController.SharedController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem))
                        && assetManager.DressStylePackIsItemNewUnlocked(stylePackInfo, styleItemData.StyleItemInfo.id);
                });
            }
        }

        /// <summary>
        /// True when one item of the tab (given as style item data, null for other items) matches.
        /// </summary>
        private bool AnyItem(System.Predicate<TallenorDressStyleCategoryItemData> pMatch)
        {
            List<TallenorDressCategoryItemPackData> packDatas = this.CategoryItemPackDatas;
            if (packDatas == null)
            {
                return false;
            }
            foreach (TallenorDressCategoryItemPackData packData in packDatas)
            {
                foreach (TallenorDressIconCategoryItemData itemData in packData.ItemDatas.Values)
                {
                    if (pMatch(itemData as TallenorDressStyleCategoryItemData))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A tab of style categories.
    /// </summary>
    public class TallenorUIDressStyleCategoryData : TallenorUIDressCategoryData
    {
        public TallenorUIDressStyleCategoryData(string pName, TallenorUIFrameSpriteButtonData pUIItemData, string[] pCategories)
            : base(pName, pUIItemData, pCategories)
        {
        }

        public override List<TallenorDressCategoryItemPackData> CategoryItemPackDatas
        {
            get
            {
                TallenorDressAssetManager assetManager = TallenorDressAssetManager.SharedManager;
                // the skin data is made together with the style category datas when the packs are linked
                if (assetManager.SkinCategoryData == null)
                {
                    return null;
                }
                List<TallenorDressCategoryItemPackData> packDatas = new List<TallenorDressCategoryItemPackData>();
                foreach (string category in this.Categories)
                {
                    TallenorDressStyleCategoryItemPackData packData = assetManager.StyleCategoryData(category);
                    if (packData != null)
                    {
                        packDatas.Add(packData);
                    }
                }
                return packDatas;
            }
        }
    }

    /// <summary>
    /// The skin tab.
    /// </summary>
    public class TallenorUIDressSkinCategoryData : TallenorUIDressCategoryData
    {
        public TallenorUIDressSkinCategoryData(string pName, TallenorUIFrameSpriteButtonData pUIItemData)
            : base(pName, pUIItemData, null)
        {
        }

        public override List<TallenorDressCategoryItemPackData> CategoryItemPackDatas
        {
            get
            {
                TallenorDressSkinCategoryItemPackData packData = TallenorDressAssetManager.SharedManager.SkinCategoryData;
                if (packData == null)
                {
                    return null;
                }
                return new List<TallenorDressCategoryItemPackData> { packData };
            }
        }
    }
}
