/*
 * Checks that RegistryModification.CreateKey accepts a root key named by its abbreviation in any
 * case or by its full name, and an optional view. It looks up each created key through the
 * matching hive and view, then deletes both keys.
 */
using Microsoft.Win32;
using Xunit;

namespace Cash.CoreUtils.Tests
{
public class RegistryModificationTests
{
   private const string key = "Software\\Cash.CoreUtils.Tests";

   [Fact]
   public void CreateKeyUnderNamedRootAndView()
   {
      Assert.Equal( 1, RegistryModification.CreateKey( "hkcu", key ) );
      Assert.Equal( 1, RegistryModification.CreateKey( "HKEY_LOCAL_MACHINE", key, RegistryModification.RegView.REG32 ) );
      // Without a view argument, the key is expected in the 64-bit view.
      using( RegistryKey created = RegistryKey.OpenBaseKey( RegistryHive.CurrentUser, RegistryView.Registry64 ).OpenSubKey( key ) )
      {
         Assert.NotNull( created );
      }
      using( RegistryKey created = RegistryKey.OpenBaseKey( RegistryHive.LocalMachine, RegistryView.Registry32 ).OpenSubKey( key ) )
      {
         Assert.NotNull( created );
      }
      // Deleting both keys lets the test start from nothing on its next run.
      Registry.CurrentUser.DeleteSubKeyTree( key );
      Registry.LocalMachine.DeleteSubKeyTree( key );

      // An unknown root name returns 0.
      Assert.Equal( 0, RegistryModification.CreateKey( "HKXX", key ) );
   }
}
}
