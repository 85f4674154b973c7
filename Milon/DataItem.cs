/*
 * Holds one dictionary entry and moves it between three forms: a clsWord read from XML, through
 * FromWord, and a binary record in a stream, through SaveToStream and LoadFromStream. The record
 * is framed by the strings "abba" and "baab". The key, the translation and every variation pass
 * through EncryptDecrypt with a caller-supplied key, so a record must be loaded with the same key
 * it was saved with. LoadFromStream reads the fields in exactly the order SaveToStream writes
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Milon
{
    class DataItem
    {
        private int pIndex;
        private string pKey;
        private PartOfSpeech pPartOfSpeech;
        private string pTranslation;
        private Languages pSourceLanguage;
        private Languages pDestinationLanguage;
        /// <summary>
        /// Starts empty, and LoadFromStream appends to it, so loading twice into the same instance
        /// accumulates variations.
        /// </summary>
        private List<string> pVariations = new List<string>();

        public int Index
        {
            // Negative values are ignored, so loading a negative stored index leaves the previous
            // value in place.
            get { return pIndex; } set { if (value >= 0) { pIndex = value; } }
        }
        public string Key
        {
            get { return pKey; } set { pKey = value; }
        }
        public PartOfSpeech PartOfSpeech
        {
            get { return pPartOfSpeech; } set { pPartOfSpeech = value; }
        }
        public string Translation
        {
            get { return pTranslation; } set { pTranslation = value; }
        }
        public Languages SourceLanguage
        {
            get { return pSourceLanguage; } set { pSourceLanguage = value; }
        }
        public Languages DestinationLanguage
        {
            get { return pDestinationLanguage; } set { pDestinationLanguage = value; }
        }
        public List<string> Variations
        {
            get { return pVariations; } set { pVariations = value; }
        }

        /// <summary>
        /// Copies a clsWord into this entry and returns true, or returns false when anything
        /// throws, such as a null word or a null part-of-speech or variations string; fields
        /// assigned before the failure keep their new values.
        /// </summary>
        public bool FromWord(clsWord InWord)
        {
            try
            {
                Key = InWord.Key;

                // The part-of-speech text is split on commas, and each piece is matched after its
                // parentheses are removed. Each piece overwrites PartOfSpeech, so the last piece
                // decides: for "(n.),v." the pieces give Noun and then EnglishVerb, so the result
                // is EnglishVerb. A piece with a space, such as " v.", matches no case and yields
                // None.
                string[] s = InWord.PartOfSpeach.Split(',');

                foreach (string p in s)
                {
                    switch (p.Replace("(", "").Replace(")", ""))
                    {
                        case "n.":
                            PartOfSpeech = PartOfSpeech.Noun;
                            break;
                        case "v.":
                            PartOfSpeech = PartOfSpeech.EnglishVerb;
                            break;
                        case "adj.":
                            PartOfSpeech = PartOfSpeech.Adjective;
                            break;
                        case "ז":
                            PartOfSpeech = PartOfSpeech.Male;
                            break;
                        case "נ":
                            PartOfSpeech = PartOfSpeech.Female;
                            break;
                        case "פ":
                            PartOfSpeech = PartOfSpeech.HebrewVerb;
                            break;
                        case "פ&quot;&quot;י":
                            PartOfSpeech = PartOfSpeech.P_Yud;
                            break;
                        case "פ&quot;&quot;ע":
                            PartOfSpeech = PartOfSpeech.P_Aien;
                            break;
                        case "מ&quot;&quot;ג":
                            PartOfSpeech = PartOfSpeech.M_Gemmel;
                            break;
                        case "ר&quot;&quot;ת":
                            PartOfSpeech = PartOfSpeech.R_T;
                            break;
                        case "תה&quot;&quot;פ":
                            PartOfSpeech = PartOfSpeech.Te_P;
                            break;
                        case "ז&quot;&quot;ר":
                            PartOfSpeech = PartOfSpeech.Z_R;
                            break;
                        case "מ&quot;&quot;ש":
                            PartOfSpeech = PartOfSpeech.M_S;
                            break;
                        case "מ&quot;&quot;ק":
                            PartOfSpeech = PartOfSpeech.M_Kuf;
                            break;
                        case "ז&quot;&quot;נ":
                            PartOfSpeech = PartOfSpeech.Z_N;
                            break;
                        case "תו&quot;&quot;ז":
                            PartOfSpeech = PartOfSpeech.T_Z;
                            break;
                        case "מ&quot;&quot;י":
                            PartOfSpeech = PartOfSpeech.M_Y;
                            break;
                        // Any unrecognised piece, including an empty one, resets the value to None
                        // even if an earlier piece matched.
                        default: PartOfSpeech = PartOfSpeech.None;
                            break;
                    }
                }

                Translation = InWord.Translation;

                // A language code other than "he" or "en" leaves both language fields unchanged.
                if (InWord.Lan == "he")
                {
                    SourceLanguage = Languages.Hebrew;
                    DestinationLanguage = Languages.English;
                }
                else if (InWord.Lan == "en")
                {
                    SourceLanguage = Languages.English;
                    DestinationLanguage = Languages.Hebrew;
                }

                Variations = new List<string>();

                // Split always yields at least one element, so an empty variations string gives
                // one empty entry and "a|b" gives two.
                string[] strings = InWord.Veriations.Split('|');
                foreach (string v in strings)
                    Variations.Add(v);

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// The BinaryWriter is not disposed, which leaves the stream open for more records. Strings
        /// are written length-prefixed, and the count comes before the variations so the reader
        /// knows how many to read.
        /// </summary>
        public void SaveToStream(Stream stream, string encodingKey)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write("abba");
            writer.Write(Index);
            writer.Write(EncodeString(Key, encodingKey));
            writer.Write((Int32)PartOfSpeech);
            writer.Write(EncodeString(Translation, encodingKey));
            writer.Write((Int32)SourceLanguage);
            writer.Write((Int32)DestinationLanguage);
            writer.Write(Variations.Count());
            for (int i = 0; i < Variations.Count(); i++)
            {
                writer.Write(EncodeString(Variations[i], encodingKey));
            }
            writer.Write("baab");
        }

        /// <summary>
        /// Reads one record from the stream's current position and stops just after its closing
        /// marker, so callers can read records back to back. A missing opening or closing marker
        /// throws, which signals a misaligned position or a damaged record.
        /// </summary>
        public void LoadFromStream(Stream stream, string encodingKey)
        {
            BinaryReader reader = new BinaryReader(stream);
            string s = reader.ReadString();
            if (s != "abba") throw new Exception();
            Index = reader.ReadInt32();
            Key = DecodeString(reader.ReadString(), encodingKey);
            PartOfSpeech = (PartOfSpeech)reader.ReadInt32();
            Translation = DecodeString(reader.ReadString(), encodingKey);
            SourceLanguage = (Languages)reader.ReadInt32();
            DestinationLanguage = (Languages)reader.ReadInt32();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Variations.Add(DecodeString(reader.ReadString(), encodingKey));
            }
            s = reader.ReadString();
            if (s != "baab") throw new Exception();
        }

        private string EncodeString(string InputString, string key)
        {
            // EncryptDecrypt returns an empty string when encoding or decoding throws, so bad
            // input is stored or loaded as empty text rather than failing.
            return EncryptDecrypt.Encode(InputString, key);
        }

        private string DecodeString(string InputString, string key)
        {
            return EncryptDecrypt.Decode(InputString, key);
        }
    }
}
