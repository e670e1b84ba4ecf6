/*
 * Store item content for feeding. It reports obtained once the total feed-count limit is lifted,
 * and obtaining it resets the remaining-count limit in the shared GameData.
 */
using RenreRia.GlobalCommon;

public class GameStoreProductItemFeedCategoryData : TallenorStoreProductItemContentBaseData
{

    public override bool IsObtained()
    {
        // 喂食数量无限制，判断（总）喂食数量无限制是否已开启
        return GameData.SharedData.FeedAllCountsLimitationIsReleased();
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // 重置（总）喂食的剩余数量的限制
        GameData.SharedData.FeedReleaseAllRemainingCountsLimitation();
    }
}
