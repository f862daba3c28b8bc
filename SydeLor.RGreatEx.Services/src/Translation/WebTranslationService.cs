/*
 * Serves as the base for translators that post an HTML form over HTTP and read back the page.
 * Subclasses call PostData with a collection of form fields. Print turns the fields into a
 * URL-encoded body, and the main PostData overload sends it with the configured proxy and a 10
 * second timeout while reporting three stages of progress. PostProcessing turns HTML line breaks
 * and the two angle-bracket entities in the result into plain text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using JetBrains.Application.Progress;
using SydeLor.Annotations;
using Env = System.Environment;
using R = SydeLor.RGreatEx.Resources.SR;

namespace SydeLor.RGreatEx.Services.Translation
{
    public abstract class WebTranslationService : TranslationService
    {
        /// <summary>
        /// Assigned as is to every request PostData builds, null included, so it replaces the
        /// request's default proxy setting.
        /// </summary>
        private IWebProxy webProxy;

        protected WebTranslationService([NotNull] String name) 
            : base (name) { }

        [CanBeNull]
        public IWebProxy WebProxy
        {
            get { return webProxy; }
            set { webProxy = value; }
        }

        [NotNull]
        protected String PostData([NotNull] Uri uri, [NotNull] ICollection<KeyValuePair<String, String>> data,
                [NotNull] Encoding encoding, [NotNull] IProgressIndicator progress)
        {
            if (uri == null) 
                throw new ArgumentNullException ("uri");
            if (data == null)
                throw new ArgumentNullException ("data");
            if (encoding == null)
                throw new ArgumentNullException ("encoding");
            if (progress == null)
                throw new ArgumentNullException ("progress");

            // Sends the default credentials of the current security context.
            return PostData (uri, data, encoding, 
                CredentialCache.DefaultCredentials, progress);
        }

        [NotNull]
        protected String PostData([NotNull] Uri uri, [NotNull] ICollection<KeyValuePair<String, String>> data,
                [NotNull] Encoding encoding, [NotNull] ICredentials credentials,
                [NotNull] IProgressIndicator progress)
        {   
            // These checks sit outside the try, so a null argument surfaces as
            // ArgumentNullException rather than being wrapped.
            if (uri == null)
                throw new ArgumentNullException ("uri");
            if (data == null)
                throw new ArgumentNullException ("data");
            if (encoding == null)
                throw new ArgumentNullException ("encoding");
            if (credentials == null)
                throw new ArgumentNullException ("credentials");
            if (progress == null)
                throw new ArgumentNullException ("progress");

            using (SubProgressIndicator mainSubProgress = new SubProgressIndicator (progress))
            {
                try
                {
                    // Three units of progress: building the request, sending it and reading the
                    // response, each run in its own child indicator.
                    mainSubProgress.Start (3);

                    // The body is encoded once here so that ContentLength below is the byte count,
                    // which for UTF-8 can exceed the character count.
                    byte[] requestData = encoding.GetBytes (Print (data, encoding));

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create (uri);
                    using (SubProgressIndicator createRequestSubProgress = new SubProgressIndicator (mainSubProgress))
                    {                        
                        createRequestSubProgress.CurrentItemText = R.CreatingRequestProgress;
                        
                        request.Credentials = credentials;
                        request.Proxy = WebProxy;
                        request.ContentType = "application/x-www-form-urlencoded";
                        request.Method = WebRequestMethods.Http.Post;                       
                        request.Headers.Add ("Accept-Encoding", encoding.WebName);
                        request.ContentLength = requestData.Length;
                        // The timeout is in milliseconds, so 10 seconds, and applies to
                        // GetRequestStream and GetResponse.
                        request.Timeout = 10 * 1000;
                    }

                    using (SubProgressIndicator sendRequestSubProgress = new SubProgressIndicator (mainSubProgress))
                    {
                        sendRequestSubProgress.Start (2);
                        sendRequestSubProgress.CurrentItemText = R.ConnectionToProgressFormat (Name);

                        // The whole body is written and the stream closed before GetResponse
                        // completes the request.
                        Stream requestDataStream = request.GetRequestStream ();
                        sendRequestSubProgress.Advance (1);
                        sendRequestSubProgress.CurrentItemText = R.SendingRequestToProgressFormat (Name);
                        requestDataStream.Write (requestData, 0, requestData.Length);
                        requestDataStream.Close ();
                        sendRequestSubProgress.Advance (1);
                    }
                    
                    using (SubProgressIndicator getResponseSubProgress = new SubProgressIndicator (mainSubProgress))
                    {
                        getResponseSubProgress.Start (2);
                        getResponseSubProgress.CurrentItemText = R.GettingResponseFromProgressFormat (Name);

                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse ())
                        {                            
                            getResponseSubProgress.Advance (1);
                            getResponseSubProgress.CurrentItemText = R.ProcessingResponseDataProgress;                            

                            // The reply is decoded with the charset the server declares; an empty
                            // or unknown charset makes GetEncoding throw, and the catch below
                            // wraps that error.
                            Encoding encode = Encoding.GetEncoding (response.CharacterSet);
                            using (StreamReader reader = new StreamReader (response.GetResponseStream (), encode))
                            {
                                return reader.ReadToEnd ();
                            }
                        }
                    }                    
                }
                catch (Exception e)
                {
                    // Any failure from encoding, the network, the timeout or decoding is rethrown
                    // as InvalidOperationException, with the original as its inner exception.
                    throw new InvalidOperationException (R.ErrorSendData, e);
                }
            }
        }

        [NotNull]
        protected override String PostProcessing([NotNull] String text, [NotNull] CultureInfo source,
                [NotNull] CultureInfo target)
        {
            // Both br forms become the platform newline before entities are decoded, so an escaped
            // "&lt;br&gt;" ends as a literal "<br>" rather than a newline. Other entities such as
            // &amp; stay encoded.
            if (text == null)
                throw new ArgumentNullException ("text");
            if (source == null)
                throw new ArgumentNullException ("source");
            if (target == null)
                throw new ArgumentNullException ("target");

            // "&lt;" is decoded last among the entities, after "&gt;".
            return text.Replace ("<br>", Env.NewLine)
                       .Replace ("<br/>", Env.NewLine)
                       .Replace ("&gt;", ">")
                       .Replace ("&lt;", "<");
        }

        [NotNull]
        protected static String Print([NotNull] ICollection<KeyValuePair<String, String>> data,
                [NotNull] Encoding encoding)
        {
            if (data == null)
                throw new ArgumentNullException ("data");
            if (encoding == null)
                throw new ArgumentNullException ("encoding");

            // Each pair becomes key=value, with only the value URL-encoded in the given encoding,
            // and the pairs are joined by & in enumeration order. For example, text "a b" and ie
            // "utf-8" give "text=a+b&ie=utf-8", and an empty collection gives an empty string.
            List<String> dataParts = new List<String> (data.Count);
            foreach (KeyValuePair<String, String> pair in data)
                dataParts.Add (String.Format ("{0}={1}", pair.Key, HttpUtility.UrlEncode (pair.Value, encoding)));

            return String.Join ("&", dataParts.ToArray ());
        }
    }
}
