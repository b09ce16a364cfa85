/*
 * Saves and restores four display and audio settings as "key = value" text lines in a file whose
 * location is chosen once per platform. GetSettingsPath picks that location from the SDL platform
 * name and, on Linux and Mac, creates the folder. GetSettings reads the whole file, splits it into
 * lines, and looks up each key through GetValue. It returns false at the first missing or
 * unparsable value, leaving earlier outputs as already parsed. WriteSettings formats the four
 * lines, by default from the live back buffer and master volume, and overwrites the file.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using SDL2;

#endregion

namespace artbook_fna
{
    public class SettingsManager
    {
        /// <summary>
        /// Computed once when the type is first used. An unknown platform makes GetSettingsPath
        /// throw here, inside the static initializer.
        /// </summary>
        private static readonly string SETTINGS_FILEPATH = GetSettingsPath();
        /// <summary>
        /// Matches the four lines WriteSettings writes, so shorter files are rejected before any
        /// key lookup.
        /// </summary>
        private const int MINIMUM_LINES = 4;
        private const string SCREENWIDTH = "screenwidth";
        private const string SCREENHEIGHT = "screenheight";
        private const string FULLSCREEN = "fullscreen";
        private const string AUDIO = "audio";

        public SettingsManager()
        {

        }

        private static string GetSettingsPath()
        {
            string sdlPlatform = SDL.SDL_GetPlatform();
            string settingsFolderPath = string.Empty;
            // Exact, case-sensitive match against SDL's platform name.
            if (sdlPlatform.Equals("Linux"))
            {
                // Look at $XDG_DATA_HOME first, then fall back to $HOME
                settingsFolderPath = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(settingsFolderPath))
                {
                    settingsFolderPath = Environment.GetEnvironmentVariable("HOME");
                    if (string.IsNullOrEmpty(settingsFolderPath))
                    {
                        // Give up, just save it here.
                        return "base/settings.txt";
                    }
                    // With no XDG_DATA_HOME, the folder becomes HOME/.local/share, then gets the
                    // game subfolder appended below.
                    settingsFolderPath = Path.Combine(settingsFolderPath, ".local/share");
                }
                settingsFolderPath = Path.Combine(settingsFolderPath, "QuadrilateralCowboy/artbook");
            }
            else if (sdlPlatform.Equals("Mac OS X"))
            {
                settingsFolderPath = Environment.GetEnvironmentVariable("HOME");
                if (string.IsNullOrEmpty(settingsFolderPath))
                {
                    // Give up, just save it here.
                    return "base/settings.txt";
                }
                settingsFolderPath = Path.Combine(settingsFolderPath, "Library/Application Support/QuadrilateralCowboy/artbook");
            }
            else if (sdlPlatform.Equals("Windows"))
            {
                // Windows has to be different, lol.
                return "base\\settings.txt";
            }
            else {
                throw new NotSupportedException("Unhandled SDL2 platform!");
            }
            // Reached only from the Linux and Mac branches, since the other branches return or
            // throw first.
            if (!Directory.Exists(settingsFolderPath)) {
                Directory.CreateDirectory(settingsFolderPath);
            }
            return Path.Combine(settingsFolderPath, "settings.txt");
        }
        public bool GetSettings(out int screenWidth, out int screenHeight, out bool fullscreen, out int audio)
        {
            screenWidth = screenHeight = audio = 0;
            fullscreen = false;
            if (!File.Exists(SETTINGS_FILEPATH)) { return false; }
            string rawFile = GetFileContents(SETTINGS_FILEPATH);
            if (string.IsNullOrEmpty(rawFile)) { return false; }
            // Splits on the platform newline, the same one StreamWriter.WriteLine uses when
            // writing, and drops blank lines.
            string[] rawLines = rawFile.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            if (rawLines.Length < MINIMUM_LINES) { return false; }
            // Keys are read in this order, so a bad audio value still leaves width and height
            // filled in.
            if (!GetValueInt(rawLines, SCREENWIDTH, out screenWidth)) { return false; }
            if (!GetValueInt(rawLines, SCREENHEIGHT, out screenHeight)) { return false; }
            if (!GetValueInt(rawLines, AUDIO, out audio)) { return false; }
            if (!GetValueBool(rawLines, FULLSCREEN, out fullscreen)) { return false; }
            return true;
        }
        private bool GetValueInt(string[] rawLines, string key, out int output)
        {
            output = 0;
            string value;
            // The found flag is ignored; a missing key leaves the value empty, and the parse below
            // then fails.
            GetValue(rawLines, key, out value);
            if (!Int32.TryParse(value, out output))
                return false;
            return true;
        }
        private bool GetValueBool(string[] rawLines, string key, out bool output)
        {
            output = false;
            string value;
            GetValue(rawLines, key, out value);
            // Accepts the "True"/"False" text that String.Format produces for a bool when writing.
            if (!Boolean.TryParse(value, out output))
                return false;
            return true;
        }
        private bool GetValue(string[] rawLines, string key, out string output)
        {
            output = String.Empty;
            for (int i = 0; i < rawLines.Length; i++)
            {
                // Prefix match that ignores case, so the first line starting with the key wins,
                // whatever follows the key.
                if (rawLines[i].StartsWith(key, true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    int startIndex = rawLines[i].IndexOf('=');
                    if (startIndex < 0)
                        return false;

                    // Rewrites the caller's array in place, e.g. "screenwidth = 1280" becomes
                    // "1280" after the trim. Later lookups of other keys no longer match that
                    // line.
                    rawLines[i] = rawLines[i].Remove(0, startIndex + 1);
                    rawLines[i] = rawLines[i].Trim();
                    output = rawLines[i];
                    return true;
                }
            }
            return false;
        }
        public bool WriteSettings()
        {
            // Only on or off is stored, so any nonzero volume is saved as 1 and the exact level is
            // lost.
            int aud = (SoundEffect.MasterVolume > 0f) ? 1 : 0;
            return WriteSettings(Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferWidth,
                                 Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.BackBufferHeight,
                                 Globals.screenManager.getGraphicsDevice.GraphicsDevice.PresentationParameters.IsFullScreen,
                                 aud);
        }
        public bool WriteSettings(int screenwidth, int screenheight, bool fullscreen, int audio)
        {
            string[] settingsArray = new string[] {
                String.Format("{0} = {1}", SCREENWIDTH, screenwidth),
                String.Format("{0} = {1}", SCREENHEIGHT, screenheight),
                String.Format("{0} = {1}", FULLSCREEN, fullscreen),
                String.Format("{0} = {1}", AUDIO, audio)
            };
            return WriteTextFile(settingsArray, SETTINGS_FILEPATH);
        }
        private bool WriteTextFile(string[] stringArray, string fullPath)
        {
            try
            {
                // This StreamWriter constructor overwrites an existing file rather than appending.
                using (StreamWriter outputFile = new StreamWriter(fullPath))
                {
                    for (int i = 0; i < stringArray.Length; i++)
                    {
                        outputFile.WriteLine(stringArray[i]);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into a false result instead of propagating.
                Console.WriteLine("Error writing text file. ({0})", ex.Message);
            }
            return false;
        }
        private string GetFileContents(string filepath)
        {
            string rawTextBody = String.Empty;
            try
            {
                using (FileStream fileStream = File.Open(filepath, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        rawTextBody = reader.ReadToEnd();
                    }
                }
                return rawTextBody;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error reading text file. ({0})", ex.Message);
                // Null here is treated by GetSettings the same as an empty file, through
                // IsNullOrEmpty.
                return null;
            }
        }
    }
}
