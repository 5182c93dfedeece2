/*
 * Imports kernel32 functions that create and release the process's console window.
 */
using System.Runtime.InteropServices;
 
public class Win32
{
    [DllImport("kernel32.dll")]
    public static extern bool AllocConsole();
    [DllImport("kernel32.dll")]
    public static extern bool FreeConsole();
}
