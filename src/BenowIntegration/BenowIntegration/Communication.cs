/*
 * Sends HTTP GET and POST requests and parses the response body as JSON into a generic object.
 * Both methods catch every exception, including the WebException that HttpWebRequest raises for
 * error status codes. In that case they return a JObject with status failure and the exception
 * message, the same shape BenowIntegrationClass uses for its failures.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BenowIntegration
{
    class Communication
    {
        public Object Get(string uri)
        {
            object response = new object();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);

                // Lets the server send gzip or deflate bodies, which are decompressed before
                // reading.
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                using (var webResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = webResponse.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            // DeserializeObject<Object> yields a JObject or JArray for JSON
                            // objects and arrays.
                            response = JsonConvert.DeserializeObject<Object>(reader.ReadToEnd());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return new JObject { ["status"] = "failure", ["message"] = e.Message };
            }
            return response;
        }
        public Object Post(string uri, string data, string contentType = "application/json", string method = "POST")
        {
            object response = new object();
            try
            {
                byte[] dataBytes = Encoding.UTF8.GetBytes(data);

                var request = (HttpWebRequest)WebRequest.Create(uri);

                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                // ContentLength must be set before GetRequestStream; it counts the UTF-8 bytes,
                // not characters.
                request.ContentLength = dataBytes.Length;
                request.ContentType = contentType;
                // contentType and method default to JSON and POST, but callers can pass other
                // values, e.g. PUT, through the same code.
                request.Method = method;

                using (Stream requestBody = request.GetRequestStream())
                {
                    requestBody.Write(dataBytes, 0, dataBytes.Length);
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = webResponse.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            response = JsonConvert.DeserializeObject<Object>(reader.ReadToEnd());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return new JObject { ["status"] = "failure", ["message"] = e.Message };
            }
            return response;

        }
    }
}
