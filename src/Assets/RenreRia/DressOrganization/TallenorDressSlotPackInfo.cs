/*
 * Slot pack info lists slot item infos, each a 32-bit slot mask plus one layer mask byte per slot
 * bit. IsCompatible reports whether two slot infos can be worn together, and AddSlotItemInfo
 * merges another info's slots and layers into this one, so an accumulated info can be tested
 * against further candidates.
 */
using System;

namespace RenreRia.DressOrganization
{
    public class TallenorDressSlotPackInfo : TallenorDressPackInfoBase
    {
        public TallenorDressSlotItemInfo[] items;

        protected override string ItemInfosToString()
        {
            return "items: ---------------------\n" + ItemInfosToString<TallenorDressSlotItemInfo>(this.items);
        }
    }

    [System.Serializable]
    public class TallenorDressSlotItemInfo : TallenorDressItemInfoBase
    {
        public string name;

        public int slotMaskCode;            // to filt available suit slots
        public byte[] slotLayerMaskCodes;   // to filt donsed slot

        public override string ToString()
        {
            string outpStr = base.ToString() + ", name-[" + this.name + "]\n";
            if (this.slotLayerMaskCodes != null)
            {
                for (int i = 0; i < this.slotLayerMaskCodes.Length; i++)
                {
                    if (this.slotLayerMaskCodes[i] != 0)
                    {
                        outpStr += i + ": " + this.slotLayerMaskCodes[i] + ", ";
                    }
                }
            }

            return outpStr;
        }

        /// <summary>
        /// A null other is compatible, and so are two infos with no shared slot bits. Otherwise,
        /// for each shared bit i, the two layer bytes at index i are ANDed and any overlap means a
        /// conflict. Example: masks 0b0101 and 0b0110 share bit value 4, so i is 2; layer bytes
        /// 0x03 and 0x02 overlap and give false, while 0x01 and 0x02 give true.
        /// </summary>
        public bool IsCompatible(TallenorDressSlotItemInfo pOtherSlotInfo)
        {
            // check parament validity
            if (pOtherSlotInfo == null)
            {
                return true;
            }

            // check conflict
            int crossSlotMask = this.slotMaskCode & pOtherSlotInfo.slotMaskCode;
            if (crossSlotMask == 0)
            {
                return true; // no cross slots -> safe
            }
            else
            {
                for (int i = 0, testMask = 1; i < 32; ++i, testMask <<= 1)
                {
                    // only test triggered slot layer
                    if (((crossSlotMask & testMask) != 0)
                        && ((this.slotLayerMaskCodes[i] & pOtherSlotInfo.slotLayerMaskCodes[i]) != 0))
                    {
                        return false; // cross slot layers -> NOT safe
                    }
                }
                return true; // could be safe if no cross slot layers
            }
        }

        /// <summary>
        /// Merges in place: the slot masks are ORed, and layer bytes are ORed only at indices whose
        /// bit is set in the other's mask, stepping over this info's layer array length.
        /// </summary>
        public void AddSlotItemInfo(TallenorDressSlotItemInfo pOtherSlotInfo)
        {
            if (pOtherSlotInfo == null)
            {
                return;
            }

            // combine slot mask
            this.slotMaskCode |= pOtherSlotInfo.slotMaskCode;

            // combin slot layer masks
            for (int i = 0, testMask = 1; i < this.slotLayerMaskCodes.Length; ++i, testMask <<= 1)
            {
                if ((pOtherSlotInfo.slotMaskCode & testMask) != 0)
                {
                    this.slotLayerMaskCodes[i] |= pOtherSlotInfo.slotLayerMaskCodes[i];
                }
            }
        }
    }
}
