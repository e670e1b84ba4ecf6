namespace RenreRia.DressOrganization
{
    public abstract class TallenorDressIconPackInfo : TallenorDressPackInfoBase
    {
        // icon atlases name ...
        public string[] iconAtlases; // like in "prio.pdres", 

        /// <summary>
        /// Subclasses append their own items after this icon atlas section.
        /// </summary>
        protected override string ItemInfosToString()
        {
            return "icon atlases ----------------\n"
                + ItemInfosToString<string>(this.iconAtlases) + "\n";
        }
    }

    [System.Serializable]
    public abstract class TallenorDressIconItemInfo : TallenorDressItemInfoBase
    {
        /// <summary>
        /// This name is the key under which TallenorDressCategoryItemPackData.AddItemData stores
        /// the item data.
        /// </summary>
        public string name;                 // like "scarf_a", ...
        public string icon;                 // icon file relative path
        public string iconInUiAtlas;        // icon sprite name in ui atlas

        public bool isBasic; // be true if no need in a step -> make dress setter happy

        public override string ToString()
        {
            return base.ToString() + "icon-[" + this.icon + "], in_uiatlas-[" + this.iconInUiAtlas + "]" + ", isBasic-[" + this.isBasic.ToString() + "]";
        }
    }
}
