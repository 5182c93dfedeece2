// Stand-in for the recorder SDK's result codes (ValnebexDotNet). One value per meaning; the parts spell
// some of them differently, so those spellings are aliases of the same value.
namespace ValnebexDotNet
{
	public enum MqsResult
	{
		Success = 0,
		E_NoError = Success,
		MqsResultSuccess = Success,
		MQS_RESULT_OK = Success,
		eCapMqsResultOk = Success,

		Failure = 1,
		NoData = 2,
		UnknownUser = 3,
		InvalidPassword = 4,
	}
}
