// Stand-in for the maker's VnWebConfiguratorProcess.exe, the program that configures the web server
// (it drives the product's services, so it is not rebuilt). Usage:
//   VnWebConfiguratorProcess.exe <ini> <basePath> <outFile>
// It reads the INI that the wizard wrote, checks each setting in turn and appends one progress line
// per setting to the out file, ending in OK or Failure; then it exits, with 1 when a setting failed.
using System;
using System.IO;
using System.Threading;
using IniParser;
using IniParser.Model;

namespace VnWebConfiguratorProcess
{
    internal static class Program
    {
        // the time one setting takes to apply
        private const int nStepMilliseconds = 200;

        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: VnWebConfiguratorProcess.exe <ini> <basePath> <outFile>");
                return 2;
            }

            string strOutFile = args[2];
            IniData ini;
            try
            {
                ini = new FileIniDataParser().ReadFile(args[0]);
            }
            catch (Exception ex)
            {
                Append(strOutFile, "Reading " + args[0] + " ... Failure (" + ex.Message + ")");
                return 1;
            }

            string strProtocol = ini["setup"]["ws_protocol"];
            bool bUseHttp = strProtocol == "0" || strProtocol == "2";
            bool bUseHttps = strProtocol == "1" || strProtocol == "2";
            bool bSelfSigned = ini["setup"]["ws_create_ssl_cert"] == "1";

            bool bAllGood = true;
            foreach (SectionData section in ini.Sections)
            {
                foreach (KeyData key in section.Keys)
                {
                    Thread.Sleep(nStepMilliseconds);
                    bool bGood = Check(key.KeyName, key.Value ?? "", bUseHttp, bUseHttps, bSelfSigned);
                    bAllGood &= bGood;
                    Append(strOutFile, "Applying " + key.KeyName + "=" + key.Value + " ... " + (bGood ? "OK" : "Failure"));
                }
            }

            return bAllGood ? 0 : 1;
        }

        private static bool Check(string strKey, string strValue, bool bUseHttp, bool bUseHttps, bool bSelfSigned)
        {
            switch (strKey)
            {
                case "ws_protocol":
                    return strValue == "0" || strValue == "1" || strValue == "2";
                case "ws_http_port":
                    return !bUseHttp || IsPort(strValue);
                case "ws_https_port":
                    return !bUseHttps || IsPort(strValue);
                case "ws_create_ssl_cert":
                case "ws_run_load_balancer":
                    return strValue == "0" || strValue == "1";
                case "ws_certificate_file":
                case "ws_key_file":
                    return !bUseHttps || bSelfSigned || File.Exists(strValue);
                case "ws_admin_email":
                    return strValue.Length == 0 || strValue.IndexOf('@') > 0;
                default:
                    return true;
            }
        }

        private static bool IsPort(string strValue)
        {
            int nPort;
            return int.TryParse(strValue, out nPort) && nPort >= 1 && nPort <= 65535;
        }

        private static void Append(string strOutFile, string strLine)
        {
            File.AppendAllText(strOutFile, strLine + Environment.NewLine);
        }
    }
}
