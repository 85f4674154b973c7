using System;
using System.Linq;
using System.Net;

namespace Milon
{
    public static class EncryptDecrypt
    {
        /// <summary>
        /// Output is two lowercase hex digits per URL-encoded character. Each character is XORed
        /// with the key character at the same position, and the key repeats. Any exception yields
        /// "".
        /// </summary>
        public static string Encode(string s, string key)
        {
            try
            {
                string URLEncoded = "";
                //Need to make it URL encoded in this case so that no invalid 
                //characters exist
                foreach (char c in s)
                {
                    if (c > 1400)
                    {
                        // URL encoding leaves only ASCII: a space becomes "+", and a non-ASCII
                        // character becomes one %XX triple per UTF-8 byte.
                        URLEncoded += WebUtility.UrlEncode(c.ToString());
                    }
                    else
                    {
                        URLEncoded += WebUtility.UrlEncode(c.ToString());
                    }
                }
                string encoded = "";

                //do the actual encoding, we'll iterate over each char of our URL
                //encoded characters and write each one as two hex digits
                for (int i = 0; i < URLEncoded.Length; i++)
                {
                    int c = URLEncoded[i];
                    // Example: 'a' (0x61) XOR key char 'b' (0x62) gives 0x03, written as "03".
                    int enc = c ^ key[i % key.Length];
                    string shex = enc.ToString("x2");
                    encoded += shex;
                }
                return encoded;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string Decode(string s, string key)
        {
            try
            {
                string decoded = "";

                //iterate over each "character", in this case a number represented
                //as a hex number (2 digits)
                for (int i = 0; i < s.Length - 1; i += 2)
                {
                    //pull out and convert to number, i is our string index,
                    //only need to divide it by 2 because we incremented twice
                    int c = Int32.Parse("" + s[i] + s[i + 1], System.Globalization.NumberStyles.HexNumber);

                    //decode key encoding
                    char cKey = key[(i / 2) % key.Length];
                    int dec = c ^ cKey;

                    //convert back to character as string
                    string ch = ((char)dec).ToString();

                    //add to decoded strings
                    decoded += ch;
                }

                //convert back from URL encoded
                string result = WebUtility.UrlDecode(decoded);
                return result;
            }
            catch (Exception)
            {
                // Malformed hex or any other exception yields "" rather than throwing.
                return "";
            }

        }
    }

}
