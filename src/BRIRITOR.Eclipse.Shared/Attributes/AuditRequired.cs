/*
 * Attribute holding one flag that IsAuditRequired() returns; without AttributeUsage it may be
 * applied to any target.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public class AuditRequired : Attribute
    {
        private bool isAuditRequired;
        public bool IsAuditRequired()
        {
            return isAuditRequired;
        }
        public AuditRequired(bool IsAuditRequired)
        {
            this.isAuditRequired = IsAuditRequired;
        }

        /// <summary>
        /// A bare [AuditRequired] sets the flag to true.
        /// </summary>
        public AuditRequired()
        {
            this.isAuditRequired = true;
        }
    }

}
