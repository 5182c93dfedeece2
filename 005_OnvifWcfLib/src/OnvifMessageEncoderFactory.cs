/*
 * Gives WCF a single OnvifMessageEncoder, built once from the given media type, charset and
 * message version, and reports that same version for the channel.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;

namespace OnvifWcfLib
{
    public class OnvifMessageEncoderFactory : MessageEncoderFactory
    {
        MessageEncoder encoder;
        MessageVersion version;

        public OnvifMessageEncoderFactory(string mediaType, string charSet, MessageVersion version)
        {
            this.version = version;
            this.encoder = new OnvifMessageEncoder(version, mediaType, charSet);
        }

        public override MessageEncoder Encoder
        {
            get { return this.encoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return this.version; }
        }
    }
}
