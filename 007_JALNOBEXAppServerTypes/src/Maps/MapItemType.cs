/*
 * Four map item kinds numbered 1 to 4; zero names no kind.
 */
namespace JALNOBEX.AppServer.Types.Maps
{
	//===============================================================================================================================
	public enum MapItemType
	{
		Image = 1,
		Polygon = 2,
		Circle = 3,
		Text = 4,
	}
}
