using System.Collections.Generic;
using RenreRia.DressOrganization;

/// <summary>
/// 装扮场景 - 一个步骤的数据: the UI categories and icons a dress step shows, filtered by the slots dressed in the earlier steps.
/// </summary>
public class GameDressUICategoryStepData
{
    /// <summary>
    /// Slots taken by the earlier steps (own copy: the pack's slot infos are shared).
    /// </summary>
    private TallenorDressSlotItemInfo mInheritedSlotInfo;

    private List<TallenorUIDressCategoryData> mAvailableUICategoryDatas = new List<TallenorUIDressCategoryData>();
    private Dictionary<TallenorUIDressCategoryData, List<TallenorDressIconCategoryItemData>> mAvailableIconItemDatas =
        new Dictionary<TallenorUIDressCategoryData, List<TallenorDressIconCategoryItemData>>();

    /// <summary>
    /// Adds the slots dressed in an earlier step.
    /// </summary>
    public void AddDressedSlotInfo(TallenorDressSlotItemInfo pSlotInfo)
    {
        if (pSlotInfo == null)
        {
            return;
        }
        if (mInheritedSlotInfo == null)
        {
            mInheritedSlotInfo = NewEmptySlotInfo();
        }
        mInheritedSlotInfo.AddSlotItemInfo(pSlotInfo);
    }

    /// <summary>
    /// Slots dressed once this step is done: the earlier steps' plus those of this step's categories.
    /// </summary>
    public TallenorDressSlotItemInfo DressedSlotInfo
    {
        get
        {
            TallenorDressSlotItemInfo slotInfo = NewEmptySlotInfo();
            slotInfo.AddSlotItemInfo(mInheritedSlotInfo);
            foreach (TallenorUIDressCategoryData UICategoryData in mAvailableUICategoryDatas)
            {
                List<TallenorDressCategoryItemPackData> packDatas = UICategoryData.CategoryItemPackDatas;
                if (packDatas == null)
                {
                    continue;
                }
                foreach (TallenorDressCategoryItemPackData packData in packDatas)
                {
                    slotInfo.AddSlotItemInfo(packData.LinkedSlotItemInfo);
                }
            }
            return slotInfo;
        }
    }

    public bool IsCompatibleWithCategoryData(TallenorDressCategoryItemPackData pCategoryData)
    {
        if (mInheritedSlotInfo == null || pCategoryData == null)
        {
            return true;
        }
        return mInheritedSlotInfo.IsCompatible(pCategoryData.LinkedSlotItemInfo);
    }

    public bool IsCompatibleWithIconItemData(TallenorDressIconCategoryItemData pIconItemData)
    {
        if (mInheritedSlotInfo == null || pIconItemData == null)
        {
            return true;
        }
        return mInheritedSlotInfo.IsCompatible(pIconItemData.linkedSlotItemInfo);
    }

    /// <summary>
    /// Sets the icons the UI category shows in this step (the given list replaces the earlier one).
    /// </summary>
    public void AddAvailableIconItemDatas(TallenorUIDressCategoryData pUICategoryData, List<TallenorDressIconCategoryItemData> pIconItemDatas)
    {
        if (pUICategoryData == null || pIconItemDatas == null || pIconItemDatas.Count == 0)
        {
            return;
        }
        if (!mAvailableUICategoryDatas.Contains(pUICategoryData))
        {
            mAvailableUICategoryDatas.Add(pUICategoryData);
        }
        mAvailableIconItemDatas[pUICategoryData] = new List<TallenorDressIconCategoryItemData>(pIconItemDatas);
    }

    public bool HasAvailableIconItemData
    {
        get
        {
            foreach (List<TallenorDressIconCategoryItemData> iconItemDatas in mAvailableIconItemDatas.Values)
            {
                if (iconItemDatas.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public List<TallenorUIDressCategoryData> AvailableUICategoryDatas
    {
        get
        {
            return mAvailableUICategoryDatas;
        }
    }

    public List<TallenorDressIconCategoryItemData> GetAvailableIconItemDatas(TallenorUIDressCategoryData pUICategoryData)
    {
        List<TallenorDressIconCategoryItemData> iconItemDatas;
        if (pUICategoryData == null || !mAvailableIconItemDatas.TryGetValue(pUICategoryData, out iconItemDatas))
        {
            return new List<TallenorDressIconCategoryItemData>();
        }
        return iconItemDatas;
    }

    private static TallenorDressSlotItemInfo NewEmptySlotInfo()
    {
        TallenorDressSlotItemInfo slotInfo = new TallenorDressSlotItemInfo();
        slotInfo.name = "dress_step";
        slotInfo.slotMaskCode = 0;
        slotInfo.slotLayerMaskCodes = new byte[32];
        return slotInfo;
    }
}
