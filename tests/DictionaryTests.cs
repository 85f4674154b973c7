/*
 * Tests the dictionary file format and its helpers, using a temporary folder per test and
 * read-only file streams. The first two tests build a dictionary file and then load it. One saves
 * the shipped File.fm to media.fm under the key "Eldarex Mobile", and the other converts an XML
 * list with OpenXML. Each then points _MyDicFile at a second stream so FindAll and FindOne can
 * read entries. The remaining tests cover single entries, a malformed stream and the string coder.
 */
using System;
using System.IO;
using Xunit;

namespace Milon.Tests
{
    public class DictionaryTests
    {
        internal static string NewFolder()
        {
            // A GUID name keeps runs apart. The folders are never removed afterward.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static FileStream Open(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read);
        }

        [Fact]
        public void FirstRunReencodesTheShippedFileAndLooksUpWords()
        {
            // As Window_Loaded, ChangeEncoding and the background worker do it.
            string dir = NewFolder();
            // File.fm must be present in the test output folder for this copy to work.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "File.fm"), dir + "\\File.fm");
            LangDictionary first = new LangDictionary();
            first.Load("Eldarex Mobile", Open(dir + "\\File.fm"));
            first.Save("Eldarex Mobile", Open(dir + "\\File.fm"),
                new FileStream(dir + "\\media.fm", FileMode.Create, FileAccess.Write));

            LangDictionary dic = new LangDictionary();
            // A fresh dictionary reads media.fm with its own default _EncodingKey, which must
            // match the key Save wrote with.
            dic.Load(dic._EncodingKey, Open(dir + "\\media.fm"));
            // Load and lookups use separate streams onto media.fm. Lookups read through
            // _MyDicFile, which is closed at the end.
            dic._MyDicFile = Open(dir + "\\media.fm");

            // Each key carries its part-of-speech marker after the word, and the three matches for
            // "ap" come back in sorted order.
            Assert.Equal(new[] { "apple n.", "apply (v.)", "apt adj." }, dic.FindAll("ap"));
            DataItem di = dic.FindOne("apply (v.)");
            Assert.Equal("יִשֵּׂם", di.Translation);
            Assert.Equal(PartOfSpeech.EnglishVerb, di.PartOfSpeech);
            Assert.Equal(new[] { "applied", "applying" }, di.Variations);
            Assert.Empty(dic.FindAll("zz"));
            dic._MyDicFile.Close();
        }

        [Fact]
        public void OpenXMLWritesEachKeyOnceInTheShippedEncoding()
        {
            string dir = NewFolder();
            // "cat" appears twice, and the second entry has the translation "again".
            File.WriteAllText(dir + "\\words.xml",
                "<AllItems>" +
                "<i k=\"cat\" lang=\"en\" Origenal=\"cat\" Part=\"n.\" Tran=\"חָתוּל\" Ver=\"cats\"/>" +
                "<i k=\"car\" lang=\"en\" Origenal=\"car\" Part=\"n.\" Tran=\"מְכוֹנִית\" Ver=\"cars\"/>" +
                "<i k=\"cat\" lang=\"en\" Origenal=\"cat\" Part=\"n.\" Tran=\"again\" Ver=\"\"/>" +
                "</AllItems>");
            new LangDictionary().OpenXML(dir + "\\words.xml",
                new FileStream(dir + "\\out.fm", FileMode.Create, FileAccess.ReadWrite));

            using (BinaryReader reader = new BinaryReader(Open(dir + "\\out.fm")))
                Assert.Equal(2L, reader.ReadInt64());
            LangDictionary dic = new LangDictionary();
            dic._EncodingKey = "Eldarex Mobile";
            dic.Load("Eldarex Mobile", Open(dir + "\\out.fm"));
            dic._MyDicFile = Open(dir + "\\out.fm");
            Assert.Equal(new[] { "car n.", "cat n." }, dic.FindAll("ca"));
            // The first cat's translation survives, so the first occurrence of a key wins.
            Assert.Equal("חָתוּל", dic.FindOne("cat n.").Translation);
            dic._MyDicFile.Close();
        }

        [Fact]
        public void FromWordReadsMarkersLanguagesAndVariations()
        {
            DataItem di = new DataItem();
            // "(v.)" maps to EnglishVerb, Lan "en" makes English the source and Hebrew the
            // destination, and Veriations splits on '|'.
            Assert.True(di.FromWord(new clsWord { Index = "go", Lan = "en", PartOfSpeach = "(v.)", Translation = "הָלַךְ", Veriations = "went|gone" }));
            Assert.Equal(PartOfSpeech.EnglishVerb, di.PartOfSpeech);
            Assert.Equal(Languages.English, di.SourceLanguage);
            Assert.Equal(Languages.Hebrew, di.DestinationLanguage);
            Assert.Equal(new[] { "went", "gone" }, di.Variations);

            di.FromWord(new clsWord { Index = "ילדה", Lan = "he", PartOfSpeach = "נ", Translation = "girl", Veriations = "" });
            Assert.Equal(PartOfSpeech.Female, di.PartOfSpeech);
            Assert.Equal(Languages.Hebrew, di.SourceLanguage);
            Assert.Equal(Languages.English, di.DestinationLanguage);

            di.FromWord(new clsWord { Index = "red", Lan = "en", PartOfSpeach = "adj.", Translation = "", Veriations = "" });
            Assert.Equal(PartOfSpeech.Adjective, di.PartOfSpeech);
            di.FromWord(new clsWord { Index = "x", Lan = "en", PartOfSpeach = "xyz", Translation = "", Veriations = "" });
            // An unknown marker gives None rather than failing. A null word makes FromWord return
            // false.
            Assert.Equal(PartOfSpeech.None, di.PartOfSpeech);

            Assert.False(new DataItem().FromWord(null));
        }

        [Fact]
        public void LoadFromStreamRefusesABrokenMarker()
        {
            MemoryStream stream = new MemoryStream();
            // BinaryWriter writes a length-prefixed string, which does not form a valid entry, so
            // LoadFromStream must throw.
            new BinaryWriter(stream).Write("abbx");
            stream.Position = 0;
            Assert.ThrowsAny<Exception>(() => new DataItem().LoadFromStream(stream, "Eldarex Mobile"));
        }

        [Fact]
        public void EncodeThenDecodeNeedsTheSameKey()
        {
            string encoded = EncryptDecrypt.Encode("שָׁלוֹם עולם", "Eldarex Mobile");
            Assert.Equal("שָׁלוֹם עולם", EncryptDecrypt.Decode(encoded, "Eldarex Mobile"));
            // Decoding with a different key must not recover the original text.
            Assert.NotEqual("שָׁלוֹם עולם", EncryptDecrypt.Decode(encoded, "12345678"));
        }
    }
}
