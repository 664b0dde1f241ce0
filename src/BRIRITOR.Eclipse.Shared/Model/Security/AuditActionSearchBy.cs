/*
 * Audit search-field choices; All is explicitly 0, so a default value means All, with Action at 1
 * and ActionRef at 2.
 */
using System;

namespace BRIRITOR.Eclipse.Model.Security
{
    public enum AuditActionSearchBy
    {
        [System.ComponentModel.Description("All")]                          All = 0,
        [System.ComponentModel.Description("Action")]                       Action,
        [System.ComponentModel.Description("Action Ref")]                   ActionRef
    }
}
