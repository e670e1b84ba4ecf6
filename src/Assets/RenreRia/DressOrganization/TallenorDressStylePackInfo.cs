namespace RenreRia.DressOrganization
{
    /// <summary>
    /// Style pack listing. ItemInfosToString prints items, prio bgs and model packs, but not
    /// itemNewFlags.
    /// </summary>
    public class TallenorDressStylePackInfo : TallenorDressIconPackInfo
    {
        public TallenorDressStyleItemInfo[] items;

        public string[] prioBgs; // calc the prio one if show

        public string[] modelPacks;     // model pack names array, same order with items

        // make the first new icon in each cate hilight
        public byte[] itemNewFlags;

        protected override string ItemInfosToString()
        {
            return base.ItemInfosToString()
                + "items: ---------------------\n" + ItemInfosToString<TallenorDressStyleItemInfo>(this.items)
                + "prio bgs: ---------------------\n" + ItemInfosToString<string>(this.prioBgs)
                + "model packs: ---------------------\n" + ItemInfosToString<string>(this.modelPacks);
        }
    }

    [System.Serializable]
    public class TallenorDressStyleItemInfo : TallenorDressIconItemInfo
    {
        public int id; // whatever, just for sorting in panel

        public string category;     // in which category
        public string modelPack;    // model pack name 
        public string modelItem;    // model item name
        public string[] inSuits;    // suits that it belongs to

        public string[] specAnims;  // spec play animations
        public string addiAnim;

        /// <summary>
        /// Prints only id, category and the model fields. Suits and animations are left out of the
        /// text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString()
                + "\nid-[" + this.id + "], "
                + "category-[" + this.category + "], "
                + "model_pack-[" + this.modelPack + "], "
                + "asset_item-[" + this.modelItem + "]";
        }
    }
}
