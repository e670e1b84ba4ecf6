/*
 * Wraps a value with a counter that Reference raises and Unreference lowers. The counter stops at
 * zero, so extra releases are ignored. The wrapper only counts; it never releases or changes the
 * value when the count reaches zero.
 */
namespace RenreRia.GlobalCommon
{
    public class TallenorRCObject<T>
    {
        public T ObjectEnerty
        {
            get
            {
                return mObjEnerty;
            }
        }

        public TallenorRCObject(T pObj)
        {
            mObjEnerty = pObj;
            mRefCount = 0;
        }

        public bool hasReferences
        {
            get { return mRefCount > 0; }
        }

        public int ReferenceCount
        {
            get { return mRefCount; }
        }
        
        public void Reference()
        {
            ++mRefCount;
        }

        public void Unreference()
        {
            if (mRefCount > 0)
            {
                --mRefCount;
            }
        }

        private T mObjEnerty;
        private int mRefCount;
    }
}
