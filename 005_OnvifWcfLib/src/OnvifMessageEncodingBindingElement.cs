/*
 * Configures a custom WCF message encoding for ONVIF by holding a media type, a character encoding
 * name and a SOAP message version, and handing them to an OnvifMessageEncoderFactory when the
 * channel stack asks for an encoder. CreateDefault supplies SOAP 1.2 without WS-Addressing, and
 * BuildChannelFactory registers the element in the binding parameters before delegating to the
 * inner channel factory.
 */
using System.Text;
using System.ServiceModel.Channels;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace OnvifWcfLib
{
    // OnvifMessageEncodingBindingElement is used to create an
    // OnvifMessageEncoderFactory, and holds properties that are
    // configurable in the binding / binding element.
    class OnvifMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        private MessageVersion msgVersion_;
        private string mediaType_;
        private string encoding_;
        private XmlDictionaryReaderQuotas readerQuotas_;

        // Creates a message encoder factory for the configured media type,
        // encoding and message version.
        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new OnvifMessageEncoderFactory(this.MediaType, this.Encoding, this.MessageVersion);
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(
            BindingContext context)
        {
            // Registering itself in the binding parameters is how the elements below it in the
            // stack, such as the transport, locate this encoding element and call
            // CreateMessageEncoderFactory.
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        // Default settings
        public static OnvifMessageEncodingBindingElement CreateDefault()
        {
            // AddressingVersion.None leaves out WS-Addressing headers, so the envelope is plain
            // SOAP 1.2, matching the application/soap+xml media type passed below.
            var senv = EnvelopeVersion.Soap12;
            var wsa = AddressingVersion.None;
            var GoodMessageVersion = MessageVersion.CreateVersion(senv, wsa);

            return new OnvifMessageEncodingBindingElement("application/soap+xml", "utf-8", GoodMessageVersion);
        }

        public OnvifMessageEncodingBindingElement(
            string mediaType,
            string encoding,
            MessageVersion version)
        {
            this.msgVersion_ = version;
            this.mediaType_ = mediaType;
            this.encoding_ = encoding;
            this.readerQuotas_ = new XmlDictionaryReaderQuotas();
        }

        public override MessageVersion MessageVersion
        {
            get { return msgVersion_; }
            set { msgVersion_ = value; }
        }
        public string Encoding
        {
            get { return encoding_; }
            set { encoding_ = value; }
        }
        public string MediaType
        {
            get { return mediaType_; }
            set { mediaType_ = value; }
        }
        public XmlDictionaryReaderQuotas ReaderQuotas
        {
            get { return readerQuotas_; }
        }

        /// <summary>
        /// The copy gets the same media type, encoding and version, together with a new default
        /// reader quota object.
        /// </summary>
        public override BindingElement Clone()
        {
            return new OnvifMessageEncodingBindingElement(mediaType_, encoding_, msgVersion_);
        }
    }
}
