// Stand-in for the recorder SDK's user notifications (ValnebexDotNet): file events told to the application.
namespace ValnebexDotNet
{
	public enum MqsFileEvents
	{
		FileCreated,
	}

	public class MqsUserNotification
	{
		public MqsFileEvents msgID;
		public string additionalString;

		public MqsUserNotification(MqsFileEvents msgID, string additionalString)
		{
			this.msgID = msgID;
			this.additionalString = additionalString;
		}
	}
}
