/*
 * Turns server replies into response objects whose Header.Result is 0 on success. The bytes come
 * from an HttpWebRequest async result or a WebResponse and are copied into a seekable MemoryStream
 * by CopyAndClose. The first two characters are then checked for a leading CR LF before
 * XmlSerializer reads either the general Response or a HeaderedResponse type given by the caller.
 * Most paths catch failures and return a locally built response with Result 255, so callers test
 * IsResponseOk rather than catch. The GetResponseFromAsyncResult overloads let request and XML
 * errors reach the caller. Every member is static and no state is kept.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Net;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

namespace QuataTec.Services
{
    public class ResponseHelper
    {
        public static bool IsResponseOk(HeaderedResponse response)
        {
            // A null response or a null header counts as failure, as does any nonzero Result, such
            // as the 255 set by CreateErrorResponse.
            return response != null && response.Header != null && response.Header.Result == 0;
        }

        public static Response GetResponseFromString(string sReply)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                try
                {
                    byte[] bufferToWrite = Encoding.UTF8.GetBytes(sReply);

                    memStream.Write(bufferToWrite, 0, bufferToWrite.Length);
                    // Deserialize reads from the current position, so without this rewind it would
                    // start at the end of the written bytes and fail.
                    memStream.Position = 0;

                    XmlSerializer serializer = new XmlSerializer(typeof(Response));
                    Response response = (Response)serializer.Deserialize(memStream);

                    return response;
                }
                catch
                {
                    // Malformed XML, an empty string or a null string, whose GetBytes call throws
                    // inside the try, all yield a Response with Result 255 and an empty
                    // description instead of an exception.
                    return CreateErrorResponse("");
                }
            }
        }

        /// <summary>
        /// Only the Header is filled and Data stays null; Result 255 makes IsResponseOk return
        /// false.
        /// </summary>
        public static Response CreateErrorResponse(string sDescription)
        {
            Response response = new Response();
            
            response.Header = new Header();
            response.Header.Result = 255;
            response.Header.Description = sDescription;

            return response;
        }

        public static HeaderedResponse CreateErrorResponse(Type type)
        {
            // A type that is not a HeaderedResponse gives null from the as cast, and that null is
            // returned as it is; a type without a public parameterless constructor makes Activator
            // throw.
            HeaderedResponse response = Activator.CreateInstance(type) as HeaderedResponse;
            if (response != null)
                response.Header.Result = 255;
            return response;
        }

        public static string GetResponseString(IAsyncResult result)
        {
            // AsyncState must be the HttpWebRequest that started the call; anything else throws
            // InvalidCastException here, outside any try.
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            return GetResponseString(request, result);
        }

        public static string GetResponseString(HttpWebRequest request, IAsyncResult result)
        {
            try
            {
                // HttpWebRequest throws WebException for error statuses, which lands in the catch
                // and returns an empty string, the same result as an empty body.
                HttpWebResponse hResponse = (HttpWebResponse)request.EndGetResponse(result);
                Stream stream = hResponse.GetResponseStream();
                StreamReader strm = new StreamReader(stream);

                string sReply = strm.ReadToEnd();
                strm.Close();
                hResponse.Close();

                return sReply;
            }
            catch
            {
                return string.Empty;
            }
        }

        public static Response GetResponseFromAsyncResult(IAsyncResult result)
        {
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            HttpWebResponse hResponse = (HttpWebResponse)request.EndGetResponse(result);
            Stream stream = CopyAndClose(hResponse.GetResponseStream());
            StreamReader streamReader = new StreamReader(stream);

            // Reads the first two characters: "<R" of a plain "<Response>" body differs from
            // "\r\n" and takes the rewind branch, while a body that starts with CR LF is read on
            // from the reader.
            char[] headers = new char[2];
            streamReader.Read(headers, 0, 2);

            XmlSerializer serializer = XmlSerializerCache.GetResponseSerializer();

            if (new string(headers) != "\r\n")
            {
                // The StreamReader buffers ahead, so after reading two characters the stream is
                // well past byte 2; rewinding to 0 lets the serializer see the whole document, and
                // the reader is not used again.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Position = 0;

                Response response = (Response)serializer.Deserialize(stream);

                return response;
            }
            else
            {
                // The reader has already consumed the CR LF and holds the rest in its buffer, so
                // it must be read from the reader and not from the stream.
                Response response = (Response)serializer.Deserialize(streamReader);

                return response;
            }
        }

        public static object GetResponseFromString(string sReply, Type type)
        {
            object response;
            using (MemoryStream memStream = new MemoryStream())
            {
                // Encoding the string and building the serializer happen outside the try, so a
                // null string or a type the serializer rejects throws to the caller.
                byte[] bufferToWrite = Encoding.UTF8.GetBytes(sReply);
                memStream.Write(bufferToWrite, 0, bufferToWrite.Length);
                memStream.Position = 0;

                XmlSerializer serializer = new XmlSerializer(type);
                try
                {
                    response = serializer.Deserialize(memStream);
                }
                catch
                {
                    // On a parse failure the returned object is a Response, whatever type was
                    // asked for.
                    response = CreateErrorResponse("");
                }
            }

            return response;
        }

        /// <summary>
        /// Uses the same CR LF check as the Response overload but builds a new serializer for the
        /// given type each call; nothing is caught.
        /// </summary>
        public static object GetResponseFromAsyncResult(IAsyncResult result, Type type)
        {
            HttpWebRequest request = (HttpWebRequest)result.AsyncState;
            HttpWebResponse hResponse = (HttpWebResponse)request.EndGetResponse(result);

            Stream stream = CopyAndClose(hResponse.GetResponseStream());
            StreamReader streamReader = new StreamReader(stream);
            char[] headers = new char[2];
            streamReader.Read(headers, 0, 2);

            XmlSerializer serializer;

            if (new string(headers) != "\r\n")
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.Position = 0;

                serializer = new XmlSerializer(type);

                return serializer.Deserialize(stream);
            }
            else
            {
                serializer = new XmlSerializer(type);

                return serializer.Deserialize(streamReader);
            }
        }

        public static Response GetResponseFromWebResponse(WebResponse webResponse)
        {
            Response response = null;
            try
            {
                Stream stream = CopyAndClose(webResponse.GetResponseStream());
                StreamReader streamReader = new StreamReader(stream);
                char[] headers = new char[2];
                streamReader.Read(headers, 0, 2);

                XmlSerializer serializer;
                if (new string(headers) != "\r\n")
                {
                    // Rewound because the reader's buffering has moved the stream past the two
                    // characters it read.
                    stream.Position = 0;
                    serializer = XmlSerializerCache.GetResponseSerializer();
                    response = (Response)serializer.Deserialize(stream);
                }
                else
                {
                    serializer = XmlSerializerCache.GetResponseSerializer();
                    response = (Response)serializer.Deserialize(streamReader);
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception was swallowed above, so this ensures the caller gets a Result 255
                // Response instead of null.
                if (response == null)
                    response = CreateErrorResponse(string.Empty);
            }

            return response;
        }

        public static HeaderedResponse GetResponseFromWebResponse(WebResponse webResponse, Type type)
        {
            HeaderedResponse response = null;
            Stream stream = null;
            StreamReader streamReader = null;
            try
            {
                var rawWebStream = webResponse.GetResponseStream();
                stream = CopyAndClose(rawWebStream); //the response stream cannot seek, so it is copied first

                streamReader = new StreamReader(stream);
                char[] headers = new char[2];
                streamReader.Read(headers, 0, 2);
                
                XmlSerializer serializer;

                if (new string(headers) != "\r\n")
                {
                    // ReadToEnd empties the reader only to log the raw body; the rewind below is
                    // what lets the serializer read the document again.
                    TestConsole.Write("GetResponseFromWebResponse: Got - " + streamReader.ReadToEnd(), TestConsole.StringType.eResponse);
                    
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.Position = 0;

                    serializer = null;
                    try
                    {
                        serializer = new XmlSerializer(type);
                    }
                    catch (Exception ex)
                    {
                        // The failure is only logged, and the Deserialize call below then fails on
                        // the null serializer and ends in the outer catch.
                        String err = String.Format("GetResponseFromWebResponse::XmlSerializer failed due to <{0}> exception!", ex.Message);
                        TestConsole.Write(err, TestConsole.StringType.eError);
                    }

                    response = serializer.Deserialize(stream) as HeaderedResponse;
                }
                else
                {
                    TestConsole.Write("GetResponseFromWebResponse: Got - " + streamReader.ReadToEnd(), TestConsole.StringType.eResponse);

                    serializer = new XmlSerializer(type);
                    stream.Position = 2;    // past the CRLF, for ReadToEnd drained the stream
                    // A deserialized object that is not a HeaderedResponse becomes null through
                    // the as cast and is replaced in finally.
                    response = serializer.Deserialize(stream) as HeaderedResponse;
                }

            }
            catch(Exception ex)
            {
                String err = String.Format("GetResponseFromWebResponse failed due to <{0}> exception!", ex.Message);
                TestConsole.Write(err, TestConsole.StringType.eError);
            }
            finally
            {
                // The fallback is an instance of the requested type with Result 255, or null if
                // CreateErrorResponse(Type) cannot build one.
                if (response == null)
                    response = CreateErrorResponse(type);

                if (streamReader != null)
                    streamReader.Close();

                if (stream != null)
                    stream.Close();
            }

            return response;
        }

        //============================================================================
        // ParseResponse
        //============================================================================
        public static bool ParseResponse(Response response)
        {
            // Returns true without looking at the response.
            return true;
        }

        private static Stream CopyAndClose(Stream inputStream)
        {
            const int readSize = 256;
            byte[] buffer = new byte[readSize];
            MemoryStream ms = new MemoryStream();

            // Read can return fewer bytes than asked, so the loop runs until it returns 0: a
            // 600-byte body takes reads of 256, 256 and 88 bytes, then 0.
            int count = inputStream.Read(buffer, 0, readSize);
            while (count > 0)
            {
                ms.Write(buffer, 0, count);
                count = inputStream.Read(buffer, 0, readSize);
            }
            ms.Position = 0;
            // The input is closed here, and the caller owns the returned MemoryStream, already
            // rewound to position 0.
            inputStream.Close();
            return ms;
        }

    }
}
