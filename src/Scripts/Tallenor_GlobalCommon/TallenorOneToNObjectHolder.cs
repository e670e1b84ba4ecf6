/*
 * Pairs a single OneContent item with a set of related NContents items. The HashSet ignores
 * duplicate adds and compares with the type's own equality. RemoveNContent does nothing for an
 * item that isn't in the set.
 */
using System.Collections.Generic;

namespace RenreRia.GlobalCommon
{
    public class TallenorOneToNObjectHolder<T>
    {
        public TallenorOneToNObjectHolder(T pOneContent)
        {
            OneContent = pOneContent;
            NContents = new HashSet<T>();
        }
        
        public T OneContent { get; set; }
        public HashSet<T> NContents { get; set; }
        
        public bool ContainNContent(T pNContent)
        {
            return NContents.Contains(pNContent);
        }
        
        public void AddNContent(T pNContent)
        {
            NContents.Add(pNContent);
        }

        public void RemoveNContent(T pNContent)
        {
            if (NContents.Contains(pNContent))
            {
                NContents.Remove(pNContent);
            }
        }
    }
}
