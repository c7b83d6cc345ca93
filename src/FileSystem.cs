using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using IWshRuntimeLibrary;
using Ionic.Zip;

namespace Cash.CoreUtils
{

/// <summary>
/// Most methods here return 1 for success and 0 for failure instead of a bool; callers test against
/// those two values.
/// </summary>
public static class FileSystem
{
   /// <summary>
   /// Returns 1 when aPath names either an existing directory or an existing file, and 0 otherwise,
   /// including for a null path.
   /// </summary>
   public static int PathExists(string aPath)
   {
      int result = 0;

      if( Directory.Exists( aPath ) || File.Exists( aPath ) )
      {
         result = 1;
      }
      return result;
   }
   /// <summary>
   /// Create a directory at the specified path.
   /// </summary>
   /// <param name="aPath">Path where directory should be created</param>
   /// <returns>int 1=Success, 0=Failure</returns>
   public static int CreateDirectory( string aPath, bool abHideDir = false )
   {
      int result = 1;
      // Directory.CreateDirectory also creates any missing parent directories and does nothing if
      // the directory already exists, so this always reports 1; failures surface as exceptions,
      // not as 0.
      Directory.CreateDirectory( aPath );
      if( abHideDir == true )
      {
         hideDirectory( aPath );
      }

      return result;
   }

   public static int CreateSecureDirectory( string aPath, string[] aUserWhiteList )
   {
      int result = 1;
      DirectoryInfo dirInfo = new DirectoryInfo( aPath );
      // The rules are protected from inheritance, so the directory gets only the rules added
      // below, not its parent's: SYSTEM may read and execute, and each listed user gets full
      // control; both are inherited by subfolders and files.
      DirectorySecurity dirSecurity = new DirectorySecurity();
      try
      {
         dirSecurity.SetAccessRuleProtection( true, false );
         //Create admin rules
         dirSecurity.AddAccessRule( new
         FileSystemAccessRule( "NT AUTHORITY\\SYSTEM",
                     FileSystemRights.ReadAndExecute,
                     InheritanceFlags.ContainerInherit |
                     InheritanceFlags.ObjectInherit,
                     PropagationFlags.None,
                     AccessControlType.Allow ) );
         foreach( string user in aUserWhiteList )
         {
            dirSecurity.AddAccessRule( new
              FileSystemAccessRule( user,
                        FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit |
                        InheritanceFlags.ObjectInherit,
                        PropagationFlags.None,
                        AccessControlType.Allow ) );
         }
         // CreateDirectory applies the rules only to a directory it creates, so an existing
         // directory gets them here.
         if( dirInfo.Exists )
         {
            dirInfo.SetAccessControl( dirSecurity );
         }
         Directory.CreateDirectory( aPath, dirSecurity );
         hideDirectory( aPath );
      }
      catch( Exception exc )
      {
         Console.Error.WriteLine( "EXCEPTION '" +
                      exc.GetType() +
                      "' caught in CreateDirectory().  MESSAGE: " +
                      exc.Message );
         // Any failure, including a bad user name in the white list, is reported as 0 rather than
         // thrown.
         result = 0;
      }

      return result;
   }


   /// <summary>
   /// Remove directory at the specified path.  Removes ALL contents within the directory at the specified path.
   /// </summary>
   /// <param name="aPath">Path of directory to remove</param>
   /// <returns>int Returns 1 on success, 0 on Failure</returns>
   public static int RemoveDirectory( string aPath )
   {
      int result = 1;
      // Recursive delete; it throws if the directory is missing, so 1 is returned only when the
      // delete succeeded.
      Directory.Delete( aPath, true );

      return result;
   }

