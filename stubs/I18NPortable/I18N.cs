// Stand-in for I18NPortable (not served here): strings from the embedded Locales/<lang>.txt
// ("key = value" lines) of the current UI language, else of the fallback locale.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace I18NPortable
{
    public class I18N
    {
        public static I18N Current { get; } = new I18N();

        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private string notFoundSymbol = "?";
        private string fallbackLocale;
        private Action<string> logger = text => { };

        /// <summary>
        /// The text of the key, or the key between not-found symbols when no locale holds it.
        /// </summary>
        public string this[string key] => strings.TryGetValue(key, out string text) ? text : $"{notFoundSymbol}{key}{notFoundSymbol}";

        public I18N SetLogger(Action<string> logger)
        {
            this.logger = logger;
            return this;
        }

        public I18N SetNotFoundSymbol(string symbol)
        {
            notFoundSymbol = symbol;
            return this;
        }

        public I18N SetFallbackLocale(string locale)
        {
            fallbackLocale = locale;
            return this;
        }

        /// <summary>
        /// Loads the fallback locale, then the current UI language over it.
        /// </summary>
        public I18N Init(Assembly assembly)
        {
            strings.Clear();
            Load(assembly, fallbackLocale);
            Load(assembly, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            return this;
        }

        private void Load(Assembly assembly, string locale)
        {
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith($"Locales.{locale}.txt"));
            if (resource == null) return;
            logger($"Loading {resource}");
            using var reader = new StreamReader(assembly.GetManifestResourceStream(resource));
            string line;
            while ((line = reader.ReadLine()) != null) {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    strings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }
    }
}
