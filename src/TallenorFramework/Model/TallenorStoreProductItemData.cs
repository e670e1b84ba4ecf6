/*
 * Models one purchasable store product. It holds identity and display data given at construction,
 * price text filled in later through setters, a purchased flag, and content objects that grant
 * what the product unlocks. Purchase marks the product bought, tells each content to apply itself
 * as a new purchase, and records the purchase in PlayerPrefs. LoadPurchaseStatus reads that record
 * back and applies the contents as loaded rather than new. Both paths go through
 * ObtainProductContents, and the purchased flag makes a repeated Purchase a no-op.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    // 项目商店购买项目数据
    public class TallenorStoreProductItemData
    {
        // 加密前缀
        private string mEncryptPrefix;
        
        // 项目BundleID
        private string mBundleId;

        // 项目标题
        private string mTitle;

        // 项目价格
        private string mPrice;
        // 项目价格符号
        private string mCurrencySymbol;

        // 项目UI数据
        private TallenorUIWidgetData mUiData;
        // 项目预览图片
        private string mUIPreviewTexture;

        // 是否已经购买过
        private bool mPurchased;

        // 购买获得道具或功能内容
        private TallenorStoreProductItemContentBaseData[] mContents;


        #region 外部接口

        // 构造函数
        public TallenorStoreProductItemData(string pPrefix
                                      , string pBundleId
                                      , string pTitle
                                      , TallenorUIWidgetData pUiData
                                      , string pUiPreviewTexture
                                      , TallenorStoreProductItemContentBaseData[] pContents)
        {
            // The prefix is concatenated with the bundle id and hashed to form the value Purchase
            // saves. The PlayerPrefs key is the bundle id's own hash as a string.
            mEncryptPrefix = pPrefix;
            mBundleId = pBundleId;

            mTitle = pTitle;

            mUiData = pUiData;
            mUIPreviewTexture = pUiPreviewTexture;

            mContents = pContents;

            // Price and currency stay empty strings until something assigns them, so readers must
            // handle empty text before price data arrives.
            mPrice = "";
            mCurrencySymbol = "";

            mPurchased = false;
        }
        

        // 项目BundleID
        public string BundleId
        {
            get
            {
                return mBundleId;
            }
        }

        // 项目标题
        public string Title
        {
            get
            {
                return mTitle;
            }
        }

        // 项目UI显示数据
        public TallenorUIWidgetData UIData
        {
            get
            {
                return mUiData;
            }
        }

        // UI预览图片
        public string UIPreviewTexture
        {
            get
            {
                return mUIPreviewTexture;
            }
        }

        // 项目价格，格式为“0.1*”
        public string Price
        {
            // 购买同事会清除该缓存数据，只有购买数据下载会设置该值
            get {
                return mPrice;
            }
            set
            {
                mPrice = value;
            }
        }

        // 项目货币符号
        public string CurrencySymbol
        {
            // 购买同事会清除该缓存数据，只有购买数据下载会设置该值
            get
            {
                return mCurrencySymbol;
            }
            set
            {
                mCurrencySymbol = value;
            }
        }
        

        // 购买项目
        public void Purchase()
        {
            // 已经购买的直接无视
            if (mPurchased)
            {
                // Returns before touching contents or PlayerPrefs. A second call therefore grants
                // nothing, including when LoadPurchaseStatus has already set the flag.
                return;
            }


            // 标记为已购买
            mPurchased = true;

            // 为项目赋予项目获得的道具或功能
            ObtainProductContents(true);


            // 获得描述标记
            string tmpBundleIdFlagKey = mBundleId.GetHashCode().ToString();

            // 获得状态密匙
            int tmpBundlePurchasedRawFlag = (mEncryptPrefix + mBundleId).GetHashCode();
            
            // 保存购买成功数据
            PlayerPrefs.SetInt(tmpBundleIdFlagKey, tmpBundlePurchasedRawFlag);
        }


        // 读取购买状态
        public void LoadPurchaseStatus()
        {
            // 获得描述标记
            string tmpBundleIdFlagKey = mBundleId.GetHashCode().ToString();
            
            // 优先读取购买数据
            if (PlayerPrefs.HasKey(tmpBundleIdFlagKey))
            {
                // 获得保存的密匙
                int tmpSaveRawFlag = PlayerPrefs.GetInt(tmpBundleIdFlagKey);
                
                // 获得状态密匙
                int tmpBundlePurchasedRawFlag = (mEncryptPrefix + mBundleId).GetHashCode();
                
                // mPurchased is set first, so a later Purchase call returns early. Contents
                // receive false so they can tell a loaded purchase from a new one.
                mPurchased = true;

                // 为项目赋予项目获得的道具或功能
                ObtainProductContents(false);
            }

        }

        // 目标道具，功能是否已经获得
        public virtual bool IsContentsObtained
        {
            get
            {
                // A null or empty contents array counts as fully obtained; otherwise the first
                // content not yet obtained makes this false.
                if(mContents != null)
                {
                    foreach (TallenorStoreProductItemContentBaseData tmpContent in mContents)
                    {
                        if (!tmpContent.IsObtained())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        // 这样做的目的是为将来存储数据变化而服务。
        // 通知进行载入，购买处理.
        protected void ObtainProductContents(bool pIsPurchasedNew)
        {
            if (mContents != null)
            {
                foreach (TallenorStoreProductItemContentBaseData tmpContent in mContents)
                {
                    // Contents are notified in array order. pIsPurchasedNew is true from Purchase
                    // and false from LoadPurchaseStatus.
                    tmpContent.Obtain(pIsPurchasedNew);
                }
            }
        }

        #endregion
    }
}
