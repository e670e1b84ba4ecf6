/*
 * A ScriptableObject asset that only stores an array of strings.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    public class TallenorStringHolder : ScriptableObject
    {
        public string[] content;
    }
}
