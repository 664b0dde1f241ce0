/*
 * Static extension helpers that convert, format and test strings, numbers, dates, enums, colours
 * and arbitrary objects; the class holds no mutable state. Many methods build on a few primitives:
 * Left, Mid and Right for clamped slicing, ToNumbersOnly for digit extraction, IsEmpty and
 * IsNullOrEmpty for emptiness, and TruncateDecimal or TruncateSigns, which strip "$" and "," and
 * turn a leading "(" into a negative sign before numeric parsing. Enum and model helpers read
 * attributes through reflection. Nullable date helpers delegate to their non-nullable forms, which
 * end in TimeZoneInfo.ConvertTime. The JSON helpers build text by string concatenation:
 * FormatJsonFieldValue emits one name/value pair, and the message builders wrap three such pairs
 * in braces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using BRIRITOR.Eclipse.Shared.Attributes;

namespace BRIRITOR.Eclipse.Shared.Extensions
{
    public static class ExtensionMethods
    {
        // Create a regex that matches on word boundaries 
        private static readonly Regex _properNameRx = new Regex(@"\b(\w+)\b");

        // Contains the prefixes that must be handled specially 
        private static readonly string[] _prefixes = {"mc"};

        #region Http Client Request Value

        /// <summary>
        /// Tags enum fields with a string value. AllowMultiple lets one field carry several, and
        /// the IAttribute&lt;string&gt; interface is what lets GetAttributeValue&lt;T, string&gt;
        /// read Value.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
        public sealed class ClientRequestValueAttribute : Attribute, IAttribute<string>
        {
            /// <summary>
            /// Set once by the constructor and exposed only through Value.
            /// </summary>
            private readonly string value;

            public ClientRequestValueAttribute(string value)
            {
                this.value = value;
            }

            public string Value => value;
        }

        #endregion

        #region Json

        /// <summary>
        /// Writes the text through a StreamWriter with its default UTF-8 encoding and returns the
        /// underlying MemoryStream. Disposing the writer would also close the stream, so the caller
        /// owns and disposes the returned stream.
        /// </summary>
        public static Stream ToStream(this string str)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(str);
            // The writer buffers characters, so without Flush the stream could still be empty when
            // it is returned.
            writer.Flush();
            // Rewinds the stream so a reader starts at the first byte rather than at the end of
            // the written data.
            stream.Position = 0;
            return stream;
        }

        #endregion Json

        #region string manipulation

        /// <summary>
        /// Keeps only ASCII digits, in order, and builds the result one character at a time. "(02)
        /// 9876-5432" becomes "0298765432"; text with no digits gives "" and null gives null.
        /// </summary>
        public static string ToNumbersOnly(this string text)
        {
            if (text == null) return null;
            var result = "";
            for (var i = 0; i < text.Length; i++)
            {
                // Each one-character substring is looked up in the digit list, so non-ASCII digits
                // are dropped.
                if ("0123456789".Contains(text.Substring(i, 1)))
                {
                    result += text.Substring(i, 1);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false as soon as a non-digit appears, so "12a" fails at 'a'. An empty string
        /// passes because the loop never runs, while null fails; IsDigits treats null the opposite
        /// way.
        /// </summary>
        public static bool IsNumbersOnly(this string text)
        {
            if (text == null) return false;
            var result = true;
            for (var i = 0; i < text.Length; i++)
            {
                if (!"0123456789".Contains(text.Substring(i, 1)))
                {
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for null or "". Only a regionCd of 64 changes the path: 61, 0 and any other
        /// value all take the grouping branch. Grouping is chosen by the number of digits
        /// extracted, and any unhandled length returns the original text unchanged. When the number
        /// has 7 or 8 digits, defaultAreaCode must be non-null, because the Length of its digit
        /// string is read.
        /// </summary>
        public static string ToPhoneNumber(this string text, string defaultAreaCode, long regionCd = 0)
        {
            long countryCode = 0;
            string result = "";

            if (IsEmpty(text)) return null;

            if (regionCd > 0)
            {
                if (regionCd == 61 || regionCd == 64)
                {
                    countryCode = regionCd;
                }
            }

            string sNumbers = ToNumbersOnly(text);
            string sDefAreaCode = ToNumbersOnly(defaultAreaCode);

            // For 64, numbers of 7, 9 or 10 digits come back as bare digits with all punctuation
            // removed, and other lengths come back as typed.
            if (countryCode == 64)
                switch (sNumbers.Length) {
                    case 7:
                    case 9:
                    case 10:
                        result = sNumbers;
                        break;
                    default:
                        result = text;
                        break;
                }
            else
                switch (sNumbers.Length) {
                    // "123456" becomes "12 3456".
                    case 6: // 000000
                        result = Left(sNumbers, 2) + " " + Mid(sNumbers, 2, 4);
                        break;
                    case 7: // 0000000
                        // The default area code is prefixed only when it has exactly two digits.
                        // "1234567" with "02" gives "(02) 123-4567", and with any other area code
                        // gives "123-4567".
                        if (sDefAreaCode.Length == 2)
                            result = "(" + sDefAreaCode + ") " + Left(sNumbers, 3) + "-" + Mid(sNumbers, 3, 4);
                        else
                            result = Left(sNumbers, 3) + "-" + Mid(sNumbers, 3, 4);
                        break;
                    case 8: // 00000000
                        // Mid(sNumbers, 4, 5) asks for more than the 4 remaining digits, so it
                        // returns the rest. "12345678" gives "1234-5678", or "(02) 1234-5678" with
                        // a two-digit area code.
                        if (sDefAreaCode.Length == 2)
                            result = "(" + sDefAreaCode + ") " + Left(sNumbers, 4) + "-" + Mid(sNumbers, 4, 5);
                        else
                            result = Left(sNumbers, 4) + "-" + Mid(sNumbers, 4, 5);
                        break;
                    case 9: // 000000000
                        // "212345678" gives "(21) 234-5678"; Mid(5, 6) again clamps to the
                        // remaining four digits.
                        result = "(" + Left(sNumbers, 2) + ") " + Mid(sNumbers, 2, 3) + "-" + Mid(sNumbers, 5, 6);
                        break;
                    case 10:
                        // A leading "1", "04", "05" or "0800" selects the four-digit prefix
                        // layout: "0412345678" gives "(0412) 345-678". Otherwise "0298765432"
                        // gives "(02) 9876-5432". The non-short-circuit | evaluates every test,
                        // which is harmless on a 10-digit string.
                        if (Left(sNumbers, 1) == "1" | Left(sNumbers, 2) == "04" | Left(sNumbers, 2) == "05" | Left(sNumbers, 4) == "0800")
                            result = "(" + Left(sNumbers, 4) + ") " + Mid(sNumbers, 4, 3) + "-" + Mid(sNumbers, 7, 8);
                        else
                            result = "(" + Left(sNumbers, 2) + ") " + Mid(sNumbers, 2, 4) + "-" + Mid(sNumbers, 6, 7);
                        break;
                    default:
                        result = text;
                        break;
                }

            return result;
        }

        public static string ToFormattedABN(this string text, string seperator=" ")
        {
            // ToNumbersOnly returns null for null input; the check below returns before the null
            // Length is read.
            string sNumbers = ToNumbersOnly(text);
            string sResult = "";
            if (text == null) return text;
            switch (sNumbers.Length) {
                case 11:
                    // "12345678901" becomes "12 345 678 901". The last Mid asks for the full
                    // length and clamps to the remaining three digits.
                    sResult = Mid(sNumbers, 0, 2) + seperator + Mid(sNumbers, 2, 3) + seperator + Mid(sNumbers, 5, 3) + seperator + Mid(sNumbers, 8, sNumbers.Length);
                    break;
                case 9:
                    // "123456789" becomes "123 456 789".
                    sResult = Mid(sNumbers, 0, 3) + seperator + Mid(sNumbers, 3, 3) + seperator + Mid(sNumbers, 6, 3);
                    break;
                case 8:
                    // "12345678" becomes "12 345 678".
                    sResult = Mid(sNumbers, 0, 2) + seperator + Mid(sNumbers, 2, 3) + seperator + Mid(sNumbers, 5, 3);
                    break;
                default:
                    // Any other digit count returns the text as typed, except that "" becomes null
                    // through ToStringOrNull.
                    sResult = text.ToStringOrNull();
                    break;
            }

            return sResult;
        }

        public static string ToBase64String(this string toEncode)
        {
            
            // null and "" return null rather than "". Other text is UTF-8 encoded first, so "abc"
            // becomes "YWJj".
            if(IsEmpty(toEncode)) return null;
            var bytes = Encoding.UTF8.GetBytes(toEncode);
            return Convert.ToBase64String(bytes);
        }

        public static bool IsLessThanEqual(this string one, string two)
        {
            // Ordinal comparison uses raw character codes, so "B".IsLessThanEqual("a") is true
            // because uppercase letters sort before lowercase. string.Compare places null before
            // any non-null string.
            var result = string.Compare(one, two, StringComparison.Ordinal);
            if (result < 0)
            {
                return true;
            }

            if (result > 0)
            {
                return false;
            }

            return true;
        }

        public static bool IsLargerThanEqual(this string one, string two)
        {
            // The mirror of IsLessThanEqual: equality returns true on both.
            int result = string.Compare(one, two, StringComparison.Ordinal);
            if (result > 0)
            {
                return true;
            }

            if (result < 0)
            {
                return false;
            }

            return true;
        }

        public static string TrimEndByString(this string text, string value)
        {
            // Removes one trailing occurrence only: "abab" with "ab" gives "ab". A null text
            // throws.
            if (!text.EndsWith(value)) return text;
            return text.Remove(text.LastIndexOf(value));
        }

        public static string TrimStartByString(this string text, string value)
        {
            if (!text.StartsWith(value)) return text;
            // Removes one leading occurrence by skipping value.Length characters.
            return text.Substring(value.Length);
        }

        public static string TrimByString(this string text, string value)
        {
            // Trims the end first, then the start: "abXab" with "ab" gives "X", and "ab" with "ab"
            // gives "".
            return TrimStartByString(TrimEndByString(text, value), value);
        }

        public static string TrimIgnoreNull(this string text, string defaultValue = null)
        {
            // The default is returned as given and is not trimmed, unlike TrimString.
            if (text == null) return defaultValue;
            return text.Trim();
        }

        public static string LeftIgnoreNull(this string text, int length)
        {
            if (text == null) return text;
            return Left(text, length);
        }

        public static string TrimEndIgnoreNull(this string text)
        {
            if (text == null) return text;
            return text.TrimEnd();
        }

        /// <summary>
        /// The default is trimmed too, so defaultValue must be non-null whenever value is null.
        /// </summary>
        public static string TrimString(this string value, string defaultValue = "")
        {
            if (value != null)
                return value.Trim();
            else
                return defaultValue.Trim();
        }

        /// <summary>
        /// Not an extension method. A dynamic argument is converted at run time with
        /// Convert.ToString before trimming. Calls whose argument is typed string bind to the
        /// string overload above instead.
        /// </summary>
        public static string TrimString(dynamic value, string defaultValue = "")
        {
            if (value != null)
                return Convert.ToString(value).Trim();
            else
                return defaultValue.Trim();
        }

        public static bool ContainsIgnoreNull(this string value, string containsValue)
        {
            // A null receiver gives false instead of throwing. The match is ordinal.
            if (value == null) return false;
            return value.Contains(containsValue);
        }

        /// <summary>
        /// ExpandoObject members are tested as dictionary keys. Any other object is checked through
        /// reflection for a public property with exactly that name.
        /// </summary>
        public static bool IsPropertyExist(dynamic settings, string name)
        {
            if (settings is ExpandoObject)
                return ((IDictionary<string, object>)settings).ContainsKey(name);

            return settings.GetType().GetProperty(name) != null;
        }


        /// <summary>
        /// Only a null input with bEmptyStringAsNull set yields the unquoted NULL literal. An empty
        /// string still becomes '' and, without the flag, null does too. Text is trimmed and single
        /// quotes are doubled: "O'Neil " becomes "'O''Neil'".
        /// </summary>
        public static string FormatStrForSQL(string sString, bool bEmptyStringAsNull = false)
        {
            if ((sString == null) & bEmptyStringAsNull)
            {
                return "NULL";
            }

            if (sString != null)
            {
                sString = sString.Trim();
            }
            else
            {
                sString = "";
            }

            return "'" + sString.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Splits on every comma, trims each part, skips blank parts and quotes the rest with
        /// FormatStrForSQL. "a, 'b''c' ,,d" gives "'a','b''c','d'", or "('a','b''c','d')" with
        /// brackets. Commas inside quoted values still split them. A null input throws at Split.
        /// </summary>
        public static string FormatStrForSqlIN(string sString, bool bInclBrackets = false)
        {
            string[] aStrings = sString.Split(',');
            string sTemp = "";
            string result = "";
            string sDelimiter = "";
            foreach (string sValue in aStrings)
            {
                sTemp = sValue.Trim();
                if (IsNotNullNorEmpty(sTemp))
                {
                    // a quoted value is taken as it reads, then every value is quoted and escaped once
                    if ((Left(sTemp, 1) == "'") && (Right(sTemp, 1) == "'") && (sTemp.Length > 1))
                        sTemp = sTemp.Substring(1, sTemp.Length - 2).Replace("''", "'");
                    // FormatStrForSQL is called without its null flag, so every part becomes a
                    // quoted literal.
                    sTemp = FormatStrForSQL(sTemp);

                    // The comma is added only once result already holds a value, so the first
                    // literal gets no leading delimiter.
                    if (IsNotNullNorEmpty(result))
                    {
                        sDelimiter = ",";
                    }
                    else
                    {
                        sDelimiter = "";
                    }

                    result = result + sDelimiter + sTemp;
                }
            }

            // If every part was blank, the input string is returned untouched, wrapped in brackets
            // when requested.
            if (IsNotNullNorEmpty(result))
            {
                sString = result;
            }

            if (bInclBrackets)
            {
                sString = "(" + sString + ")";
            }

            return sString;
        }

        /// <summary>
        ///     To format the text to proper case
        /// </summary>
        /// <returns>It's the same string, but with all words starting with a capital letter</returns>
        public static string ToProperCase(this string original)
        {
            // The whole string is lowercased with the current culture before each word is recased,
            // so "HELLO wORLD" becomes "Hello World". Because apostrophes end a word, "it's"
            // becomes "It'S".
            if (string.IsNullOrEmpty(original)) return original;
            return _properNameRx.Replace(original.ToLower(CultureInfo.CurrentCulture), HandleWord);
        }

        /// <summary>
        ///     The word to proper case.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns>It's the same string, but with first ca</returns>
        public static string WordToProperCase(this string word)
        {
            if (string.IsNullOrEmpty(word)) return word;
            // Only the first character is uppercased and the rest is kept as given, so "hELLO"
            // becomes "HELLO". A one-character word is uppercased whole.
            if (word.Length > 1) return char.ToUpper(word[0], CultureInfo.CurrentCulture) + word.Substring(1);
            return word.ToUpper(CultureInfo.CurrentCulture);
        }

        /// <summary>
        ///     To Title Case
        /// </summary>
        public static string ToTitleCase(this string str)
        {
            // TextInfo.ToTitleCase leaves words written entirely in capitals unchanged, so "HELLO
            // world" gives "HELLO World". Both null and "" return null.
            if (HasValue(str) == true)
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str);
            else
                return null;
        }

        /// <summary>
        ///     To Title Case
        /// </summary>
        public static string ToTitleCase2(this string str)
        {
            // Lowercasing first lets all-capital words be recased too: "HELLO world" gives "Hello
            // World". A null input stays null, because ToLowerIgnoreNull passes it through and
            // ToTitleCase returns null.
            str = ToLowerIgnoreNull(str).ToTitleCase();
            return str;
        }

        /// <summary>
        ///     To convert to imperial
        /// </summary>
        public static string CheckImperialOrNull(this string str)
        {
            

            // Accepts only digits, an apostrophe, one space, digits and a double quote spanning
            // the whole trimmed text, such as 5' 11". Anything else, including 5'11" with no
            // space, returns null. A null input also returns null, and a match is returned
            // trimmed.
            var regex = new Regex(@"^\d+' \d+""$");
            if(str != null && regex.Matches(TrimIgnoreNull(str)).Count <= 0)
                return null;
            return TrimIgnoreNull(str);
        }

        /// <summary>
        /// Called by the Regex.Replace in ToProperCase once per word. The word is already lowercase
        /// at this point.
        /// </summary>
        private static string HandleWord(Match m)
        {
            var word = m.Groups[1].Value;

            // Is this word one that needs special processing?
            foreach (var s in _prefixes)
                if (word.StartsWith(s, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The prefix and the remainder are recased separately: "mcabc" gives "Mc" +
                    // "Abc". A word that equals the prefix gives "Mc" + "".
                    var prefix = word.Substring(0, s.Length);
                    var suffix = word.Substring(s.Length);
                    return prefix.WordToProperCase() + suffix.WordToProperCase();
                }

            return word.WordToProperCase();
        }

        /// <summary>
        /// Lowers the first character of each dot-separated segment: "Customer.Address.Line1" gives
        /// "customer.address.line1". Empty segments, as in "a..B", keep their dots.
        /// </summary>
        public static string ToLowerFirstChar(this string word)
        {
            if (!string.IsNullOrEmpty(word))
            {
                var splitWord = word.Split('.');

                for (var i = 0; i < splitWord.Count(); i++)
                    if (!string.IsNullOrEmpty(splitWord[i]))
                        splitWord[i] = char.ToLower(splitWord[i][0], CultureInfo.CurrentCulture) + splitWord[i].Substring(1);

                return string.Join(".", splitWord);
            }

            return word;
        }

        public static string ToUpperIgnoreNull(this string value)
        {
            // Uses the current culture, unlike the culture-explicit calls in ToProperCase.
            if (value != null) value = value.ToUpper();
            return value;
        }
        public static string ToLowerIgnoreNull(this string value)
        {
            if (value != null) value = value.ToLower();
            return value;
        }

        public static string StripNonAlphaNumeric(this string value)
        {
            // Keeps ASCII letters and digits only, so accented letters and spaces are removed. A
            // null input stays null.
            return value != null ? Regex.Replace(value, "[^A-Za-z0-9]+", "") : value;
        }

        public static string StripNonNumeric(this string value)
        {
            return value != null ? Regex.Replace(value, "[^0-9]+", "") : value;
        }

        /// <summary>
        /// Removes one trailing occurrence by length. A null s throws.
        /// </summary>
        public static string RemoveFromEnd(this string s, string suffix)
        {
            if (s.EndsWith(suffix))
                return s.Substring(0, s.Length - suffix.Length);
            return s;
        }

        /// <summary>
        /// A length at or beyond the text length returns the whole text. A null text throws, which
        /// is why LeftIgnoreNull checks first.
        /// </summary>
        public static string Left(this string text, int length)
        {
            if (text.Length > length) return text.Substring(0, length);
            return text;
        }

        /// <summary>
        /// Returns the last length characters, or the whole text when it is no longer than length.
        /// </summary>
        public static string Right(this string text, int length)
        {
            if (text == null) return null;
            if (text.Length <= length) return text;
            return text.Substring(text.Length - length, length);
        }

        /// <summary>
        /// Clamps rather than throwing. A startIndex at or past the end gives "". A length that is
        /// zero, negative or beyond the remaining characters returns the rest of the text.
        /// Mid("abcdef", 2, 3) gives "cde", and Mid("abcdef", 4, 10) gives "ef". ToPhoneNumber
        /// depends on this clamping.
        /// </summary>
        public static string Mid(this string text, int startIndex, int length)
        {
            string result;
            if (startIndex < text.Length)
            {
                var actualLength = text.Length - startIndex;

                if (length > 0 && length < actualLength)
                {
                    result = text.Substring(startIndex, length);
                }
                else
                {
                    result = text.Substring(startIndex, actualLength);
                }
            }
            else
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        ///     To truncate text if maximum counter has been met
        /// </summary>
        public static string TruncateIfMax(this string text, int maxLength)
        {
            // A null input returns "" rather than null.
            if (text == null) return string.Empty;
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }
        public static string MidIgnoreNull(this string text, int startIndex, int length)
        {
            if (text == null) return null;
            return Mid(text, startIndex, length);
        }

        public static string ToStringOrNull(this string text)
        {
            // Whitespace-only text is kept; only null and "" become null.
            if (IsEmpty(text)) return null;
            return text;
        }

        /// <summary>
        /// Not an extension method, and it maps null to "", the opposite of the string overload
        /// above. Non-null values are converted with Convert.ToString at run time.
        /// </summary>
        public static string ToStringOrNull(dynamic text)
        {
            if (text == null)
                return "";
            return Convert.ToString(text);
        }

        /// <summary>
        /// Removes "$", trims, removes commas, cuts at the first ".", and turns a leading "(" into
        /// sign -1 by removing every parenthesis. "$(1,234.99)" becomes "(1234.99)", then "(1234"
        /// after the cut, then "1234" with sign -1. The cut truncates and does not round.
        /// </summary>
        private static void TruncateDecimal(ref string text, ref int sign)
        {
            text = text.Replace("$", "").Trim();
            text = text.Replace(",", "");

            var indexOfDot = text.IndexOf(".");
            if (indexOfDot != -1)
            {
                text = Left(text, indexOfDot);
            }

            sign = 1;
            // The cut happens before the parenthesis check, so a closing ")" that sat after the
            // decimal point has already been removed.
            if (Left(text, 1) == "(")
            {
                text = text.Replace("(", "");
                text = text.Replace(")", "");
                sign = -1;
            }
        }

        /// <summary>
        /// "$(1,234.99)" gives -1234 and "-5.7" gives -5. The sign is applied to the fallback as
        /// well, so "(abc)" with a default of 7 returns -7.
        /// </summary>
        public static int ToInt(this string text, int defaultValue = 0)
        {
            if (text == null) return defaultValue;
            var sign = 1;
            TruncateDecimal(ref text, ref sign);

            var result = int.TryParse(text.Trim(), out var value) ? value : defaultValue;
            return result * sign;
        }

        /// <summary>
        ///     To String Sql text or null
        /// </summary>
        public static string ToSqlStringOrNull(this string text)
        {
            // null and "" give the lowercase literal null. Unlike FormatStrForSQL, the text is not
            // trimmed; single quotes are doubled, so "it's" becomes "'it''s'".
            if (IsEmpty(text)) return "null";
            return "\'" + text.Replace("'", "''") + "\'";
        }

        /// <summary>
        ///     To Int Sql text or null
        /// </summary>
        public static string ToSqlIntOrNull(this int? number)
        {
            if (number != null)
                return number.ToString();
            else
                return "NULL";
        }

        /// <summary>
        ///     To Bool Sql text or null
        /// </summary>
        public static string ToSqlBoolOrNull(this bool? value)
        {
            // Maps true to "1", false to "0" and null to "NULL".
            if (value != null)
                if (value.Value)
                    return "1";
                else
                    return "0";
            return "NULL";
        }

        /// <summary>
        /// Cleans the text like ToInt: "(12.9)" gives -12. Text that still fails to parse gives
        /// null instead of a default.
        /// </summary>
        public static int? ToIntOrNull(this string text)
        {
            
            if (text == null) return null;
            var sign = 1;
            TruncateDecimal(ref text, ref sign);

            if (int.TryParse(text.Trim(), out var value)) return value * sign;
            return null;
        }

        /// <summary>
        ///     Remove $ and , and if value is enclosed in round bracket, it's consider a negative number.
        /// </summary>
        private static void TruncateSigns(ref string text, ref decimal sign)
        {
            // The sign is reset before the null check, so callers always receive 1 for null input.
            // Unlike TruncateDecimal, the fractional part is kept: "(1,234.50)" becomes "1234.50"
            // with sign -1.
            sign = 1;

            if (text == null) return;

            text = text.Replace("$", "").Trim();
            text = text.Replace(",", "");

            if (Left(text, 1) == "(")
            {
                text = text.Replace("(", "");
                text = text.Replace(")", "");
                sign = -1;
            }
        }

        /// <summary>
        /// A null text survives TruncateSigns, then decimal.TryParse fails and defaultValue is
        /// returned. "$(12.5)" gives -12.5. Parsing uses the current culture.
        /// </summary>
        public static decimal ToDecimal(this string text, decimal defaultValue = 0)
        {
            var result = default(decimal);
            var sign = default(decimal);
            TruncateSigns(ref text, ref sign);

            if (decimal.TryParse(text, out result)) return result * sign;
            return defaultValue;
        }

        /// <summary>
        /// Boxed values go through ToString and then the string overload, so a boxed 3.5m parses
        /// back to 3.5.
        /// </summary>
        public static decimal ToDecimal(this object text, decimal defaultValue = 0)
        {
            if (text == null) return defaultValue;
            return ToDecimal(text.ToString(), defaultValue);
        }

        public static decimal? ToDecimalOrNull(this object text)
        {
            if (text == null) return default;
            // Any text that does not parse after cleanup returns null.
            return ToDecimalNull(text.ToString());
        }


        public static decimal? ToDecimalNull(this string text)
        {
            var result = default(decimal);
            var sign = default(decimal);
            TruncateSigns(ref text, ref sign);

            if (decimal.TryParse(text, out result)) return result * sign;
            return null;
        }

        public static decimal ToDecimalOrZero(this string text)
        {
            var result = default(decimal);
            var sign = default(decimal);
            // The null-to-"" step makes the failure result 0 in every case.
            if (text == null) text = "";
            TruncateSigns(ref text, ref sign);

            if (decimal.TryParse(text, out result)) return result * sign;
            return 0;
        }

        public static bool ToBool(this string text, bool defaultValue = false)
        {
            var result = false;
            // Only "true" and "false", in any case and after trimming, parse; "1" or "yes" returns
            // defaultValue. Null also returns defaultValue.
            if (!bool.TryParse(TrimIgnoreNull(text), out result)) return defaultValue;
            return result;
        }

        /// <summary>
        /// Only text that parses to exactly 1 is true. int.TryParse overwrites the initial -1 with
        /// 0 on failure, and surrounding whitespace is accepted, so " 1 " is true while "1.0" is
        /// false.
        /// </summary>
        public static bool IntToBool(this string strValue)
        {
            var iValue = -1;
            int.TryParse(strValue, out iValue);
            return iValue == 1 ? true : false;
        }

        /// <summary>
        /// A null text throws at Trim. Text other than "true" or "false" gives null.
        /// </summary>
        public static bool? ToBoolNull(this string text)
        {
            var result = false;
            if (bool.TryParse(text.Trim(), out result)) return result;
            return null;
        }

        /// <summary>
        /// The null check is needed because the double TruncateSigns overload, unlike the decimal
        /// one, has no guard of its own.
        /// </summary>
        public static double ToDouble(this string text, double defaultValue = 0)
        {
            if (text == null) return defaultValue;
            double result = 0;
            double sign = 0;
            TruncateSigns(ref text, ref sign);

            if (double.TryParse(text, out result)) return result * sign;
            return defaultValue;
        }

        /// <summary>
        /// Same cleanup as the decimal overload. It dereferences text immediately, so callers must
        /// pass non-null text.
        /// </summary>
        private static void TruncateSigns(ref string text, ref double sign)
        {
            text = text.Replace("$", "").Trim();
            text = text.Replace(",", "");
            sign = 1;
            if (Left(text, 1) == "(")
            {
                text = text.Replace("(", "");
                text = text.Replace(")", "");
                sign = -1;
            }
        }

        public static bool IsEmpty(this string text)
        {
            // Whitespace-only text counts as not empty here, unlike IsNullOrEmpty(object), which
            // trims.
            return (text == null || text == "");
        }

        public static T ParseEnum<T>(this string text)
        {
            // Case-insensitive. Unknown names throw ArgumentException, and numeric strings parse
            // even when no member has that value.
            return (T)Enum.Parse(typeof(T), text, true);
        }

        public static bool HasValue(this string text)
        {
            return !(text == null || text == "");
        }

        public static bool IsNumeric(this string text)
        {
            // Parses with the current culture's number rules, so group separators are accepted but
            // a "$" sign is not.
            var d = default(decimal);
            return decimal.TryParse(text, out d);
        }

        public static bool IsValidEmailAddress(this string text)
        {
            // Requires one @ and at least one dot-separated label after it, with a final label of
            // 2 to 6 characters; "a@b" fails. A null text throws inside Regex.IsMatch.
            return Regex.IsMatch(text, @"^[\w-\.]+@([\w-]+\.)+[\w-]{2,6}$");
        }


        public static bool IsDigits(this string text)
        {
            // null and "" return true, unlike IsNumbersOnly, which returns false for null. Only
            // ASCII digits pass.
            if ((text == null) | (text == "")) return true;

            foreach (var c in text)
                if ((c < '0') || (c > '9'))
                    return false;

            return true;
        }

        public static DateTime? ToDateTimeNull(this string text)
        {
            
            if (text == null) return null;

            DateTime result;

            // Trims and parses with the current culture; unparsable text gives null.
            if (DateTime.TryParse(text.Trim(), out result)) return result;
            return null;
        }

        public static DateTime ToDateTime(this string text)
        {
            DateTime result;

            // Unparsable text gives DateTime.MinValue, and a null text throws at Trim.
            if (!DateTime.TryParse(text.Trim(), out result)) return DateTime.MinValue;
            return result;
        }

        public static DateTime ToDateTime(this string text, DateTimeStyles style)
        {
            DateTime result;

            if (!DateTime.TryParse(text.Trim(), CultureInfo.CurrentCulture, style, out result)) return DateTime.MinValue;
            return result;
        }

        public static DateTime ToDateTime(this string text, string format)
        {
            if (string.IsNullOrEmpty(format)) format = "yyyy-MM-ddTHH:mm:sszzz";
            // Parses exactly with the invariant culture and throws FormatException on mismatch.
            // With the default zzz offset pattern, the parsed instant is returned as local time.
            var val = DateTime.ParseExact(text, format, CultureInfo.InvariantCulture);
            return val;
        }

        public static DateTime ToDateTimeNow(this string text)
        {
            DateTime result;

            // Unparsable text falls back to the current local time instead of MinValue.
            if (!DateTime.TryParse(text.Trim(), out result)) return DateTime.Now;
            return result;
        }

        public static DateTime Max(this DateTime a, DateTime b)
        {
            // When the two values are equal, b is returned.
            return a > b ? a : b;
        }

        public static DateTime Max(this DateTime? a, DateTime b)
        {
            if (a == null) return b;
            return Max((DateTime)a, b);
        }

        public static byte[] ToByteArray(this string text)
        {
            // Decodes base64 and returns a copy of the bytes; invalid base64 throws
            // FormatException.
            return Convert.FromBase64String(text).ToArray();
        }

        /// <summary>
        ///     This will take a string that has both LF-CR and CR-CR-LF, to just CR-LF only.
        /// </summary>
        public static string ConvertLineFeedToCarriageReturnLineFeed(this string text)
        {
            // The checks run in order and each returns at once. Text containing "\r\r\n" has only
            // those sequences fixed. Text already containing "\r\n" is returned unchanged even if
            // it also has bare "\n". Only text whose breaks are all bare "\n" is converted, so
            // "a\nb" becomes "a\r\nb".
            if (text == null) return null;
            if (text.Contains("\r\r\n")) return text.Replace("\r\r\n", "\r\n");
            if (text.Contains("\r\n")) return text;
            if (text.Contains("\n")) return text.Replace("\n", "\r\n");
            return text;
        }

        public static string ConvertNewLineCharactersToHtmlTag(this string text)
        {
            if (text == null) return null;
            // Only "\r\n" pairs are replaced, so text with bare line feeds should go through
            // ConvertLineFeedToCarriageReturnLineFeed first if every break is to become a tag.
            return text.Replace("\r\n", "<br/>");
        }

        #endregion

        #region number manipulation

        public static bool IsEmpty(this int? number)
        {
            // Zero counts as empty as well as null.
            return number == null || number == 0;
        }

        public static int ToInt(this int? number, int defaultValue = 0)
        {
            if (number == null) return defaultValue;
            return number.GetValueOrDefault();
        }

        public static int? ToIntOrNull(this int? number)
        {
            
            if (number != null) return number.GetValueOrDefault();
            return null;
        }

        public static string ToStringOrNull(this int? number, string defaultValue = null)
        {
            if (number != null) return number.Value.ToString();
            return defaultValue;
        }

        /// <summary>
        /// Returns the text "null" for use in SQL text, rather than a null reference.
        /// </summary>
        public static string ToStringOrNullText(this int? number)
        {
            if (number != null) return number.Value.ToString();
            return "null";
        }

        /// <summary>
        /// Scans left to right, collecting digits and the first ".", skipping spaces, and stopping
        /// at the first other character. "12 34.5.6x" collects "1234.5" and stops at the second
        /// dot, giving 1234.5. A leading "-" stops the scan at once, giving 0. An empty result
        /// gives 0, and a null value throws.
        /// </summary>
        public static double Val(string value)
        {
            var result = string.Empty;

            foreach (var character in value)
                if (char.IsNumber(character) || // Is this character a number
                    character.Equals('.') && result.Count(x => x.Equals('.')) == 0) // or if the period appears for the first time  
                    result += character;
                else if (!character.Equals(' ')) // If not a whitespace
                    return string.IsNullOrEmpty(result) ? 0 : Convert.ToDouble(result);

            return string.IsNullOrEmpty(result) ? 0 : Convert.ToDouble(result);
        }
        public static decimal ToDecimal(this decimal? number, decimal defaultValue = 0)
        {
            if (number == null) return defaultValue;
            return number.GetValueOrDefault();
        }

        public static decimal Max(this decimal a, decimal b)
        {
            return a > b ? a : b;
        }

        public static decimal Round(this decimal number, int decimals = 0)
        {
            // Math.Round on decimal rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(number, decimals);
        }

        // There is a bug in .NET here. The decimal version of Math.Round use "MidpointRounding.ToEven"
        public static decimal ToCurrencey(this decimal number, decimal defaultValue = 0, int decimals = 2)
        {
            // Rounds halves away from zero: 2.345 gives 2.35 and -2.345 gives -2.35.
            return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
        }

        public static decimal ToCurrencey(this decimal? number, decimal defaultValue = 0, int decimals = 2)
        {
            // A null is replaced by defaultValue and then rounded, so null with a default of 1.005
            // gives 1.01.
            return (number ?? defaultValue).ToCurrencey(decimals: decimals);
        }

        public static string ToCurrenceyString(this decimal? number)
        {
            if (number == null) return null;
            // "C" uses the current culture's currency symbol and default number of decimal digits.
            return string.Format("{0:C}", number.Value);
        }

        public static string ToCurrenceyString(this decimal number)
        {
            return string.Format("{0:C}", number);
        }

        public static string ToCurrenceyStringSpecificCulture(this decimal number, string specificCulture)
        {
            // Formats with the named culture instead of the current one; an unknown culture name
            // throws CultureNotFoundException.
            return string.Format(CultureInfo.CreateSpecificCulture(specificCulture), "{0:C}", number);
        }

        public static string ToCurrenceyStringTwoDecimal(this decimal number)
        {
            // C2 always shows two decimals, whatever the culture's default.
            return string.Format("{0:C2}", number);
        }

        public static decimal? ToCurrenceyOrNull(this decimal? number, int decimals = 2)
        {
            if (number != null) return (number ?? 0).ToCurrencey(decimals: decimals);
            return null;
        }
        /// <summary>
        /// To remove trailing zeros
        /// </summary>
        public static decimal? Normalize(this decimal? value)
        {
            // Decimal division yields the smallest scale that holds the quotient, so 1.500m
            // becomes 1.5 and 2.00m becomes 2. A null stays null.
            return value == null
                ? null
                : value / 1.000000000000000000000000000000000m;
        }

        public static decimal SymArith(this decimal x, decimal factor = 1)
        {
            // factor is the reciprocal of the rounding step. With factor 100, 2.345 becomes 234.5
            // + 0.5 = 235, which truncates to 235 and gives 2.35, while -2.345 gives -235 and so
            // -2.35. Halves move away from zero, and a factor of 0 throws DivideByZeroException.
            return Math.Truncate(x * factor + 0.5m * Math.Sign(x)) / factor;
        }

        public static decimal AsymArith(this decimal x, decimal factor = 1)
        {
            // Halves always move upward: with factor 100, -2.345 becomes -234.5 + 0.5 = -234 and
            // gives -2.34, while 2.345 gives 2.35.
            return Math.Floor(x * factor + 0.5m) / factor;
        }

        public static double ToDouble(this double? number, double defaultValue = 0)
        {
            if (number == null) return defaultValue;
            return number.GetValueOrDefault();
        }

        public static double Round(this double number, int decimals = 2)
        {
            // The default is two decimals, unlike the decimal Round, and halves round to even.
            return Math.Round(number, decimals);
        }

        // There is a bug in .NET here. The decimal version of Math.Round use "MidpointRounding.ToEven"
        public static double ToCurrencey(this double number, double defaultValue = 0, int decimals = 2)
        {
            // Rounds halves away from zero, but a double holds most decimals only approximately,
            // so 2.675 is stored just below the half and gives 2.67.
            return Math.Round(number, decimals, MidpointRounding.AwayFromZero);
        }

        public static double SymArith(this double x, double factor = 1)
        {
            // Same scheme as the decimal SymArith, subject to binary rounding of x * factor.
            return Math.Truncate((x * factor) + 0.5 * Math.Sign(x)) / factor;
        }

        public static float ToFloat(this float? number, float defaultValue = 0)
        {
            if (number == null) return defaultValue;
            return number.GetValueOrDefault();
        }

        public static bool ToBool(this bool? value, bool defaultValue = false)
        {
            if (value == null) return defaultValue;
            return value.GetValueOrDefault();
        }

        public static string ToStringZeroOrOne(this bool value)
        {
            var result = "0";
            if (value)
            {
                result = "1";
            }

            return result;
        }

        #endregion number manipulation

        #region enum

        /// <summary>
        /// find is inserted into the pattern unescaped, so regex metacharacters in it act as
        /// syntax, and replace follows replacement syntax, where $ starts a substitution. Only a
        /// match at the very start of input is replaced.
        /// </summary>
        public static string ReplaceStartingWith(this string input, string find, string replace) {
            var exp = $@"^{find}";
            return Regex.Replace(input, exp, replace);
        }

        #endregion

        #region small int

        public static bool IsEmpty(this short? number)
        {
            // Zero counts as empty, as in the int? overload.
            return number == null || number == 0;
        }

        #endregion

        #region enum

        public static string GetEnumDescription(this Enum value)
        {
           

            // Looks up the member named by value.ToString() and returns its first Description
            // attribute, falling back to the member name.
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        public static List<TAttribute> GetEnumAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            // Returns every TAttribute on the member, or an empty list when there are none. A
            // numeric value with no named member throws ArgumentException.
            var enumType = value.GetType();
            var name = Enum.GetName(enumType, value);
            if (name == null) throw new ArgumentException("Enum value does not exist.");
            var fieldInfo = enumType.GetField(name);

            if (fieldInfo == null) throw new ArgumentException("Enum field not found.");
            var attrs = fieldInfo.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().ToList();

            if (attrs == null) throw new ArgumentException("Attribute not found for the enum value.");
            return attrs;
        }

        public static R GetAttributeValue<T, R>(this Enum e)
        {
            // default(R) is returned for a null enum, an undefined member, a missing attribute, or
            // an attribute that does not implement IAttribute<R>. With several attributes on one
            // field, only the first is read. For ClientRequestValueAttribute, R is string.
            R value = default(R);

            if (e != null)
            {
                FieldInfo fieldInfo = e.GetType().GetField(e.ToString());

                if (fieldInfo != null)
                {
                    T attribute = (T)fieldInfo.GetCustomAttributes(typeof(T), false).FirstOrDefault();
                    if (attribute != null)
                    {
                        if (attribute is IAttribute<R> attr)
                        {
                            value = attr.Value;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Searches the enum's public static fields. A field with a Description matches only on its
        /// exact description text; a field without one matches on its name. No match returns
        /// default(T), the enum's zero value, and a non-enum T throws InvalidOperationException.
        /// </summary>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var descriptionAttribute = field.GetCustomAttribute<DescriptionAttribute>();
                if (descriptionAttribute != null)
                {
                    if (descriptionAttribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }

            return default;
        }

        /// <summary>
        /// Any failure, including null input or an unknown name, returns defaultValue. Numeric
        /// strings still parse.
        /// </summary>
        public static T GetEnumFromString<T>(this string enumString, bool ignoreCase = true, T defaultValue = default)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), enumString, ignoreCase);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static T GetEnumFromDescription<T>(this string enumDescriptionString, T defaultValue = default)
        {
            var type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();
            // Only fields that carry a Description are compared, and the match is exact. When
            // nothing matches, defaultValue is returned.
            foreach (var field in type.GetFields())
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                    if (attribute.Description == enumDescriptionString)
                        return (T)field.GetValue(null);

            if (defaultValue == null) throw new ArgumentException("GetEnumByDescription Not found.", nameof(enumDescriptionString));
            return defaultValue;
        }

        public static decimal ToCurrencey(this string number, int decimals = 2)
        {
           // Parses with ToDecimal, where failure gives 0, then rounds halves away from zero:
           // "$1,234.565" gives 1234.57.
           return number.ToDecimal().ToCurrencey(0, decimals);
        }

        public static string GetEnumAsString(this Enum e)
        {
            return e.ToString();
        }

        public static T ConvertToAppropriateEnum<T>(this string description)
        {
            // Same lookup as GetValueFromDescription.
            return GetValueFromDescription<T>(description);
        }

        public static bool TryParseNullEnum<T>(string value, out T? result)
            where T : struct, IConvertible /* https://stackoverflow.com/a/2986205/59654 */
        {
            // Enum.TryParse here is case-sensitive, and numeric strings succeed even without a
            // matching member.
            if (!typeof(T).IsEnum) throw new Exception("This method is only for Enums");

            var e = default(T);
            if (Enum.TryParse(value, out e))
            {
                result = e;
                return true;
            }

            // Fall back to default out value without throwing exceptions
            result = null;
            return false;
        }

        #endregion enum

        #region binary

        public static string ToBase64String(this byte[] byteArray)
        {
            // Converts the bytes to base64 text.
            return Convert.ToBase64String(byteArray);
        }

        public static string ToRowVersionString(this byte[] tstamp)
        {
            // Convert its value into a 64-bit integer and convert to its hexadecimal representation:
            var numericTimeStampVal = GetTimeStampValue(tstamp);
            const string hexPrefix = "0x";

            // "X" gives uppercase hex without leading zeros, so the padding restores 16 digits:
            // bytes 00 00 00 00 00 00 07 D1 give "0x00000000000007D1".
            var numericTimeStampText = numericTimeStampVal.ToString("X");
            return hexPrefix + numericTimeStampText.PadLeft(16, '0');
        }

        /// <summary>
        /// Reads the bytes as a big-endian 64-bit integer. Null or empty input throws
        /// ArgumentNullException, and fewer than 8 bytes makes ToInt64 throw.
        /// </summary>
        private static long GetTimeStampValue(byte[] tstamp)
        {
            if (tstamp == null || tstamp.Length == 0)
            {
                throw new ArgumentNullException(nameof(tstamp));
            }

            // The reversal works on a copy so that the caller's array keeps its order.
            var tstampCopy = new byte[tstamp.Length];
            tstamp.CopyTo(tstampCopy, 0);
            // On little-endian machines the copy is reversed so that byte 0 of the input becomes
            // the most significant byte.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tstampCopy);
            }

            return BitConverter.ToInt64(tstampCopy, 0);
        }

        #endregion

        #region array

        /// <summary>
        /// x, y and z are the new upper bounds, not sizes, so each dimension grows to bound + 1.
        /// Existing cells keep their indices and new cells are null: a 2x3x1 source with bounds (4,
        /// 3, 0) becomes 5x4x1. Each bound must be at least the source length minus 1, or the copy
        /// runs out of range.
        /// </summary>
        public static string[,,] NewArrayAndPreserve(this string[,,] source, int x, int y, int z)
        {
            var result = new string[x + 1, y + 1, z + 1];
            for (var i = 0; i < source.GetLength(0); i++)
            for (var j = 0; j < source.GetLength(1); j++)
            for (var k = 0; k < source.GetLength(2); k++)
                result[i, j, k] = source[i, j, k];

            return result;
        }

        public static string[,] NewArrayAndPreserve(this string[,] source, int x, int y)
        {
            // Same rule as the three-dimensional overload: bounds are inclusive, and each must
            // cover the source.
            var result = new string[x + 1, y + 1];
            for (var i = 0; i < source.GetLength(0); i++)
            for (var j = 0; j < source.GetLength(1); j++)
                result[i, j] = source[i, j];

            return result;
        }

        #endregion

        #region Date Extensions

        public static DateTime? ToDateTimeNull(this DateTime? date)
        {
            if (date == null) return null;
            DateTime result;

            // Round-trips through the "o" format with RoundtripKind, which keeps full tick
            // precision and the Kind. A null stays null.
            if (DateTime.TryParse(date.Value.ToString("o"), null, DateTimeStyles.RoundtripKind, out result)) return result;
            return null;
        }

        /// <summary>
        ///     Default "dd/MM/yy" format
        /// </summary>
        public static string ToDateString(this DateTime? date, string dateFormat = "dd/MM/yy", string defaultValue = null)
        {
            // "/" in a custom format is the current culture's date separator, and hh with tt gives
            // 12-hour time.
            if (date == null) return defaultValue;
            return date.Value.ToString(dateFormat);
        }

        /// <summary>
        ///     Default "dd/MM/yy hh:mm tt" format
        /// </summary>
        public static string ToDateStringWithTime(this DateTime? date, string dateFormat = "dd/MM/yy hh:mm tt", string defaultValue = null)
        {
            if (date == null) return defaultValue;
            return date.Value.ToString(dateFormat);
        }

        /// <summary>
        ///     Default "dd/MM/yy" format
        /// </summary>
        public static string ToDateString(this DateTime date, string dateFormat = "dd/MM/yy")
        {
            return date.ToString(dateFormat);
        }

        /// <summary>
        ///     Default "dd/MM/yy hh:mm tt" format
        /// </summary>
        public static string ToDateStringWithTime(this DateTime date, string dateFormat = "dd/MM/yy hh:mm tt")
        {
            return date.ToString(dateFormat);
        }

        /// <summary>
        /// Uses 24-hour HH and omits seconds.
        /// </summary>
        public static string ToDateStringSql(this DateTime date, string dateFormat = "yyyy-MM-dd HH:mm")
        {
            return date.ToString(dateFormat);
        }


        /// <summary>
        /// Converts to UTC first; ConvertTime treats an Unspecified Kind as local. The quoted
        /// literals keep the separators fixed whatever the culture, and the output includes
        /// milliseconds.
        /// </summary>
        public static string ToDateStringUTC(this DateTime date) => ToDateTimeWithTimeZone(date, TimeZoneInfo.Utc).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");

        

        /// <summary>
        /// Ticks divided by 10000 gives milliseconds since the epoch literal. Its day and month are
        /// both 1, so day-first and month-first cultures parse it the same way.
        /// </summary>
        public static long GetTimestampUTC(this DateTime value) => ((ToDateTimeUTC(value).Ticks - DateTime.Parse("01/01/1970 00:00:00").Ticks) / 10000);
        
        

        /// <summary>
        /// To accomodate timeZoneInfo. If timeZoneInfo is provided, it will treat the date as Date instead of DateTiime
        /// </summary>
        public static DateTime ToDateTimeUTC(this DateTime date, TimeZoneInfo timeZoneInfo = null)
        {
            // if dateTimeOption is not provided, use default UTC conversion
            if (timeZoneInfo != null)
            {
                // A midnight value is thus read as a date on that zone's wall clock. In a zone ten
                // hours ahead of UTC, midnight becomes 14:00 UTC on the previous day. A
                // non-midnight value is moved into the zone and back, so it comes out as the
                // instant it already represented.
                if (date.TimeOfDay.Ticks == 0) // Time is Midnight or not. If it's mid-night(Date only), just remove TimeZone meta data, otherwise, convert the date based on derired timezone
                    date = DateTime.SpecifyKind(date, DateTimeKind.Unspecified);
                else
                    date = TimeZoneInfo.ConvertTime(date, timeZoneInfo);

                return TimeZoneInfo.ConvertTimeToUtc(date, timeZoneInfo);
            }

            // Without a zone, a plain conversion to UTC is done, with an Unspecified Kind treated
            // as local.
            return ToDateTimeWithTimeZone(date, TimeZoneInfo.Utc);
        }

        public static DateTime ToDateTimeLocal(this DateTime date) => ToDateTimeWithTimeZone(date, TimeZoneInfo.Local);
        

        /// <summary>
        /// The source zone comes from date.Kind, and Unspecified counts as local.
        /// </summary>
        public static DateTime ToDateTimeWithTimeZone(this DateTime date, TimeZoneInfo timezoneInfo) => TimeZoneInfo.ConvertTime(date, timezoneInfo);

        /// <summary>
        /// Applies the same midnight rule as the non-nullable ToDateTimeUTC when a zone is given. A
        /// null date, or a missing zone, goes through ToDateTimeWithTimeZoneNull, which returns
        /// null for null.
        /// </summary>
        public static DateTime? ToDateTimeUTCNull(this DateTime? date, TimeZoneInfo timeZoneInfo = null)
        {
            // if dateTimeOption is not provided, use default UTC conversion
            if (date != null && timeZoneInfo != null)
            {
                if (date.Value.TimeOfDay.Ticks == 0) // Time is Midnight or not. If it's mid-night(Date only), just remove TimeZone meta data, otherwise, convert the date based on derired timezone
                    date = DateTime.SpecifyKind(date.Value, DateTimeKind.Unspecified);
                else
                    date = TimeZoneInfo.ConvertTime(date.Value, timeZoneInfo);

                return TimeZoneInfo.ConvertTimeToUtc(date.Value, timeZoneInfo);
            }

            return ToDateTimeWithTimeZoneNull(date, TimeZoneInfo.Utc);
        }

        public static DateTime ToDateTimeUTC(this DateTime? date, TimeZoneInfo timeZoneInfo)
        {
            var dateWithTimeZone = ToDateTimeUTCNull(date, timeZoneInfo);
            // A null date is replaced by default(DateTime), a midnight value, and converted by the
            // same rule.
            if (dateWithTimeZone == null) return ToDateTimeUTC(default(DateTime), timeZoneInfo);
            return dateWithTimeZone.Value;
        }

        public static DateTime? ToDateTimeLocalNull(this DateTime? date) => ToDateTimeWithTimeZoneNull(date, TimeZoneInfo.Local);
        

        public static DateTime ToDateTimeLocal(this DateTime? date)
        {
            var dateWithTimeZone = ToDateTimeLocalNull(date);
            // A null date becomes the current local time rather than a fixed value.
            DateTime retDate = dateWithTimeZone == null ? DateTime.Now: dateWithTimeZone.Value;
            return retDate;
        }

        public static string ToStringWithTimezone(this DateTime? date, string defaultValue = null)
        {
            if (date == null) return "";
            // A null returns "" whatever defaultValue is. The zzz offset comes from the value's
            // Kind, with Unspecified treated as local.
            return date.Value.ToString("yyyy-MM-ddTHH:mm:sszzz");
        }

        public static string ToStringTimeOnly(this DateTime? date, string defaltValue = null)
        {
            if (date == null) return defaltValue;
            // Uses 24-hour time.
            return date.Value.ToString("HH:mm:ss");
        }

        public static int? ToYearIgnoreNull(this DateTime? date)
        {
            return date?.Year;
        }

        public static DateTime? ToDateTimeWithTimeZoneNull(this DateTime? date, TimeZoneInfo timezoneInfo)
        {
            // ToDateTimeNull only round-trips the value here, so a null returns null and any other
            // value is converted.
            var result = ToDateTimeNull(date);
            if (result == null) return null;
            return ToDateTimeWithTimeZone(date.Value, timezoneInfo);
        }

        /// <summary>
        /// Counts calendar months and ignores days. lValue in month 3 of the next year against
        /// rValue in month 11 gives (3 - 11) + 12 = 4, and the last day of one month against the
        /// first of the next gives 1.
        /// </summary>
        public static int MonthDifference(this DateTime lValue, DateTime rValue) => (lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year);

        public static double DayDifference(this DateTime StartDate, DateTime EndDate)

        {
            // The receiver is the start date, so an EndDate before it gives a negative, fractional
            // result.
            return (EndDate - StartDate).TotalDays;
        }

        public static int WholeDayDifference(this DateTime StartDate, DateTime EndDate)

        {
            // The cast truncates toward zero: 1.9 days gives 1 and -1.9 gives -1.
            return (int)(EndDate - StartDate).TotalDays;
        }

        /// <summary>
        ///     Returns the date with time of 00:00:00
        /// </summary>
        /// <param name="value">The date</param>
        /// <returns>Date time with 00:00:00 time</returns>
        public static DateTime ToBeginOfYear(this DateTime value)
        {
            // Like the other boundary helpers below, this builds a new DateTime with Kind
            // Unspecified, so the input's Kind is dropped.
            return new DateTime(value.Year, 1, 1, 0, 0, 0);
        }

        /// <summary>
        ///     Returns the date with time of 23:59:59
        /// </summary>
        /// <param name="value">The date</param>
        /// <returns>Date time with 23:59:59 time</returns>
        public static DateTime ToEndOfYear(this DateTime value)
        {
            // Fractions of a second are zero, so a time such as 23:59:59.5 on the last day falls
            // after this value.
            return new DateTime(value.Year, 12, 31, 23, 59, 59);
        }

        /// <summary>
        ///     Returns the date with Day set to 1 and time of 00:00:00
        /// </summary>
        /// <param name="value">The date</param>
        /// <returns>Date time with day as 1 and 00:00:00 time</returns>
        public static DateTime ToBeginOfMonth(this DateTime value)
        {
            return new DateTime(value.Year, value.Month, 1, 0, 0, 0);
        }

        /// <summary>
        ///     Returns the date with last day of the month and time of 23:59:59
        /// </summary>
        /// <param name="value">The date</param>
        /// <returns>Date time with last day of the month and 23:59:59 time</returns>
        public static DateTime ToEndOfMonth(this DateTime value)
        {
            // DaysInMonth gives 29 for February in a leap year.
            return new DateTime(value.Year, value.Month, DateTime.DaysInMonth(value.Year, value.Month), 23, 59, 59);
        }

        /// <summary>
        /// Calls with no argument bind to Nullable's own ToString, so this extension runs only when
        /// a string is passed. That string is the fallback for null, not a format.
        /// </summary>
        public static string ToString(this DateTime? value, string defaultValue = null) 
        {
            if (value != null) return value.ToString();
            return defaultValue;
        }

        public static DateTime ToEndOfDay(this DateTime EndOfDate)
        {
            // As with ToEndOfYear, fractions of the final second fall after this value.
            return new DateTime(EndOfDate.Year, EndOfDate.Month, EndOfDate.Day, 23, 59, 59);
        }

        public static DateTime? ToEndOfDay(this DateTime? EndOfDate)
        {
            if (EndOfDate == null) return null;
            return new DateTime(EndOfDate.Value.Year, EndOfDate.Value.Month, EndOfDate.Value.Day, 23, 59, 59);
        }

        public static DateTime ToStartOfDay(this DateTime StartOfDate)
        {
            return new DateTime(StartOfDate.Year, StartOfDate.Month, StartOfDate.Day, 0, 0, 0);
        }

        public static DateTime ToEndOfWeek(this DateTime EndOfWeek, DayOfWeek startOfWeek)
        {
            // The end of the week is six days after ToStartOfWeek, at 23:59:59.
            DateTime sow = EndOfWeek.ToStartOfWeek(startOfWeek).AddDays(6);
            return new DateTime(sow.Year, sow.Month, sow.Day, 23, 59, 59);
        }


        public static DateTime ToStartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // Counts how many days back the chosen first day lies, kept in 0 to 6. For a Wednesday
            // (3) with a Monday (1) start, (7 + 2) % 7 = 2 days back. For a Sunday (0), (7 - 1) %
            // 7 = 6 days back.
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            DateTime startDate = dt.AddDays(-1 * diff).Date;
            return new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
        }

        public static DateTime? ToStartOfDay(this DateTime? StartOfDate)
        {
            if (StartOfDate == null) return null;
            return new DateTime(StartOfDate.Value.Year, StartOfDate.Value.Month, StartOfDate.Value.Day, 0, 0, 0);
        }

        public static DateTime ToMiddleOfDay(this DateTime MiddleOfDate)
        {
            return new DateTime(MiddleOfDate.Year, MiddleOfDate.Month, MiddleOfDate.Day, 12, 0, 0);
        }

        public static DateTime? ToMiddleOfDay(this DateTime? MiddleOfDate)
        {
            if (MiddleOfDate == null) return null;
            return new DateTime(MiddleOfDate.Value.Year, MiddleOfDate.Value.Month, MiddleOfDate.Value.Day, 12, 0, 0);
        }

        public static DateTime CombineDateAndTime(DateTime dateComponent, DateTime timeComponent)
        {
            // Takes the date from one value and the time, milliseconds included, from the other.
            // The result's Kind is Unspecified.
            return new DateTime(dateComponent.Year,dateComponent.Month, dateComponent.Day, timeComponent.Hour, timeComponent.Minute, timeComponent.Second, timeComponent.Millisecond);
        }

        public static DateTime? CombineDateAndTimeIgnoreNull(DateTime? dateComponent, DateTime? timeComponent, bool defaultEndOfDay = false)
        {
            // With both parts present they are combined. With only a date, the flag chooses
            // 23:59:59 or 00:00:00. A null date gives null even if a time is present.
            if (dateComponent != null && timeComponent != null)
                return CombineDateAndTime(dateComponent.Value, timeComponent.Value);
            if (dateComponent != null && defaultEndOfDay == true)
                return dateComponent.ToEndOfDay();
            if (dateComponent != null)
                return dateComponent.ToStartOfDay();
            return null;
        }

        public static bool IsEmpty(this DateTime? dateTime)
        {
            // Only null counts as empty; DateTime.MinValue does not, unlike zero for the int?
            // overload.
            return dateTime == null;
        }

        public static bool IsDate(this string date)
        {
            // Parses with the current culture.
            return !string.IsNullOrEmpty(date) && DateTime.TryParse(date, out _);
        }

        public static bool IsStartOfDate(this DateTime dt)
        {
            

            // Milliseconds are ignored, so 00:00:00.500 counts as the start of the day.
            if ((dt.Hour == 0) && (dt.Minute == 0) && (dt.Second == 0))
                return true;

            return false;
        }

        #endregion Date Extensions

        #region Misc Extensions

        public static bool IsEmpty<T>(this T[] array)
        {
            return array == null || array.Length == 0;
        }

        /// <summary>
        /// Trims the ToString output, so whitespace-only strings, and any object whose ToString
        /// gives blank text, count as empty.
        /// </summary>
        public static bool IsNullOrEmpty(this object oValue)
        {
            
            if (oValue == null)
            {
                return true;
            }

            if (string.IsNullOrEmpty(oValue.ToString().Trim()))
            {
                return true;
            }

            return false;
        }

        public static bool IsNotNull(this object oValue)
        {
            return oValue != null;
        }

        public static bool IsNotNullNorEmpty(this object oValue)
        {
            if (oValue == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(oValue.ToString().Trim()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Through covariance, sequences of reference types such as List&lt;string&gt; bind here
        /// and are tested for any element. Sequences of value types do not convert to
        /// IEnumerable&lt;object&gt; and fall back to the object overload, which tests their
        /// ToString text.
        /// </summary>
        public static bool IsNotNullNorEmpty(this IEnumerable<object> oValue)
        {
            return (oValue != null && oValue.Any());
        }

        /// <summary>
        /// Any conversion failure returns defaultValue. Convert.ToInt32 rounds fractional numbers
        /// to even, so 2.5 gives 2 and 3.5 gives 4, while strings must hold an integer.
        /// </summary>
        public static int CIntDB(this object number, int defaultValue = 0)
        {
            var result = defaultValue;

            try
            {
                if (IsNullOrEmpty(number))
                {
                    result = defaultValue;
                }
                else
                {
                    result = Convert.ToInt32(number);
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// The source type needs a public parameterless constructor. Public properties that can be
        /// written are copied by value or by reference, so nested objects are shared. Array-typed
        /// and read-only properties are left at the new object's defaults.
        /// </summary>
        public static T ShallowClone<T>(this object source)
        {
            object returnObj = null;
            if (source != null)
            {
                returnObj = Activator.CreateInstance(source.GetType());

                var properties = source.GetType().GetProperties();

                foreach (var property in properties)
                {
                    if (property.CanWrite && !property.PropertyType.IsArray)
                        property.SetValue(returnObj, property.GetValue(source, null), null);
                }
            }

            return (T)returnObj;
        }

        public static T GetPropertyValue<T>(this object obj, string propertyName)
        {
            // Single throws InvalidOperationException unless exactly one public property has this
            // case-sensitive name. The value must also be castable to T.
            return (T)obj.GetType().GetProperties().Single(pi => pi.Name == propertyName).GetValue(obj, null);
        }


        public static string ToStringTrimDecimal(this object target, string defaultValue = null)
        {
            // Only text containing "." is trimmed: 12.500m gives "12.5" and 3.00m gives "3", while
            // "100" is left alone. A null target gives defaultValue.
            var retStr = target.ToStringOrNull(defaultValue);
            if (retStr != null && retStr.Contains("."))
            {
                retStr = retStr.TrimEnd('0');
                if (retStr.EndsWith("."))
                {
                    retStr = retStr.TrimEnd('.');
                }
            }
            return retStr;
        }

        #endregion Misc Extensions

        #region FromDBValue

        public static decimal ToCurrencyFromDB(object value, decimal defaultValue = 0, int decimals = 2)
        {
            // A value that is not DBNull must be a boxed decimal, since unboxing any other type
            // throws. It is then rounded with halves away from zero.
            return Convert.IsDBNull(value) == false ? ((decimal)value).ToCurrencey(defaultValue, decimals) : defaultValue;
        }

        public static int ToIntFromDB(object value, int defaultValue = 0)
        {
            // Goes through text and ToInt, so a decimal 12.9 gives 12, and unparsable text gives
            // defaultValue.
            return Convert.IsDBNull(value) == false ? value.ToString().ToInt(defaultValue) : defaultValue;
        }

        public static bool ToBoolFromDB(object value, bool defaultValue = false)
        {
            // A value that is not DBNull must be a boxed bool.
            return Convert.IsDBNull(value) == false ? ToBool((bool)value, defaultValue) : defaultValue;
        }

        public static DateTime? ToDateTimeNullFromDB(object value)
        {
            // The value is formatted to text and parsed back with the current culture.
            return Convert.IsDBNull(value) == false ? value.ToString().ToDateTimeNull() : (DateTime?)null;
        }

        public static T FromDBValue<T>(object value)
        {
            // DBNull gives default(T). Any other value is cast directly, so it must be a boxed T;
            // a boxed int does not unbox to long.
            return Convert.IsDBNull(value) == false ? (T)value : default(T);
        }

        #endregion

        #region ObjectToExpando

        /// <summary>
        ///     Converts Object to ExpandoObject
        /// </summary>
        /// <param name="value">Original Object</param>
        /// <returns>Converted ExpandoObject</returns>
        public static dynamic ConvertToDynamic(this object value)
        {
            // Each property value is read once into a new ExpandoObject, so later assignments on
            // the source do not show in the result, while referenced objects are shared. A null
            // value throws at GetType.
            IDictionary<string, object> dapperRowProperties = new ExpandoObject();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value.GetType()))
            {
                dapperRowProperties.Add(property.Name, property.GetValue(value));
            }

            return dapperRowProperties as ExpandoObject;
        }

        #endregion ObjectToExpando

        #region ObjectToString

        public static string ToStringOrNull(this object obj, string defaultValue = null)
        {
            // Unlike the string overload, "" is returned as "" and only null maps to the default.
            if (obj == null) return defaultValue;
            return obj.ToString();
        }
        public static string ToStringOrEmpty(this object obj) => ToStringOrNull(obj, "");
        

        public static object ToObjectOrDbNull(this object obj)
        {
            // Maps a null reference to DBNull.Value and passes every other object through
            // unchanged.
            if (obj == null) return DBNull.Value;
            return obj;
        }

      
        public static string ToHexOrNull(this object obj)
        {
            if (IsNullOrEmpty(obj))
            {
                return null;
            }

            // Writes the UTF-8 bytes as uppercase hex pairs without dashes: "Hi" gives "4869".
            // Whitespace-only input gives null.
            return BitConverter.ToString(Encoding.UTF8.GetBytes(obj.ToString())).Replace("-", "");
        }

        public static string HexToString(this object obj)
        {
            
            if (IsNullOrEmpty(obj))
            {
                return null;
            }

            
            // Reads length / 2 pairs, so an odd trailing character is ignored, and a non-hex pair
            // throws FormatException. "4869" gives "Hi".
            var bytes = new byte[ToStringOrEmpty(obj).Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(obj.ToString().Substring(i * 2, 2), 16);
            }

            return Encoding.UTF8.GetString(bytes);
        }


        public static string MaskString(this object obj, int displayLastCharacter = 2 )
        {
            // A null object becomes "", so the result is never null.
            var value = ToStringOrEmpty(obj);
            string strReturn = value;
            int len = value.Length;

            if (len > displayLastCharacter)
            {
                // Keeps the last characters and pads the rest with stars to the original length:
                // "123456789" with 2 gives "*******89". Text no longer than displayLastCharacter
                // is returned unmasked.
                strReturn = value.Substring(len - displayLastCharacter).PadLeft(len, '*');
            }
            return strReturn;
        }

        public static bool HasEncryptedPrefix(this object obj)
        {
            // Tests whether either of the two marker strings appears anywhere in the text, not
            // only at its start. A null object reads as "".
            return ToStringOrNull(obj, "").Contains("!=enc=!") || ToStringOrNull(obj, "").Contains("!=en2=!");
        }
        #endregion ObjectToString

        #region Path/Url

        public static string ReplaceTemplateUrlByPropertyName(this string strTemplate, object obj)
        {
            // Each {{name}} placeholder is resolved as a property on obj. A dotted name follows
            // only its first two segments, one property and then a property of it. Null values
            // become "". Any failure for one placeholder, such as a missing property or a null
            // parent, is swallowed and leaves that placeholder in the text.
            string[] templateFields = GetFieldNameWithPattern(strTemplate, @"\{{.*?\}}");
            for (var i = 0; i < templateFields.Length; i++)
            {
                try
                {
                    string fieldName = templateFields[i].Replace("{{", "").Replace("}}", "");
                    string objValue = "";
                    if (fieldName.IndexOf(".") > 0)
                    {
                        var splitProps = fieldName.Split('.');
                        var fieldValue = GetPropertyValue<object>(GetPropertyValue<object>(obj, splitProps[0]), splitProps[1]);
                        objValue = fieldValue != null ? fieldValue.ToString() : "";
                    }
                    else
                    {
                        var fieldValue = GetPropertyValue<object>(obj, fieldName);
                        objValue = fieldValue != null ? fieldValue.ToString() : "";
                    }

                    // Every occurrence of the placeholder is replaced at once, so a repeated
                    // placeholder finds nothing left to replace on later passes.
                    strTemplate = strTemplate.Replace("{{" + fieldName + "}}", TrimString(objValue, "-"));

                }
                catch (Exception ex)
                {
                }
            }
            if (IsEmpty(strTemplate))
            {
                strTemplate = "";
            }

            // Runs of hyphens collapse to one, so "{{Name}}--{{Code}}" with Name "a" and Code "b"
            // gives "a-b". An empty value next to a hyphen can still leave a single trailing or
            // leading hyphen.
            strTemplate = Regex.Replace(strTemplate, @"[-]+", "-");

            return TrimString(strTemplate, "");
        }

        /// <summary>
        /// Returns the matched texts, braces included. The lazy pattern splits "{{a}}{{b}}" into
        /// two matches, and a null or empty text gives an empty array.
        /// </summary>
        public static string[] GetFieldNameWithPattern(this string text, string pattern)
        {
            if (IsEmpty(pattern))
            {
                pattern = @"\{{.*?\}}";
            }
            if(IsEmpty(text))
            {
                text = "";
            }
            return Regex.Matches(text.ToString(), pattern).Cast<Match>().Select(m => m.Value).ToArray();
        }
        #endregion Path/Url

        #region Image

        /// <summary>
        ///     http://stackoverflow.com/questions/2182475/how-to-save-an-image-through-c-sharp
        ///     http://stackoverflow.com/questions/1139472/converting-system-drawing-image-to-a-byte-file-c-sharp
        /// </summary>
        public static string FileExtension(this ImageFormat format)
        {
            // Finds the image decoder whose format GUID matches and takes the first pattern from
            // its extension list, so "*.JPG;*.JPEG" gives ".jpg". A format with no decoder makes
            // First throw.
            return ImageCodecInfo.GetImageDecoders().First(x => x.FormatID == format.Guid).FilenameExtension.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries).First().Trim('*').ToLower();
        }

        #endregion Image

        #region Color

        /// <summary>
        /// Reads an OLE colour value, laid out as 0x00BBGGRR, so 255 is pure red.
        /// </summary>
        public static Color ToColor(this int value) => ColorTranslator.FromOle(value);
        

        public static string ToHexString(this Color color)
        {
            // Alpha is dropped, and each channel is written as two uppercase hex digits: red gives
            // "#FF0000".
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        public static string ToHexColorString(this int value) => ToHexString(ToColor(value));
        

        /// <summary>
        /// A null gives "" rather than null.
        /// </summary>
        public static string ToHexColorString(this int? value)
        {
            if (value == null) return "";
            return ToHexString(ToColor(value.Value));
        }

        public static int? ToOleInt(this string value)
        {
            // Accepts only "#RGB" or "#RRGGBB" with hex digits, so named colours give null. "#F00"
            // expands to red and returns 255.
            if (!value.StartsWith("#") || (value.Length != 7 && value.Length != 4) || !value.Substring(1).All(x => "ABCDEF0123456789".IndexOf(char.ToUpper(x)) != -1)) return null;
            var color = ColorTranslator.FromHtml(value);
            return ToOleInt(color);
        }

        /// <summary>
        /// Alpha is not stored in the OLE value.
        /// </summary>
        public static int ToOleInt(this Color color) => ColorTranslator.ToOle(color);
        
        #endregion Color

        #region Linq

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Streams lazily and keeps the first element for each key, in source order, using the
            // key type's default equality.
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
                if (seenKeys.Add(keySelector(element)))
                    yield return element;
        }

        #endregion

        #region Model Helpers

        public static string GetPropertyName<T>(Expression<Func<T>> exp)
        {
           
            // The lambda body must be a member access such as () => obj.Name, which yields "Name";
            // anything else throws InvalidCastException.
            var body = (MemberExpression)exp.Body;
            return body.Member.Name;
        }

        public static string GetPropertyName<TObject, TResult>(Expression<Func<TObject, TResult>> exp)
        {
            return ((MemberExpression)exp.Body).Member.Name;
        }

        public static string GetPropertyName<TObject>(Expression<Func<TObject, object>> exp)
        {
            var body = exp.Body;
            // Returning object boxes value-type members, which wraps them in a Convert node: x =>
            // x.Age arrives as Convert(x.Age). The wrapper is unwrapped, and any other unary node
            // is rejected.
            if (body is UnaryExpression unaryExpression)
            {
                if (unaryExpression.NodeType != ExpressionType.Convert)
                    throw new ArgumentException("Invalid property expression.", nameof(exp));
                body = unaryExpression.Operand;
            }
            return ((MemberExpression) body).Member.Name;
        }

        //https://stackoverflow.com/questions/10992346/get-members-of-object-name-and-member-properties-names
        public static IList<PropertyInfo> GetProperties<T>()
        {
           

            // Returns the public instance properties in a new, modifiable list.
            return new List<PropertyInfo>(typeof(T).GetProperties());
        }

        private static bool IsCustomeClass(PropertyInfo prop)
        {
            // A property whose type's namespace starts with this prefix is treated as a nested
            // model and expanded by GetPropertiesName instead of being listed.
            return prop.PropertyType.Namespace.StartsWith("BRIRITOR.Eclipse");
        }

        public static List<string> GetPropertiesName<T>()
        {
            var objType = typeof(T);
            var props = objType.GetProperties();
            var list = new List<string>();

            // Flattens nested model properties into dotted paths. A type with Name, and with
            // Address whose type in that namespace has Line1, gives ["Name", "Address.Line1"].
            GetPropertiesName(objType, list);
            return list;
        }

        private static void GetPropertiesName(Type type, List<string> result, string parentPropName = null)
        {
            if (result == null) result = new List<string>();

            var allPropsInfo = type.GetProperties();

            foreach (var propInfo in allPropsInfo)
            {
                // parentPropName already ends with "." for nested calls, so plain concatenation
                // forms the path.
                var nestedObjFullName = parentPropName + propInfo.Name;

                if (IsCustomeClass(propInfo))
                {
                    nestedObjFullName = nestedObjFullName + ".";
                    GetPropertiesName(propInfo.PropertyType, result, nestedObjFullName);
                }
                else
                {
                    result.Add(nestedObjFullName);
                }
            }
        }

        public static string GetDisplayName(PropertyInfo prop)
        {
            // Inherited DisplayName attributes count; null when none is present.
            var dpAttrib = prop.GetCustomAttributes(typeof(DisplayNameAttribute), true).FirstOrDefault() as DisplayNameAttribute;
            if (dpAttrib != null)
                return dpAttrib.DisplayName;
            return null;
        }
        public static string GetDisplayName<T>(string propName)
        {
            // Resolves a dotted path such as "Address.Line1" before reading the attribute.
            return GetDisplayName(GetPropertyByNamePath<T>(propName));
        }

        public static PropertyInfo GetPropertyByNamePath<T>(string propPathName)
        {
            
            Type type = typeof(T);
            PropertyInfo propertyInfo = null;
            // Walks one segment at a time, with each property's type becoming the type searched
            // next. Every segment must name a public property, or the next step throws.
            foreach (string part in propPathName.Split('.'))
            {
                propertyInfo = type.GetProperty(part);
                type = propertyInfo.PropertyType;
            }
            return propertyInfo;
        }
        public static bool IsDisplayProperty(PropertyInfo prop)
        {
            var dpAttrib = prop.GetCustomAttributes(typeof(BrowsableAttribute), true).FirstOrDefault() as BrowsableAttribute;
            // A property with no Browsable attribute counts as displayable.
            if (dpAttrib == null) return true;
            return dpAttrib.Browsable;
        }

        public static bool CanDisplay<T>(string propPathName)
        {
            var dpAttrib = GetPropertyByNamePath<T>(propPathName).GetCustomAttributes(typeof(BrowsableAttribute), true).FirstOrDefault() as BrowsableAttribute;
            if (dpAttrib == null) return true;
            return dpAttrib.Browsable;
        }

        /// <summary>
        /// Looks up a public static field, such as an enum member, on T. A missing field or
        /// attribute gives default(TOut) without calling valueSelector.
        /// </summary>
        public static TOut GetAttribute<T, TOut, TAttribute>(string fieldName, Func<TAttribute, TOut> valueSelector)
            where TAttribute : Attribute
        {
            var field = typeof(T).GetField(fieldName, BindingFlags.Public | BindingFlags.Static);

            if (field == null) return default;

            if (field.GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() is not TAttribute attribute) return default;

            return valueSelector(attribute);
        }

        public static string GetDescription<T>(string fieldName)
        {
            var field = typeof(T).GetField(fieldName, BindingFlags.Public | BindingFlags.Static);

            // A missing field gives "", while a field without a Description gives null, so callers
            // can tell the two apart.
            if (field == null) return "";

            if (field.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is not DescriptionAttribute attribute) return null;

            return attribute.Description;
        }

        public static string GetDescription(PropertyInfo prop)
        {
            // Same split as above: a null property gives "", and a missing Description gives null.
            if (prop == null) return "";

            if (prop.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is not DescriptionAttribute attribute) return null;

            return attribute.Description;
        }

        #endregion

        #region Enum

        public static string GetEnumDescription<T>(this T enumerationValue)
        {
            // Calls on a variable of a concrete enum type bind here rather than to the Enum
            // overload, because T matches without boxing. An undefined value such as 99 finds no
            // member and returns "99".
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                var attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs.Length > 0)
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
            }

            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }

        public static string GetEnumDefaultValue<T>(this T enumerationValue)
        {
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));

        
            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                // Returns the DefaultValue attribute's value as text, or null when the member has
                // no such attribute.
                var attrs = memberInfo[0].GetCustomAttributes(typeof(DefaultValueAttribute), false);
                if (attrs.Length > 0)
                    return ((DefaultValueAttribute)attrs[0]).Value.ToString();
                else
                    return null;
            }

            return null;
        }
        public static bool GetEnumSettingPerBranchValue<T>(this T enumerationValue)
        {
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));


            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                // Returns what the attribute's IsAllBranchSetting reports. A member without the
                // attribute, or an undefined value, throws instead of falling back.
                var attrs = memberInfo[0].GetCustomAttributes(typeof(SettingPerBranch), false);
                if (attrs.Length > 0)
                    return ((SettingPerBranch)attrs[0]).IsAllBranchSetting();
            }
            throw new ArgumentException("enumerationValue missing SettingPerBranch attribute", nameof(enumerationValue));
        }

        public static Type GetEnumSettingDataType(this Enum enumerationValue)
        {
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));

            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                // Returns what the attribute's SettingValueDataType gives, or null when it is
                // missing.
                var attrs = memberInfo[0].GetCustomAttributes(typeof(SettingDataType), false);
                if (attrs.Length > 0)
                    return ((SettingDataType)attrs[0]).SettingValueDataType();
            }

            return null;
        }

        public static string GetEnumSettingDataTypeFormat(this Enum enumerationValue)
        {
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));

            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                // Returns the attribute's DataTypeFormat, or null when it is missing.
                var attrs = memberInfo[0].GetCustomAttributes(typeof(SettingDataTypeSaveFormat), false);
                if (attrs.Length > 0)
                    return ((SettingDataTypeSaveFormat)attrs[0]).DataTypeFormat();
            }

            return null;
        }
        public static string GetEnumCategory<T>(this T enumerationValue)
        {
            var type = enumerationValue.GetType();
            if (!type.IsEnum) throw new ArgumentException("enumerationValue must be of Enum type", nameof(enumerationValue));


            var memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo.Length > 0)
            {
                // The first Category attribute wins; without one, the member name is returned.
                var attrs = memberInfo[0].GetCustomAttributes(typeof(CategoryAttribute), false);
                if (attrs.Length > 0)
                    return ((CategoryAttribute)attrs[0]).Category;
            }

            //If we have no category attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }

        #endregion



        #region String
        public static string FirstCharToLower(this string input)
        {
            // Lowers only the first character: "ABC" gives "aBC". null and "" both give "", unlike
            // ToLowerFirstChar, which returns null for null and handles each dotted segment.
            if (IsEmpty(input))
            {
                return "";
            }
            return input.First().ToString().ToLower() + input.Substring(1);
        }
        #endregion

        #region "Ignore Exception"
        /// <summary>
        /// Runs act and discards every exception it throws, so the caller cannot tell whether it
        /// completed.
        /// </summary>
        public static void IgnoreExceptions(Action act)
        {
            try
            {
                act();
            }
            catch
            {
            }
        }
        #endregion"Ignore Exception"

        #region FormatJSON

        /// <summary>
        /// Chooses how FormatJsonFieldValue renders the value text.
        /// </summary>
        public enum JsonDataType
        {
            dtString,
            dtBoolean,
            dtNumeric,
            dtDate
        }

        /// <summary>
        /// Produces one "name":value pair, followed by a comma when requested; the field name is
        /// inserted without escaping.
        /// </summary>
        public static string FormatJsonFieldValue(string sField, string sValue, JsonDataType iJsonDataType, bool AddTrailingSeperator = false)
        {
            string sSeperator = "";
            if (AddTrailingSeperator)
            {
                sSeperator = ",";
            }

            switch (iJsonDataType)
            {
                case JsonDataType.dtString:
                    // The value is escaped by JsonSerializer, and null becomes an empty JSON
                    // string: "Name" with "x" gives "Name":"x".
                    return "\"" + sField + "\":" + JsonSerializer.Serialize(sValue ?? "") + sSeperator;
                case JsonDataType.dtBoolean:
                    // Booleans are written as quoted strings, not JSON literals. Any text other
                    // than "true" in any case, null included, gives "false".
                    return "\"" + sField + "\":\"" + ((sValue.ToBool()) ? "true" : "false") + "\"" + sSeperator;
                case JsonDataType.dtNumeric:
                    // The value is inserted raw without validation, so null or non-numeric text
                    // produces invalid JSON.
                    return "\"" + sField + "\":" + sValue + "" + sSeperator;
                case JsonDataType.dtDate:
                    // Parses with ToDateTime and writes only the date as yyyy-MM-dd. Unparsable
                    // text gives DateTime.MinValue's date, and a null gives an empty string.
                    return "\"" + sField + "\":\"" + ((sValue != null) ? sValue.ToDateTime().ToString("yyyy-MM-dd") : "") + "\"" + sSeperator;
                default:
                    return "";
            }
        }

        public static string CreateJsonError(string sErrorMsg, string sReturnValue, JsonDataType iReturnValueType)
        {
            // ("Bad", "5", dtNumeric) gives
            // {"IsSuccess":"false","ErrorMessage":"Bad","ReturnValue":5}. Only the last pair has
            // no trailing comma.
            return "{" + ExtensionMethods.FormatJsonFieldValue("IsSuccess", "False", ExtensionMethods.JsonDataType.dtBoolean, true) + ExtensionMethods.FormatJsonFieldValue("ErrorMessage", sErrorMsg, ExtensionMethods.JsonDataType.dtString, true) + ExtensionMethods.FormatJsonFieldValue("ReturnValue", sReturnValue, iReturnValueType, false) + "}";
        }

        public static string CreateJsonSuccessMsg(string sReturnValue, JsonDataType iReturnValueType)
        {
            // Same layout, with IsSuccess "true" and an empty ErrorMessage.
            return "{" + ExtensionMethods.FormatJsonFieldValue("IsSuccess", "True", ExtensionMethods.JsonDataType.dtBoolean, true) + ExtensionMethods.FormatJsonFieldValue("ErrorMessage", "", ExtensionMethods.JsonDataType.dtString, true) + ExtensionMethods.FormatJsonFieldValue("ReturnValue", sReturnValue, iReturnValueType, false) + "}";
        }

        public static string AddJsonRecordToArray(string sJsonData, string sJsonRecord)
        {
            // Only "" counts as an empty array body; otherwise records are joined with " , ".
            if (sJsonData == "")
            {
                return sJsonRecord;
            }

            return sJsonData + " , " + sJsonRecord;
        }

        public static string FormatJsonArray(string sJsonRecords)
        {
            // Wraps the joined records in square brackets.
            return "[" + sJsonRecords + "]";
        }
        #endregion FormatJSON

        #region These functions I believe are old legacy functions for RTF formatting first used in the Reinsurance TOW Report

        /// <summary>
        /// Measured in inches, matching GetTextWidth. TrimStringToWidth subtracts it from the
        /// width, while WrapStringToWidth adds it in its overflow test.
        /// </summary>
        private const float conFieldMargin = 0.1f;

        /// <summary>
        /// Removes one character at a time from the end, measuring each time, until the text fits
        /// lWidth minus the margin. A width of 1.0 gives a target of 0.9 inches, and a width at or
        /// below the margin gives "".
        /// </summary>
        public static string TrimStringToWidth(string sText, float lWidth, string sFontname, float lFontSize, bool bFontBold)
        {
            string result = "";

            if ((lWidth - conFieldMargin) > 0)
            {
                string sTemp = sText;
                while (((lWidth - conFieldMargin) < GetTextWidth(sTemp, sFontname, lFontSize, bFontBold)))
                {
                    sTemp = Left(sTemp, sTemp.Length - 1);
                }

                result = sTemp;
            }

            return result;
        }

        /// <summary>
        /// Walks the text one character at a time, remembering the last space. When the segment
        /// since the last break grows wider than lWidth plus the margin, a line break replaces that
        /// space. With no space in the current line, the word is split with a hyphen. lLineCount
        /// starts at 1 and grows once per inserted break.
        /// </summary>
        public static string WrapStringToWidth(string sText, ref long lLineCount, float lWidth, string sFontname, float lFontSize, bool bFontBold)
        {
            string sTemp = sText;

            if ((lWidth - conFieldMargin) <= 0) return "";
            
            bool Done = false;

            int char_loc = 0, last_space = 0, start_loc = 0;
            last_space = 0;
            start_loc = 0;
            lLineCount = 1;
            while (!Done)
            {
                if (Mid(sTemp, char_loc, 1) == " ")
                    last_space = char_loc;

                if ((lWidth + conFieldMargin) < GetTextWidth(Mid(sTemp, start_loc, char_loc - start_loc + 1), sFontname, lFontSize, bFontBold))
                {
                    if (last_space > start_loc)
                    {
                        // The space itself is dropped, and the rest of the text moves to the next
                        // line. The index arithmetic that follows counts Environment.NewLine as
                        // two characters.
                        sTemp = Left(sTemp, last_space) + Environment.NewLine + Right(sTemp, sTemp.Length - (last_space) - 1);
                        char_loc = last_space + 2;
                        last_space = char_loc - 1;
                        start_loc = char_loc;
                        lLineCount++;
                    }
                    else
                    {
                        // With no space to break at, a hyphen and a line break are inserted two
                        // characters before the overflowing character, so those characters move to
                        // the next line.
                        sTemp = Left(sTemp, char_loc - 2) + "-" + Environment.NewLine + Mid(sTemp, char_loc - 2, sTemp.Length);
                        char_loc = char_loc - 2;
                        last_space = char_loc - 1;
                        start_loc = char_loc;
                        lLineCount++;
                    }

                }
                else
                    char_loc++;

                // The loop ends only once char_loc has moved past the end of the possibly
                // lengthened text.
                if (char_loc > sTemp.Length)
                {
                    Done = true;
                }

            }

            return sTemp;
        }

        /// <summary>
        /// Measures the text in inches on the screen's graphics surface with the given font and
        /// optional bold style. MeasureString includes some padding, and both the font and the
        /// graphics are disposed at the end of their scopes.
        /// </summary>
        public static float GetTextWidth(string sText, string sFontname, float lFontSize, bool bFontBold)
        {
            float result = -1;
            using Font font = bFontBold ? new Font(sFontname, lFontSize, FontStyle.Bold) : new Font(sFontname, lFontSize);

            using (Graphics test = Graphics.FromHwnd(IntPtr.Zero))
            {
                test.PageUnit = GraphicsUnit.Inch;
                result = test.MeasureString(sText, font).Width;
            }

            return result;
        }

        #endregion


        #region FormatTitleCase

        public static string FormatTitleCase(string sStr)
        {
            // IsNullOrEmpty trims, so whitespace-only input also returns "".
            if (IsNullOrEmpty(sStr))
            {
                return "";
            }

            // Lowercases everything and then capitalises the first character and any character
            // that follows a space. Other separators do not start a word, so "north-west road"
            // gives "North-west Road", unlike ToProperCase, which splits on every non-word
            // character.
            sStr = sStr.ToLower();
            char[] temp = sStr.ToCharArray();
            if (temp.Length >= 1 && char.IsLower(temp[0]))
                temp[0] = char.ToUpper(temp[0]);
            for (int i = 1; i < temp.Length; i++)
                if (temp[i - 1] == ' ' && char.IsLower(temp[i]))
                    temp[i] = char.ToUpper(temp[i]);
            return new string(temp);
        }

        #endregion FormatTitleCase

        #region JWT

        public static T GetValueFromClaim<T>(IEnumerable<Claim> claims, string type, T defaultValue = default(T))
        {
            var result = defaultValue;
                
            // Takes the first claim whose type matches, ignoring case under the current culture.
            var claim = claims.FirstOrDefault(a => a.Type.Equals(type, StringComparison.CurrentCultureIgnoreCase));

            if(claim != null)
            {
                // Convert.ChangeType parses with the current culture, so "42" becomes 42 for int.
                // Text that does not convert throws, and a nullable T such as int? is not
                // supported. When no claim matches, defaultValue is returned.
                return (T)Convert.ChangeType(claim.Value, typeof(T));
            }
            return result;
        }

        #endregion

        #region Pdf

        /// <summary>
        ///     To remove illegal characters for file name. For example full colon character(:) in
        /// </summary>
        public static string RemoveIllegalCharactersForFileName(this string fileName)
        {
            // The invalid set comes from the running platform. On Windows it includes ':', '*' and
            // '?', so "Report: Q1?.pdf" becomes "Report Q1.pdf". A null fileName throws at the
            // first Replace.
            var illegal = Path.GetInvalidFileNameChars();

            foreach (var charToRemove in illegal)
                fileName = fileName.Replace(charToRemove.ToString(), "");

            return fileName;
        }

        #endregion
    }
}
