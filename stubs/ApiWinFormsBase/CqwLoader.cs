// Stand-in for the maker's ApiWinFormsBase loader: the library is set up once per program and released when
// the last user disposes its instance.
using System;

namespace ApiWinFormsBase
{
	public class CqwLoader : IDisposable
	{
		private static CqwLoader s_Instance;
		private static int s_nUsers;

		private CqwLoader()
		{
		}

		public static CqwLoader GetInstance(string sApplicationName)
		{
			if (s_Instance == null)
				s_Instance = new CqwLoader();
			s_nUsers++;
			return s_Instance;
		}

		public void Dispose()
		{
			if (s_nUsers > 0 && --s_nUsers == 0)
				s_Instance = null;
		}
	}
}
