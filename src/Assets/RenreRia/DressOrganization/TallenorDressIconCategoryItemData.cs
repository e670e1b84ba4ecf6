namespace RenreRia.DressOrganization
{
    /// <summary>
    /// Entries made through AddItemData always have itemInfo and linkedIconPackBundleData set.
    /// ToString reads itemInfo directly, so itemInfo must be set before it is called.
    /// </summary>
    public abstract class TallenorDressIconCategoryItemData
    {
        public TallenorDressIconItemInfo itemInfo;                          // asset icon item info

        public TallenorDressIconPackBundleRefData linkedIconPackBundleData; // current item asset bundle data

        public ITallenorUIDressIconWidget linkedUiIconItem;                 // current linked low-performance ui icon item

        public TallenorDressSlotItemInfo linkedSlotItemInfo;                // additional slot info which availbale by this item

        public override string ToString()
        {
            return "[DressCategoryIconItemData]: itemInfo: " + this.itemInfo.ToString();
        }
    }
}
