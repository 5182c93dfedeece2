// Stand-in for the recorder SDK's database device descriptor (ValnebexDotNet): a device in a database.
namespace ValnebexDotNet
{
	public class DBDeviceDescriptor
	{
		public DatabaseDescriptor Database { get; private set; }
		public MqsDeviceAddress Device { get; private set; }

		public DBDeviceDescriptor(DatabaseDescriptor database, MqsDeviceAddress device)
		{
			Database = database;
			Device = device;
		}
	}
}
