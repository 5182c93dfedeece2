// Stand-in for the recorder SDK's window rectangle (ValnebexDotNet): where in a window a video is drawn.
namespace ValnebexDotNet
{
	public class MqsWinRect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public MqsWinRect(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
}
