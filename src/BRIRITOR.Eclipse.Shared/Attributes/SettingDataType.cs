using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public class SettingDataType : Attribute
    {
        private Type bSettingDataType;
        public Type SettingValueDataType()
        {
            return bSettingDataType;
        }
        public SettingDataType(Type type)
        {
            this.bSettingDataType = type;
        }
    }
}
