/*
 * Thin wrappers over HKEY_CURRENT_USER that create a subkey and write a string or DWORD value,
 * delete a subkey, and read or compare a string value. Each method opens and disposes its own key.
 */
using Microsoft.Win32;
using System;

namespace SimpleShareWPF.VideoRecording.Helper
{
    public class RegistryHelpers
    {
        /// <summary>
        /// A null name makes SetValue write the key's default (unnamed) value.
        /// </summary>
        public void CreateRegistry(string path, string value)
        {
            CreateRegistry(path, null, value);
        }

        public void CreateRegistry(string path, string name, string value)
        {
            // CreateSubKey opens the key if it exists or creates it, and returns it writable.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                if (key != null)
                {
                    key.SetValue(name, value, RegistryValueKind.String);
                }
            }
        }

        public void CreateRegistry(string path, int value)
        {
            CreateRegistry(path, null, value);
        }

        public void CreateRegistry(string path, string name, int value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                if (key != null)
                {
                    key.SetValue(name, value, RegistryValueKind.DWord);
                }
            }
        }

        public void RemoveRegistry(string path, bool recursive = false)
        {
            // The key is opened only to check that it exists. When not recursive, DeleteSubKey
            // throws if the key still has subkeys.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key != null)
                {
                    if (recursive)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(path);
                    }
                    else
                    {
                        Registry.CurrentUser.DeleteSubKey(path);
                    }
                }
            }
        }

        /// <summary>
        /// A null value checks only that a string value exists; otherwise the comparison ignores
        /// case. DWORD values such as start_x read back as null, so they always give false.
        /// </summary>
        public bool CheckRegistry(string path, string name = null, string value = null)
        {
            string val = GetRegistryValue(path, name);
            if (val != null)
            {
                return value == null || val.Equals(value, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }

        public string GetRegistryValue(string path, string name = null)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key != null)
                {
                    // The "as string" cast turns non-string values, such as DWORDs, into null.
                    return key.GetValue(name, null) as string;
                }
            }

            return null;
        }
    }
}
