// Stand-in for the recorder SDK's reply callback (ValnebexDotNet), used by 001_ArchivePlayer's requests.
namespace ValnebexDotNet
{
	public delegate void ReplyCbk<T>(T reply);
}