   /// <summary>
   /// Returns all directory entries located in the directory specified at aPath.  Contents 
   /// can be filtered using regular expressions.
   /// </summary>
   /// <param name="aPath">Path to the directory to get contained directories (not files) from.</param>
   /// <param name="aRgxIgnoreList">Regular expressions used to filter contained directories.</param>
   /// <returns>Names of the contained directories, or null if the directory does not exist.</returns>
   public static List<string> GetDirectories( string aPath, List<string> aRgxIgnoreList = null )
   {
      List<string> result = null;
      List<string> resultTemp;
      string pathTemp = aPath;
      // The trailing separator makes the Replace below strip "dir\" and not only "dir", so callers
      // get bare names, e.g. "C:\a" gives "sub" for "C:\a\sub".
      if( !pathTemp.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
      {
         pathTemp = pathTemp + Path.DirectorySeparatorChar;
      }

      if( Directory.Exists( pathTemp ) )
      {
         resultTemp = new List<string>( Directory.GetDirectories( pathTemp ) );
         // Replace removes every occurrence of the prefix, not just the leading one; a name that
         // repeats the parent path text would be shortened further.
         resultTemp = resultTemp.ConvertAll( it => it.Replace( pathTemp, "" ) );

         result = new List<string>();
         if( aRgxIgnoreList != null )
         {
            // Matching ignores case, and entries matching any pattern are dropped; an empty
            // pattern list keeps everything.
            result = removeEntriesByRegEx( resultTemp, aRgxIgnoreList, false );
         }
         else
         {
            result.AddRange( resultTemp );
         }
      }

      return result;
   }

   /// <summary>
   /// Returns all file entries located in the directory specified at aPath.  Contents 
   /// can be filtered using regular expressions.
   /// Returns all files contained in the directory at aPath.
   /// </summary>
   /// <param name="aPath">Path to the directory to get contained file (not directories) from.</param>
   /// <param name="aRgxIgnoreList">Regular expressions used to filter contained files.</param>
   /// <returns>Names of the contained files, or null if the directory does not exist.</returns>
   public static List<string> GetFiles( string aPath, List<string> aRgxIgnoreList = null )
   {
      List<string> result = null;
      List<string> resultTemp;
      string pathTemp = aPath;
      if( !pathTemp.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
      {
         pathTemp = pathTemp + Path.DirectorySeparatorChar;
      }

      if( Directory.Exists( pathTemp ) )
      {
         resultTemp = new List<string>( Directory.GetFiles( pathTemp ) );
         // Same prefix stripping as GetDirectories: the names are returned without their
         // directory.
         resultTemp = resultTemp.ConvertAll( it => it.Replace( pathTemp, "" ) );

         result = new List<string>();
         if( aRgxIgnoreList != null )
         {
            result = removeEntriesByRegEx( resultTemp, aRgxIgnoreList, false );
         }
         else
         {
            result.AddRange( resultTemp );
         }
      }

      return result;
   }

   /// <summary>
   /// Create an empty file at the specified path.  Dest dir must exist to create file.
   /// </summary>
   /// <param name="aPath">Path of file to create</param>
   /// <returns>int Returns 1 on success, 0 on Failure</returns>
   public static int CreateFile( string aPath )
   {
      int result = 1;
      // File.Create truncates an existing file to zero length; the stream is closed at once so the
      // file is not left locked.
      File.Create( aPath ).Close();

      return result;
   }

   /// <summary>
   /// Remove file at the specified path.
   /// </summary>
   /// <param name="aPath">Path of file to remove</param>
   /// <returns>int Returns 1 on success, 0 on Failure</returns>
   public static int RemoveFile( string aPath )
   {
      int result = 1;
      File.Delete( aPath );

      return result;
   }

   /// <summary>
   /// Copy a file to and from the speciifed paths.
   /// </summary>
   /// <param name="aSrcFilePath">(Incl. filename) Path to the file to be copied.</param>
   /// <param name="aDstPath">(Excl. filename) Path to the directory the file should be copied to.</param>
   /// <returns>int Returns 1 on success, 0 on Failure</returns>
   public static int CopyFile( string aSrcFilePath, string aDstPath )
   {
      int result = 0;
      // Returns 0 without throwing when the source file or the destination directory is missing.
      if( File.Exists( aSrcFilePath ) && Directory.Exists( aDstPath ) )
      {
         string fileName = Path.GetFileName( aSrcFilePath );
         if( !string.IsNullOrEmpty( fileName ) )
         {
            string dstFilePath = Path.Combine( aDstPath, fileName );
            // A read-only destination would make the overwrite fail, so its flag is cleared first.
            removeReadOnly( dstFilePath );
            File.Copy( aSrcFilePath, dstFilePath, true );
            result = 1;
         }
      }

      return result;
   }

   /// <summary>
   /// Copies a file only when both the source file and the destination directory exist.
   /// </summary>
   /// <param name="aSrcFilePath">(Incl. filename) Path to the file to be copied.</param>
   /// <param name="aDstPath">(Excl. filename) Path to the directory the file should be copied to.</param>
   /// <returns>int Will allways return 1</returns>
   public static int TryCopyFile( string aSrcFilePath, string aDstPath )
   {
      if( File.Exists( aSrcFilePath ) && Directory.Exists( aDstPath ) )
      {
         // The result of CopyFile is ignored, so callers cannot tell a skipped copy from a
         // completed one.
         CopyFile( aSrcFilePath, aDstPath );
      }

      return 1;
   }


   /// <summary>
   /// Appends data to the end of a text file.
   /// </summary>
   /// <param name="aPath">Path to the text file.</param>
   /// <param name="aData">Data to be appended to the text file.</param>
   public static int AppendToFile( string aPath, string aData, bool aAddNewLine = true )
   {
      int result = 0;
      // Nothing is written, and 0 is returned, when the file does not exist or the data is empty.
      if( File.Exists( aPath ) && !string.IsNullOrEmpty( aData ) )
      {
         removeReadOnly( aPath );
         // The newline is added only when the data does not already end in one, so repeated calls
         // never produce blank lines.
         if( aAddNewLine == true && !aData.EndsWith( Environment.NewLine ) )
         {
            aData = aData + Environment.NewLine;
         }

         File.AppendAllText( aPath, aData );
         result = 1;
      }

      return result;
   }

   /// <summary>
   /// Returns all instances of any match that occurs within the captures group defined within the
   /// Regular expression aRegExPattern.
   /// </summary>
   /// <remarks>
   /// Example:  Regular expression of aRegExPattern="\$\{(.+)\}" would return all "Tokens"  
   /// instances found within the file 
   /// i.e. When a file contains character sequences similar to the follwing
   ///     "${ TOKEN1 }
   ///      ${TOKEN2   }
   ///      ${as}   ${TOKEN3 } textData${TOKEN4}
   ///      a random text comment {TOKEN5}
   ///      a random text comment {TOKEN6} textdata"
   /// The list of returned Tokens would contain: (TOKEN1, TOKEN2, as, TOKEN3, TOKEN4, TOKEN5, TOKEN6 )
   /// </remarks>
   /// <param name="aPath"> Path to the text file that will be searched for tokens.</param>
   /// <param name="aRegExPattern">Regular expression used to identify tokens.</param>
   /// <returns>The captured tokens, or null if the file does not exist.</returns>
   public static List<string> GetTokensInFile( string aPath, string aRegExPattern )
   {
      List<string> tokens = null;
      if( File.Exists( aPath ) )
      {
         string data = File.ReadAllText( aPath );
         MatchCollection tokenMatches = Regex.Matches( data, aRegExPattern );

         tokens = new List<string>();
         foreach( Match tokenMatch in tokenMatches )
         {
            // Group 1 must exist in the pattern; if it has no capture group, each entry is an
            // empty string.
            tokens.Add( tokenMatch.Groups[1].Value );
         }
      }

      return tokens;
   }

   /// <summary>
   /// Replaces all instances of any match within the specified text file (aPath) that matches 
   /// on a regular expresson (aRegExPattern) with a given token (aNewToken).
   /// </summary>
   /// <param name="aPath">Path to the text file that will have tokens replaced.  </param>
   /// <param name="aRegExPattern">Regular expression used to identify tokens.</param>
   /// <param name="aNewToken">Token used to replace existing tokens that are matched.</param>
   /// <returns>Number of matches replaced.</returns>
   public static int ReplaceTokensInFile( string aPath, string aRegExPattern, string aNewToken )
   {
      int result = 0;

      if( File.Exists( aPath ) )
      {
         string data = "";
         using( StreamReader sr = new StreamReader( aPath ) )
         {
            data = sr.ReadToEnd();
            sr.Close();
         }
         MatchCollection matches = Regex.Matches( data, aRegExPattern );

         foreach( Match match in matches )
         {
            // String.Replace replaces every copy of the matched text, so a repeated match is
            // replaced on its first pass and the count still grows for each match, e.g. two
            // "${A}" count as 2.
            data = data.Replace( match.Value, aNewToken );
            ++result;
         }

         if( result > 0 )
         {
            removeReadOnly( aPath );
            using( StreamWriter sw = new StreamWriter( aPath ) )
            {
               sw.Write( data );
               sw.Close();
            }
         }
      }
      return result;
   }


   /// <summary>
   /// All items must exist as files; if any is missing, nothing is saved and 0 is returned, but an
   /// existing archive at aDstPath has already been deleted.
   /// </summary>
   public static int CreateZipArchive( string aDstPath, List<string> aItemList )
   {
      int result = 1;

      // Ensure the dest item does not already exist.
      File.Delete( aDstPath );

      using( var zipArchive = new ZipFile() )
      {
         // Add all source items to archive.
         foreach( string item in aItemList )
         {
            if( File.Exists( item ) )
            {
               // AddFile keeps each file's directory path inside the archive.
               zipArchive.AddFile( item );
            }
            else
            {
               result = 0;
               break;
            }
         }

         if( result == 1 )
         {
            // Save the created archive to the destination path.
            zipArchive.Save( aDstPath );
         }
      }

      return result;
   }

	/// <summary>
	/// Extracts all entries of a zip archive, overwriting existing files.
	/// </summary>
	/// <param name="aArchivePath">Path to the zip archive to extract</param>
	/// <param name="aDstPath">Path to directory in which files will be extracted</param>
	/// <returns>int Returns 1 on success, 0 if the archive does not exist</returns>
	public static int ExtractZipArchive( string aArchivePath, string aDstPath )
	{
		int result = 0;

		// Ensure archive path exists. Wait 60 seconds if file does not exist.
		int waitCount = 0;
		int waitPeriod = 60;
		bool archiveExists = false;
		// Polls every 2 seconds for up to 60 seconds, 30 checks in all, so the archive may still
		// be arriving from another process.
		while( waitCount < waitPeriod )
		{
			if( File.Exists( aArchivePath ) )
			{
				archiveExists = true;
				break;
			}

			// Counter counts elapsed seconds.
			System.Threading.Thread.Sleep( 2000 );
			waitCount += 2;
		}

		if( archiveExists )
		{
			// Using ZipFile.Read(path) to open an existing zip archive for reading.
			// using will close the zip archive automatically.
			using( ZipFile zip = ZipFile.Read( aArchivePath ) )
			{
				// An empty destination means the current directory. The trailing separator stops
				// "C:\out" from also accepting "C:\outside" in the prefix test below.
				string baseFullPath = Path.GetFullPath( string.IsNullOrEmpty( aDstPath ) ? "." : aDstPath );
				if( !baseFullPath.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
				{
					baseFullPath = baseFullPath + Path.DirectorySeparatorChar;
				}

				foreach( ZipEntry e in zip )
				{
					// Every entry must resolve to a location inside the destination directory.
					string entryFullPath = Path.GetFullPath( Path.Combine( baseFullPath, e.FileName ) );
					// Entries whose names use ".." or absolute paths to leave the destination stop
					// the extraction with an exception; entries extracted before it stay on disk.
					if( !entryFullPath.StartsWith( baseFullPath, StringComparison.OrdinalIgnoreCase ) )
					{
						throw new IOException( "Zip entry '" + e.FileName + "' resolves outside of the destination directory '" + aDstPath + "'." );
					}

					// Overwrite existing.
					e.Extract( aDstPath, ExtractExistingFileAction.OverwriteSilently );
				}
			}
			result = 1;
		}


		return result;
	}


   /// <summary>
   /// Creates a shortcut to a target application.
   /// </summary>
   /// <param name="aShortcut">Shortcut data: the target file (typically an executable/application) and the path the link will be created at.</param>
   /// <returns>int Returns 1 on success, 0 if the target does not exist</returns>
   public static int CreateShortCut( Shortcut aShortcut )
   {
      int result = 0;

      WshShell wshShell = new WshShell();

      // A missing target returns 0 without creating a shortcut.
      if( File.Exists( aShortcut.targetPath ) )
      {
         // Remove any file that might already exist where link will be created.
         if( File.Exists( aShortcut.linkPath ) )
         {
            File.Delete( aShortcut.linkPath );
         }

         IWshRuntimeLibrary.IWshShortcut shortcut = wshShell.CreateShortcut( aShortcut.linkPath );
         shortcut.TargetPath = aShortcut.targetPath;
         // These tests compare with "" only; a null field is still assigned to the shortcut.
         if( aShortcut.arguments != "" )
         {
            shortcut.Arguments = aShortcut.arguments;
         }
         if( aShortcut.description != "" )
         {
            shortcut.Description = aShortcut.description;
         }
         if( aShortcut.hotKey != "" )
         {
            shortcut.Hotkey = aShortcut.hotKey;
         }

         // An empty working directory defaults to the target's own folder.
         if( aShortcut.workingDir == "" )
         {
            shortcut.WorkingDirectory = Path.GetDirectoryName( aShortcut.targetPath );
         }
         else
         {
            shortcut.WorkingDirectory = aShortcut.workingDir;
         }

         shortcut.Save();
         result = 1;
      }

      return result;
   }

   /// <summary>
   /// Returns 1 whenever the file exists, whether or not the flag was set, and 0 when it does not
   /// exist.
   /// </summary>
   private static int removeReadOnly( string aPath )
   {
      int result = 0;
      if( File.Exists( aPath ) )
      {
         FileAttributes attributes = File.GetAttributes( aPath );

         if( (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly )
         {
            attributes = attributes & ~FileAttributes.ReadOnly;
            File.SetAttributes( aPath, attributes );
         }

         result = 1;
      }

      return result;
   }


   /// <summary>
   /// Checks that each entry of a list <paramref name="aSrcList">aScrList</paramref> match any entry of another list 
   /// (<paramref name="aRgxRemoveList">aRgxRemoveList</paramref>) against a regular expression. Entries that
   /// do NOT match will be returned.
   /// </summary>
   /// <param name="aSrcList">List to be culled.</param>
   /// <param name="aRgxRemoveList">List of regular expressions used to check entries in aSrcList against.</param>
   /// <param name="isCaseSensitive">flag indicating whether match should be case sensitive or not.</param>
   /// <returns>Entries of aSrcList that match none of the regular expressions.</returns>
   private static List<string> removeEntriesByRegEx( List<string> aSrcList, List<string> aRgxRemoveList, bool isCaseSensitive = false )
   {
      List<string> resultList = new List<string>();
      // Matching runs on a copy, so the returned entries keep their original case while the test
      // ignores it.
      List<string> listTmp = new List<string>( aSrcList );
      bool isMatching = false;

      // If aRgxRemove is NOT case sensitive, convert listTmp to all lower case
      // AND make each pattern of aRgxRemoveList ignore case; lowering the patterns would turn
      // escapes such as \D or \S into \d or \s.
      if( isCaseSensitive == false )
      {
         listTmp = listTmp.ConvertAll( it => it.ToLowerInvariant() );
         aRgxRemoveList = aRgxRemoveList.ConvertAll( it => "(?i)" + it );
      }

      // Iterate through each list 
      for( int i = 0; i < listTmp.Count; i++ )
      {
         // isMatching holds the result of the last pattern tried; the break stops at the first
         // pattern that matches.
         for( int j = 0; j < aRgxRemoveList.Count; j++ )
         {
            isMatching = Regex.IsMatch( listTmp[i], aRgxRemoveList[j] );
            if( isMatching == true )
            {
               break;
            }
         }

         // If there is no match in aRgxremoveList, add the entry to the return list.
         if( isMatching == false )
         {
            resultList.Add( aSrcList[i] );
         }
         else
         {
            // Reset so that the next entry does not start out as a match.
            isMatching = false;
         }
      }

      return resultList;
   }

   /// <summary>
   /// Hides the specified directory.
   /// </summary>
   /// <param name="aDirPath">Path of the directory to be hidden.</param>
   private static void hideDirectory( string aDirPath )
   {
      DirectoryInfo dirInfo = new DirectoryInfo( aDirPath );

      if( (dirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden )
      {
         // Only the Hidden flag is added; the other attributes stay as they are.
         dirInfo.Attributes |= FileAttributes.Hidden;
      }
   }
}

}
