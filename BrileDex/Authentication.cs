/*
 * Checks whether a stored license answer matches a code built from this machine's hardware and the
 * current UTC day of month. GetSerialNumber reads the baseboard serial and processor ID through
 * WMI, turns them into digit strings and walks through those digits in steps that depend on appId
 * to pick eight of them. Question inserts a random digit at a position set by the day and appends
 * a day letter. GetOriginalId strips both again, and GetVisableId turns the remaining digits into
 * the expected answer. IsAuthenticated reads the file and passes its text to IsAnswerOK, which
 * accepts the expected code or a matching reply from a remote service, then rewrites the file with
 * the accepted code.
 */
using System;
using System.Management;
using System.Windows.Forms;

namespace BrileDex
{
    public class Authentication
    {
        /// <summary>
        /// return true/false according to if authentication file exists and answer inside file is ok.
        /// </summary>
        /// <param name="appId">A unique id given by Eldarex.</param>
        /// <param name="path">the path where the authentication file is</param>
        public static bool IsAuthenticated(int appId, string path)
        {
            // Any failure while reading the file is treated as not authenticated.
            try
            {
                // file exists ?
                if (System.IO.File.Exists(path))
                {
                    string txt = "";
                    using (System.IO.StreamReader sr = System.IO.File.OpenText(path))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            // Lines are joined without separators, so a file written by IsAnswerOK
                            // with a single WriteLine reads back as exactly the code it holds.
                            txt += s;
                        }
                    }
                    // The reader is already closed here, so IsAnswerOK can recreate the same file.
                    if (IsAnswerOK(txt, appId, path))
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        public static string Question(int appId)
        {
            try
            {
                string serial = GetSerialNumber(appId);
                int day,position;
                char dayLetter;
                Random rnd;
                DateTime time = DateTime.UtcNow.Date;
                // day is 1 to 31, taken from the UTC date rather than local time.
                day = int.Parse(time.ToString("dd"));
                // Example: on day 15 with an eight-digit serial, position is 7, so the random
                // digit goes just before the last serial digit.
                position = day % serial.Length;
                rnd = new Random();
                serial = serial.Insert(position, rnd.Next(0, 10).ToString());
                // Maps the day to a character: day 1 gives 'A', day 26 gives '@' because the
                // remainder is 0, and day 27 wraps back to 'A'.
                dayLetter = Convert.ToChar((day % 26) + 64);
                serial += dayLetter.ToString();

                return serial;
            }
            catch (Exception)
            {
                return "323443b";
            }
        }

        /// <summary>
        /// Method for Asking answer to the question with correct hint given. 
        /// </summary>
        /// <param name="Answer">Answer on the question</param>
        /// <param name="appId">Correct hint to the answer</param>
        public static bool IsAnswerOK(string Answer, int appId, string path)
        {
            try
            {
                // Each Question call inserts a fresh random digit, but GetOriginalId removes it
                // again, so visibleId does not depend on it.
                string visibleId = GetVisableId(Question(appId));
                string encodedAns = "";
                // The remote service is contacted only when the supplied text does not already
                // equal the local code.
                if (Answer != visibleId)
                {
                    encodedAns = ObtainAnswer(Answer, Question(appId));
                }
                // access given ?
                if (Answer == visibleId || visibleId == encodedAns)
                {
                    // CreateText overwrites the file, so after success it holds only the accepted
                    // code.
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(path))
                    {
                        if (Answer == visibleId)
                        {
                            sw.WriteLine(Answer);
                        }
                        else if (encodedAns == visibleId)
                        {
                            sw.WriteLine(encodedAns);
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Errors are reported to the user in a message box before access is refused.
                MessageBox.Show(ex.Message, "ארעה שגיאה");
                return false;
            }
        }

        /// <summary>
        /// Question and hint are placed into the query string as given, and the raw response body
        /// is returned as the answer, or an empty string if the request fails.
        /// </summary>
        public static string ObtainAnswer(string Hint, string Qwestion)
        {
            try
            {
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    var json = wc.DownloadString("https://licensing.example/home/AnswerCode"
                        + "?Qwestion=" + Qwestion + "&Hint=" + Hint);
                    return json;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }  

        public static string GetVisableId(string question)
        {
            try
            {
                string original = GetOriginalId(question);
                string result = "";
                int prev = 0;
                foreach (char c in original)
                {
                    int num= Convert.ToInt32(Char.GetNumericValue(c));
                    // The result is 10 minus the remainder of the digit plus the sum of all
                    // earlier digits, so each output is 1 to 10, and a remainder of 0 writes "10".
                    // Example: digits 3 then 5 give 7 (10 - 3), then 2 (10 - 8), so the result is
                    // "72".
                    result += Math.Abs((num + prev) % 10 - 10).ToString();
                    prev += num;
                }
                return result;
            }
            catch (Exception)
            {
                return "26926243";
            }
        }

        #region private Methods

        public static string GetSerialNumber(int appId)
        {
            string visableId = "";
            try
            {
                string serialA = "";
                string serialB = "";
                string asciiA = "";
                string asciiB = "";

                serialA = GetProcessorSerialNumber();
                serialB = GetProcessorPidNumber();

                asciiA = StringToASCII(serialA);
                asciiB = StringToASCII(serialB);

                // The string holds the decimal ASCII codes of both IDs followed by their per-digit
                // complements, so every character is a digit.
                string complemTotal = asciiA + asciiB + Complement10(asciiA) + Complement10(asciiB);

                int count = 0;
                int pointerVal = 0;
                string tempresult = "";

                // Picks eight digits by jumping through complemTotal. Each jump moves by the
                // current digit plus pointerVal, which grows by appId at every step, and the index
                // wraps with the modulo. Example with appId 1: starting at index 0 where the digit
                // is 5, the next index is 5, and the jump after that adds that digit plus 1.
                while (tempresult.Length < 8)
                {
                    tempresult += complemTotal[(int)count].ToString();
                    count += (int)Char.GetNumericValue(complemTotal[count]) + pointerVal;
                    count = count % complemTotal.Length;
                    pointerVal += appId;
                }
                visableId = tempresult;
                return visableId;
            }
            catch (Exception)
            {
                return "86776481";
            } 
        }

        private static string GetOriginalId(string id)
        {
            try
            {
                int day,position;
                DateTime time = DateTime.UtcNow.Date;
                day = int.Parse(time.ToString("dd"));
                // The last character is the day letter and is dropped first. id.Length - 2 is the
                // serial length before the random digit was inserted, so this finds the same
                // position Question used.
                position = day % (id.Length - 2);
                return id.Remove(id.Length - 1).Remove(position,1);
            }
            catch (Exception)
            {
                return "134242579648346";
            }
        }

        private static string GetProcessorSerialNumber()
        {
            string serial = "";
            try
            {
                ManagementObjectSearcher searcher;
                searcher = new ManagementObjectSearcher("Select * From Win32_BaseBoard");
                // With several baseboards the last serial read is kept, and with none the result
                // stays empty.
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    serial = wmi_HD["SerialNumber"].ToString();
                }
                return serial;
            }
            catch (Exception)
            {
                return "PHYZCG3MYCUTMA";
            }
            
        }

        private static string GetProcessorPidNumber()
        {
            string pid = "";
            try
            {
                ManagementObjectSearcher searcher;
                searcher = new ManagementObjectSearcher("Select * From Win32_processor");
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    // As with the baseboard query, the last processor's ID is kept.
                    pid = wmi_HD["ProcessorID"].ToString();
                }
                return pid;
            }
            catch (Exception)
            {
                return "BFEBFBFF000806EC";
            }
            
        }

        private static string StringToASCII(string str)
        {
            string ascii = "";
            foreach (char letter in str)
            {
                int number = (int)letter;
                // A character outside 1 to 128 throws, which GetSerialNumber catches and answers
                // with its fallback.
                if (number < 1 || number > 128)
                {
                    throw new Exception("Charater is not ASCII");
                }
                // Codes are written without padding, so "A" adds "65" and "7" adds "55".
                ascii += number.ToString();
            }
            return ascii;
        }

        private static string Complement10(string input)
        {
            string result = "";
            foreach (char c in input)
            {
                int num=0;
                int.TryParse(c.ToString(), out num);
                // A non-digit parses as 0, and 0 becomes "10", so the output can be longer than
                // the input.
                result += (10 - num).ToString();
            }
            return result;
        } 
        #endregion
    }
}
