/*
 * Tags a field with a category string, at most once per field and not inherited, exposed as
 * IAttribute<string>.Value.
 */
using System;

namespace BRIRITOR.Eclipse.Shared.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class ExceptionCategoryAttribute : Attribute, IAttribute<string>
    {
        private readonly string value;

        public ExceptionCategoryAttribute(string category)
        {
            value = category;
        }

        public string Value => value;
    }
}
