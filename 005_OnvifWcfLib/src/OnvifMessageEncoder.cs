#define prevent_Security_in_Response_Header // this is bad hack workaround. not best idea to remove element in encoder. but it works for now.

using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using System.Diagnostics;



namespace OnvifWcfLib
{
    public class OnvifMessageEncoder : MessageEncoder
    {
        private MessageVersion _messageVersion;
        private string _mediaType;
        private XmlWriterSettings _writerSettings;
        private string _contentType;

        private bool _prevent_Security_in_Response_Header;
        private bool _prevent_To_in_Request_Header;

        public OnvifMessageEncoder(MessageVersion version,
        string mediaType, string charSet)
        {
            _mediaType = mediaType;
            _messageVersion = version;

            _writerSettings = new XmlWriterSettings();
            _writerSettings.Encoding = System.Text.Encoding.GetEncoding(charSet);
            _contentType = string.Format("{0}; charset={1}", _mediaType, _writerSettings.Encoding.HeaderName);

#if prevent_Security_in_Response_Header
            _prevent_Security_in_Response_Header = true;
#else
            _prevent_Security_in_Response_Header = false;
#endif

            _prevent_To_in_Request_Header = false;
        }

        public override string ContentType
        {
            get { return _contentType; }
        }

        public override string MediaType
        {
            get { return _mediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return _messageVersion; }
        }


        /// <summary>
        ///  Method attempts to remove all elements from the input memory stream and return the created MemoryStream
        /// </summary>
        private static MemoryStream RemoveElementsFromStream(MemoryStream inputStream, string elementNS, string elementName)
        {
            try
            {
                inputStream.Position = 0; // must be at the beginning to be read from the beginning

                XElement xele = XElement.Load(new StreamReader(inputStream));

                XNamespace ns = elementNS;
                xele.Descendants(ns + elementName).Remove();

                MemoryStream output = new MemoryStream();
                xele.Save(new StreamWriter(output));

                return output;
            }
            catch (SystemException se)
            {
                Debug.WriteLine("!! RemoveElementsFromStream - Exception: " + se.Message);
            }

            return null;
        }

        public override Message ReadMessage(ArraySegment<byte> messageSegment, BufferManager bufferManager,
        string contentType)
        {
            byte[] messageBytes = new byte[messageSegment.Count];
            Array.Copy(messageSegment.Array, messageSegment.Offset, messageBytes, 0, messageBytes.Length);
            bufferManager.ReturnBuffer(messageSegment.Array);
            MemoryStream tempStream = new MemoryStream(messageBytes);

            if (_prevent_Security_in_Response_Header)
            {
                if (contentType.Contains("application/soap+xml"))
                {
                    MemoryStream ms = RemoveElementsFromStream(tempStream, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd", "Security");
                    if (ms != null)
                        tempStream = ms;
                }
            }

            tempStream.Position = 0; //reset the pointer on the stream prior to reading
            return ReadMessage(tempStream, int.MaxValue);
        }


        public override Message ReadMessage(System.IO.Stream stream, int maxSizeOfHeaders,
        string contentType)
        {
            XmlReader reader = XmlReader.Create(stream);
            return Message.CreateMessage(reader, maxSizeOfHeaders, MessageVersion);
        }


        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize,
        BufferManager bufferManager, int messageOffset)
        {
            MemoryStream stream = new MemoryStream();
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, _writerSettings);
            message.WriteMessage(writer);
            writer.Close();

            MemoryStream outputStream = null;

            //Cleanup Message:  remove the <wsa:To> header element
            if (_prevent_To_in_Request_Header)
            {
                outputStream = RemoveElementsFromStream(stream, "http://www.w3.org/2005/08/addressing", "To");
            }

            // if things go bad: use other stream.
            if (outputStream == null)
                outputStream = stream;

            byte[] messageBytes = outputStream.GetBuffer();
            int messageLength = (int)outputStream.Position;
            outputStream.Close();

            int totalLength = messageLength + messageOffset;
            byte[] totalBytes = bufferManager.TakeBuffer(totalLength);
            Array.Copy(messageBytes, 0, totalBytes, messageOffset, messageLength);

            ArraySegment<byte> byteArray = new ArraySegment<byte>(totalBytes, messageOffset, messageLength);
            return byteArray;
        }
        public override void WriteMessage(Message message, System.IO.Stream stream)
        {
            System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, _writerSettings);
            message.WriteMessage(writer);
            writer.Close();

        }
    }
}
