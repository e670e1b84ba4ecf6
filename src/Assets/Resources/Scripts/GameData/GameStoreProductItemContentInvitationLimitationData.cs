/*
 * Store item content that lifts the invitation limit in the shared GameData. It always reports
 * itself as obtained.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameStoreProductItemContentInvitationLimitationData : TallenorStoreProductItemContentBaseData
{

    public override bool IsObtained()
    {
        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.InvitationReleaseRemainingTimesLimitation();
    }
}
