/*
 * Int-backed server subtypes with implicit values, None 0 through EventFramework 4.
 */
namespace JALNOBEX.AppServer.Types
{
	//===============================================================================================================================
	public enum ServerSubType : int
	{
		None,
		ValnebexNetGateway,
		ValnebexNetDevice,
		GenericRTSP,
		EventFramework,
	}
}
