/*
 * Holds the pieces of a date term, read either from XML attributes or from a binary form that
 * ToBinary writes back. DatePart carries a value, name, abbreviation and pipe-separated variants,
 * and MonthDatePart adds a day count. DateNode holds at most one part each for day of month, day
 * of week and month, and leads its binary form with a flag byte. It fills each slot only once, so
 * the first part added or merged for a kind is kept.
 */
using System;
using System.IO;
using System.Xml;

namespace Augmentation.Authorities.DateAuthority
{
    /// <summary>
    /// A date part class that dictates the name, abbreviation, value, and any variants of the
    /// part of the data it represents.
    /// </summary>
    [Serializable]
    public class DatePart
    {
        #region Attributes
        /// <summary>
        /// XML attribute names read by the node constructor; all four are optional there.
        /// </summary>
        public const string AttributeAbbreviation = "abbreviation";
        public const string AttributeIndex = "index";
        public const string AttributeName = "name";
        public const string AttributeVariants = "variants";
        #endregion

        #region Fields
        private string abbreviation;
        private string name;
        private sbyte value;
        private string[] variants;
        #endregion

        /// <summary>
        /// A missing attribute leaves its default: empty name and abbreviation, value 0 and an
        /// empty variant array. The index must parse as an sbyte (-128 to 127), or sbyte.Parse
        /// throws.
        /// </summary>
        public DatePart(System.Xml.XmlNode node)
        {
            this.name = string.Empty;
            this.abbreviation = string.Empty;
            string variantText = string.Empty;

            if (node.Attributes[DatePart.AttributeName] != null)
                this.name = node.Attributes[DatePart.AttributeName].Value;

            if (node.Attributes[DatePart.AttributeIndex] != null)
                this.value = sbyte.Parse(node.Attributes[DatePart.AttributeIndex].Value);

            if (node.Attributes[DatePart.AttributeAbbreviation] != null)
                this.abbreviation = node.Attributes[DatePart.AttributeAbbreviation].Value;

            if (node.Attributes[DatePart.AttributeVariants] != null)
                variantText = node.Attributes[DatePart.AttributeVariants].Value;

            if (string.IsNullOrEmpty(variantText))
            {
                this.variants = new string[0];
            }
            else
            {
                // For example, "Sept|Sep." yields two variants; empty segments, as in "a||b", are
                // kept as empty strings.
                this.variants = variantText.Split(VariantDelimiter);
            }
        }

        /// <summary>
        /// Reads fields in exactly the order ToBinary writes them: value, name, abbreviation, a
        /// one-byte variant count, then each variant; any mismatch shifts every later read.
        /// </summary>
        public DatePart(BinaryReader reader)
        {
            this.name = string.Empty;
            this.abbreviation = string.Empty;

            this.value = reader.ReadSByte();
            this.name = reader.ReadString();
            this.abbreviation = reader.ReadString();
            int variantCount = reader.ReadByte();
            this.variants = new string[variantCount];

            for (int variantIndex = 0; variantIndex < variantCount; variantIndex++)
            {
                this.variants[variantIndex] = reader.ReadString();
            }
        }

        // If there were more attributes to read in DatePart they could be done within this function.
        public void ToBinary(BinaryWriter writer)
        {
            writer.Write(this.value);
            writer.Write(this.name);
            writer.Write(this.abbreviation);
            // The count is a single byte to match ReadByte in the reader.
            writer.Write((byte)this.variants.Length);

            foreach (var item in this.variants)
            {
                writer.Write(item);
            }
        }

        #region Overrides
        public override string ToString()
        {
            return string.Format("Name={0}, Value={1}", this.name, this.value);
        }
        #endregion

