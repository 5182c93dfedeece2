namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using JALNOBEX.NVR.Types;
    
    /// <summary>
    /// ドジタル入力設定クラスです。
    /// </summary>
    [DataContract]
    public class DigitalInputSettings
    {
        /// <summary>
        /// Gets or sets the relay's idle state.
        /// <para>This determines whethere the relay is closed when no alarm is present (power is on/off)</para>
        /// </summary>
        [DataMember]
        public IOIdleState IdleState { get; set; }
    }
}
