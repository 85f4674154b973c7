/*
 * Carries one word, read from an XML element's attributes as plain strings, and builds the
 * combined key used to index entries.
 */
using System;
using System.Xml.Linq;

namespace Milon
{
    class clsWord
    {
        public string Index { get; set; }
        public string Original { get; set; }
        public string Translation { get; set; }
        public string Lan { get; set; }
        public string Veriations { get; set; }
        public string PartOfSpeach { get; set; }
        public string Key{
            get{
                // Joins the index and the part of speech with a space, so the same word with
                // different parts of speech gets distinct keys; for example, "run" and "v." give
                // "run v.".
                return Index + " " + PartOfSpeach;
            }
        }
        public string Display{
            get{
                return Index + " " + PartOfSpeach + "( " + Veriations + " ) :\n" + Translation;
            }
        }
        public static clsWord FromXElement(XElement InputElement)
        {
            clsWord result = new clsWord();

            try
            {
                // Attribute returns null when an attribute is missing, so reading .Value throws
                // and the method returns null instead of a partly filled word.
                result.Index = InputElement.Attribute("k").Value;
                result.Lan = InputElement.Attribute("lang").Value;
                result.Original = InputElement.Attribute("Origenal").Value;
                result.PartOfSpeach = InputElement.Attribute("Part").Value;
                result.Translation = InputElement.Attribute("Tran").Value;
                result.Veriations = InputElement.Attribute("Ver").Value;

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
