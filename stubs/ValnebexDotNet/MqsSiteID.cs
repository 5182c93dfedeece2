// Stand-in for the recorder SDK's site id (ValnebexDotNet): two parts, a reference type compared by value.
namespace ValnebexDotNet
{
	public class MqsSiteID
	{
		public uint part1;
		public uint part2;

		public MqsSiteID(uint part1, uint part2)
		{
			this.part1 = part1;
			this.part2 = part2;
		}

		public static bool operator ==(MqsSiteID a, MqsSiteID b)
		{
			if (ReferenceEquals(a, b))
				return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return false;
			return a.part1 == b.part1 && a.part2 == b.part2;
		}

		public static bool operator !=(MqsSiteID a, MqsSiteID b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj as MqsSiteID;
		}

		public override int GetHashCode()
		{
			return (int)(part1 * 31 + part2);
		}

		public override string ToString()
		{
			return part1 + "." + part2;
		}
	}
}
