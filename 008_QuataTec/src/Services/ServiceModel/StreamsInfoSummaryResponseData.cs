namespace QuataTec.Services.ServiceModel
{
    /// <summary>
    /// The Data element of a StreamsInfoSummaryResponse.
    /// </summary>
    public class StreamsInfoSummaryResponseData
    {
    }
}
