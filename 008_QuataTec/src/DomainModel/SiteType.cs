namespace QuataTec.DomainModel
{
    using System.Xml.Serialization;

    /// <summary>
    /// Define the types of valnebex system sites
    /// </summary>
    public enum SiteType
    {
        /// <summary>
        /// Kollector
        /// </summary>
        [XmlEnum("Kollector")]
        Kollector = 0,
        /// <summary>
        /// Workstation
        /// </summary>
        [XmlEnum("Workstation")]
        Workstation = 1

    }
}
