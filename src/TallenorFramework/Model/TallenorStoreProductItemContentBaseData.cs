namespace RenreRia.GlobalCommon
{
    // 项目商店项目内容基础效果数据（抽象类）
    public abstract class TallenorStoreProductItemContentBaseData
    {
        // 功能是否获得
        public abstract bool IsObtained();
        
        // 获得功能
        public abstract void Obtain(bool pIsPurchasedNew);
    }
}
