/*
 * Defines the security kinds and static helpers that change a WCF ServiceEndpoint's behaviours
 * before use. These helpers drop the Visual Studio diagnostics behaviour, add message inspectors
 * that strip or add headers, and turn off mustUnderstand checks on replies. The behaviours
 * collection is keyed by type, so each helper that adds a behaviour can run only once per
 * endpoint; a second call adds a duplicate type and throws.
 */
using OnvifWcfLib.CustomPasswordDigest;
using OnvifWcfLib.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace OnvifWcfLib
{
    public enum SecurityKind { Anonymous, HttpBasic, HttpDigest, MessagePasswordDigest };

    public class ServiceCreator
    {
        SecurityKind _mySecurity;
        string _myUsername;
        string _myPassword;

        public ServiceCreator(SecurityKind security,string username, string password)
        {
            this._mySecurity = security;
            this._myUsername = username;
            this._myPassword = password;
        }

        public static void PreventVSDiagnosticsRequestHeader(ServiceEndpoint clientEndpoint)
        {
            // The type is matched by its full name as a string, so no reference to its assembly is
            // needed. The break right after Remove stops the foreach, because enumeration cannot
            // continue once the collection has changed.
            foreach (var beh in clientEndpoint.Behaviors)
            {
                var behType = beh.GetType();
                String fullname = behType.FullName;
                if (fullname == "Microsoft.VisualStudio.Diagnostics.ServiceModelSink.Behavior")
                {
                    clientEndpoint.Behaviors.Remove(beh);
                    break;
                }
            }
        }

        public static void PreventRequestMustUnderstandAction(ServiceEndpoint clientEndpoint)
        {
            var inspector = new PreventRequestMustUnderstandActionInspector();
            clientEndpoint.Behaviors.Add(new InspectorBehaviour<PreventRequestMustUnderstandActionInspector>(inspector));
        }
        
        public static void PreventAllRequestHeaders(ServiceEndpoint clientEndpoint)
        {
            var inspector = new ClearRequestHeadersInspector();
            clientEndpoint.Behaviors.Add(new InspectorBehaviour<ClearRequestHeadersInspector>(inspector));
        }

        public static void PreventAllResponseHeaders(ServiceEndpoint clientEndpoint)
        {
            var inspector = new ClearReplyHeadersInspector();
            clientEndpoint.Behaviors.Add(new InspectorBehaviour<ClearReplyHeadersInspector>(inspector));
        }

        public static void PreventMustUnderstandResponseBehaviour(ServiceEndpoint clientEndpoint)
        {
            // With validation off, reply headers marked mustUnderstand that no component handles
            // do not raise a fault.
            var mustUnderstandBehavior = new MustUnderstandBehavior(false);
            mustUnderstandBehavior.ValidateMustUnderstand = false;
            clientEndpoint.Behaviors.Add(mustUnderstandBehavior);
        }

        public static void PreventRequestCommonHeaders(ServiceEndpoint clientEndpoint)
        {
            var inspector = new ClearRequestCommonHeadersInspector();
            clientEndpoint.Behaviors.Add(new InspectorBehaviour<ClearRequestCommonHeadersInspector>(inspector));
        }

        public static void ProvideRefParamRequestHeader(ServiceEndpoint clientEndpoint, EndpointReferenceType ert)
        {
            IEnumerable<MyRefParam> refs = null;
            if (ert.ReferenceParameters != null && ert.ReferenceParameters.Any != null)
            {
                // Select is deferred, so LocalName, NamespaceURI and InnerText are read from ert's
                // XML elements each time refs is enumerated, not captured once here.
                refs = ert.ReferenceParameters.Any.Select(e => new MyRefParam(e.LocalName, e.NamespaceURI, e.InnerText));
            }
            string subscriptionId = null;
            // With subscriptionId left null, the inspector is added only when the endpoint
            // reference carries at least one reference parameter; otherwise the endpoint is left
            // unchanged.
            if ((refs != null && refs.Any()) ||
                (subscriptionId != null))
            {
                var inspector = new AddRefParamInspector(refs, subscriptionId, null);
                clientEndpoint.Behaviors.Add(new InspectorBehaviour<AddRefParamInspector> (inspector));
            }
        }
    }
}
