/*
 * Converts the value task's result to a string. Int32, DateTime and Decimal results are formatted
 * with Format and Culture, falling back to the invariant culture when Culture is empty. Any other
 * result goes through ToString, after which a Format of Base64Encode or Base64Decode converts the
 * text to or from Base64 over UTF-8 bytes. A null value yields null. Format and Culture are
 * written as attributes only when set, or when Complete serialization is requested.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Globalization;
using System.Text;

namespace JALLELIX.Xml.Scripting.Tasks.String
{
    /// <summary>
    /// Converts to string.
    /// </summary>
    public sealed class String : ValueBasedTask, ITask, IXmlSerializable
    {
        private string format;
        private string culture;

        public String(Project project)
            : base("String", project) { }

        #region ITask Members

        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        public string Culture
        {
            get
            {
                return culture;
            }
            set
            {
                culture = value;
            }
        }

        object ITask.Execute(Scope scope)
        {
            EnsureValueTask();

            object result = this.Value.Execute(scope);
            if (result == null)
            {
                return null;
            }

            // Types are matched exactly, so long, double and other types skip the culture-aware
            // branches and use their own ToString.
            Type tempType = result.GetType();

            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            if (!string.IsNullOrEmpty(culture))
            {
                // CultureInfo throws for a name it does not recognise.
                cultureInfo = new CultureInfo(culture);
            }

            // Int
            if (tempType == typeof(System.Int32))
            {
                // After parsing, an absent Format is an empty string rather than null, but an
                // empty format string still gives the general format.
                if (format != null)
                {
                    return ((int)result).ToString(format, cultureInfo);
                }
                else
                {
                    return ((int)result).ToString(cultureInfo);
                }
            }

            // DateTime
            if (tempType == typeof(System.DateTime))
            {
                if (format != null)
                {
                    return ((DateTime)result).ToString(format, cultureInfo);
                }
                else
                {
                    return ((DateTime)result).ToString(cultureInfo);
                }
            }

            // Decimal
            if (tempType == typeof(System.Decimal))
            {
                if (format != null)
                {
                    return ((Decimal)result).ToString(format, cultureInfo);
                }
                else
                {
                    return ((Decimal)result).ToString(cultureInfo);
                }
            }

            // This path ignores Culture and uses the type's own ToString.
            string strResult = result.ToString();

            // Decode or Encode base64
            if (format == "Base64Encode")
            {
                // Example: ab becomes YWI=. Decoding text that is not valid Base64 throws
                // FormatException.
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(strResult));
            }
            else if (format == "Base64Decode")
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(strResult));
            }

            return strResult;
        }

        #endregion

        #region IXmlSerializable Members

        protected override void XmlParseCore(XPathNavigator xmlNavigator)
        {
            format = xmlNavigator.GetAttribute("Format", "");
            culture = xmlNavigator.GetAttribute("Culture", "");
        }

        protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
        {
            // Complete forces the attribute out even when it is empty, so every property appears
            // in the output.
            if (!string.IsNullOrEmpty(this.format) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Format", format);
            }
            if (!string.IsNullOrEmpty(this.culture) || ((options & XmlSerializationOptions.Complete) == XmlSerializationOptions.Complete))
            {
                writer.WriteAttributeString("Culture", culture);
            }
        }

        #endregion
    }
}
