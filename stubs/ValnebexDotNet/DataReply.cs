// Stand-in for the recorder SDK's replies (ValnebexDotNet): a result with its data, and with a context.
namespace ValnebexDotNet
{
	public class DataReply<T>
	{
		public MqsResult Result { get; private set; }
		public T Data { get; private set; }

		public DataReply(MqsResult result, T data)
		{
			Result = result;
			Data = data;
		}
	}

	public class ContextDataReply<T, C> : DataReply<T>
	{
		public ContextDataReply(MqsResult result, T data) : base(result, data)
		{
		}
	}
}
