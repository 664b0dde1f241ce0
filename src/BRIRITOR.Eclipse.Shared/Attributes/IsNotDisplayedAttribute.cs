/*
 * Sealed attribute storing one bool set in its constructor and returned by IAttribute<bool>.Value;
 * any target may carry it.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public sealed class IsNotDisplayedAttribute : Attribute, IAttribute<bool>
    {
        private readonly bool value;

        public IsNotDisplayedAttribute(bool isNotDisplayed)
        {
            value = isNotDisplayed;
        }

        public bool Value => value;
    }
}
