/*
 * Attribute that stores a format string at construction and returns it as is from
 * DataTypeFormat(), null included.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{

    public class SettingDataTypeSaveFormat : Attribute
    {
        private string dataTypeformat;
        public string DataTypeFormat()
        {
            return dataTypeformat;
        }
        public SettingDataTypeSaveFormat(string format)
        {
            this.dataTypeformat = format;
        }
    }
}
