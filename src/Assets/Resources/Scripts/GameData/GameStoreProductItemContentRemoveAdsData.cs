/*
 * Store item content that reports itself as obtained exactly when the shared GameData says ads are
 * removed.
 */
using RenreRia.GlobalCommon;

public class GameStoreProductItemContentRemoveAdsData : TallenorStoreProductItemContentBaseData
{

    public override bool IsObtained()
    {
        return GameData.SharedData.AdsIsRemoved;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {

    }
}
