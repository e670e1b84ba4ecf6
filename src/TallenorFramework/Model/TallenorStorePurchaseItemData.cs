/*
 * Holds one store purchase entry as three strings fixed at construction: product name, price text
 * and item name. They are exposed through read-only getters, and nothing here parses or validates
 * the price.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    // 商品项目数据
    public class TallenorStorePurchaseItemData
    {
        // 产品名称
        private string mProductName;

        // 价格信息
        private string mPriceValue;

        // 道具名称
        private string mPurchaseItemData;

        // 构造函数
        public TallenorStorePurchaseItemData(string pProductName, string pPrice, string pPurchaseItem)
        {
            // Arguments are stored without checks, so a null stays null and is returned as null by
            // its getter.
            mProductName = pProductName;
            mPriceValue = pPrice;
            mPurchaseItemData = pPurchaseItem;
        }


        // 产品名称
        public string ProductName
        {
            get
            {
                return mProductName;
            }
        }


        // 价格信息，价格格式为“0.89”
        public string PriceValue
        {
            get
            {
                return mPriceValue;
            }
        }

        // 道具名称
        public string PurchaseItem
        {
            get
            {
                return mPurchaseItemData;
            }
        }
    }
}
