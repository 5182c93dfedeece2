namespace OnvifWcfLib.DeviceMgmt {
    /// <summary>
    /// Auto-Focus Modes
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17626")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum AutoFocusMode {
        
        /// <summary>
        /// Automatic Focus ' mode ' AUTO
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("AUTO")]
        AUTO,
        
        /// <summary>
        /// Manual Focus ' mode ' MANUAL
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("MANUAL")]
        MANUAL,
    }
    
    /// <summary>
    /// Backlight Compensation Modes
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17626")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum BacklightCompensationMode {
        
        /// <summary>
        /// Backlight Compensation OFF OFF
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("OFF")]
        OFF,
        
        /// <summary>
        /// Backlight Compensation ON ON
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("ON")]
        ON,
    }
    
    /// <summary>
    /// Capabilities Category as defined by type CapabilityCategory
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17626")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public enum CapabilityCategory {
        
        All,
        
        Analytics,
        
        Device,
        
        Events,
        
        Imaging,
        
        Media,
        
        PTZ,
    }
}
