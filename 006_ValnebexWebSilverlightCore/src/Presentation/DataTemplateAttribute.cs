using System;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// Names the resource key of the DataTemplate that shows an item in the video matrix.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class DataTemplateAttribute : Attribute
    {
        public DataTemplateAttribute(string templateName)
        {
            TemplateName = templateName;
        }

        public string TemplateName { get; private set; }
    }
}
