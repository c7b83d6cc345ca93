using System;
using US = Microsoft.Win32; // necessary to use US prefix

namespace Cash.CoreUtils
{
public static class RegistryModification
{
   /// <summary>
   /// Creates a registry key below the given root key.
   /// </summary>
   /// <param name="aRootKey">Root key in which the key is to be created.  String formated as one 
   /// of the following: "HKLM", "HKEY_LOCAL_MACHINE", "HKCU", "HKEY_CURRENT_USER", "HKU", "HKEY_USERS",
   /// "HKCC", "HKEY_CURRENT_CONFIG", "HKCR" or "HKEY_CLASSES_ROOT"</param>
   /// <param name="aKey">Key to be created, eg. key on NT64 may be =
   /// "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\Applets\Tour", with root key = "HKLM" or ""HKEY_LOCAL_MACHINE.</param>
   /// <param name="aView">Registry view, optional, defauls to REG64</param>
   /// <returns>Returns 1 on success, else returns 0</returns>
   public static int CreateKey( string aRootKey, string aKey, RegView aView = RegView.REG64 )
   {
      int result = 1;

      US.RegistryKey rootKey = null;
      US.RegistryKey leafKey = null;

      US.RegistryView regView = US.RegistryView.Registry64;
      switch( aView )
      {
         case RegView.REG64:
            regView = Microsoft.Win32.RegistryView.Registry64;
            break;
         case RegView.REG32:
            regView = Microsoft.Win32.RegistryView.Registry32;
            break;
         case RegView.DEFAULT:
            regView = Microsoft.Win32.RegistryView.Default;
            break;
         // Only reachable for a value cast outside the enum; with result 0, no root key is opened
         // for use.
         default:
            result = 0;
            break;
      }

      // Get the top level key.
      switch( aRootKey.ToUpper() )
      {
         case "HKLM":
         case "HKEY_LOCAL_MACHINE":
            rootKey = US.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, regView );
            break;
         case "HKCU":
         case "HKEY_CURRENT_USER":
            rootKey = US.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.CurrentUser, regView );
            break;
         case "HKCC":
         case "HKEY_CURRENT_CONFIG":
            rootKey = US.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.CurrentConfig, regView );
            break;
         case "HKU":
         case "HKEY_USERS":
            rootKey = US.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.Users, regView );
            break;
         case "HKCR":
         case "HKEY_CLASSES_ROOT":
            rootKey = US.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.ClassesRoot, regView );
            break;
         default:
            result = 0;
            break;
      }

      // Create the leaf (full key) we would like.
      if( result == 1 )
      {
         // CreateSubKey opens the key if it already exists, so an existing key also counts as
         // success. The base key is never closed here.
         leafKey = rootKey.CreateSubKey( aKey );
         if( leafKey != null )
         {
            leafKey.Close();
         }
         else
         {
            result = 0;
         }
      }
      return result;
   }

   public enum RegView
   {
      REG32, REG64, DEFAULT
   }
}
}
