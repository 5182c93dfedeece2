// Stand-in for the recorder SDK's site type (ValnebexDotNet): a reference type compared by value.
namespace ValnebexDotNet
{
	public class MqsSiteType
	{
		public uint type;

		public MqsSiteType(uint type)
		{
			this.type = type;
		}

		public static bool operator ==(MqsSiteType a, MqsSiteType b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return false;
			return a.type == b.type;
		}

		public static bool operator !=(MqsSiteType a, MqsSiteType b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj as MqsSiteType;
		}

		public override int GetHashCode()
		{
			return type.GetHashCode();
		}

		public override string ToString()
		{
			return type.ToString();
		}
	}
}