        #region Public Properties
        public string Abbreviation
        {
            get { return this.abbreviation; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public sbyte Value
        {
            get { return this.value; }
        }

        public string[] Variants
        {
            get { return this.variants; }
        }

        public const char VariantDelimiter = '|';
        #endregion
    }

    // Holds a month in the year which contains the days attribute.
    [Serializable]
    public class MonthDatePart : DatePart
    {
        #region Attributes
        public const string AttributeDays = "days";
        #endregion

        private sbyte days;

        /// <summary>
        /// Unlike the base attributes, days is required: a missing attribute makes the indexer
        /// return null and reading Value throws NullReferenceException.
        /// </summary>
        internal MonthDatePart(System.Xml.XmlNode node) : base(node)
        {
            days = sbyte.Parse(node.Attributes[MonthDatePart.AttributeDays].Value);
        }

        public MonthDatePart(BinaryReader reader) : base(reader)
        {
            days = reader.ReadSByte();
        }

        /// <summary>
        /// This hides rather than overrides the base method, so days is written only when the call
        /// is made through a MonthDatePart reference; DateNode.ToBinary does so, which matches the
        /// reader reading days after the base fields.
        /// </summary>
        public new void ToBinary(BinaryWriter writer)
        {
            base.ToBinary(writer);
            writer.Write(this.days);
        }

        public sbyte Days
        { 
            get { return this.days; } 
        }
    }

    [Serializable]
    public class DateNode
    {
        private DatePart dayOfMonth;
        private DatePart dayOfWeek;
        private MonthDatePart monthOfYear;

        public DateNode()
        { }

        public DateNode(BinaryReader reader)
        {
            // Flag bits mark which parts follow: 1 for day of month, 2 for day of week, 4 for
            // month, read in that order; for example, 5 means a day-of-month part then a month
            // part.
            byte eAvailable = reader.ReadByte();

            if ((eAvailable & 1) != 0)
            {
                dayOfMonth = new DatePart(reader);
            }

            if ((eAvailable & 2) != 0)
            {
                dayOfWeek = new DatePart(reader);
            }

            if ((eAvailable & 4) != 0)
            {
                monthOfYear = new MonthDatePart(reader);
            }
        }

        /// <summary>
        /// A slot that is already filled keeps its part and the new one is dropped. For MonthOfYear
        /// the part must be a MonthDatePart, or the cast throws InvalidCastException; type values
        /// outside the three cases are ignored.
        /// </summary>
        public void AddPart(DatePart part, DateType type)
        {
            switch (type)
            {
                case DateType.DayOfMonth:
                    if (dayOfMonth == null)
                    {
                        dayOfMonth = part;
                    }
                    break;
                case DateType.DayOfWeek:
                    if (dayOfWeek == null)
                    {
                        dayOfWeek = part;
                    }
                    break;
                case DateType.MonthOfYear:
                    if (monthOfYear == null)
                    {
                        monthOfYear = (MonthDatePart)part;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies references to the other node's parts only into empty slots, so the two nodes then
        /// share those part objects; a null node changes nothing.
        /// </summary>
        public void Merge(DateNode node)
        {
            if (node == null)
                return;

            if (this.dayOfMonth == null && node.dayOfMonth != null)
                this.dayOfMonth = node.dayOfMonth;

            if (this.monthOfYear == null && node.monthOfYear != null)
                this.monthOfYear = node.monthOfYear;

            if (this.dayOfWeek == null && node.dayOfWeek != null)
                this.dayOfWeek = node.dayOfWeek;
        }

        public void ToBinary(BinaryWriter writer)
        {
            // Built from the same bits the reading constructor tests, and the parts are written in
            // the same order.
            byte eAvailable = 0;

            if (this.dayOfMonth != null)
                eAvailable |= 1;
            if (this.dayOfWeek != null)
                eAvailable |= 2;
            if (this.monthOfYear != null)
                eAvailable |= 4;

            writer.Write(eAvailable);

            if (this.dayOfMonth != null)
                this.dayOfMonth.ToBinary(writer);
            if (this.dayOfWeek != null)
                this.dayOfWeek.ToBinary(writer);
            if (this.monthOfYear != null)
                this.monthOfYear.ToBinary(writer);
        }

        /// <summary>
        /// Each part property returns null when the term has no part of that kind.
        /// </summary>
        public DatePart DayOfMonth
        {
            get { return this.dayOfMonth; }
        }

        public DatePart DayOfWeek
        {
            get { return this.dayOfWeek; }
        }

        public MonthDatePart MonthOfYear
        {
            get { return this.monthOfYear; }
        }
    }
}
