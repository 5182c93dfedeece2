using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace OnvifWcfLib
{
    /// <summary>
    /// Turns the mustUnderstand check of an endpoint on or off, on the client and on the service
    /// side. Same switch as System.ServiceModel.Description.MustUnderstandBehavior, whose Mono
    /// implementation throws NotImplementedException.
    /// </summary>
    public class MustUnderstandBehavior : IEndpointBehavior
    {
        public MustUnderstandBehavior(bool validate)
        {
            ValidateMustUnderstand = validate;
        }

        public bool ValidateMustUnderstand { get; set; }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        { clientRuntime.ValidateMustUnderstand = ValidateMustUnderstand; }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        { endpointDispatcher.DispatchRuntime.ValidateMustUnderstand = ValidateMustUnderstand; }

        public void Validate(ServiceEndpoint endpoint)
        { }
    }
}
