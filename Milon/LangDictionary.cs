/*
 * Keeps a sorted map from each entry key to the byte offset of its record in a binary dictionary
 * file, which holds an Int64 record count followed by DataItem records. OpenXML builds such a file
 * from XML, and Load indexes an existing one; both fill the map. FindAll reads every record whose
 * key starts with the search text from _MyDicFile into a cache. FindOne looks only in that cache,
 * so it finds nothing until FindAll has run. Save copies the mapped records into a new file,
 * re-encoded with _EncodingKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Milon
{
    public class LangDictionary
    {
        public FileStream _MyDicFile;
        SortedDictionary<string, long> _MyDictionary = new SortedDictionary<string, long>();
        List<DataItem> _FindResult = new List<DataItem>();
        public string _EncodingKey;

        public LangDictionary()
        {
            // Records saved with this key decode correctly only with the same key.
            _EncodingKey = BrileDex.Authentication.GetSerialNumber(2);
        }

        public void OpenXML(string XMLFileName, FileStream file)
        {
            try
            {
                XDocument xd = XDocument.Load(XMLFileName);
                BinaryWriter writer = new BinaryWriter(file);
                Int64 count = 0;
                // A zero count is written first as a placeholder and overwritten once the number
                // of stored entries is known.
                writer.Write(count);

                // Descendants() walks every element nested under AllItems, not only its direct
                // children.
                foreach (XElement element in xd.Descendants("AllItems").Descendants())
                {
                    clsWord myWord = clsWord.FromXElement(element);
                    // The offset is taken before the record is written, so it points at the
                    // record's opening marker.
                    long filePos = file.Position;

                    DataItem di = new DataItem();
                    di.FromWord(myWord);
                    di.Index = _MyDictionary.Count;
                    // For duplicate keys the first occurrence wins; later ones are not mapped,
                    // written or counted.
                    if (!_MyDictionary.ContainsKey(di.Key))
                    {
                        _MyDictionary.Add(di.Key, filePos);
                        di.SaveToStream(file, "Eldarex Mobile");
                        count++;
                    }
                }
                writer.Seek(0, SeekOrigin.Begin);
                writer.Write(count);
                // The stream is closed on success and on failure, so the caller cannot reuse it.
                file.Close();
            }
            catch (Exception)
            {
                file.Close();
                throw;
            }
        }

        internal List<string> FindAll(string WordToFind)
        {
            try
            {
                _FindResult.Clear();
                List<string> s = new List<string>();
                // Keys come out in sorted order, so the returned list and the cache are sorted
                // too; StartsWith here compares culture-sensitively.
                foreach (string v in _MyDictionary.Keys)
                {
                    if (v.StartsWith(WordToFind))
                    {
                        Int64 i = _MyDictionary[v];
                        _MyDicFile.Seek(i, SeekOrigin.Begin);
                        DataItem di = new DataItem();
                        di.LoadFromStream(_MyDicFile, _EncodingKey);
                        _FindResult.Add(di);
                        s.Add(v);
                    }
                }
                return s;
            }
            catch (Exception)
            {
                // On any error the caller gets an empty list, though the cache may still hold
                // entries read before the failure.
                return new List<string>();
            }
        }

        internal DataItem FindOne(string WordToFind)
        {
            try
            {
                foreach (DataItem d in _FindResult)
                {
                    if (WordToFind == d.Key) return d;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void Save(string LoadEncodingKey, FileStream InputFile, FileStream OutputFile)
        {
            try
            {
                BinaryReader binaryReader = new BinaryReader(InputFile);
                Int64 count = binaryReader.ReadInt64();

                BinaryWriter binaryWriter = new BinaryWriter(OutputFile);
                binaryWriter.Write(count);

                // The offsets refer to InputFile, so the map must have been built from that file,
                // and LoadEncodingKey must match how it was saved. Records are written in key
                // order, and the copied header count must match the map's size for the output to
                // load.
                foreach (Int64 position in _MyDictionary.Values)
                {
                    DataItem di = new DataItem();
                    InputFile.Seek(position, SeekOrigin.Begin);
                    di.LoadFromStream(InputFile, LoadEncodingKey);
                    di.SaveToStream(OutputFile, _EncodingKey);
                }
                InputFile.Flush();
                InputFile.Close();
                OutputFile.Flush();
                OutputFile.Close();
            }
            catch (Exception)
            {
                InputFile.Close();
                OutputFile.Close();
                throw;
            }
        }

        public void Load(string EncodingPassword, FileStream file)
        {
            try
            {
                BinaryReader binaryReader = new BinaryReader(file);
                Int64 count = binaryReader.ReadInt64();
                
                // Each offset is recorded before its record is read. A read failure ends the loop
                // silently, keeping the entries indexed so far, and the file is closed either way.
                for(int i = 0; i < count; i++)
                {
                    DataItem di = new DataItem();
                    long pos = file.Position;
                    di.LoadFromStream(file, EncodingPassword);
                    if (!_MyDictionary.ContainsKey(di.Key)) _MyDictionary.Add(di.Key, pos);
                }
            }
            catch (Exception)
            {
            }
            file.Flush();
            file.Close();
        }
    }
}
