using System;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// Names the resource key of the DataTemplate of the controller shown over an item (PTZ,
    /// simple, playback).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ControllerDataTemplateAttribute : Attribute
    {
        public ControllerDataTemplateAttribute(string templateName)
        {
            TemplateName = templateName;
        }

        public string TemplateName { get; private set; }
    }
}
