/*
 * Adds the app to, or removes it from, the Windows Run registry key under a fixed value name.
 * Administrators use LocalMachine, which covers all users, and others use CurrentUser. The command
 * is the executing assembly's path in quotes, with ".dll" replaced by ".exe".
 */
using Microsoft.Win32;

using System.Security.Principal; // For checking administrator privileges
using System;
using System.Reflection;

namespace WhisperUI
{
    public class StartUpManager
    {
        /// <summary>
        /// Add and remove both use this value name, so changing it leaves earlier entries
        /// undeleted.
        /// </summary>
        private const string name = "Scorpio Media Server v6";
       public static void AddApplicationToCurrentUserStartup()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                // Replace changes every ".dll" in the path, for example C:\App\Whisper.dll becomes
                // "C:\App\Whisper.exe". The quotes keep a path with spaces as a single command.
                key.SetValue(name, "\"" + Assembly.GetExecutingAssembly().Location.Replace(".dll",".exe") + "\"");
            }
        }
      public static void AddApplicationToAllUserStartup()
        {
            // Writing under LocalMachine needs administrative rights, which is why AddInStartUp
            // comes here only after IsUserAdministrator.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                key.SetValue(name, "\"" + Assembly.GetExecutingAssembly().Location.Replace(".dll", ".exe") + "\"");
            }
        }

        public static void RemoveApplicationFromCurrentUserStartup()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                // Passing false to DeleteValue means a missing value doesn't throw, so removing
                // twice is harmless.
                key.DeleteValue(name, false);
            }
        }

        public static void RemoveApplicationFromAllUserStartup()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                key.DeleteValue(name, false);
            }
        }

        /// <summary>
        /// Checks whether the current Windows identity is in the Administrators role, and any
        /// exception counts as false, which routes callers to the per-user key.
        /// </summary>
        public static bool IsUserAdministrator()
        {
            //bool value to hold our return value
            bool isAdmin;
            try
            {
                //get the currently logged in user
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                isAdmin = false;
            }
            catch (Exception ex)
            {
                isAdmin = false;
            }
            return isAdmin;
        }    

        /// <summary>
        /// Chooses the scope the same way as AddInStartUp, so an entry added in one scope is not
        /// removed by a call made from the other.
        /// </summary>
        public static void RemoveFromStartUp()
        {
            if (IsUserAdministrator())
                RemoveApplicationFromAllUserStartup();
            else
                RemoveApplicationFromCurrentUserStartup();
        }

        public static void AddInStartUp()
        {
            if (IsUserAdministrator())
                AddApplicationToAllUserStartup();
            else
                AddApplicationToCurrentUserStartup();
        }
    }
}
