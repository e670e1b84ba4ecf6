/*
 * Describes a model pack as serialized data: model items, each with a material, and model assets
 * that tie item names to assets inside bundle files. Three query methods turn this into load
 * lists: distinct texture names from common and per-skin material properties, a map from bundle
 * file to model asset to item name for main assets, and distinct shader names. Each query walks
 * items or assets in array order and returns a new collection, so results keep first-seen order
 * and callers can change them freely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.DressOrganization
{
    public class TallenorDressModelPackInfo : TallenorDressPackInfoBase
    {
        public TallenorDressModelItemInfo[] items;
        public TallenorDressModelAssetInfo[] assets;

        protected override string ItemInfosToString()
        {
            return "items: ---------------------\n" + ItemInfosToString<TallenorDressModelItemInfo>(this.items)
                + "assets: ---------------------\n" + ItemInfosToString<TallenorDressModelAssetInfo>(this.assets);
        }

        /// <summary>
        /// Textures come from each item's common property info and then its skin property infos,
        /// deduplicated with List.Contains, so the order is first occurrence. Example: item 1 with
        /// common [t1, t2] and skin [t2, t3], then item 2 with common [t3, t4], gives [t1, t2, t3,
        /// t4]. Every item needs a materialInfo.
        /// </summary>
        public List<string> GetAllNeededTextures()
        {
            List<string> textrueFiles = new List<string>();

            // items must be assigned, since its Length is read directly.
            for (int i = 0; i < this.items.Length; i++)
            {
                TallenorDressModelItemInfo mii = this.items[i];

                // A null common property info or a null textures array is skipped.
                if (mii.materialInfo.commonPropertyInfo != null)
                {
                    string[] commTxtrs = mii.materialInfo.commonPropertyInfo.textures;
                    if (commTxtrs != null)
                    {
                        for (int j = 0; j < commTxtrs.Length; j++)
                        {
                            string txtrName = commTxtrs[j];
                            if (!textrueFiles.Contains(txtrName))
                            {
                                textrueFiles.Add(txtrName);
                            }
                        }
                    }
                }

                if (mii.materialInfo.skinPropertyInfos != null)
                {
                    foreach (TallenorDressMaterialPropertyInfo cdmpi in mii.materialInfo.skinPropertyInfos)
                    {
                        // Each skin property info must have a textures array here, because this
                        // foreach has no null check.
                        foreach (string txtrName in cdmpi.textures)
                        {
                            if (!textrueFiles.Contains(txtrName))
                            {
                                textrueFiles.Add(txtrName);
                            }
                        }
                    }
                }
            }

            return textrueFiles;
        }

        /// <summary>
        /// Only main assets (isAdditional false) count. linkedAsset splits at its first '/' into a
        /// bundle file and a model asset name, grouped per file. Example: name "coat_a" with
        /// linkedAsset "coats.bundle/coat_01" gives { "coats.bundle": { "coat_01": "coat_a" } },
        /// and "a/b/c" gives file "a" with asset "b/c".
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetAllNeededModelAssets()
        {
            Dictionary<string, Dictionary<string, string>> allNeededAssets = new Dictionary<string, Dictionary<string, string>>();

            for (int i = 0; i < this.assets.Length; i++)
            {
                TallenorDressModelAssetInfo mai = this.assets[i];
                if (!mai.isAdditional)
                {
                    // linkedAsset must be non-null for every main asset, as IndexOf is called on
                    // it.
                    int ind1 = mai.linkedAsset.IndexOf('/');
                    // Without a '/' there is no file part, so the asset is logged and left out of
                    // the result.
                    if (ind1 < 0)
                    {
                        Debug.LogWarning("model [" + mai.name + "]: is main asset, BUT can NOT found file/model info!");
                    }
                    else
                    {
                        string fileInBundle = mai.linkedAsset.Substring(0, ind1);
                        string modelAsset = mai.linkedAsset.Substring(ind1+1);

                        // inner dictionary
                        Dictionary<string, string> fileModels = null;
                        if (allNeededAssets.ContainsKey(fileInBundle))
                        {
                            fileModels = allNeededAssets[fileInBundle];
                        }
                        else
                        {
                            fileModels = new Dictionary<string, string>();
                            allNeededAssets.Add(fileInBundle, fileModels);
                        }

                        // When two assets point to the same file and model asset, the first
                        // asset's name is kept.
                        if (!fileModels.ContainsKey(modelAsset))
                        {
                            fileModels.Add(modelAsset, mai.name);
                        }
                    }
                }
            }

            return allNeededAssets;
        }

        /// <summary>
        /// Gives one entry per distinct shader name across items, in item order; each item needs a
        /// materialInfo.
        /// </summary>
        public List<string> GetAllNeededShaders()
        {
            List<string> shaderNames = new List<string>();

            for (int i = 0; i < this.items.Length; i++)
            {
                TallenorDressModelItemInfo mii = this.items[i];

                if (!shaderNames.Contains(mii.materialInfo.shaderName))
                {
                    shaderNames.Add(mii.materialInfo.shaderName);
                }
            }

            return shaderNames;
        }
    }

    [System.Serializable]
    public class TallenorDressModelItemInfo : TallenorDressItemInfoBase
    {
        public string name;         // if using across several asset file, then pick the name in this pack
        public string assetName;    // the real asset name
        public TallenorDressMaterialInfo materialInfo;

        public override string ToString()
        {
            return base.ToString()
                + ", name-[" + this.name + "]"
                + ", asset_name-[" + this.assetName + "]"
                + ", material-[" + this.materialInfo + "]";
        }
    }

    [System.Serializable]
    public class TallenorDressModelAssetInfo : TallenorDressItemInfoBase
    {
        public string name;         // the self item name
        public string linkedAsset;  // file that this asset linked
        public string linkedSlot;   // slot name

        /// <summary>
        /// Additional assets are left out of GetAllNeededModelAssets.
        /// </summary>
        public bool isAdditional; // is additional model asset in style pack

        /// <summary>
        /// ToString reads Offsets at OffsetLinkAsset's indices, so Offsets must be at least as
        /// long.
        /// </summary>
        public Vector4[] Offsets;
        public string[] OffsetLinkAsset;

        public override string ToString()
        {
            string outpStr = base.ToString()
                + ", name-[" + this.name + "]"
                + ", linked asset - " + (this.isAdditional ? "(additional)" : string.Empty) + this.linkedAsset
                + ", linked slot - " + this.linkedSlot
                + "\n";
            if (OffsetLinkAsset != null)
            {
                outpStr += "\noffset: " + OffsetLinkAsset.Length + " \n";
                for (int i = 0; i < OffsetLinkAsset.Length; i++)
                {
                    outpStr += OffsetLinkAsset[i] + ": " + Offsets[i];
                }
            }
            return outpStr;
        }
    }

    [System.Serializable]
    public class TallenorDressMaterialInfo {
        public string shaderName;

        /// <summary>
        /// Its textures, if any, are included by GetAllNeededTextures.
        /// </summary>
        public TallenorDressMaterialPropertyInfo commonPropertyInfo; // shared initial values (some maybe is skin features)

        public string[] skinNames;
        /// <summary>
        /// ToString pairs skinNames[m] with skinPropertyInfos[m], and ContainSkin on style item
        /// data searches skinNames.
        /// </summary>
        public TallenorDressMaterialPropertyInfo[] skinPropertyInfos; // should in same orders according with skin names

        public override string ToString() {
            string outpStr = "[DressMaterialInfo]: \n";
            outpStr += "shader : " + this.shaderName + "\n";
            outpStr += "common: " + this.commonPropertyInfo + "\n";
            if (this.skinNames != null)
            {
                for (int m = 0; m < this.skinNames.Length; m++)
                {
                    outpStr += skinNames[m] + ": " + skinPropertyInfos[m];
                }
            }
            return outpStr;
        }
    }

    /// <summary>
    /// Each group is a set of parallel arrays: the property name array sets the count, and the
    /// value arrays, read at the same index in ToString, must be at least as long; a null name
    /// array skips the group.
    /// </summary>
    [System.Serializable]
    public class TallenorDressMaterialPropertyInfo {
        // textures
        public string[] texturePropertys;
        public string[] textures;
        public int[] textureAnisoLevels;

        // colors
        public string[] colorePropertys;
        public Color32[] coloreValues;

        // floats
        public string[] floatPropertys;
        public float[] floatValues;

        public override string ToString() {
            string outpStr = "[DressMaterialPropertyInfo]: \n";
            if (this.texturePropertys != null)
            {
                outpStr += "textures: -------------------\n";
                for (var i = 0; i < this.texturePropertys.Length; i++)
                {
                    outpStr += this.texturePropertys[i] + " = " + this.textures[i] + "(" + this.textureAnisoLevels[i] + "),";
                }
            }
            if (this.colorePropertys != null)
            {
                outpStr += "colors: -------------------\n";
                for (var i = 0; i < this.colorePropertys.Length; i++)
                {
                    outpStr += this.colorePropertys[i] + " = " + this.coloreValues[i] + ",";
                }
            }
            if (this.floatPropertys != null)
            {
                outpStr += "floats: -------------------\n";
                for (var i = 0; i < this.floatPropertys.Length; i++)
                {
                    outpStr += this.floatPropertys[i] + " = " + this.floatValues[i] + ",";
                }
            }
            return outpStr;
        }
    }
}
