/*
 * Store item content that unlocks dress model packs through the dress asset manager when the item
 * is obtained.
 */
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

public class GameStoreProductItemContentDressModelPackData : TallenorStoreProductItemContentBaseData
{
    private string[] mModelPacks;


    public GameStoreProductItemContentDressModelPackData(params string[] pModelPacks)
    {
        mModelPacks = pModelPacks;
    }


    /// <summary>
    /// Returns true whatever the unlock state, so this content always reports itself as obtained.
    /// </summary>
    public override bool IsObtained()
    {
        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // pIsPurchasedNew is passed on to the unlock call, together with every pack given to the
        // constructor.
        TallenorDressAssetManager.SharedManager.UnlockDressModelPack(mModelPacks, pIsPurchasedNew);
    }
}
