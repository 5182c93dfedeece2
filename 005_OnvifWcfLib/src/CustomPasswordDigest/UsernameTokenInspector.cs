/*
 * Gives each outgoing request a WS-Security UsernameToken header. BeforeSendRequest draws a
 * 16-byte random nonce, forms the creation time as UTC plus the shift, and hashes nonce, time and
 * password with SHA1. It passes the Base64 digest, Base64 nonce and time string to SecurityHeader,
 * which writes them as XML when the message is serialized. Nothing is kept between messages, and
 * replies are left as they are.
 */
using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace OnvifWcfLib.CustomPasswordDigest
{
    /// <summary>
    /// Adds a wsse:Security header with a UsernameToken (PasswordDigest, Nonce, wsu:Created) to
    /// every request. A fresh nonce and creation time are taken for each message.
    /// </summary>
    public class UsernameTokenInspector : IClientMessageInspector
    {
        const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        const string DigestType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest";
        const string Base64Type = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        readonly string _user;
        readonly string _psw;
        /// <summary>
        /// Added to the local UTC clock so that Created follows the device's clock; a device
        /// running 30 seconds ahead needs a shift of +00:00:30.
        /// </summary>
        readonly TimeSpan _shift;

        public UsernameTokenInspector(string user, string psw, TimeSpan shift)
        {
            _user = user;
            _psw = psw;
            _shift = shift;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            byte[] nonce = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(nonce);
            // The string is built once and used for both the hash and the Created element, so the
            // two always match; 'T' and 'Z' are literal characters, and the result is always 24
            // characters long.
            string created = (DateTime.UtcNow + _shift).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            byte[] createdBytes = Encoding.UTF8.GetBytes(created);
            // A null password is hashed as empty, so the digest covers only the nonce and the
            // time.
            byte[] pswBytes = Encoding.UTF8.GetBytes(_psw ?? "");
            // The order is nonce, then created, then password: with a 24-byte time and an 8-byte
            // password, the buffer holds 16 + 24 + 8 = 48 bytes.
            byte[] all = new byte[nonce.Length + createdBytes.Length + pswBytes.Length];
            Buffer.BlockCopy(nonce, 0, all, 0, nonce.Length);
            Buffer.BlockCopy(createdBytes, 0, all, nonce.Length, createdBytes.Length);
            Buffer.BlockCopy(pswBytes, 0, all, nonce.Length + createdBytes.Length, pswBytes.Length);
            string digest;
            using (var sha1 = SHA1.Create())
                digest = Convert.ToBase64String(sha1.ComputeHash(all));

            // The digest is taken over the raw nonce bytes, but the header carries the nonce in
            // Base64.
            request.Headers.Add(new SecurityHeader(_user, digest, Convert.ToBase64String(nonce), created));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        class SecurityHeader : MessageHeader
        {
            readonly string _user, _digest, _nonce, _created;

            public SecurityHeader(string user, string digest, string nonce, string created)
            {
                _user = user; _digest = digest; _nonce = nonce; _created = created;
            }

            public override string Name { get { return "Security"; } }
            public override string Namespace { get { return WsseNs; } }
            /// <summary>
            /// With MustUnderstand set, the receiver has to process the header or return a fault.
            /// </summary>
            public override bool MustUnderstand { get { return true; } }

            /// <summary>
            /// The wsse:Security element comes from Name and Namespace; this method writes only its
            /// UsernameToken child.
            /// </summary>
            protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
            {
                writer.WriteStartElement("wsse", "UsernameToken", WsseNs);
                writer.WriteElementString("wsse", "Username", WsseNs, _user);
                writer.WriteStartElement("wsse", "Password", WsseNs);
                writer.WriteAttributeString("Type", DigestType);
                writer.WriteString(_digest);
                writer.WriteEndElement();
                writer.WriteStartElement("wsse", "Nonce", WsseNs);
                writer.WriteAttributeString("EncodingType", Base64Type);
                writer.WriteString(_nonce);
                writer.WriteEndElement();
                writer.WriteElementString("wsu", "Created", WsuNs, _created);
                writer.WriteEndElement();
            }
        }
    }
}
