/*
 * Collects static helpers for an ONVIF client: timestamped trace logging, pulling an IPv4 address
 * out of an http URI, finding a local IPv4 address in two ways, and turning a ProtocolException
 * that wraps an HTTP response carrying a SOAP 1.2 fault into a FaultException. The helpers share
 * no state, apart from the static constructor turning on trace AutoFlush before first use.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.Xml.Serialization;
using System.Xml;
using System.ServiceModel;
using System.Xml.XPath;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace OnvifWcfLib
{
   public static class Util
   {
      static Util()
      {
         // AutoFlush makes every Trace write reach the listeners at once, so log lines are not
         // held back in a buffer.
         System.Diagnostics.Trace.AutoFlush = true;
      }

      // Debugging Utilities
      public static void Log(string format, params object[] args)
      {
         // The doubled braces survive concatenation and become single literal braces when
         // WriteLine passes the whole string to string.Format, so the timestamp appears wrapped in
         // braces.
         var p = " -- {{" + DateTime.Now.ToString("dd/MM/yy HH:mm:ss.fff") + "}} ";
         WriteLine(p + format, args);
      }
      public static void Err(string format, params object[] args)
      {
         var p = " !! {{" + DateTime.Now.ToString("dd/MM/yy HH:mm:ss.fff") + "}} ";
         WriteLine(p + format, args);
      }
      public static void WriteLine(string format, params object[] args)
      {
         var s = string.Format(format, args);
         System.Diagnostics.Trace.WriteLine(s);
      }
      public static void Write(string format, params object[] args)
      {
         var s = string.Format(format, args);
         System.Diagnostics.Trace.Write(s);
      }
      public static IPAddress GetIPFromUri(string uri)
      {
         var x = Regex.Match(uri, @"http://(\d+).(\d+).(\d+).(\d+)");
         if (x.Success)
         {
            // Get Device IP
            var addbytes = new[] { x.Groups[1].ToString(), x.Groups[2].ToString(), x.Groups[3].ToString(), x.Groups[4].ToString() }
               .Select(s => byte.Parse(s)).ToArray();
            var ip =  new IPAddress(addbytes);
            return ip;
         }
         else
            return null;
      }
      public static IPAddress GetLocalIpAddress1()
      {
         // Returns the first IPv4 address on the first interface, in enumeration order, that is up
         // and not loopback; null if none qualifies.
         var interfaces = NetworkInterface.GetAllNetworkInterfaces();
         foreach (var i in interfaces)
         {
            if (i.NetworkInterfaceType != NetworkInterfaceType.Loopback
                  && i.OperationalStatus == OperationalStatus.Up)
            {
               var ip_stuff = i.GetIPProperties();
               var addresses = ip_stuff.UnicastAddresses;
               foreach (var addInfo in addresses)
               {
                  var ipAddress = addInfo.Address;
                  if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                     return ipAddress;
               }
            }
         }
         return null;
      }
      public static IPAddress GetLocalIpAddress()
      {
         // Resolves the machine's own host name through DNS and returns the first IPv4 entry, or
         // null when the list holds no IPv4 address.
         var host = Dns.GetHostName();
         var hostInfo = Dns.GetHostEntry(host);
         foreach (var ip in hostInfo.AddressList)
         {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
               return ip;
         }
         return null;
      }

      public static FaultException ParseProtocolExceptionAsFault(ProtocolException ex)
      {
          // Any failure on the way, such as an inner exception that is not a WebException, a
          // missing response or no s:Fault element, lands in the catch and yields null.
          try
          {
              var wex = ex.InnerException as System.Net.WebException;
              var res = wex.Response;
              var sm = res.GetResponseStream();
              var xpd = new XPathDocument(XmlReader.Create(sm, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
              var nav = xpd.CreateNavigator();

              nav.MoveToFollowing(XPathNodeType.Element);

              // Prefix mappings are taken from the scope of the first element only, so a prefix
              // declared deeper in the response resolves to the namespace "?".
              var namespaces = nav.GetNamespacesInScope(XmlNamespaceScope.All);

              var nsMgr = new XmlNamespaceManager(nav.NameTable);
              nsMgr.AddNamespace("s", "http://www.w3.org/2003/05/soap-envelope");

              var subcodeText = "?";

              var fault = nav.SelectSingleNode("//s:Fault", nsMgr);

              var ncSubc = fault.SelectSingleNode("s:Code/s:Value/text()", nsMgr);
              var subc = fault.SelectSingleNode("s:Code/s:Subcode/s:Value/text()", nsMgr);

              FaultCode fcSubc = null;

              // The subcode is built first so it can be nested inside the main fault code; e.g.
              // ter:ActionNotSupported splits into prefix ter and name ActionNotSupported, and an
              // unprefixed value is looked up under the default namespace key.
              if (subc != null)
              {
                  var bNs = subc.Value.Split(':');

                  var prefix = bNs.Length > 1 ? bNs[0] : "";

                  string bNs2;
                  if (!namespaces.TryGetValue(prefix, out bNs2)) bNs2 = "?";

                  var code = bNs.Length > 1 ? bNs[1] : bNs[0];

                  fcSubc = new FaultCode(code, bNs2);
              }

              FaultCode fc = null;

              if (ncSubc != null)
              {
                  var bNs = ncSubc.Value.Split(':');

                  var prefix = bNs.Length > 1 ? bNs[0] : "";

                  string bNs2;
                  if (!namespaces.TryGetValue(prefix, out bNs2)) bNs2 = "?";

                  var code = bNs.Length > 1 ? bNs[1] : bNs[0];

                  fc = new FaultCode(code, bNs2, fcSubc);
              }

              var textElem = fault.SelectSingleNode("s:Reason/s:Text/text()", nsMgr);
              if (textElem != null && textElem.Value != null)
                  subcodeText = textElem.Value;

              var fr = new FaultReason(subcodeText);

              return new FaultException(fr, fc);
          }
          catch (Exception)
          {
              return null;
          }
      }
   }
}
