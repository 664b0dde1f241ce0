/*
 * Sort choices for audit listings, each with a display label in its Description. Date_Desc is
 * explicitly 0, so default(AuditActionSortBy) means newest first.
 */
using System;

namespace BRIRITOR.Eclipse.Model.Security
{
    public enum AuditActionSortBy
    {
        [System.ComponentModel.Description("Date: newest first")]               Date_Desc = 0,
        /// <summary>
        /// The values continue implicitly: Date is 1, Action 2, Action_Desc 3, and so on up to
        /// Computer_Desc at 9.
        /// </summary>
        [System.ComponentModel.Description("Date: oldest first")]               Date,
        /// <summary>
        /// From here on each ascending member takes an even value and its _Desc partner the next
        /// odd one, while the Date pair has descending first at 0.
        /// </summary>
        [System.ComponentModel.Description("Action: A-Z")]                      Action,
        [System.ComponentModel.Description("Action: Z-A")]                      Action_Desc,
        [System.ComponentModel.Description("Description: A-Z")]                 Description,
        [System.ComponentModel.Description("Description: Z-A")]                 Description_Desc,
        [System.ComponentModel.Description("User: A-Z")]                        User,
        [System.ComponentModel.Description("User: Z-A")]                        User_Desc,
        [System.ComponentModel.Description("Computer: A-Z")]                    Computer,
        [System.ComponentModel.Description("Computer: Z-A")]                    Computer_Desc
    }
}
