using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace BelmeNo.Helpers
{
    /// <summary>
    /// Calls the practice web service: APIUrl plus the route, JSON, Basic credentials
    /// APIUser:APIPwd. A non-success status comes back as the response, since every caller checks
    /// StatusCode.
    /// </summary>
    public class RequestHelper
    {
        public HttpWebResponse GetResponseFromPostRequest(string route, string json)
        {
            HttpWebRequest request = CreateRequest(route, "POST");
            // The body is written and closed before GetResponse, which sends the request.
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(json);
            }
            return GetResponse(request);
        }

        /// <summary>
        /// A GET carries no body: the callers put their values in the route's query and pass null
        /// as data.
        /// </summary>
        public HttpWebResponse GetResponseFromPostRequestTypeGet(string route, string data)
        {
            return GetResponse(CreateRequest(route, "GET"));
        }

        /// <summary>
        /// Reads the whole body in the response's declared character set, or UTF-8 without one,
        /// and closes the response.
        /// </summary>
        public static string ReadResponse(HttpWebResponse response)
        {
            Encoding encoding = string.IsNullOrEmpty(response.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(response.CharacterSet);
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        private HttpWebRequest CreateRequest(string route, string method)
        {
            // APIUrl is read on each call, since Login can switch the environment, and must end
            // with a slash.
            string url = ConfigurationManager.AppSettings["APIUrl"] + route;
            var svcCredentials = ConfigurationManager.AppSettings["APIUser"] + ":" + ConfigurationManager.AppSettings["APIPwd"];
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.PreAuthenticate = true;
            request.Method = method;
            request.KeepAlive = false;
            request.ContentType = "application/json; charset=utf-8";
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(svcCredentials));
            return request;
        }

        private HttpWebResponse GetResponse(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                return (HttpWebResponse)ex.Response;
            }
        }
    }
}
