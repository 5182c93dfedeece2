namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.Common.Errors;
    using JALNOBEX.WebApi.Attributes;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Ptz settings holds the global ptz settings for a system. If a Ptz
    /// device does not specify a custom Ptz settings, the pan speed, tilt
    /// speed, and zoom speed will need to be set to 0.5 to assume default
    /// behavior.
    /// </summary>
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/PtzSettings")]
    [JsonConverter(typeof(WebApiConverter))]
    public class PtzSettings
    {
        /// <summary>
        /// Validates the specified Ptz settings.
        /// </summary>
        /// <param name="ptzSettings">
        /// Reference to the <see cref="JALNOBEX.AppServer.Types.PtzSettings"/>
        /// instance to validate.
        /// </param>
        /// <exception cref="ErrorException">
        /// Invalid Ptz settings value.
        /// </exception>
        public static void Validate(PtzSettings ptzSettings)
        {
            // A null argument counts as valid and returns without throwing. Callers that need
            // settings must check for null themselves.
            if (ptzSettings == null)
                return;

            // Each of the three speeds must lie in -1.0 through 1.0 inclusive, so -1.0 and 1.0
            // both pass while 1.01 fails. Zoom is held to the same bounds as pan and tilt. Each
            // float is widened to double before comparing with 1.0, which does not change the
            // result. NaN fails every comparison, so a NaN speed passes this check.
            if (ptzSettings.PanSpeed < -1.0f || ptzSettings.PanSpeed > 1.0 ||
                ptzSettings.TiltSpeed < -1.0f || ptzSettings.TiltSpeed > 1.0 ||
                ptzSettings.ZoomSpeed < -1.0f || ptzSettings.ZoomSpeed > 1.0)
            {
                // One error covers all three fields, so the caller is not told which speed was out
                // of range.
                throw ErrorException.ArgumentError(
                    "ptzSettings",
                    "Invalid PTZ settings value. Speed value range: -1.0 - 1.0, Zoom speed range: 0.0 - 1.0");
            }
        }

        /// <summary>
        /// Camera pan speed. Value can range from 0.0 to 1.0.
        /// </summary>
        [HelpInfo("Camera pan speed. Value can range from 0.0 to 1.0.")]
        [DataMember]
        public float PanSpeed { get; set; } = 0.5f;

        /// <summary>
        /// Camera zoom speed. Value can range from 0.0 to 1.0.
        /// </summary>
        [HelpInfo("Camera zoom speed. Value can range from 0.0 to 1.0.")]
        [DataMember]
        public float ZoomSpeed { get; set; } = 0.5f;

        /// <summary>
        /// Camera tilt speed. Value can range from 0.0 to 1.0.
        /// </summary>
        [HelpInfo("Camera tilt speed. Value can range from 0.0 to 1.0.")]
        [DataMember]
        public float TiltSpeed { get; set; } = 0.5f;
    }
}
