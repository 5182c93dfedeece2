using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace OnvifWcfLib.CustomPasswordDigest
{
    /// <summary>
    /// Client credentials that send a WS-Security UsernameToken with a password digest
    /// (Base64(SHA1(nonce + created + password))); created is the local UTC time plus the
    /// device's clock shift. The token is written by a message inspector, and the security
    /// element of the binding is taken out before the channel factory is built, so the plain
    /// transport below carries the message.
    /// </summary>
    public class UsernameClientCredentials : System.ServiceModel.Description.ClientCredentials, IEndpointBehavior
    {
        readonly string _user;
        readonly string _psw;
        readonly TimeSpan _shift;

        public UsernameClientCredentials(string user, string psw, TimeSpan shift)
        {
            _user = user;
            _psw = psw;
            _shift = shift;
            UserName.UserName = user;
            UserName.Password = psw;
        }

        protected override System.ServiceModel.Description.ClientCredentials CloneCore()
        {
            return new UsernameClientCredentials(_user, _psw, _shift);
        }

        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            var binding = endpoint.Binding as CustomBinding;
            if (binding == null)
                return;
            SecurityBindingElement sbe = binding.Elements.Find<SecurityBindingElement>();
            if (sbe != null)
                binding.Elements.Remove(sbe);
        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new UsernameTokenInspector(_user, _psw, _shift));
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
