/*
 * Installs a right-click menu command for the Windows shell. It copies an executable and two XML
 * files from the current working directory into a fixed folder under Program Files. It then
 * registers a verb under HKLM for folders ("folder") and for every file type ("*"). Writing to
 * both locations needs administrator rights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace DomGrepShellExtension
{
    class Program
    {
        static void Main(string[] args)
        {
            // Relative names resolve against the current working directory, so the process must
            // start in the folder holding all three source files; CopyTo throws if one is missing.
            FileInfo fileinfo = new FileInfo("DomGrep.exe");
            DirectoryInfo directoryinfo = new DirectoryInfo("c:\\Program Files\\SolviVel\\DomGrep");

            if (!directoryinfo.Exists)
            {
                directoryinfo.Create();
            }
            // OpenOrCreate plus Close leaves at least an empty file at the target, which the
            // overwrite-enabled CopyTo then replaces.
            FileStream filestream = new FileStream("c:\\Program Files\\SolviVel\\DomGrep\\DomGrep.exe", FileMode.OpenOrCreate);
            filestream.Close();
            fileinfo.CopyTo("c:\\Program Files\\SolviVel\\DomGrep\\DomGrep.exe", true);

            FileInfo fileinfo2 = new FileInfo("SpecialPaths.xml");
            DirectoryInfo directoryinfo2 = new DirectoryInfo("c:\\Program Files\\SolviVel\\DomGrep");

            if (!directoryinfo2.Exists)
            {
                directoryinfo2.Create();
            }
            FileStream filestream2 = new FileStream("c:\\Program Files\\SolviVel\\DomGrep\\SpecialPaths.xml", FileMode.OpenOrCreate);
            filestream2.Close();
            fileinfo2.CopyTo("c:\\Program Files\\SolviVel\\DomGrep\\SpecialPaths.xml", true);

            FileInfo fileinfo4 = new FileInfo("SpecialPaths.xsd");
            DirectoryInfo directoryinfo4 = new DirectoryInfo("c:\\Program Files\\SolviVel\\DomGrep");

            if (!directoryinfo4.Exists)
            {
                directoryinfo4.Create();
            }
            FileStream filestream4 = new FileStream("c:\\Program Files\\SolviVel\\DomGrep\\SpecialPaths.xsd", FileMode.OpenOrCreate);
            filestream4.Close();
            fileinfo4.CopyTo("c:\\Program Files\\SolviVel\\DomGrep\\SpecialPaths.xsd", true);

            RegistryKey HKLM;

            HKLM = Registry.LocalMachine;

            RegistryKey key1;
            // OpenSubKey opens read-only here and serves only as an existence check; a null result
            // means the key must be created.
            key1 = HKLM.OpenSubKey("Software\\Classes\\folder\\shell\\DomGrep");

            if (key1 == null)
            {
                key1 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\folder\\shell\\DomGrep");
            }
            key1.Close();

            RegistryKey key2;
            key2 = HKLM.OpenSubKey("Software\\Classes\\folder\\shell\\DomGrep\\command");

            // The command value is written only when the command key is newly created, so an
            // existing key keeps whatever command it already had.
            if (key2 == null)
            {
                key2 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\folder\\shell\\DomGrep\\command");

                try
                {
                    // A just-created key has no default value, so DeleteValue throws
                    // ArgumentException, which the empty catch ignores.
                    key2.DeleteValue("");
                }
                catch
                {
                }

                // The empty name sets the key's default value; Explorer replaces %L with the
                // selected item's full path.
                key2.SetValue("", "C:\\Program Files\\SolviVel\\DomGrep\\DomGrep.exe /we \"%L\"");
            }
            key2.Close();

            RegistryKey key3;
            key3 = HKLM.OpenSubKey("Software\\Classes\\*\\shell\\DomGrep");

            if (key3 == null)
            {
                key3 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\*\\shell\\DomGrep");
            }
            key3.Close();

            RegistryKey key4;
            key4 = HKLM.OpenSubKey("Software\\Classes\\*\\shell\\DomGrep\\command");

            // Same rule as the folder command: an existing "*" command key is left unchanged.
            if (key4 == null)
            {
                key4 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\*\\shell\\DomGrep\\command");

                try
                {
                    key4.DeleteValue("");
                }
                catch
                {
                }

                key4.SetValue("", "C:\\Program Files\\SolviVel\\DomGrep\\DomGrep.exe /we \"%L\"");
            }
            key4.Close();
        }
    }
}
