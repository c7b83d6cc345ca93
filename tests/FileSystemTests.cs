using System;
using System.IO;
using Cash.CoreUtils;
using Xunit;

namespace Cash.CoreUtils.Tests
{
public class FileSystemTests : IDisposable
{
   private readonly string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) + Path.DirectorySeparatorChar;

   public FileSystemTests()
   {
      Directory.CreateDirectory( dir );
   }

   public void Dispose()
   {
      Directory.Delete( dir, true );
   }

   [Fact]
   public void CreateSecureDirectoryForKnownUsersOnly()
   {
      Assert.Equal( 1, FileSystem.CreateSecureDirectory( dir + "secure", new[] { "BUILTIN\\Administrators", "BUILTIN\\Users" } ) );
      Assert.True( Directory.Exists( dir + "secure" ) );
      Assert.Equal( 0, FileSystem.CreateSecureDirectory( dir + "other", new[] { "no-such-user-x1" } ) );
      Assert.False( Directory.Exists( dir + "other" ) );
   }

   [Fact]
   public void CreateShortCutWritesLinkAndRefusesMissingTarget()
   {
      string target = dir + "cash.exe";
      File.WriteAllText( target, "" );
      Shortcut shortcut = new Shortcut { linkPath = dir + "a.lnk", targetPath = target, arguments = "-x",
         description = "Cash", hotKey = "Ctrl+Alt+C", workingDir = "" };

      Assert.Equal( 1, FileSystem.CreateShortCut( shortcut ) );
      Assert.Equal( new[] { "TargetPath=" + target, "Arguments=-x", "Description=Cash", "Hotkey=Ctrl+Alt+C",
         "WorkingDirectory=" + dir.TrimEnd( Path.DirectorySeparatorChar ) }, File.ReadAllLines( dir + "a.lnk" ) );

      shortcut.linkPath = dir + "b.lnk";
      shortcut.targetPath = dir + "missing.exe";
      Assert.Equal( 0, FileSystem.CreateShortCut( shortcut ) );
      Assert.False( File.Exists( dir + "b.lnk" ) );
   }
}
}
