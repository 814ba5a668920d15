using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace ExpressBiosInstaller
{
    public static class BiosInfo
    {
        public const string ExtractedFolder = "ExpressBiosUpdate";
        public const string BIOS_TOKEN = "$UBI";
        public const string REGISTRY_KEY = @"HARDWARE\DESCRIPTION\System\BIOS";
        public static string TempPath = Path.GetTempPath() + ExtractedFolder; // Current install Location INF/BIO
        /// <summary>
        /// These arrays are filled once, when the class is first touched; if TempPath does not
        /// exist, Directory.GetFiles throws and the type initializer fails.
        /// </summary>
        public static string[] FilesInf = Directory.GetFiles(TempPath, "*.inf");
        public static string[] BiosFile = Directory.GetFiles(TempPath, "*.bio");

        public static Object GetBIOSRegistryObject(string SubKeyValue)
        {
            // Throws if the BIOS key or value is missing; PullRegistryData catches that.
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY).GetValue(SubKeyValue);
        }
        
        //Gets value from BIO text file, mostly for displaying value
        public static string ParseBioFile()
        {
            string TokenText = "";

            foreach (var line in File.ReadLines(BiosFile[0])) // will get the first .bio file, there should be only one anyway.
            {
                if (line.Contains(BIOS_TOKEN))
                {
                    TokenText = line.Substring(line.IndexOf(BIOS_TOKEN) + BIOS_TOKEN.Length);
                    // Matches a word and five dot-separated parts, e.g. "A01.26.0.0.0.2" from the
                    // token line.
                    Regex BIOSVersioning = new Regex(@"\w+\.[a-zA-Z0-9]+\.[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+");
                    Match matchBIOSVersion = BIOSVersioning.Match(TokenText);
                    string BIOSVersion = matchBIOSVersion.Value;
                    return BIOSVersion;
                }
            }
            // Returns empty when no line has the token; CompareOnDeviceBios then refuses the file
            // as incompatible.
            return "";
        }

        //Gets the first standalone number of the new BIOS version
        public static string ParseINFFile()
        {
            string BiosString = ParseBioFile();
            // For "A01.26.0.0.0.2" the first standalone number is "26"; "A01" is skipped because
            // it is not all digits.
            Regex Ver = new Regex(@"\b[0-9]+\b");
            Match matchVersion = Ver.Match(BiosString);
            return matchVersion.Value;
        }
    }
}
