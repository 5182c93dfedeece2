using System.ServiceModel.Channels;

namespace OnvifWcfLib.CustomPasswordDigest
{
    /// <summary>
    /// The security element that marks a binding for the UsernameToken password digest. It is
    /// taken out again by UsernameClientCredentials, which writes the token itself.
    /// </summary>
    public static class BindingHelper
    {
        public static TransportSecurityBindingElement GetUserNameSecurityBindingElement()
        {
            return SecurityBindingElement.CreateUserNameOverTransportBindingElement();
        }
    }
}
