/*
 * Turns a string into a digit code that describes how it sounds, following the Cologne phonetics
 * scheme, through the ToPhoneticCode extension method. Each call creates a new ColognePhonetics
 * instance for one input, so no state is shared between calls. Translate splits the text at
 * hyphens and spaces, strips and upper-cases each part and runs it through a replacement table. It
 * then codes each letter to digits by looking at its neighbours, joins the part codes, and
 * collapses repeated digits while dropping every zero after the first output digit.
 */
using System.Linq;

namespace de.galmenex.services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public static class Phonetic
    {
        /// <summary>
        /// Null or empty input returns an empty string and never reaches ColognePhonetics, whose
        /// Translate needs non-empty text.
        /// </summary>
        public static string ToPhoneticCode(this string value)
        {
            // empty
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return new ColognePhonetics(value).Translate();
        }

        /// <summary>
        /// Holds one input text; Translate overwrites _rawTextArray and edits that array in place,
        /// so it is meant to run once per instance.
        /// </summary>
        private class ColognePhonetics
        {
            /// <summary>
            /// Filled by Translate from SplitRawText; Preprocessing rewrites its entries in place
            /// and returns the same array object.
            /// </summary>
            private string[] _rawTextArray;
            private readonly string _rawText;

            /// <summary>
            /// Maps a key to its replacement string; ReplaceCharacters applies every entry with a
            /// plain String.Replace over the whole text, so each entry works on the output of the
            /// ones before it.
            /// </summary>
            private readonly Dictionary<string, string> _matchTablePhoneticCharacters = new Dictionary<string, string>()
            {
                {
                    "ß", "SS"
                },
                {
                    "ä", "ae"
                },
                {
                    "ö", "oe"
                },
                {
                    "ü", "ue"
                },
                {
                    "ph", "f"
                },
                {
                    "v", "f"
                },
                {
                    "w", "f"
                },
                {
                    "j", "i"
                },
                {
                    "y", "i"
                },
                // upper chars
                {
                    "Ä", "Ae"
                },
                {
                    "Ö", "Oe"
                },
                {
                    "Ü", "Ue"
                },
                {
                    "Ph", "F"
                },
                {
                    "V", "F"
                },
                {
                    "W", "F"
                },
                {
                    "J", "I"
                },
                {
                    "Y", "I"
                },
            };

            public ColognePhonetics(string text)
            {
                _rawText = text;
            }

            /// <summary>
            /// Replacements are case-sensitive string matches, and text that contains no key comes
            /// back unchanged.
            /// </summary>
            private string ReplaceCharacters(string text)
            {
                string returnText = text;

                foreach (KeyValuePair<string, string> characters in _matchTablePhoneticCharacters)
                {
                    returnText = returnText.Replace(characters.Key, characters.Value);
                }

                return returnText;
            }

            // Umsetzungsvorschrift des Algorithmus nach http://de.wikipedia.org/wiki/Kölner_Phonetik
            public string Translate()
            {
                // Entfernen unnoetiger Zeichen
                _rawTextArray = SplitRawText(_rawText);

                // 2. Transkodierung der Eingabezeichenfolge anhand der Codetabelle
                //  a) ß => ss, ä => ae, ö => oe, ü => ue,  ph => f;
                //  b) v, w => f; j, y => i;
                var preprocessTextArray = Preprocessing(_rawTextArray);

                // 3. Codierung gemäss Codetabelle
                var processText = string.Empty;
                // A part left empty by the split, such as the one between two spaces in a row,
                // codes to an empty string and adds nothing.
                foreach (string text in preprocessTextArray)
                {
                    // Part codes are joined with no separator, so the cleanup also merges equal
                    // digits across part boundaries.
                    processText += Processing(text);
                }

                // 4. Endbereinigung
                return EraseAllButOneZeros(processText);
            }

            /// <summary>
            /// Returns null for empty text, which Preprocessing cannot handle; ToPhoneticCode keeps
            /// empty input away from here.
            /// </summary>
            private static string[] SplitRawText(string rawText)
            {
                if (string.IsNullOrEmpty(rawText))
                {
                    return null;
                }

                // Each word of a name such as "Hans-Peter" becomes its own part, and adjacent
                // separators yield empty parts.
                return rawText.Split(new char[] { '-', ' ' });
            }

            // 2. Transkodierung der Eingabezeichenfolge anhand der Codetabelle
            //  a) ß => ss, ä => ae, ö => oe, ü => ue,  ph => f;
            //  b) v, w => f; j, y => i;
            private string[] Preprocessing(string[] rawTextArray)
            {
                for (int i = 0; i < rawTextArray.Length; i++)
                {
                    // Each part keeps only a-z, A-Z, äöüÄÖÜ and ß, is upper-cased with the
                    // invariant culture, and then goes through the table, so "Meyer" becomes
                    // "MEYER" and then "MEIER".
                    string value = rawTextArray[i];

                    // Remove all no alphabatical characters
                    value = Regex.Replace(value, "[^a-zA-ZäöüÄÖÜß]", string.Empty).ToUpper(CultureInfo.InvariantCulture);

                    // Replace characters
                    value = ReplaceCharacters(value);

                    rawTextArray[i] = value;
                }
                return rawTextArray;
            }

            // 3. Codierung gemäss Codetabelle
            private static string Processing(string preText)
            {
                string code = string.Empty;

                string currentCode = string.Empty;

                // For "MEIER" the loop yields 6, 0, 0, 0, 7, giving "60007", which the final
                // cleanup turns into "67".
                for (int i = 0; i < preText.Length; i++)
                {
                    char currentChar = preText[i];
                    // At the edges, the previous and next characters default to lower-case 'a',
                    // which matches none of the upper-case tests below, so a first or last letter
                    // is coded as if it had no neighbour on that side.
                    char previousChar = i > 0 ? preText[i - 1] : 'a';
                    char nextChar = i < preText.Length - 1 ? preText[i + 1] : 'a';

                    switch (currentChar)
                    {
                        // Vowels code as 0. Most of these zeros vanish in the cleanup, but they
                        // still keep equal consonant codes apart: "BOB" gives "101", which ends as
                        // "11".
                        case 'A':
                        case 'E':
                        case 'I':
                        case 'J':
                        case 'O':
                        case 'U':
                        case 'Y':
                            currentCode = "0";
                            break;
                        case 'B':
                            currentCode = "1";
                            break;
                        case 'D':
                        case 'T':
                            // 8 before CSZ, otherwise 2
                            if (nextChar == 'C' || nextChar == 'S' || nextChar == 'Z')
                            {
                                currentCode = "8";
                            }
                            else
                            {
                                currentCode = "2";
                            }
                            break;
                        // Before H, P codes 3 like F, and otherwise 1 like B; the H then falls to
                        // default and adds nothing.
                        case 'P':
                            currentCode = nextChar == 'H' ? "3" : "1";
                            break;
                        case 'F':
                        case 'V':
                        case 'W':
                            currentCode = "3";
                            break;
                        case 'G':
                        case 'K':
                        case 'Q':
                            currentCode = "4";
                            break;
                        case 'L':
                            currentCode = "5";
                            break;
                        case 'M':
                        case 'N':
                            currentCode = "6";
                            break;
                        case 'R':
                            currentCode = "7";
                            break;
                        case 'S':
                        case 'Z':
                            currentCode = "8";
                            break;
                        // The two-digit "48" is treated as two separate digits in the cleanup, so
                        // a following S, coded 8, merges into it.
                        case 'X':
                            // is X asked by a C, or its own code
                            currentCode = previousChar == 'C' || previousChar == 'K' || previousChar == 'Q' ? "8" : "48";
                            break;
                        case 'C':
                            // Beginning
                            if (i == 0)
                            {
                                // At the start of a part, "CARL" codes its C as 4, while "CELL"
                                // codes it as 8.
                                currentCode = new[] { 'A', 'H', 'K', 'L', 'O', 'Q', 'R', 'U', 'X' }.Contains(nextChar) ? "4" : "8";
                            }
                            else
                            {
                                // Not A H K O Q U X after S Z
                                var nextCharsFor4 = new[] { 'A', 'H', 'K', 'O', 'Q', 'U', 'X' };
                                var previousCharsFor8 = new[] { 'S', 'Z' };

                                // "ACHT" codes its C as 4 because H follows and A precedes.
                                // "SCHULE" codes its C as 8 because S precedes, giving "880050"
                                // and, after cleanup, "85".
                                if (nextCharsFor4.Contains(nextChar) && !previousCharsFor8.Contains(previousChar))
                                {
                                    currentCode = "4";
                                }
                                else
                                {
                                    // After S or Z, or not before A H K O Q U X, it codes as 8.
                                    currentCode = "8";
                                }
                            }
                            break;
                        // Default catches H and every other character not listed above, including
                        // lower-case letters, and adds nothing.
                        default:
                            // H codes as nothing
                            currentCode = string.Empty;
                            break;
                    }

                    // Codes are appended letter by letter without merging; repeated digits are
                    // left for EraseAllButOneZeros.
                    code += currentCode;
                }

                return code;
            }

            // 4. Endbereinigung
            private string EraseAllButOneZeros(string text)
            {
                string newText = string.Empty;

                // previous holds the last input character, not the last kept one, and starts as
                // '\0' so the first character always differs from it. A dropped zero therefore
                // still separates equal digits, as in "101" becoming "11".
                char previous = '\0';
                foreach (var chr in text)
                {
                    if (chr != previous && (chr != '0' || newText.Length == 0))
                    {
                        newText += chr.ToString();
                    }
                    // Runs of equal digits shrink to one, and a '0' is kept only at the start:
                    // "00102" becomes "012".
                    previous = chr;
                }
                return newText;
            }
        }
    }
}
