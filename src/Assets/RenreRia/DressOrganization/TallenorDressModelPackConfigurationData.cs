/*
 * Holds a model pack's locked and hidden flags, both set at construction and changeable later
 * through public setters.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
    public class TallenorDressModelPackConfigurationData
    {
        public TallenorDressModelPackConfigurationData(bool pIsLocked, bool pIsHidden)
        {
            this.IsLocked = pIsLocked;
            this.IsHidden = pIsHidden;
        }

        public bool IsLocked { get; set; }
        public bool IsHidden { get; set; }
    }
}
