/*
 * Loads date-authority XML into one DateAuthorityCulture per culture element, then picks a primary
 * culture for a requested CultureInfo. The primary is found first by a case-insensitive match of
 * each entry's Id against the culture name, and otherwise by a unique two-letter language match.
 * It throws when nothing fits or when the fallback is ambiguous. The chosen entry is validated and
 * compiled against the requested culture.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Augmentation.Authorities.DateAuthority
{
    public class DateAuthority
    {
        private List<DateAuthorityCulture> cultures;

        public const string DateAuthorityTag = "date_authority";

        private DateAuthorityCulture primaryCulture;

        #region Constructor(s)
        public DateAuthority(CultureInfo culture, Stream dateAuthorityXml)
        {
            // The stream is disposed when construction ends, whether it succeeds or throws, so
            // callers must not reuse it; the file-name overload relies on this to close its file.
            using (dateAuthorityXml)
            {
                XmlDocument document = new XmlDocument();
                this.cultures = new List<DateAuthorityCulture>();

                document.Load(dateAuthorityXml);

                // The descendant path finds culture elements at any depth, in document order,
                // which also sets the order of Cultures.
                XmlNodeList cultureNodes = document.SelectNodes(string.Format("//{0}", "culture"));

                for (int nodeIndex = 0; nodeIndex < cultureNodes.Count; nodeIndex++)
                {
                    this.cultures.Add(new DateAuthorityCulture(cultureNodes[nodeIndex]));
                }

                this.SetPrimaryCulture(culture);

                if (this.primaryCulture == null)
                {
                    throw new InvalidDataException(string.Format("Unable to find culture {0} in date authority xml", culture.Name));
                }
            }
        }

        public DateAuthority(CultureInfo culture, string fileName) : this(culture, File.OpenRead(fileName))
        {
        }
        #endregion

        public void SetPrimaryCulture(CultureInfo culture)
        {
            DateAuthorityCulture newPrimary = null;

            // There is no break, so if several entries share an Id ignoring case, the last one
            // wins.
            for (int index = 0; index < this.cultures.Count; index++)
            {
                if (String.Compare(this.cultures[index].Id, culture.Name, true) == 0)
                {
                    newPrimary = this.cultures[index];
                }
            }

            if (newPrimary == null)
            {
                // still didn't find it by name - look for a fall-back by matching the 2 digit ISO language name
                DateAuthorityCulture matchingLanguage = null;
                for (int cultureIndex = 0; cultureIndex < this.cultures.Count; cultureIndex++)
                {
                    DateAuthorityCulture daCulture = this.cultures[cultureIndex];

                    // For example, a request for fr-CA with no fr-CA entry but a single entry
                    // whose language is fr picks that entry; two such entries throw.
                    if (daCulture.Culture.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName)
                    {
                        if (matchingLanguage != null)
                        {
                            string message = $"Culture {culture.TwoLetterISOLanguageName} is ambiguous in the date authority";
                            throw new ArgumentException(message);
                        }

                        matchingLanguage = daCulture;
                        newPrimary = daCulture;
                    }
                }
            }

            if (newPrimary == null)
            {
                string message = $"No compatible culture was found for culture {culture.Name}";
                throw new InvalidOperationException(message);
            }

            // The field is set before Validate and CompileDateFormat run, so if either throws, the
            // new entry is already primary.
            this.primaryCulture = newPrimary;
            this.primaryCulture.Validate();
            // Receives the requested culture rather than the matched entry's own, which differs
            // when the language fallback was used.
            this.primaryCulture.CompileDateFormat(culture);
        }

        #region Public Properties
        public ReadOnlyCollection<DateAuthorityCulture> Cultures
        {
            // Wraps the live list without copying, so callers see the loaded entries but cannot
            // add or remove them.
            get { return this.cultures.AsReadOnly(); }
        }

        public DateAuthorityCulture PrimaryCulture
        {
            get { return this.primaryCulture; }
        }
        #endregion
    }
}
