using System;
using System.IO;
using Cash.CoreUtils;

namespace Cash.CoreUtils.Example
{
/// <summary>
/// Makes the shortcuts of one release from releases.xml: Program ROOT_PATH RELEASE_ID, where
/// ROOT_PATH ends with a separator.
/// </summary>
public static class Program
{
   public static void Main( string[] aArgs )
   {
      string rootPath = aArgs[0];
      string releaseId = aArgs[1];

      FileSystem.CreateDirectory( rootPath + "bin" );
      FileSystem.CreateFile( rootPath + "bin\\cash.exe" );
      string xmlFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "releases.xml" );

      Console.WriteLine( Management.SetReleaseData( releaseId, rootPath, xmlFile ) );
      foreach( string name in FileSystem.GetFiles( rootPath ) )
      {
         Console.WriteLine( name );
      }
   }
}
}
