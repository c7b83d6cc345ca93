/*
 * Checks that SetReleaseData picks one release from a releases file and writes a ".lnk" file,
 * named after the shortcut's id, in the root folder for each shortcut in that release. Targets are
 * given relative to the root path, and a release that cannot be set returns 0.
 */
using System.IO;
using Xunit;

namespace Cash.CoreUtils.Tests
{
public class ManagementTests : TempFolderTest
{
   [Fact]
   public void SetReleaseDataMakesShortcutsOfChosenRelease()
   {
      Directory.CreateDirectory( dir + "bin" );
      File.WriteAllText( dir + "bin/cash.exe", "" );
      // The releases cover the cases: 0.8 has an empty shortcuts list, 0.9 has no list, 1.0 has
      // one shortcut, 2.0 has two, and in 3.0 the first target does not exist.
      File.WriteAllText( dir + "releases.xml",
         "<?xml version=\"1.0\"?>\n<releases>\n" +
         " <release id=\"0.8\"><shortcuts/></release>\n <release id=\"0.9\"/>\n" +
         " <release id=\"1.0\"><shortcuts><shortcut id=\"old\" target=\"bin\\cash.exe\" args=\"\" descr=\"\"/></shortcuts></release>\n" +
         " <release id=\"2.0\"><shortcuts>\n" +
         "  <shortcut id=\"run\" target=\"bin\\cash.exe\" args=\"-run\" descr=\"Run\"/>\n" +
         "  <shortcut id=\"setup\" target=\"bin\\cash.exe\" args=\"-setup\" descr=\"Setup\"/>\n" +
         " </shortcuts></release>\n" +
         " <release id=\"3.0\"><shortcuts>\n" +
         "  <shortcut id=\"bad\" target=\"" + dir + "missing.exe\" args=\"\" descr=\"\"/>\n" +
         "  <shortcut id=\"late\" target=\"bin\\cash.exe\" args=\"\" descr=\"\"/>\n" +
         " </shortcuts></release>\n</releases>\n" );

      Assert.Equal( 1, Management.SetReleaseData( "2.0", dir, dir + "releases.xml" ) );
      // "bin\\cash.exe" is joined to the root path. Hotkey is empty because the element has no
      // such attribute, and the working directory is the target's folder.
      Assert.Equal( new[] { "TargetPath=" + dir + "bin\\cash.exe", "Arguments=-run", "Description=Run", "Hotkey=",
         "WorkingDirectory=" + dir + "bin" }, File.ReadAllLines( dir + "run.lnk" ) );
      Assert.True( File.Exists( dir + "setup.lnk" ) );
      // Shortcuts of other releases are not made.
      Assert.False( File.Exists( dir + "old.lnk" ) );

      // An id that is not in the file returns 0.
      Assert.Equal( 0, Management.SetReleaseData( "9.9", dir, dir + "releases.xml" ) );
      // A release without shortcuts does not make the next release's.
      Assert.Equal( 0, Management.SetReleaseData( "0.8", dir, dir + "releases.xml" ) );
      Assert.Equal( 0, Management.SetReleaseData( "0.9", dir, dir + "releases.xml" ) );
      Assert.False( File.Exists( dir + "old.lnk" ) );
      Assert.Equal( 0, Management.SetReleaseData( "3.0", dir, dir + "releases.xml" ) );
      // After the failing "bad" shortcut the call returns 0, and the following "late" shortcut is
      // not made.
      Assert.False( File.Exists( dir + "late.lnk" ) );
   }
}
}
