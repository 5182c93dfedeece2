/*
 * Sets the ptz-action URL template: camera context, action, two parameters.
 */
namespace QuataTec
{
    class PtzActionRequest : BaseRequest
    {
        public PtzActionRequest() : base ("ptz-action?cameracontext={0}&action={1}&param1={2}&param2={3}") {}
    }
}
