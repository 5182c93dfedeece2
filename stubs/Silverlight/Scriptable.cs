// Stand-in for Silverlight's scripting attributes (System.Windows.Browser): a type marked
// ScriptableType has its public members callable from the host page's script once registered
// with HtmlPage.RegisterScriptableObject.
namespace System.Windows.Browser
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ScriptableTypeAttribute : Attribute
	{
	}
}
