/*
 * Supplies WCF client message inspectors that strip or add SOAP headers on ONVIF requests and
 * replies, plus a generic endpoint behaviour that installs any one of them. InspectorBehaviour<T>
 * is added to a client endpoint. When the channel is built, WCF calls ApplyClientBehavior, which
 * registers the inspector so that BeforeSendRequest runs on every outgoing message and
 * AfterReceiveReply runs on every reply. Each inspector derives from InspectorAdapter and
 * overrides only the hook it needs. The last three classes are plain holders that pair media
 * profiles with stream URIs and PTZ configurations with their options.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace OnvifWcfLib
{
    #region InspectorBehaviour

    public class InspectorBehaviour<TInspector>
        : IEndpointBehavior where TInspector : IClientMessageInspector
    {
        /// <summary>
        /// Held for ApplyClientBehavior, which registers this same instance each time the behaviour
        /// is applied.
        /// </summary>
        private TInspector _inspector = default(TInspector);

        public InspectorBehaviour(TInspector inspector)
        { _inspector = inspector; }

        #region IEndpointBehavior Members
        /// <summary>
        /// Adding the inspector here makes it run for every operation on clients built from this
        /// endpoint, and one instance is shared by all of those calls.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        { clientRuntime.MessageInspectors.Add(_inspector); }

        /// <summary>
        /// This throws, so the behaviour can only be attached to client endpoints; adding it to a
        /// service endpoint fails when the dispatcher is built.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher ed)
        { throw new NotImplementedException("ApplyDispatchBehavior"); }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bp)
        { }

        public void Validate(ServiceEndpoint endpoint)
        { }
        #endregion
    }
    #endregion InspectorBehaviour


    #region Message Inspectors
    /// <summary>
    /// Both hooks do nothing, so a subclass overrides only the direction it changes.
    /// </summary>
    public class InspectorAdapter : IClientMessageInspector
    {
        public virtual void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Returning null means no correlation state is carried over to AfterReceiveReply.
        /// </summary>
        public virtual object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }
    }
    public class ClearReplyHeadersInspector : InspectorAdapter
    {
        public override void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // Removes every SOAP header from the reply; the body is left as it is.
            reply.Headers.Clear();
        }

    }
    public class ClearRequestVSHeaderInspector : InspectorAdapter
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Removes all headers with this exact name and namespace, however many there are, and
            // does nothing when none is present.
            request.Headers.RemoveAll
                ("VsDebuggerCausalityData", "http://schemas.microsoft.com/vstudio/diagnostics/servicemodelsink");
            return null;
        }
    }
    public class ClearRequestHeadersInspector : InspectorAdapter
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Clears all headers, including the addressing headers WCF added, so the request goes
            // out with an empty SOAP header.
            request.Headers.Clear();
            return null;
        }
    }
    public class ClearRequestAddressingToInspector : InspectorAdapter
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Only the WS-Addressing 1.0 To header is removed; a To header in any other namespace
            // stays.
            request.Headers.RemoveAll("To", "http://www.w3.org/2005/08/addressing");
            return null;
        }
    }
    public class ClearRequestCommonHeadersInspector : InspectorAdapter
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.RemoveAll("Action", "http://www.w3.org/2005/08/addressing");
            request.Headers.RemoveAll("MessageID", "http://www.w3.org/2005/08/addressing");
            request.Headers.RemoveAll("ReplyTo", "http://www.w3.org/2005/08/addressing");
            return null;
        }
    }
    public class PreventRequestMustUnderstandActionInspector : InspectorAdapter
    {
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Matches by local name only, so an Action header in any namespace counts, and only
            // the first match is handled.
            for (int idx = 0; idx < request.Headers.Count; idx++)
                if (request.Headers[idx].Name == "Action")
                {     // 최초에 발견되는 Name이 "Action"인 Header
                    var oldHdr = request.Headers[idx];
                    // Nothing changes when the first Action header lacks mustUnderstand, and later
                    // Action headers are not examined.
                    if (oldHdr.MustUnderstand == false) break; // not [mustUnderstand attr]

                    // (oldHdr.MustUnderstand == true) 라면 변경해주어야 함
                    var action = request.Headers.Action; // Action Header의 Value(대게 Method의 이름임)
                    // The three-argument CreateHeader leaves mustUnderstand false, so the
                    // replacement keeps the name, namespace and action value but drops the
                    // attribute.
                    var newHdr = MessageHeader.CreateHeader(oldHdr.Name, oldHdr.Namespace, action);
                    request.Headers.RemoveAt(idx);           // remove original action header 
                    // After the removal, the new header is inserted at index 0 so it comes first;
                    // the loop breaks right after, so the shifted indices are never read.
                    request.Headers.Insert(0, newHdr);       // and insert a new action header too the head of the list
                    break;
                }

            return null;
        }
    }

    public class MyRefParam
    {
        public string Name;
        public string NS;
        public string Value;
        public MyRefParam(string name, string ns, string value)
        { Name = name; NS = ns; Value = value; }
    }

    public class AddRefParamInspector : InspectorAdapter
    {
        IEnumerable<MyRefParam> _myParams;
        string _to;
        string _action;

        public AddRefParamInspector(IEnumerable<MyRefParam> myParams, string to, string action)
        {
            _myParams = myParams;
            _to = to;
            _action = action;
        }
        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // A null list is allowed and adds nothing; the parameters are appended in the list's
            // order after any headers already on the request.
            if (_myParams != null)
                foreach (var kp in _myParams)
                {
                    var xmlHeader = MessageHeader.CreateHeader(kp.Name, kp.NS, kp.Value);
                    request.Headers.Add(xmlHeader);
                }

            if (_to != null)
            {
                bool mustUnder = false;
                // To is sent without the mustUnderstand attribute.
                var addrHeader = MessageHeader.CreateHeader("To", "http://www.w3.org/2005/08/addressing", _to, mustUnder);
                request.Headers.Add(addrHeader);
            }

            if (_action != null)
            {
                // Action, unlike To, is sent with mustUnderstand set to true.
                var actionHeader = MessageHeader.CreateHeader("Action", "http://www.w3.org/2005/08/addressing", _action, true); // mustUnderstandAttr=true
                request.Headers.Add(actionHeader);
            }

            return null;
        }
    }
    #endregion

    #region OnvifProfile

    /// <summary>
    /// Pairs a media profile with the stream URI obtained for it.
    /// </summary>
    public class MediaProfileInfo
    {
        public OnvifWcfLib.Media.Profile Profile;
        public string StreamUri;
    }

    public class PtzConfigOptionInfo
    {
        public OnvifWcfLib.Ptz.PTZConfiguration Config;
        public OnvifWcfLib.Ptz.PTZConfigurationOptions Options;
    }

    /// <summary>
    /// Groups a device's PTZ nodes with each PTZ configuration and its options.
    /// </summary>
    public class PtzSpaceConfiguration
    {
        public OnvifWcfLib.Ptz.PTZNode[] PtzNodes;
        public PtzConfigOptionInfo[] PtzConfigInfos;
    }
    #endregion // OnvifProfile
}
