// Stand-in for the maker's ValnebexNet.ManagedUtil file helpers. The product's folders are under the
// program's own folder: the configuration files beside the exe, diagnostics in its "Diagnostics" folder.
using System;
using System.IO;

namespace ValnebexNet.ManagedUtil
{
	public class FileManipulation : IDisposable
	{
		public enum MQS_PathType
		{
			WPF_VICONNET_CFG,
			WPF_DIAGNOSTICS,
		}

		/// <summary>Gives the folder of the path type, or the file in it when sFile is given.</summary>
		public bool GetViconnetFullPath(MQS_PathType eType, string sFile, ref string sFullPath)
		{
			string sDir = AppDomain.CurrentDomain.BaseDirectory;
			if (eType == MQS_PathType.WPF_DIAGNOSTICS)
				sDir = Path.Combine(sDir, "Diagnostics");
			sFullPath = string.IsNullOrEmpty(sFile) ? sDir : Path.Combine(sDir, sFile);
			return true;
		}

		public bool DoesFileExist(string sFile)
		{
			return File.Exists(sFile);
		}

		public bool DoesDirectoryExist(string sDir)
		{
			return Directory.Exists(sDir);
		}

		/// <summary>Clears the read-only mark of every file below the folder.</summary>
		public bool SetAllDirContentsWritable(string sDir)
		{
			foreach (string sFile in Directory.GetFiles(sDir, "*", SearchOption.AllDirectories))
				File.SetAttributes(sFile, File.GetAttributes(sFile) & ~FileAttributes.ReadOnly);
			return true;
		}

		/// <summary>Deletes the folder's files, and its subfolders too unless bFilesOnly.</summary>
		public bool ClearDirectory(string sDir, bool bFilesOnly)
		{
			foreach (string sFile in Directory.GetFiles(sDir))
				File.Delete(sFile);
			if (!bFilesOnly)
			{
				foreach (string sSubDir in Directory.GetDirectories(sDir))
					Directory.Delete(sSubDir, true);
			}
			return true;
		}

		public bool RemoveDirectory(string sDir)
		{
			Directory.Delete(sDir);
			return true;
		}

		/// <summary>Locking a CD drive's tray is a device command, not rebuilt: it is refused.</summary>
		public bool PreventEjectForCdrom(string sRootPath, bool bPrevent)
		{
			return false;
		}

		public void Dispose()
		{
		}
	}
}
