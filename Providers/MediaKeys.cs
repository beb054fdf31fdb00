using System;
using Microsoft.Win32;
using System.Collections;
using System.IO;

namespace Providers
{
    /// <summary>
    /// Maps volume labels to content paths. The map is read once from HKLM when the type is first
    /// used.
    /// </summary>
    public class MediaKeys
    {
        static public Hashtable KeyMap;

        static MediaKeys()
        {
            KeyMap = new Hashtable();

            // Any registry failure is swallowed, which leaves KeyMap empty or partly filled.
            try
            {
                string subKey = @"SOFTWARE\Cyrofen\Media";
                string lookFor = "Cyrofen Content";

                RegistryKey CheckKey = Registry.LocalMachine.OpenSubKey(subKey);

                if (CheckKey != null)
                {
                    foreach (string keyName in CheckKey.GetSubKeyNames())
                    {
                        RegistryKey SubKey = null;
                        try
                        {
                            SubKey = CheckKey.OpenSubKey(keyName);
                            if (SubKey != null)
                            {
                                string label = (string)SubKey.GetValue("VolumeLabel");
                                // The trailing separator is trimmed, for example "D:\Clips\"
                                // becomes "D:\Clips". A subkey whose Path is missing or is not a
                                // string throws here, and the inner catch skips it; the finally
                                // closes it.
                                string path = ((string)SubKey.GetValue("Path")).TrimEnd(new char[] { Path.DirectorySeparatorChar });

                                // The first subkey to claim a label wins. Later duplicates fall
                                // through to the else branch.
                                if (label != null && path != null && !KeyMap.ContainsKey(label))
                                {
                                    KeyMap.Add(label, path);
                                }
                                else
                                {
                                    // A subkey with this name, compared ignoring case, is still stored
                                    // under that name when its label is missing or already taken.
                                    if (String.Compare(keyName, lookFor, true) == 0 && !KeyMap.ContainsKey(lookFor))
                                    {
                                        KeyMap.Add(lookFor, path);
                                    }
                                }
                            }
                        }
                        catch
                        { }
                        finally
                        {
                            if (SubKey != null)
                                SubKey.Close();
                        }
                    }
                    CheckKey.Close();
                }
            }
            catch
            { }
        }
    }
}
