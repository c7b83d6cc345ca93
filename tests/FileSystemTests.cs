/*
 * Exercises the FileSystem helpers against real files in a fresh temporary folder. Most helpers
 * report success as 1 and failure as 0, and the tests pin down both outcomes, plus what is left on
 * disk after a failure. Listing helpers return bare names, or null for a missing folder. The zip
 * and shortcut tests read the results back: ZipFile counts the entries, and the link file is read
 * as the "Name=value" lines that WshShortcut.Save writes.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Cash.CoreUtils.Tests
{
public class FileSystemTests : TempFolderTest
{
   [Fact]
   public void PathExistsForFileAndFolderOnly()
   {
      File.WriteAllText( dir + "f.txt", "" );
      // PathExists returns 1 for a file and for a folder alike.
      Assert.Equal( 1, FileSystem.PathExists( dir + "f.txt" ) );
      Assert.Equal( 1, FileSystem.PathExists( dir ) );
      Assert.Equal( 0, FileSystem.PathExists( dir + "missing" ) );
   }

   [Fact]
   public void CreateAndRemoveDirectory()
   {
      string nested = Path.Combine( dir, "a", "b" );
      Assert.Equal( 1, FileSystem.CreateDirectory( nested, true ) );
      Assert.True( Directory.Exists( nested ) );
      File.WriteAllText( Path.Combine( nested, "f.txt" ), "x" );

      Assert.Equal( 1, FileSystem.RemoveDirectory( dir + "a" ) );
      Assert.False( Directory.Exists( dir + "a" ) );
      // Removing the tree takes its files too, and a second removal throws instead of returning 0.
      Assert.Throws<DirectoryNotFoundException>( () => FileSystem.RemoveDirectory( dir + "a" ) );
   }

   [Fact]
   public void CreateSecureDirectoryForKnownUsersOnly()
   {
      Assert.Equal( 1, FileSystem.CreateSecureDirectory( dir + "secure", new[] { "BUILTIN\\Administrators", "BUILTIN\\Users" } ) );
      Assert.True( Directory.Exists( dir + "secure" ) );
      // Mono cannot set the rules of an existing folder, so it is not reported as secured.
      Assert.Equal( 0, FileSystem.CreateSecureDirectory( dir + "secure", new[] { "BUILTIN\\Users" } ) );
      // An unknown user name returns 0, and the folder is not left behind.
      Assert.Equal( 0, FileSystem.CreateSecureDirectory( dir + "other", new[] { "no-such-user-x1" } ) );
      Assert.False( Directory.Exists( dir + "other" ) );
   }

   [Fact]
   public void GetDirectoriesAndFilesByBareNameWithIgnoreList()
   {
      Directory.CreateDirectory( dir + "keep" );
      Directory.CreateDirectory( dir + "Temp" );
      File.WriteAllText( dir + "a.txt", "" );
      File.WriteAllText( dir + "b.LOG", "" );
      // The patterns are expected to match case-insensitively against bare names, so "^TEMP$"
      // drops "Temp" and "\\.log$" drops "b.LOG".
      List<string> ignore = new List<string> { "^TEMP$", "\\.log$" };

      Assert.Equal( new[] { "keep" }, FileSystem.GetDirectories( dir, ignore ) );
      // GetFiles also accepts a folder path without the trailing separator.
      Assert.Equal( new[] { "a.txt" }, FileSystem.GetFiles( dir.TrimEnd( Path.DirectorySeparatorChar ), ignore ) );
      Assert.Null( FileSystem.GetDirectories( dir + "missing" ) );
      Assert.Null( FileSystem.GetFiles( dir + "missing" ) );
   }

   [Fact]
   public void CreateFileTruncatesAndRemoveFileDeletes()
   {
      File.WriteAllText( dir + "f.txt", "text" );
      // Creating an existing file empties it rather than failing.
      Assert.Equal( 1, FileSystem.CreateFile( dir + "f.txt" ) );
      Assert.Equal( 0, new FileInfo( dir + "f.txt" ).Length );
      Assert.Equal( 1, FileSystem.RemoveFile( dir + "f.txt" ) );
      Assert.False( File.Exists( dir + "f.txt" ) );
   }

   [Fact]
   public void CopyFileOverReadOnlyTargetAndSkipsWhatIsMissing()
   {
      Directory.CreateDirectory( dir + "dst" );
      File.WriteAllText( dir + "f.txt", "new" );
      File.WriteAllText( dir + "dst/f.txt", "old" );
      File.SetAttributes( dir + "dst/f.txt", FileAttributes.ReadOnly );

      // CopyFile takes a destination folder, keeps the file name, and overwrites the target even
      // though it is read-only.
      Assert.Equal( 1, FileSystem.CopyFile( dir + "f.txt", dir + "dst" ) );
      Assert.Equal( "new", File.ReadAllText( dir + "dst/f.txt" ) );

      Assert.Equal( 0, FileSystem.CopyFile( dir + "missing.txt", dir + "dst" ) );
      Assert.Equal( 0, FileSystem.CopyFile( dir + "f.txt", dir + "nodir" ) );
      // TryCopyFile returns 1 in the same two cases where CopyFile returns 0, yet it copies
      // nothing and creates no folder, as the next two checks show.
      Assert.Equal( 1, FileSystem.TryCopyFile( dir + "missing.txt", dir + "dst" ) );
      Assert.Equal( 1, FileSystem.TryCopyFile( dir + "f.txt", dir + "nodir" ) );
      Assert.Equal( new[] { "f.txt" }, FileSystem.GetFiles( dir + "dst" ) );
      Assert.False( Directory.Exists( dir + "nodir" ) );
   }

   [Fact]
   public void AppendToFileAddsLines()
   {
      File.WriteAllText( dir + "f.txt", "" );
      Assert.Equal( 1, FileSystem.AppendToFile( dir + "f.txt", "one" ) );
      Assert.Equal( 1, FileSystem.AppendToFile( dir + "f.txt", "two" + System.Environment.NewLine ) );
      // Text with and without a trailing newline both end up as single lines, with no empty line
      // between them.
      Assert.Equal( new[] { "one", "two" }, File.ReadAllLines( dir + "f.txt" ) );

      Assert.Equal( 0, FileSystem.AppendToFile( dir + "missing.txt", "one" ) );
      // Empty text counts as a failure, and a missing file is not created.
      Assert.Equal( 0, FileSystem.AppendToFile( dir + "f.txt", "" ) );
      Assert.False( File.Exists( dir + "missing.txt" ) );
   }

   [Fact]
   public void GetTokensInFileReturnsGroupOne()
   {
      File.WriteAllText( dir + "f.txt", "${A} x ${B}\n${C}" );
      // Matches are collected across lines in file order, and only capture group 1 is returned, so
      // "${A}" yields "A".
      Assert.Equal( new[] { "A", "B", "C" }, FileSystem.GetTokensInFile( dir + "f.txt", "\\$\\{(.+?)\\}" ) );
      Assert.Null( FileSystem.GetTokensInFile( dir + "missing.txt", "\\$\\{(.+?)\\}" ) );
   }

   [Fact]
   public void ReplaceTokensInFileRewritesMatches()
   {
      File.WriteAllText( dir + "f.txt", "${A} x ${B}" );
      // The return value is the number of replacements made, here 2.
      Assert.Equal( 2, FileSystem.ReplaceTokensInFile( dir + "f.txt", "\\$\\{(.+?)\\}", "v" ) );
      Assert.Equal( "v x v", File.ReadAllText( dir + "f.txt" ) );

      // Once no tokens remain, the call returns 0 and the file stays as it was.
      Assert.Equal( 0, FileSystem.ReplaceTokensInFile( dir + "f.txt", "\\$\\{(.+?)\\}", "w" ) );
      Assert.Equal( "v x v", File.ReadAllText( dir + "f.txt" ) );
   }

   [Fact]
   public void CreateZipArchiveSavesAllItemsOrNone()
   {
      File.WriteAllText( dir + "a.txt", "a" );
      File.WriteAllText( dir + "b.txt", "b" );
      Assert.Equal( 1, FileSystem.CreateZipArchive( dir + "z.zip", new List<string> { dir + "a.txt", dir + "b.txt" } ) );
      using( ZipArchive zip = ZipFile.OpenRead( dir + "z.zip" ) )
      {
         Assert.Equal( 2, zip.Entries.Count );
      }

      // One missing item fails the whole call, and no partial archive is left on disk.
      Assert.Equal( 0, FileSystem.CreateZipArchive( dir + "y.zip", new List<string> { dir + "a.txt", dir + "missing.txt" } ) );
      Assert.False( File.Exists( dir + "y.zip" ) );
   }

   [Fact]
   public void ExtractZipArchiveOverwritesExistingFiles()
   {
      File.WriteAllText( dir + "a.txt", "zipped" );
      FileSystem.CreateZipArchive( dir + "z.zip", new List<string> { dir + "a.txt" } );
      // Entries are expected to be stored under the source's full path without its leading '/', so
      // with dir "/tmp/x/" the file comes out at "/tmp/x/out/tmp/x/a.txt".
      string extracted = Path.Combine( dir + "out", ( dir + "a.txt" ).TrimStart( '/' ) );
      Directory.CreateDirectory( Path.GetDirectoryName( extracted ) );
      File.WriteAllText( extracted, "old" );

      Assert.Equal( 1, FileSystem.ExtractZipArchive( dir + "z.zip", dir + "out" ) );
      Assert.Equal( "zipped", File.ReadAllText( extracted ) );
   }

   [Fact]
   public void ExtractZipArchiveRefusesEntryOutsideDestination()
   {
      using( ZipArchive zip = ZipFile.Open( dir + "evil.zip", ZipArchiveMode.Create ) )
      {
         // An entry named "../x" would resolve to dir + "x", outside the "out" folder.
         zip.CreateEntry( "../x" );
      }
      Directory.CreateDirectory( dir + "out" );

      Assert.Throws<IOException>( () => FileSystem.ExtractZipArchive( dir + "evil.zip", dir + "out" ) );
      // Extraction throws IOException and writes nothing outside the destination.
      Assert.False( File.Exists( dir + "x" ) );
   }

   [Fact]
   public void CreateShortCutWritesLinkAndRefusesMissingTarget()
   {
      string target = dir + "cash.exe";
      File.WriteAllText( target, "" );
      Shortcut shortcut = new Shortcut { linkPath = dir + "a.lnk", targetPath = target, arguments = "-x",
         description = "Cash", hotKey = "Ctrl+Alt+C", workingDir = "" };

      Assert.Equal( 1, FileSystem.CreateShortCut( shortcut ) );
      // The working directory was left empty, so the expected value is the folder of the target,
      // without a trailing separator.
      Assert.Equal( new[] { "TargetPath=" + target, "Arguments=-x", "Description=Cash", "Hotkey=Ctrl+Alt+C",
         "WorkingDirectory=" + dir.TrimEnd( Path.DirectorySeparatorChar ) }, File.ReadAllLines( dir + "a.lnk" ) );

      shortcut.linkPath = dir + "b.lnk";
      shortcut.targetPath = dir + "missing.exe";
      // A target that does not exist returns 0, and no link file is written.
      Assert.Equal( 0, FileSystem.CreateShortCut( shortcut ) );
      Assert.False( File.Exists( dir + "b.lnk" ) );
   }
}
}
