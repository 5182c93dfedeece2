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
		MQS_RESULT_FAILURE = Failure,
		eCapMqsResultFailed = Failure,
		MqsResultUndefinedError = Failure,
		NoData = 2,
		UnknownUser = 3,
		InvalidPassword = 4,

		// 001_ArchivePlayer's further results.
		MqsResultNoPermission = 5,
		MqsResultServerBusy = 6,
		MQS_RESULT_ALREADY_TERMINATING = 7,
		MQS_RESULT_TERMINATION_IN_PROGRESS = 8,
		MQS_RESULT_COMPLETED_IMMEDIATELY = 9,
		E_ResultType = 10,
		E_MaskingDataRemoved = 11,
		eCapMqsResultFlagsNotFound = 12,
		eCapMqsResultNoFramesAuthenticated = 13,
	}
}
