/*
 * Base for pack descriptions stored as Unity ScriptableObject assets. ToString joins a header,
 * made of the runtime type plus the asset name when it isn't empty, with an item dump that each
 * subclass supplies, usually built with the generic ItemInfosToString helper. Item entries derive
 * from a serializable base whose ToString gives the type-name prefix.
 */
using System;
using UnityEngine;

namespace RenreRia.DressOrganization
{
    public abstract class TallenorDressPackInfoBase : ScriptableObject
    {
        protected abstract string ItemInfosToString();

        public override string ToString()
        {
            return this.PackInfoToString() + "\n"
                + this.ItemInfosToString();
        }

        protected virtual string PackInfoToString()
        {
            return "["+ this.GetType() + "]: "
                + (string.IsNullOrEmpty(this.name) ? string.Empty : "name-[" + this.name + "]");
        }

        /// <summary>
        /// A null array yields just the separator line.
        /// </summary>
        protected string ItemInfosToString<T>(T[] pItems)
        {
            string outpStr = "---- ---- ---- ----\n";
            if (pItems != null)
            {
                foreach (T item in pItems)
                {
                    outpStr += item + "\n";
                }
            }
            return outpStr;
        }

        protected virtual bool ProcessInfoAfterInited(TallenorDressGlobalInfo pGlobalInfo)
        {
            return true;
        }
    }

    [System.Serializable]
    public abstract class TallenorDressItemInfoBase
    {
        public override string ToString()
        {
            return "[" + this.GetType() + "]: ";
        }
    }
}
