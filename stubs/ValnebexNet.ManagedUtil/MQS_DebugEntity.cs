// Stand-in for the maker's ValnebexNet.ManagedUtil debug entity: one writer (an object with an id) on a
// debug stream. An entity that was never initialized with a stream writes nothing.
namespace ValnebexNet.ManagedUtil
{
	public enum MQS_DEBUG_BITS : uint
	{
		MQS_DEBUG_BIT_ARC_PLAY_INTERNAL = 0x00000100,
	}

	public class MQS_DebugEntity
	{
		private MQS_DebugStream m_Stream;
		private string m_sSource;

		public bool Initialize(MQS_DebugStream stream, uint nEntityID, object owner)
		{
			return Initialize(stream, nEntityID, owner, null);
		}

		/// <summary>sName, when given, replaces the owner's type name in the lines.</summary>
		public bool Initialize(MQS_DebugStream stream, uint nEntityID, object owner, string sName)
		{
			m_Stream = stream;
			m_sSource = string.Format("{0}#{1}", sName ?? (owner != null ? owner.GetType().Name : "?"), nEntityID);
			return stream != null;
		}

		public void Write(string sText)
		{
			if (m_Stream != null)
				m_Stream.Write(m_sSource, sText);
		}
	}
}
