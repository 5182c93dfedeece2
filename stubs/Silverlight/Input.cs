// Stand-in for Silverlight's System.Windows.Input: mouse and key event data (the host raises the events).
namespace System.Windows.Input
{
	public delegate void MouseEventHandler(object sender, MouseEventArgs e);
	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
	public delegate void KeyEventHandler(object sender, KeyEventArgs e);

	public class MouseEventArgs : RoutedEventArgs
	{
		/// <summary>Stand-in only: the position on the plug-in's surface.</summary>
		public Point Position { get; set; }

		/// <summary>Without layout every element sits at the surface origin.</summary>
		public Point GetPosition(UIElement relativeTo)
		{
			return Position;
		}
	}

	public sealed class MouseButtonEventArgs : MouseEventArgs
	{
		public bool Handled { get; set; }
	}

	public sealed class KeyEventArgs : RoutedEventArgs
	{
		public bool Handled { get; set; }
		public Key Key { get; set; }
	}

	public enum Key { None = 0, Enter = 3, Escape = 8, Space = 9, Left = 14, Up = 15, Right = 16, Down = 17 }
}
