/*
 * Builds ready-to-use WCF clients: CreateServiceClient makes a custom binding from the security
 * kind, addressing version and timeout, creates the client class through its binding-and-address
 * constructor by reflection, then attaches credentials. Whether the client binding uses the custom
 * encoder or the stock SOAP 1.2 text encoder depends on a switch in an ini file. That file is read
 * by a managed profile-string reader, and the result is cached in a static field after the first
 * read. A separate keep-alive binding with SOAP 1.2 and WS-Addressing 1.0 comes from
 * CreateBaseNotifHostBinding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Reflection;

using OnvifWcfLib.CustomPasswordDigest;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace OnvifWcfLib
{
    internal static class Manager
    {
        /// <summary>
        /// -1 means the ini switch has not been read yet; after the first read each field holds 0
        /// or 1 for the rest of the process.
        /// </summary>
        static int _isCustomEncoderNeeded = -1;
        static int _isAddressingVersion10Needed = -1;

        /// <summary>
        /// The steps run in a fixed order: binding, address, construction, then credentials.
        /// Credentials go onto the endpoint before any channel is created. The Expect100Continue
        /// change is process-wide, so every later HTTP request made through ServicePointManager in
        /// the process also goes out without the Expect: 100-continue handshake.
        /// </summary>
        public static TClient CreateServiceClient<TClient, TChannel>(string myServiceUri,
            WcfCredentials credentials,AddressingVersion addrVersion, int timeoutSeconds)
            where TClient : System.ServiceModel.ClientBase<TChannel>, new()
            where TChannel : class
        {
           //Disable request acknowledgment;
            System.Net.ServicePointManager.Expect100Continue = false;
            Binding b = CreateClientBinding(credentials.Security, addrVersion, timeoutSeconds);
            EndpointAddress ea = new EndpointAddress(myServiceUri);
            TClient client = ConstructClient<TClient,TChannel>(b, ea);
            SetSecurity<TChannel>(client, credentials);
            return client;
        }

        /// <summary>
        /// TClient must declare a public constructor whose parameters accept the runtime types of b
        /// and ea, as DeviceClient's (Binding, EndpointAddress) constructor does. If there is none,
        /// GetConstructor returns null and the Invoke call throws NullReferenceException.
        /// </summary>
        static TClient ConstructClient<TClient,TChannel>(Binding b, EndpointAddress ea)
            where TClient : System.ServiceModel.ClientBase<TChannel>, new()
            where TChannel : class
        {
            Type clientType = typeof(TClient);
            Type[] types = new Type[] { b.GetType(), ea.GetType() };
            ConstructorInfo ctor = clientType.GetConstructor(types);
            TClient client = (TClient)ctor.Invoke(new object[] { b, ea });
            return client;
        }

        static void SetSecurity<T>(ClientBase<T> client, WcfCredentials credentials)
            where T : class
        {
            // For message-level digest, the user, password and ServiceTimeShift go into a
            // UsernameClientCredentials behaviour. The stock ClientCredentials entry is removed by
            // type before that behaviour is added.
            if (credentials.Security == SecurityKind.MessagePasswordDigest)
            {
                var verUsrTokenPsw = new UsernameClientCredentials(credentials.User, credentials.Psw
                    ,credentials.ServiceTimeShift);
                IEndpointBehavior epb = verUsrTokenPsw as IEndpointBehavior;
                client.Endpoint.Behaviors.Remove(typeof(ClientCredentials));
                client.Endpoint.Behaviors.Add(epb);
            }
            else
            {
                // Every other kind, Anonymous included, just fills the standard UserName
                // credentials; the Basic header itself is added later by ClientContextScope.
                client.ClientCredentials.UserName.UserName = credentials.User;
                client.ClientCredentials.UserName.Password = credentials.Psw;
            }
        }

        // Managed reader in place of kernel32's GetPrivateProfileString, which Mono lacks:
        // "[section]" lines and "key=value" lines, names compared without case; a missing file or
        // key gives defaultVal.
        static int GetPrivateProfileString(string section,
            string key, string defaultVal, StringBuilder retVal,
            int size, string filePath)
        {
            string value = defaultVal, current = null;
            // Converting backslashes lets the Windows-style relative path resolve on other
            // platforms. A relative path is resolved against the current working directory.
            string path = filePath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (System.IO.File.Exists(path))
                foreach (string raw in System.IO.File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    int eq = line.IndexOf('=');
                    // A "[name]" line switches the current section. Lines before the first header
                    // leave current null, so they never match a named section.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        current = line.Substring(1, line.Length - 2).Trim();
                    else if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first '=' splits the line, so "UseWcfCustomEncoder = 1" gives
                        // key "UseWcfCustomEncoder" and value "1". The break makes the first
                        // matching key in the section win over later duplicates.
                        value = line.Substring(eq + 1).Trim();
                        break;
                    }
                }
            // Values are truncated to size-1 characters, so with size 255 a 300-character value
            // keeps its first 254.
            if (value.Length >= size)
                value = value.Substring(0, size - 1);
            // The buffer is emptied first so it ends up holding only the value, whatever it held
            // before.
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }

        public static bool IsCustomEncoderNeeded()
        {
            // The ini file is read only on the first call; later calls return the cached answer
            // even if the file changes.
            if (_isCustomEncoderNeeded < 0)
            {
                StringBuilder sb = new StringBuilder(255);
                int iRet = GetPrivateProfileString( "Onvif", "UseWcfCustomEncoder"
                    , "0", sb, 255, "..\\..\\VNData\\Settings\\Config\\ThirdParty.ini");
                string configValue = sb.ToString();
                int intConfigValue;
                // A value that is not an integer counts as 0, so "yes" gives false while "2" gives
                // true.
                if (!int.TryParse(configValue, out intConfigValue))
                    intConfigValue = 0;

                // Config value in .ini file is loaded only the first time a 
                //request is executed.
                // During the same execution config value has to be
                // constant otherwise a random behaviour will occur.
                _isCustomEncoderNeeded = intConfigValue == 0 ? 0 : 1;
            }
            return _isCustomEncoderNeeded != 0;
        }

        /// <summary>
        /// Same read-once pattern as IsCustomEncoderNeeded, for the UseAddressingVersion10 key with
        /// its own cache field.
        /// </summary>
        public static bool IsAddressingVersion10Needed()
        {
            if (_isAddressingVersion10Needed < 0)
            {
                StringBuilder sb = new StringBuilder(255);
                int iRet = GetPrivateProfileString( "Onvif"
                    , "UseAddressingVersion10"
                    , "0", sb, 255, "..\\..\\VNData\\Settings\\Config\\ThirdParty.ini");
                string configValue = sb.ToString();
                int intConfigValue;
                if (!int.TryParse(configValue, out intConfigValue))
                    intConfigValue = 0;

                // Config value in .ini file is loaded only the first time a 
                //request is executed.
                // During the same execution config value has to be
                // constant otherwise a random behaviour will occur.
                _isAddressingVersion10Needed = intConfigValue==0 ? 0 : 1;
            }
            return _isAddressingVersion10Needed != 0;
        }

        public static Binding CreateBaseNotifHostBinding()
        {
            // This binding has keep-alive on and no security element, and it sets no timeouts, so
            // WCF's default timeouts apply.
            HttpTransportBindingElement httpBinding = new HttpTransportBindingElement();
            httpBinding.KeepAliveEnabled = true;
            MessageEncodingBindingElement textBinding = new TextMessageEncodingBindingElement();
            textBinding.MessageVersion = MessageVersion.CreateVersion(
                    EnvelopeVersion.Soap12, AddressingVersion.WSAddressing10);
            // In a CustomBinding the transport element must come last, so the encoder is passed
            // first.
            Binding binding = new CustomBinding(textBinding, httpBinding);
            return binding;
        }

        public static Binding CreateClientBinding(SecurityKind security,
            AddressingVersion addrVersion, int timeoutSeconds)
        {
            HttpTransportBindingElement httpBinding = new HttpTransportBindingElement();
            // With keep-alive off, each request opens its own HTTP connection.
            httpBinding.KeepAliveEnabled = false;
            MessageEncodingBindingElement msgBinding;
            // The addrVersion argument is used only in the text-encoder branch; the custom encoder
            // branch does not receive it.
            if (IsCustomEncoderNeeded())
            {
                msgBinding = OnvifMessageEncodingBindingElement.CreateDefault();
            }
            else
            {
                MessageVersion msgVersion = MessageVersion.CreateVersion(
                    EnvelopeVersion.Soap12, addrVersion);
                msgBinding = new TextMessageEncodingBindingElement()
                {
                    MessageVersion = msgVersion
                };
            }

            Binding binding = null;

            if (security == SecurityKind.MessagePasswordDigest)
            {
                // The stack is security, then encoding, then transport, which is the order WCF
                // needs, from top to bottom.
                TransportSecurityBindingElement tsbe = BindingHelper.GetUserNameSecurityBindingElement();
                BindingElement[] btypes = new BindingElement[3];
                btypes[0] = tsbe;
                btypes[1] = msgBinding;
                btypes[2] = httpBinding;
                binding = new CustomBinding(btypes);
            }
            else
            {
                // Anonymous leaves the transport's authentication scheme at its default.
                if (security==SecurityKind.HttpBasic)
                    httpBinding.AuthenticationScheme = AuthenticationSchemes.Basic;
                else if (security == SecurityKind.HttpDigest)
                    httpBinding.AuthenticationScheme = AuthenticationSchemes.Digest;

                BindingElement[] btypes = new BindingElement[2];
                btypes[0] = msgBinding;
                btypes[1] = httpBinding;
                binding = new CustomBinding(btypes);
            }
            if (binding != null)
            {
                // Send and receive timeouts both take the same value, so timeoutSeconds 30 allows
                // 30 s for each.
                binding.SendTimeout = TimeSpan.FromSeconds(timeoutSeconds);
                binding.ReceiveTimeout = TimeSpan.FromSeconds(timeoutSeconds);                
            }
            return binding;
        }
    }
}
