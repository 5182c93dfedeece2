// Stand-in for the maker's ValnebexNet.ManagedUtil debug helpers: whether the program runs from a CD.
using System.IO;
using System.Reflection;

namespace ValnebexNet.ManagedUtil
{
	public static class Debug
	{
		public static bool IsRunningFromCD()
		{
			string sRoot = Path.GetPathRoot(Assembly.GetEntryAssembly() != null
				? Assembly.GetEntryAssembly().Location : Assembly.GetExecutingAssembly().Location);
			return new DriveInfo(sRoot).DriveType == DriveType.CDRom;
		}
	}
}
