using UnityEngine;

namespace RenreRia.DressOrganization
{
    /// <summary>
    /// Top-level description with a base url and pack list for each of style, model, skin, slot and
    /// bg, plus the category list. ToString prints them in that order.
    /// </summary>
    public class TallenorDressGlobalInfo : TallenorDressPackInfoBase
    {
        // url root - like "file:///sdcard/content/dressup/colthes_pack_v0.003/style/icons/" (must valid)
        public string stylePackBaseUrl;
        public TallenorDressGlobalItemInfo[] stylePackInfos;

        // url root - like "file:///sdcard/content/dressup/colthes_pack_v0.003/model/icons/" (must valid)
        public string modelPackBaseUrl;
        public TallenorDressGlobalItemInfo[] modelPackInfos;

        // url root - like "file:///sdcard/content/dressup/colthes_pack_v0.003/skin/icons/" (must valid)
        public string skinPackBaseUrl;
        public TallenorDressGlobalItemInfo[] skinPackInfos;

        // url root - like "file:///sdcard/content/dressup/colthes_pack_v0.003/slot/icons/" (must valid)
        public string slotPackBaseUrl;
        public TallenorDressGlobalItemInfo[] slotPackInfos;

        // url root - like "file:///sdcard/content/dressup/colthes_pack_v0.003/bg/icons/" (can be NULL)
        public string bgBaseUrl;
        public TallenorDressGlobalItemInfo[] bgInfos;

        public TallenorDressGlobalCatetoryInfo[] categoryInfos;

        protected override string ItemInfosToString()
        {
            string outpStr = string.Empty;

            outpStr += "style pack infos ----------------\n"
                + "base url: " + this.stylePackBaseUrl + "\n"
                + ItemInfosToString<TallenorDressGlobalItemInfo>(this.stylePackInfos);
            outpStr += "model pack infos ------------------\n"
                + "base url: " + this.modelPackBaseUrl + "\n"
                + ItemInfosToString<TallenorDressGlobalItemInfo>(this.modelPackInfos);
            outpStr += "skin pack infos ------------------\n"
                + "base url: " + this.skinPackBaseUrl + "\n"
                + ItemInfosToString<TallenorDressGlobalItemInfo>(this.skinPackInfos);
            outpStr += "slot pack infos ------------------\n"
                + "base url: " + this.slotPackBaseUrl + "\n"
                + ItemInfosToString<TallenorDressGlobalItemInfo>(this.slotPackInfos);
            // A null bgBaseUrl prints as an empty base url, and a null list prints only the
            // separator line.
            outpStr += "bg infos ------------------\n"
                + "base url: " + this.bgBaseUrl + "\n"
                + ItemInfosToString<TallenorDressGlobalItemInfo>(this.bgInfos);
            outpStr += "category infos ------------------\n"
                + ItemInfosToString<TallenorDressGlobalCatetoryInfo>(this.categoryInfos);

            return outpStr;
        }
    }

    [System.Serializable]
    public class TallenorDressGlobalItemInfo : TallenorDressItemInfoBase
    {
        public int id;
        public string name;         // pack name, like style_flowers1 for style with sometimes only has suit
        public int version;
        public string path;         // related to style/model/skin root path
        public bool embedded;       // is an embedded pack

        /// <summary>
        /// The embedded flag is not printed.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() +
                "name-[" + this.name + "], " +
                "id-[" + this.id + "], " +
                "ver-[" + this.version + "], " +
                "path-[" + this.path + "]";
        }
    }

    /// <summary>
    /// Category settings. ToString prints name, weight, linked slot and optional probability, but
    /// leaves out the focus and animation fields.
    /// </summary>
    [System.Serializable]
    public class TallenorDressGlobalCatetoryInfo : TallenorDressItemInfoBase
    {
        public string name;         // like "suit", "hair", ...
        public int weight;          // to sort in panel
        public string linkedSlot;   // preset linked slot name like "DEFAULT"
        public Vector3 focusPos;    // which pos in front of bg
        public float focusScale;    // focus cam fov size
        public float focusAngle;    // look back to character
        public string[] specAnims;          // cate spec animations, if some style item didn't has own animations
        public float optionalProbability;   // a percentage probability to choose an option item

        public override string ToString()
        {
            return base.ToString() +
                "name-[" + this.name + "], " +
                "weight-[" + this.weight + "], " +
                "linked slot-[" + this.linkedSlot + "]" +
                ", optional-[" + this.optionalProbability + "]";
        }
    }
}
