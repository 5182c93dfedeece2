using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Net;

using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Services.Logs;
namespace Valnebex.Web.Silverlight.Core.Services
{
    public class ResponseHelper
    {
        public static bool IsResponseOk(HeaderedResponse response)
        {
            // Success means a header is present and its result code is zero; a null response or a
            // null header counts as failure.
            return response != null && response.Header != null && response.Header.Result == 0;
        }

        /// <summary>
        /// Parses a reply string as the base Response type. Any parse failure, including an empty
        /// reply, yields an error response with an empty description instead of an exception.
        /// </summary>
        public static Response GetResponseFromString(String sReply)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    //append reply to memorystream so it is a stream for xml serializer
                    byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(sReply);
                    ms.Write(postBytes, 0, postBytes.Length);
                    // Rewind after writing, or the serializer would start reading at the end of
                    // the stream and find nothing.
                    ms.Position = 0;

                    //create an xmlserializer, pass it to the response stream, and it should give back a response
                    XmlSerializer xmlser = new XmlSerializer(typeof(Response));
                    Response sigserResponse = (Response)xmlser.Deserialize(ms);

                    return sigserResponse;
                }
                catch
                {
                    return CreateErrorResponse(string.Empty);
                }
            }
        }

        public static Response CreateErrorResponse(string sDescription)
        {
            // Builds a Response whose header carries SOFTWARE_ERROR, so IsResponseOk reports false
            // for it.
            return new Response() { Header = new Header() { Result = Result.SOFTWARE_ERROR, Description = sDescription } };
        }

        public static HeaderedResponse CreateErrorResponse(System.Type type)
        {
            // The type must have a public parameterless constructor. The result is null when the
            // type does not derive from HeaderedResponse.
            HeaderedResponse response = Activator.CreateInstance(type) as HeaderedResponse;
            if (response != null)
                response.Header.Result = Result.SOFTWARE_ERROR;
            return response;
        }

        public static String GetResponseString(IAsyncResult result)
        {
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            return GetResponseString(request, result);
        }

        /// <summary>
        /// Returns an empty string when the request failed or the body could not be read; callers
        /// then get an error response from the string parsers.
        /// </summary>
        public static String GetResponseString(HttpWebRequest request, IAsyncResult result)
        {
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);

                Stream responseStream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(responseStream))
                using (response)
                    return reader.ReadToEnd();
            }
            catch { return String.Empty; }
        }

        /// <summary>
        /// Unlike the string and WebResponse variants, this one lets network and parse exceptions
        /// reach the caller.
        /// </summary>
        public static Response GetResponseFromAsyncResult(IAsyncResult result)
        {
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);

            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);

            char[] buffer = new char[2];
            // Peeks at the first two characters to detect a leading line break before the XML.
            int i = reader.Read(buffer, 0, 2);

            // With no leading line break the stream is rewound and parsed from the start, because
            // the reader has already consumed and buffered the two peeked characters.
            if (new string(buffer) != "\r\n")
            {
                // Workaround for Firefox empty line, that causes an exception in the xml serializer
                responseStream.Seek(0, SeekOrigin.Begin);
                responseStream.Position = 0;
                XmlSerializer ser = XmlSerializerCache.GetResponseSerializer();
                Response response1 = (Response)ser.Deserialize(responseStream);
                return response1;
            }
            else
            {
                // Continue reading
                XmlSerializer ser = XmlSerializerCache.GetResponseSerializer();
                // After a leading line break the reader continues just past it, so the serializer
                // starts at the XML itself.
                Response response1 = (Response)ser.Deserialize(reader);
                return response1;
            }
        }

        /// <summary>
        /// The returned object is an instance of the given type on success. On failure it is always
        /// a base Response, whatever type was asked for.
        /// </summary>
        public static object GetResponseFromString(String sReply, System.Type type)
        {
            object response;
            using (MemoryStream ms = new MemoryStream())
            {
                //append reply to memorystream so it is a stream for xml serializer
                byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(sReply);
                ms.Write(postBytes, 0, postBytes.Length);
                ms.Position = 0;

                //create an xmlserializer, pass it to the response stream, and it should give back a response
                XmlSerializer xmlser = new XmlSerializer(type);

                try
                {
                    response = xmlser.Deserialize(ms);
                }
                catch
                {
                    // The fallback does not depend on the requested type; callers casting to that
                    // type get null.
                    response = CreateErrorResponse(string.Empty);
                }
            }

            return response;
        }

        /// <summary>
        /// Same two-character peek as the untyped variant, but a new serializer is built for the
        /// given type on every call.
        /// </summary>
        public static object GetResponseFromAsyncResult(IAsyncResult result, System.Type type)
        {
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);

            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);

            char[] buffer = new char[2];
            int i = reader.Read(buffer, 0, 2);

            if (new string(buffer) != "\r\n")
            {
                // Workaround for Firefox empty line, that causes an exception in the xml serializer
                responseStream.Seek(0, SeekOrigin.Begin);
                responseStream.Position = 0;
                XmlSerializer ser = new XmlSerializer(type);
                return ser.Deserialize(responseStream);
            }
            else
            {
                // Continue reading
                XmlSerializer ser = new XmlSerializer(type);
                return ser.Deserialize(reader);
            }
        }

        public static Response GetResponseFromWebResponse(WebResponse webResponse)
        {
            // Null until parsing succeeds; the finally block turns any null into an error
            // response, so this method never returns null.
            Response response = null;

            try
            {
                // Buffered, as the network stream can not seek back for the second read below.
                Stream responseStream = new MemoryStream();
                webResponse.GetResponseStream().CopyTo(responseStream);
                responseStream.Position = 0;
                StreamReader reader = new StreamReader(responseStream);


                char[] buffer = new char[2];
                // ReadToEnd empties the reader for logging, so the reader is rewound before the
                // peek at the first two characters.
                LogService.LogInfo("GetResponseFromWebResponse: Got - " + reader.ReadToEnd());
                responseStream.Position = 0;
                reader.DiscardBufferedData();
                reader.Read(buffer, 0, 2);

                if (new string(buffer) != "\r\n")
                {
                    // Workaround for Firefox empty line, that causes an exception in the xml serializer
                    responseStream.Seek(0, SeekOrigin.Begin);
                    responseStream.Position = 0;
                    XmlSerializer ser = XmlSerializerCache.GetResponseSerializer();
                    response = (Response)ser.Deserialize(responseStream);
                }
                else
                {
                    // Continue reading
                    XmlSerializer ser = XmlSerializerCache.GetResponseSerializer();
                    response = (Response)ser.Deserialize(reader);
                }
            }
            catch
            {
            }
            finally
            {
                // Covers both a swallowed exception and a document that parsed to null.
                if (response == null)
                    response = CreateErrorResponse(string.Empty);
            }

            return response;
        }

        public static HeaderedResponse GetResponseFromWebResponse(WebResponse webResponse, System.Type type)
        {
            HeaderedResponse response = null;

            try
            {
                // Buffered, as the network stream can not seek back for the second read below.
                Stream responseStream = new MemoryStream();
                webResponse.GetResponseStream().CopyTo(responseStream);
                responseStream.Position = 0;
                StreamReader reader = new StreamReader(responseStream);

                char[] buffer = new char[2];
                // As above, the reader is rewound after the logged ReadToEnd, before the peek.
                LogService.LogErrorInfo("GetResponseFromWebResponse: Got - " + reader.ReadToEnd());
                responseStream.Position = 0;
                reader.DiscardBufferedData();
                reader.Read(buffer, 0, 2);

                if (new string(buffer) != "\r\n")
                {
                    // Workaround for Firefox empty line, that causes an exception in the xml serializer
                    responseStream.Seek(0, SeekOrigin.Begin);
                    responseStream.Position = 0;
                    XmlSerializer ser = new XmlSerializer(type);
                    response = ser.Deserialize(responseStream) as HeaderedResponse;
                }
                else
                {
                    // Continue reading
                    XmlSerializer ser = new XmlSerializer(type);
                    // Parses the raw stream past the CRLF, as the reader has buffered beyond it.
                    responseStream.Position = 2;
                    response = ser.Deserialize(responseStream) as HeaderedResponse;
                }
            }
            catch
            {
            }
            finally
            {
                if (response == null)
                    response = CreateErrorResponse(type);
            }

            return response;
        }

        public static bool ParseResponse(Response response)
        {
            return true;
        }
    }
}
