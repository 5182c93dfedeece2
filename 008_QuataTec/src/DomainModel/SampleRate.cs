namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the audio sample rate types
    /// </summary>
    public enum SampleRate
    {
        /// <summary>
        /// 8k sample rate
        /// </summary>
        [XmlEnum("8000")]
        Rate8000 = 0,
        /// <summary>
        /// 16k sample rate
        /// </summary>
        [XmlEnum("16000")]
        Rate16000 = 1,
        /// <summary>
        /// 24k sample rate
        /// </summary>
        [XmlEnum("24000")]
        Rate24000 = 2

    }
}
