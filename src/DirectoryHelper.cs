/*
 * Builds the full path for saving a file under a base folder, nesting it in or prefixing its name
 * with a cleaned phone number and today's date in one of eleven layouts, and creates whatever
 * folders the chosen layout needs. The layout comes from the argument, else the stored SaveOption
 * integer, else layout 1. For options 1 to 11, callers get back a path whose folder already
 * exists, so they can write the file straight away.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace torriNia
{
    public static class DirectoryHelper
    {
        public static string GetFileName(string dir, string originalFileName, string phoneNumber, bool dontCreateFolder = false, int? option = default)
        {
            if (!option.HasValue)
            {
                option = RegistryHelper.ReadInt("SaveOption");
            }

            // Reached when nothing is stored either, so an unconfigured install keeps the original
            // file name directly in dir.
            if (!option.HasValue)
            {
                option = 1;
            }
            // Any value outside 1 to 11 matches no case: dir comes back unchanged, without the
            // file name and without any folder being created.
            switch (option.Value)
            {
                case 1:
                    {
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, originalFileName);
                        break;
                    }
                case 2:
                    {
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber), DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, originalFileName);
                        break;
                    }
                case 3:
                    {
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture), _formatPhoneNumber(phoneNumber));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, originalFileName);
                        break;
                    }
                case 4:
                    {
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, originalFileName);
                        break;
                    }
                case 5:
                    {
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, originalFileName);
                        break;
                    }
                case 6:
                    {
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber) + "_" + DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "_" + originalFileName);
                        break;
                    }
                case 7:
                    {
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "_" + _formatPhoneNumber(phoneNumber) + "_" + originalFileName);
                        break;
                    }
                case 8:
                    {
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "_" + originalFileName);
                        break;
                    }
                case 9:
                    {
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber) + "_" + originalFileName);
                        break;
                    }
                // Cases 10 and 11 mix both: one part becomes a folder, the other a file name
                // prefix.
                case 10:
                    {
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "_" + originalFileName);
                        break;
                    }
                case 11:
                    {
                        dir = Path.Combine(dir, DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                        Directory.CreateDirectory(dir);
                        dir = Path.Combine(dir, _formatPhoneNumber(phoneNumber) + "_" + originalFileName);
                        break;
                    }

            }
            return dir;
        }

        /// <summary>
        /// Drops every character that is not an ASCII letter or digit, so spaces, plus signs or
        /// parentheses never reach the path; a null number makes Regex.Replace throw.
        /// </summary>
        private static string _formatPhoneNumber(string phoneNumber)
        {
            return Regex.Replace(phoneNumber, "[^A-Za-z0-9]", "", RegexOptions.Compiled);
        }
    }
}
