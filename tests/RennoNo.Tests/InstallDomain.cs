using System;
using System.IO;

namespace RennoNo.Tests
{
    /// <summary>
    /// Runs a test body in a new application domain based on the install folder written the way the
    /// program's own start has it (with a closing separator), as the wizard joins file names to it.
    /// A domain of its own also gives each window its own WinForms statics, as a new process would.
    /// </summary>
    internal static class InstallDomain
    {

        [Serializable]
        private sealed class Body
        {
            public CrossAppDomainDelegate Code;

            public void Run()
            {
                AppDomain.CurrentDomain.SetData("error", null);
                try { Code(); }
                catch (Exception ex) { AppDomain.CurrentDomain.SetData("error", ex.ToString()); }
            }
        }

        public static void Run(CrossAppDomainDelegate code)
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            AppDomain domain = AppDomain.CreateDomain("RennoNo install", null, setup);

            domain.DoCallBack(new Body { Code = code }.Run);
            string error = (string)domain.GetData("error");
            if (error != null)
                throw new Xunit.Sdk.XunitException(error);
        }
    }
}
