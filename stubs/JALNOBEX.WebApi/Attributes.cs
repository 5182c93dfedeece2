// Stand-in for the maker's JALNOBEX.WebApi library (namespace JALNOBEX.WebApi.Attributes): the help-page
// attributes that 007_JALNOBEXAppServerTypes puts on its types.
using System;

namespace JALNOBEX.WebApi.Attributes
{
    /// <summary>Help text of a type, member or enum value for the API help page.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HelpInfoAttribute : Attribute
    {
        public HelpInfoAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>The only values of an enum that a member may take; a subclass names its own discriminator value with it.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EnumSpecificValuesAttribute : Attribute
    {
        public EnumSpecificValuesAttribute(Type enumType, params object[] values)
        {
            EnumType = enumType;
            Values = values;
        }

        public Type EnumType { get; private set; }

        public object[] Values { get; private set; }
    }
}
