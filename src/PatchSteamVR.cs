/*
 * Finds the Steam install folder through the current user's registry. It then loads three SteamVR
 * settings files in turn, or a fallback template when a file is absent, forces five keys under
 * "steamvr" and writes each back as indented JSON. Execute returns false when no Steam path is
 * found or any step throws, and true only after all three writes. A failure part-way leaves
 * earlier files rewritten and later ones untouched.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalmeDor {
    class PatchSteamVR {
        /// <summary>
        /// Connects to and modifies the SteamVR json manifest files to default to enable quicker detection of the CalbeRix driver by the client.
        /// </summary>
        public static bool Execute() {
            // GetValue yields null when the key is missing and string.Empty when only the value is
            // missing; both end the method with false.
            string steampath = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Valve\Steam", "SteamPath", string.Empty);
            if(string.IsNullOrEmpty(steampath))
                return false;

            string basesettings = string.Empty;
            string usersettings = Path.Combine(steampath, "config", "steamvr.vrsettings");
            string usersettings2 = Path.Combine(steampath, "config", "default.vrsettings");
            string basesettings2 = Path.Combine(steampath, "steamapps", "common", "SteamVR", "resources", "settings", "default.vrsettings");
            // Template used for any absent file; Json.NET accepts its single-quoted names, and it
            // already holds the five values forced below.
            string dummy = @"{
                'steamvr': {
                    'requireHmd': false,
                    'forcedDriver': 'null',
                    'enableHomeApp': false,
                    'activateMultipleDrivers': true,
                    'startCompositorFromAppLaunch': false,
                }
            }";
            // Starting from the template covers the first file, whose existence check below has no
            // else branch.
            string json = dummy;

            try { 
                if(File.Exists(usersettings)) {
                        json = File.ReadAllText(usersettings);
                }
                dynamic jsonObj = JsonConvert.DeserializeObject(json); 

                // If an existing file has no "steamvr" object, this indexing throws and the method
                // returns false before writing that file.
                jsonObj["steamvr"]["requireHmd"] = false;
                // Stored as the text "null", not as a JSON null.
                jsonObj["steamvr"]["forcedDriver"] = "null";
                jsonObj["steamvr"]["enableHomeApp"] = false;
                jsonObj["steamvr"]["activateMultipleDrivers"] = true;
                jsonObj["steamvr"]["startCompositorFromAppLaunch"] = false;

                basesettings = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                // Overwrites the file or creates it; the config folder must already exist or the
                // write throws.
                File.WriteAllText(usersettings, basesettings);

                // json still holds the previous file's text here, so the else branch must reset it
                // to the template.
                if(File.Exists(usersettings2)) {
                    json = File.ReadAllText(usersettings2);
                }
                else 
                    json = dummy;

                jsonObj = JsonConvert.DeserializeObject(json); 

                jsonObj["steamvr"]["requireHmd"] = false;
                jsonObj["steamvr"]["forcedDriver"] = "null";
                jsonObj["steamvr"]["enableHomeApp"] = false;
                jsonObj["steamvr"]["activateMultipleDrivers"] = true;
                jsonObj["steamvr"]["startCompositorFromAppLaunch"] = false;

                basesettings = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(usersettings2, basesettings);

                if(File.Exists(basesettings2)) {
                    json = File.ReadAllText(basesettings2);
                }
                else 
                    json = dummy;

                jsonObj = JsonConvert.DeserializeObject(json); 

                jsonObj["steamvr"]["requireHmd"] = false;
                jsonObj["steamvr"]["forcedDriver"] = "null";
                jsonObj["steamvr"]["enableHomeApp"] = false;
                jsonObj["steamvr"]["activateMultipleDrivers"] = true;
                jsonObj["steamvr"]["startCompositorFromAppLaunch"] = false;

                basesettings = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(basesettings2, basesettings);
            }
            catch(Exception) {
                // Any read, parse or write error ends up here, and its details are discarded.
                return false;
            }
            return true;
        }
    }
}
