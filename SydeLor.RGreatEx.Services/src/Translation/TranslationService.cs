/*
 * Base for translation back ends: a subclass names itself, registers the language pairs it
 * supports with AddTranslationDirection and implements TranslateImpl. Translate runs
 * PreProcessing, TranslateImpl and PostProcessing in that order, and both hooks return the text
 * unchanged unless overridden. Supported pairs are kept in one map from source culture name to a
 * set of target culture names. CanTranslate maps the requested cultures to the nearest registered
 * ones by walking up parent cultures and writes them back to the caller. Translate does not check
 * the direction itself, so callers use CanTranslate first and pass the adjusted cultures on.
 */
using System;
using System.Globalization;
using System.Web;
using JetBrains.Application.Progress;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Resources;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Services.Translation
{
    public abstract class TranslationService
    {
        private string name_;
        /// <summary>
        /// Keys are source culture names and values are sets of target culture names.
        /// SourceLanguages is a view of the keys.
        /// </summary>
        private OneToSetMap<string, string> targetLanguages_;

        /// <summary>
        /// Receives the text as returned by PreProcessing. Any exception it throws is caught by
        /// Translate.
        /// </summary>
        [NotNull]
        protected abstract string TranslateImpl([NotNull] string text, [NotNull] CultureInfo source,
                                                [NotNull] CultureInfo target, [NotNull] IProgressIndicator progress);

        protected TranslationService([NotNull] string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            Name = name;
            TargetLanguages = new OneToSetMap<string, string>();
        }

        [NotNull]
        public string Name
        {
            get => name_;
            private set => name_ = value;
        }

        [NotNull]
        public System.Collections.Generic.ICollection<string> SourceLanguages => TargetLanguages.Keys;

        [NotNull]
        public OneToSetMap<string, string> TargetLanguages
        {
            get => targetLanguages_;
            private set => targetLanguages_ = value;
        }

        [NotNull]
        public string Translate([NotNull] string text,
                                [NotNull] CultureInfo from, [NotNull] CultureInfo to)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));

            // Progress reports are discarded through the null indicator.
            return Translate(text, from, to, NullProgressIndicator.Instance);
        }

        [NotNull]
        public string Translate([NotNull] string text,
                                [NotNull] CultureInfo from, [NotNull] CultureInfo to,
                                [NotNull] IProgressIndicator progress)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));
            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            // Any exception from any of the three stages returns the original text, so an
            // unsupported pair or a failing back end looks the same as a translation that left the
            // text unchanged.
            try
            {
                var preparedText = PreProcessing(text, from, to);
                var translatedText = TranslateImpl(preparedText, from, to, progress);
                return PostProcessing(translatedText, from, to);
            }
            catch
            {
                return text;
            }
        }

        /// <summary>
        /// Override point for changing the text before TranslateImpl sees it.
        /// </summary>
        [NotNull]
        protected virtual string PreProcessing([NotNull] string text,
                                     [NotNull] CultureInfo source, [NotNull] CultureInfo target)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            return text;
        }

        /// <summary>
        /// Override point for changing the translated text before it is returned.
        /// </summary>
        [NotNull]
        protected virtual string PostProcessing([NotNull] string text,
                                      [NotNull] CultureInfo source, [NotNull] CultureInfo target)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            return text;
        }

        #region Service methods

        /// <summary>
        /// Registering the same pair again adds nothing new, because the targets for a source are
        /// held as a set.
        /// </summary>
        protected void AddTranslationDirection(
            [NotNull] string from, [NotNull] string to)
        {
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));

            TargetLanguages.Add(from, to);
        }

        /// <summary>
        /// Returns false when no registered source is found, when no registered target is found or
        /// when both resolve to the same name, and in those cases the references are left as they
        /// were. Example: with "de" to "en" registered, a request for "de-AT" to "en-GB" returns
        /// true and rewrites the references to "de" and "en".
        /// </summary>
        public bool CanTranslate([NotNull] ref CultureInfo from, [NotNull] ref CultureInfo to)
        {
            if (from == null)
                throw new ArgumentNullException(nameof(from));
            if (to == null)
                throw new ArgumentNullException(nameof(to));

            var sourceLanguage = GetSourceLanguage(from);

            if (sourceLanguage != null)
            {
                var targetLanguage = GetTargetLanguage(sourceLanguage, to);

                if ((targetLanguage != null) && sourceLanguage != targetLanguage)
                {
                    from = CultureInfo.GetCultureInfo(sourceLanguage);
                    to = CultureInfo.GetCultureInfo(targetLanguage);

                    return true;
                }
            }

            return false;
        }

        [CanBeNull]
        public string GetSourceLanguage([NotNull] CultureInfo source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Trace: for "de-AT" the loop checks "de-AT", moves to "de", checks it, moves to the
            // invariant culture and stops, because that culture is its own parent. The invariant
            // culture is therefore checked only when it is passed in directly.
            do
            {
                if (TargetLanguages.ContainsKey(source.Name))
                    return source.Name;

                source = source.Parent;
            }
            while (source.Parent.Name != source.Name);

            return null;
        }

        [CanBeNull]
        public string GetTargetLanguage([NotNull] string source, [NotNull] CultureInfo target)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            // From CanTranslate the source is always a key just found by GetSourceLanguage.
            var targets = TargetLanguages[source];

            // Walks the target up its parent chain in the same way as GetSourceLanguage and
            // returns the first name found among the source's targets.
            do
            {
                if (targets.Contains(target.Name))
                    return target.Name;

                target = target.Parent;
            }
            while (target.Parent.Name != target.Name);

            return null;
        }

        #endregion
    }
}
