/*
 * Attribute holding one bool; IsAllBranchSetting() returns exactly the value passed to the
 * constructor as IsSettingPerBranch, without inverting it.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public class SettingPerBranch : Attribute
    {
        private bool bSettingPerBranch;
        public bool IsAllBranchSetting()
        {
            return bSettingPerBranch;
        }
        public SettingPerBranch(bool IsSettingPerBranch)
        {
            this.bSettingPerBranch = IsSettingPerBranch;
        }
    }
}
