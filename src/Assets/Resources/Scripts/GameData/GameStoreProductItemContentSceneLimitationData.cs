/*
 * Store item content that unlocks entry to a set of scenes. It counts as obtained only when every
 * listed scene already allows entry.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameStoreProductItemContentSceneLimitationData : TallenorStoreProductItemContentBaseData
{
    private GameSceneId[] mSceneIds;


    public GameStoreProductItemContentSceneLimitationData(params GameSceneId[] sceneIds)
    {
        mSceneIds = sceneIds;
    }


    public override bool IsObtained()
    {
        // A null scene list returns true, and so does an empty one.
        if (mSceneIds != null)
        {
            foreach (GameSceneId tmp in mSceneIds)
            {
                if (!GameData.SharedData.IsSceneReleasedAllowEnter(tmp))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // The whole array goes to GameData in one call, with the second argument set to true.
        GameData.SharedData.ReleaseSceneAllowEnter(mSceneIds, true);
    }
}
