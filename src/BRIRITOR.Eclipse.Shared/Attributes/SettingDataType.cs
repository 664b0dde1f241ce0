/*
 * Attribute that stores a Type at construction and returns it unchanged from
 * SettingValueDataType(); a null Type is kept as given.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    public class SettingDataType : Attribute
    {
        private Type settingDataType;
        public Type SettingValueDataType()
        {
            return settingDataType;
        }
        public SettingDataType(Type type)
        {
            this.settingDataType = type;
        }
    }
}
