/*
 * Translates text through Google's web translator by posting a form and cutting the result out of
 * the returned HTML page. The constructor fixes which language pairs the service offers.
 * PreProcessing records each round bracket, square bracket and brace of the source text, in order,
 * in the instance's braces queue. PostProcessing writes those recorded characters back over the
 * brackets of the translated text, then hands it to the base cleanup. Because the queue is
 * instance state, PostProcessing only restores the right characters when it follows the
 * PreProcessing call for the same text on this instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JetBrains.Application.Progress;

namespace SydeLor.RGreatEx.Services.Translation
{
    public class GoogleTranslationService : WebTranslationService
    {
        /// <summary>
        /// Filled by PreProcessing and drained by PostProcessing; it holds the source text's
        /// bracket characters in the order they appear.
        /// </summary>
        private readonly Queue<Char> braces = new Queue<Char> ();

        public GoogleTranslationService ()
            : base ("www.translate.google.com")
        {
            // Registers 30 source and target pairs by culture code. Most go to or from English;
            // the rest are the two Chinese forms in both directions and French with German in both
            // directions.
            AddTranslationDirection ("ar", "en");
            AddTranslationDirection ("zh-CN", "en");
            AddTranslationDirection ("zh-TW", "en");
            AddTranslationDirection ("zh-CN", "zh-TW");
            AddTranslationDirection ("zh-TW", "zh-CN");
            AddTranslationDirection ("en", "zh-CN");
            AddTranslationDirection ("en", "zh-TW");
            AddTranslationDirection ("nl", "en");
            AddTranslationDirection ("en", "ar");
            AddTranslationDirection ("en", "nl");
            AddTranslationDirection ("en", "fr");
            AddTranslationDirection ("en", "de");
            AddTranslationDirection ("en", "el");
            AddTranslationDirection ("en", "it");
            AddTranslationDirection ("en", "ja");
            AddTranslationDirection ("en", "ko");
            AddTranslationDirection ("en", "pt");
            AddTranslationDirection ("en", "ru");
            AddTranslationDirection ("en", "es");
            AddTranslationDirection ("fr", "en");
            AddTranslationDirection ("fr", "de");
            AddTranslationDirection ("de", "en");
            AddTranslationDirection ("de", "fr");
            AddTranslationDirection ("el", "en");
            AddTranslationDirection ("it", "en");
            AddTranslationDirection ("ja", "en");
            AddTranslationDirection ("ko", "en");
            AddTranslationDirection ("pt", "en");
            AddTranslationDirection ("ru", "en");
            AddTranslationDirection ("es", "en");
        }

        protected override String PreProcessing (String text, CultureInfo source, CultureInfo target)
        {
            // Cleared first so brackets left over from an earlier text are not restored into this
            // one.
            braces.Clear ();
            for (Int32 i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                    case '{':
                    case '}':
                        // For "f(a[1])" the queue ends as ( [ ] ).
                        braces.Enqueue (text[i]);
                        break;
                    case '\\':
                        break;
                    case '|':
                        break;
                }
            }

            // The text itself is returned unchanged; only the queue is updated.
            return text;
        }

        protected override String TranslateImpl (String text, CultureInfo source, CultureInfo target,
            IProgressIndicator progress)
        {
            // When CanTranslate rejects the pair, or the page holds no result box, the input text
            // is returned as is; failures inside PostData still throw.
            if (CanTranslate (ref source, ref target))
            {
                Encoding encode = Encoding.UTF8;
                UriBuilder builder = new UriBuilder ("http://translate.google.com/translate_t");
                // The pair goes in the query as culture names, so en and fr give langpair=en|fr,
                // while the text itself goes in the form body.
                builder.Query = String.Format ("langpair={0}|{1}", source.Name, target.Name);
                Dictionary<String, String> data = new Dictionary<String, String> ();
                data.Add ("text", text);
                // ie carries the encoding's web name, "utf-8" here, which is also the encoding
                // PostData uses for the body.
                data.Add ("ie", encode.WebName);
                data.Add ("hl", source.Name);

                String html = PostData (builder.Uri, data, encode, progress);
                // The marker must match the page character for character, attribute quoting
                // included, and a match at position 0 counts as not found.
                Int32 beginIndex = html.IndexOf ("<div id=result_box dir=\"ltr\">");
                if (beginIndex > 0)
                {
                    // end tag `div`.
                    Int32 endIndex = html.IndexOf ("</div>", beginIndex);
                    if (endIndex > 0 && endIndex > beginIndex)
                    {
                        // Skips past the marker, so for a result box containing Hallo followed by
                        // the closing div the substring is exactly Hallo, with any inner markup
                        // before the first closing div kept.
                        beginIndex += "<div id=result_box dir=\"ltr\">".Length;
                        return html.Substring (beginIndex, endIndex - beginIndex);
                    }
                }
            }

            return text;
        }

        protected override String PostProcessing (String text, CultureInfo source, CultureInfo target)
        {
            // Each bracket character in the translated text, whatever its kind, is replaced by the
            // next one PreProcessing recorded; for example "(x)" with a queue of [ ] becomes
            // "[x]".
            StringBuilder sb = new StringBuilder (text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    case '(': case ')':
                    case '[': case ']':
                    case '{': case '}':
                        // Once the queue is empty, further brackets keep their own character;
                        // recorded ones left over stay queued until the next PreProcessing clears
                        // them.
                        sb.Append (braces.Count > 0 ? braces.Dequeue () : text[i]);
                        break;
                    default:
                        sb.Append (text[i]);
                        break;
                }

            }
            
            text = sb.ToString ();
            // The base cleanup runs after the bracket restore, so brackets that come from decoded
            // "&lt;" and "&gt;" are not touched.
            return base.PostProcessing (text, source, target);
        }
    }
}
