/*
 * Reads a licence record, either from the first line of a file or from separate fields, and checks
 * its key by recomputing it from the other fields. The file line is split on '|' into first name,
 * name, licence type, key and upgrade limit. checklicenseKeyOK compares the stored key with getKey
 * output: first with the tool name prefixed to the licence type, then with the licence type alone.
 * It then uses the five-argument getKey to reject an upgrade limit that does not sort after
 * releaseDate. The outcome of the last read or check is kept in msg for getCheckMessage.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace com.velvotec.license
{
    public class License
    {
        public String firstName = "";
        public String name = "";
        public String licenseType = "";
        public String key = "";
        public String upgradeLimit = "";
        public String toolName = "";

        /// <summary>
        /// Compared as a string with upgradeLimit in the five-argument getKey; a key stays valid
        /// only if its limit sorts after this value or the limit is blank.
        /// </summary>
        private String releaseDate = "2026-03-08";
        /// <summary>
        /// Holds the result text of the latest readlicenseInfo or checklicenseKeyOK call; stays
        /// empty if neither has set it.
        /// </summary>
        private string msg = "";

        /// <summary>
        /// Fields that the file does not supply keep their empty defaults, so a missing file yields
        /// a licence that fails the key check.
        /// </summary>
        public License(String file, string tool)
        {
            toolName = tool;
            readlicenseInfo(file);
        }

        public License(String p_firstname, String p_name, String p_licenseType, String p_key, String p_upgradeLimit, string tool)
        {
            firstName = p_firstname;
            name = p_name;
            licenseType = p_licenseType;
            key = p_key;
            upgradeLimit = p_upgradeLimit;
            toolName = tool;
        }

        /// <summary>
        /// Reads only the first line of the file, treating a missing file or an empty file as an
        /// empty line. Only FileNotFoundException is caught, so other I/O errors reach the caller.
        /// The constructor ignores the returned flag.
        /// </summary>
        private bool readlicenseInfo(string licenseFileName)
        {
            bool bFileExists = false;

            try
            {
                using (StreamReader reader = new StreamReader(licenseFileName))
                {
                    bFileExists = true;
                    string insertString = reader.ReadLine() ?? "";

                    RestoreLicenseInfo(insertString);
                    reader.Close();

                }
            }
            catch (FileNotFoundException)
            {

                msg = "License File not found.";

            }

            return bFileExists;
        }

        private void RestoreLicenseInfo(string p_regKeys)
        {
            List<string> ls = new List<string>();
            ls.Add("|");

            // The pattern is "(\|)". Because it is a capturing group, Regex.Split keeps each '|'
            // in the result, which is why the loop below skips them.
            string strRegex = @"(" + String.Join("|", ls.Select(d => Regex.Escape(d)).ToArray()) + @")";
            ls.ToString();
            
            string[] ar = Regex.Split(p_regKeys, strRegex);

            // Counts fields, not array slots. "Ann|Lee|Pro|KEY|" yields Ann, |, Lee, |, Pro, |,
            // KEY, |, "". That fills the five fields in order, with an empty upgradeLimit. An
            // empty field between two bars still takes its slot, and any field after the fifth is
            // ignored.
            int arCount = 1;
            foreach (string s in ar)
            {


                if (!s.Equals("|"))
                {
                    if (arCount == 1)
                        firstName = s;
                    if (arCount == 2)
                        name = s;
                    if (arCount == 3)
                        licenseType = s;
                    if (arCount == 4)
                        key = s;
                    if (arCount == 5)
                        upgradeLimit = s;

                    arCount = arCount + 1;
                }
            }
        }

        /// <summary>
        /// Returns true only when the key matches and the upgrade limit has not passed; msg records
        /// which case applied.
        /// </summary>
        public bool checklicenseKeyOK()
        {
            bool b = false;

            // The first attempt binds the key to this tool by prefixing toolName to the licence
            // type.
            String testKey = getKey(firstName, name, toolName + licenseType, upgradeLimit);
            if (key.Equals(testKey))
            {
                if (getKey(firstName, name, toolName + licenseType, upgradeLimit, releaseDate).Equals("Update Expired"))
                {
                    msg = "VelvoTec Free Upgrade Period expired";
                }
                else
                {
                    b = true;
                    msg = "VelvoTec License Info OK";
                }
            }
            else
            {
                // Falls back to a key computed without the tool name.
                testKey = getKey(firstName, name, licenseType, upgradeLimit);
                if (key.Equals(testKey))
                {
                    if (getKey(firstName, name, licenseType, upgradeLimit, releaseDate).Equals("Update Expired"))
                    {
                        msg = "VelvoTec Free Upgrade Period expired";
                    }
                    else
                    {
                        b = true;
                        msg = "VelvoTec License Info OK";
                    }
                }
                else
                {
                    msg = "VelvoTec License Info not OK";
                }
            }
            
            return b;


        }

        public string getCheckMessage()
        {
            return msg;
        }

        /// <summary>
        /// Folds each trimmed field into one weighted sum and renders it as three letters, the
        /// reversed decimal sum and three more letters. The same inputs always give the same key.
        /// </summary>
        public string getKey(string firstName, string name, string licenseType, string freeUpdateLimit)
        {
            int asciiSum = 0;
            string ss = firstName.Trim();

            char[] charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            string reverseWord = new string(charArray);

            // Each field becomes prefix, field, prefix, reversed field. Every character code is
            // multiplied by its 1-based position, so "ab" and "ba" contribute different amounts.
            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = name.Trim();

            charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);

            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = licenseType.Trim();

            charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);

            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = freeUpdateLimit.Trim();
            // A blank upgrade limit adds nothing to the sum, so keys without a limit are computed
            // from three fields only.
            if (ss.Length > 0)
            {
                charArray = ss.ToCharArray();
                Array.Reverse(charArray);
                reverseWord = new string(charArray);
 
                ss = "velvotec" + ss + "velvotec" + reverseWord;

                for (int i = 0; i < ss.ToString().Length; i++)
                {
                    asciiSum = asciiSum + ss[i] * (i + 1);
                }
            }

            // The middle part is the sum's digits reversed; a sum of 1234 gives "4321".
            charArray = asciiSum.ToString().ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);
            string reverseAscii = reverseWord;

            // Each letter is 'A' plus the sum modulo a different base. For a sum of 100 this gives
            // E, b, J, then P, c, A, so the key is "EbJ-001-PcA". The second letter of each triple
            // is lower case.
            string p11 = ((char)((asciiSum % 16) + 65)).ToString().ToUpper();
            string p12 = ((char)((asciiSum % 11) + 65)).ToString().ToLower();
            string p13 = ((char)((asciiSum % 13) + 65)).ToString().ToUpper();

            string p21 = ((char)((asciiSum % 17) + 65)).ToString().ToUpper();
            string p22 = ((char)((asciiSum % 7) + 65)).ToString().ToLower();
            string p23 = ((char)((asciiSum % 10) + 65)).ToString().ToUpper();

            return p11 + p12 + p13 + "-" + reverseAscii + "-" + p21 + p22 + p23;

        }

        /// <summary>
        /// Computes the same key as the four-argument overload, with a date check added at the end.
        /// Instead of the key, it returns "Update Expired" when the limit has passed.
        /// </summary>
        public string getKey(string firstName, string name, string licenseType, string freeUpdateLimit, String releaseDate)
        {
            int asciiSum = 0;
            string ss = firstName.Trim();

            char[] charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            string reverseWord = new string(charArray);

            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = name.Trim();

            charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);

            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = licenseType.Trim();

            charArray = ss.ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);

            ss = "velvotec" + ss + "velvotec" + reverseWord;

            for (int i = 0; i < ss.ToString().Length; i++)
            {
                asciiSum = asciiSum + ss[i] * (i + 1);
            }

            ss = freeUpdateLimit.Trim();
            if (ss.Length > 0)
            {
                charArray = ss.ToCharArray();
                Array.Reverse(charArray);
                reverseWord = new string(charArray);

                ss = "velvotec" + ss + "velvotec" + reverseWord;

                for (int i = 0; i < ss.ToString().Length; i++)
                {
                    asciiSum = asciiSum + ss[i] * (i + 1);
                }
            }

            charArray = asciiSum.ToString().ToCharArray();
            Array.Reverse(charArray);
            reverseWord = new string(charArray);
            string reverseAscii = reverseWord;

            string p11 = ((char)((asciiSum % 16) + 65)).ToString().ToUpper();
            string p12 = ((char)((asciiSum % 11) + 65)).ToString().ToLower();
            string p13 = ((char)((asciiSum % 13) + 65)).ToString().ToUpper();

            string p21 = ((char)((asciiSum % 17) + 65)).ToString().ToUpper();
            string p22 = ((char)((asciiSum % 7) + 65)).ToString().ToLower();
            string p23 = ((char)((asciiSum % 10) + 65)).ToString().ToUpper();

            // With no upgrade limit there is no expiry, so the key is returned unchanged.
            if (freeUpdateLimit.Trim().Equals(""))
                return p11 + p12 + p13 + "-" + reverseAscii + "-" + p21 + p22 + p23;
            else
            {
                // The comparison is on strings, not parsed dates, so it only orders dates
                // correctly when both values share a sortable format. A limit equal to releaseDate
                // counts as expired.
                if (releaseDate.CompareTo(freeUpdateLimit) < 0)
                    return p11 + p12 + p13 + "-" + reverseAscii + "-" + p21 + p22 + p23;
                else
                    return "Update Expired";
            }

        }
    }
}
