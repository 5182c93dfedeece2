/*
 * ServiceEntry builds a client through Manager, applies ServiceCreator's header and mustUnderstand
 * adjustments to its endpoint, then opens a ClientContextScope on its channel. ClientContextScope
 * opens an OperationContextScope only for HTTP Basic and Digest. For Basic, it also puts a
 * hand-built Authorization header into the current operation context's outgoing properties.
 * OperationContextScope sets OperationContext.Current for the current thread, so calls carry the
 * header only on the thread that created the entry, and the entry must be disposed there.
 */
using System;
using System.Text;
using System.Net;
using System.ServiceModel;
using OnvifWcfLib.Event;
using System.ServiceModel.Channels;

namespace OnvifWcfLib
{
    public class ClientContextScope : IDisposable
    {
        OperationContextScope scope_;

        public ClientContextScope(IClientChannel clientChannel
            , WcfCredentials credentials)
        {
            // Anonymous and MessagePasswordDigest open no scope, leaving scope_ null.
            switch( credentials.Security)
            {
                case SecurityKind.HttpBasic:
                case SecurityKind.HttpDigest:
                    scope_ = new OperationContextScope(clientChannel);                
                    SetCurrentContextAuthorization(credentials);
                    break;
            }
        }

        static void SetCurrentContextAuthorization(WcfCredentials credentials)
        {
            // Unfortunately, implementation of WCF with HTTP-Basic is buggy.
            // This manual implementation is a workaround
            if (credentials.Security == SecurityKind.HttpBasic)
            {
                HttpRequestMessageProperty msgProperty = new HttpRequestMessageProperty();

                // The header is "Basic " plus Base64 of "user:password"; for user "u" and password
                // "p", "u:p" becomes "Basic dTpw". ASCII encoding turns non-ASCII characters into
                // '?'.
                byte[] byteArray = Encoding.ASCII.GetBytes(credentials.User + ":" + credentials.Psw);
                string basicAccessAuthToken = "Basic " + Convert.ToBase64String(byteArray);
                msgProperty.Headers[HttpRequestHeader.Authorization] = basicAccessAuthToken;

                // OperationContext.Current is the context the scope opened just before this call,
                // so the header lands on messages sent while that scope is active.
                MessageProperties props = OperationContext.Current.OutgoingMessageProperties;
                props[HttpRequestMessageProperty.Name] = msgProperty;                
            }
        }

        public void Dispose()
        {
            // Setting scope_ to null makes a second Dispose do nothing.
            if (scope_ != null)
            {
                scope_.Dispose();
                scope_ = null;
            }
            GC.SuppressFinalize(this);
        }
    }

    public class ServiceEntry<TClient,TChannel> : IDisposable
        where TClient : System.ServiceModel.ClientBase<TChannel>, IDisposable, new()
        where TChannel : class
    {
        TClient _client;
        ClientContextScope _cxtScope;

        public ServiceEntry(string serviceUri, WcfCredentials credentials)
            : this(serviceUri, credentials, 30)
        {
        }

        public ServiceEntry(string serviceUri, WcfCredentials credentials, int timeoutSeconds)
        {
            // A URI-built entry defaults to no WS-Addressing headers, and the two-argument
            // constructor defaults to a 30 s timeout.
            InitFromUri(serviceUri, credentials, timeoutSeconds, AddressingVersion.None);
        }

        public ServiceEntry(string serviceUri, WcfCredentials credentials, int timeoutSeconds
            ,AddressingVersion addrVer)
        {
            InitFromUri(serviceUri, credentials, timeoutSeconds, addrVer);
        }

        public ServiceEntry(EndpointReferenceType ert, WcfCredentials credentials, int timeoutSecs)
        {
            InitFromEndpointRef(ert, credentials, timeoutSecs, AddressingVersion.WSAddressing10);
        }

        void InitFromUri(string serviceUri, WcfCredentials credentials, int timeoutSeconds
            ,AddressingVersion addrVer)
        {
            _client = Manager.CreateServiceClient<TClient,TChannel>(serviceUri, credentials, addrVer, timeoutSeconds);
            // All behaviours are added before InnerChannel is read on the last line, because
            // reading it creates the channel and endpoint behaviours are applied when the channel
            // factory opens.
            ServiceCreator.PreventRequestMustUnderstandAction(_client.Endpoint);
            ServiceCreator.PreventVSDiagnosticsRequestHeader(_client.Endpoint);
            ServiceCreator.PreventAllResponseHeaders(_client.Endpoint);
            _cxtScope = new ClientContextScope(_client.InnerChannel, credentials);
        }

        void InitFromEndpointRef(EndpointReferenceType ert, WcfCredentials credentials, int timeoutSecs
            ,AddressingVersion addrVer)
        {
            // Only the address is taken from the reference, and WS-Addressing 1.0 is used.
            // Reference parameters are sent as headers, and mustUnderstand checks on replies are
            // turned off instead of adding the request action inspector.
            string serviceUri=ert.Address.Value;
            _client = Manager.CreateServiceClient<TClient, TChannel>(serviceUri, credentials, addrVer, timeoutSecs);
            ServiceCreator.PreventVSDiagnosticsRequestHeader(_client.Endpoint);
            ServiceCreator.PreventAllResponseHeaders(_client.Endpoint);
            ServiceCreator.PreventMustUnderstandResponseBehaviour(_client.Endpoint);
            ServiceCreator.ProvideRefParamRequestHeader(_client.Endpoint, ert);
            _cxtScope = new ClientContextScope(_client.InnerChannel, credentials);
        }

        public TClient Client
        {
            get{ return _client; }
        }

        public void Dispose()
        {
            // The context scope is disposed before the client, the reverse of their creation
            // order.
            _cxtScope.Dispose();
            _client.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
