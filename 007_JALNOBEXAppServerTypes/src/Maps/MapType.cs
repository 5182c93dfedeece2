/*
 * Two map kinds, 1 and 2; zero is unnamed.
 */
namespace JALNOBEX.AppServer.Types.Maps
{
	//===============================================================================================================================
	public enum MapType
	{
		MapService = 1,
		Image = 2,
	}
}
