using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace ChromaCode.Extensions {
    internal static class XMLExtensions {

        /// <summary>
        /// Returns a string value from a xelement attribute.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="valueName">Name of the attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public static string GetAttributeStringValue(this XElement element, string valueName, string defaultValue) {
            // A missing element or attribute yields the default, which may be null.
            string retValue = defaultValue;
            if (element != null) {
                var xAtr = element.Attributes().Where(x => x.Name == valueName).FirstOrDefault();
                if (xAtr != null) {
                    retValue = xAtr.Value;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns an int value from a xelement attribute.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="valueName">Name of the attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public static int GetAttributeIntValue(this XElement element, string valueName, int defaultValue) {
            int retValue = defaultValue;
            if (element != null) {
                var xAtr = element.Attributes().Where(x => x.Name == valueName).FirstOrDefault();
                if (xAtr != null) {
                    int parsedValue;
                    // Unparsable text keeps the default.
                    if (int.TryParse(xAtr.Value, out parsedValue)) {
                        retValue = parsedValue;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns a brush value from a xelement attribute.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="valueName">Name of the attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public static Brush GetAttributeBrushValue(this XElement element, string valueName, Brush defaultValue) {
            Brush retValue = defaultValue;
            if (element != null) {
                var xAtr = element.Attributes().Where(x => x.Name == valueName).FirstOrDefault();
                if (xAtr != null) {
                    try {
                        var converter = new BrushConverter();
                        // Values are lower-cased before conversion, so names such as "Red" and hex
                        // strings both parse.
                        retValue = converter.ConvertFromString(xAtr.Value.ToLower()) as System.Windows.Media.Brush;
                    } catch (Exception) {
                        // An unrecognised colour becomes black, not the supplied default.
                        retValue = System.Windows.Media.Brushes.Black;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns a bool value from a xelement attribute.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="valueName">Name of the attribute.</param>
        /// <param name="defaultValue">The default value.</param>
        public static bool GetAttributeBoolValue(this XElement element, string valueName, bool defaultValue) {
            bool retValue = defaultValue;
            if (element != null) {
                var xAtr = element.Attributes().Where(x => x.Name == valueName).FirstOrDefault();
                if (xAtr != null) {

                    // Recognises true/t/1 and false/f/0 in any case; other text keeps the default.
                    switch (xAtr.Value.ToLower()) {
                        case "true":
                        case "t":
                        case "1":
                            retValue = true;
                            break;
                        case "false":
                        case "f":
                        case "0":
                            retValue = false;
                            break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Gets a space separated list of values between element tags - ie. Red Blue Green.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="childElementName">Name of the child element.</param>
        public static List<string> GetElementValueStringList(this XElement element, string childElementName) {
            var valueList = new List<string>();

            if (element != null) {
                // Takes the first matching descendant at any depth, not only a direct child.
                var descendant = element.Descendants().Where(x => x.Name == childElementName).FirstOrDefault();
                if (descendant != null) {
                    string text = descendant.Value;
                    // Line breaks separate values as spaces do.
                    text = text.Replace("\r\n", " ");
                    text = text.Replace("\n", " ");
                    text = text.Replace("\r", " ");
                    var strArr = text.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    valueList.AddRange(strArr);
                }
            }
            return valueList;
        }
        public static List<char> GetElementValueCharacterList(this XElement element, string childElementName) {
            var valueList = new List<char>();

            if (element != null) {
                var descendant = element.Descendants().Where(x => x.Name == childElementName).FirstOrDefault();
                if (descendant != null) {
                    string text = descendant.Value;
                    text = text.Replace("\r\n", " ");
                    text = text.Replace("\n", " ");
                    text = text.Replace("\r", " ");
                    var strArr = text.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    char charValue;
                    foreach (var str in strArr) {
                        // Entries longer than one character are silently dropped, and a space
                        // itself cannot be listed.
                        if (char.TryParse(str, out charValue)) {
                            valueList.Add(charValue);
                        }
                    }
                }
            }
            return valueList;
        }

        public static string GetChildElementStringValue(this XElement element, string valueName) {
            string retValue = string.Empty;

            if (element != null) {
                // Only direct children are searched, unlike the list readers above.
                var childElement = element.Elements().Where(x => x.Name == valueName).FirstOrDefault();
                if (childElement != null) {
                    retValue = childElement.Value;
                }
            }
            return retValue;

        }
    }
}
