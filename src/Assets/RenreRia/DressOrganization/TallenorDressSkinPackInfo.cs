/*
 * Skin pack info is the icon pack's atlases plus an array of skin item infos, which add no fields
 * to icon item info.
 */
namespace RenreRia.DressOrganization
{
    public class TallenorDressSkinPackInfo : TallenorDressIconPackInfo
    {
        public TallenorDressSkinItemInfo[] items;

        protected override string ItemInfosToString()
        {
            return base.ItemInfosToString()
                + "items: ---------------------\n" + ItemInfosToString<TallenorDressSkinItemInfo>(this.items);
        }
    }

    [System.Serializable]
    public class TallenorDressSkinItemInfo : TallenorDressIconItemInfo
    {
    }
}
