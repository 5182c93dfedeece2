// Stand-in for the recorder SDK's authorization information (ValnebexDotNet): who is logged in.
namespace ValnebexDotNet
{
	public class MqsAuthorizationInfo
	{
		public string userName;

		public MqsAuthorizationInfo(string userName)
		{
			this.userName = userName;
		}
	}
}
