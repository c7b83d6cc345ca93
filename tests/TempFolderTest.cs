using System;
using System.IO;

namespace Cash.CoreUtils.Tests
{
/// <summary>
/// Gives each test a new temporary folder, dir (ending with a separator), deleted afterwards.
/// </summary>
public abstract class TempFolderTest : IDisposable
{
   protected readonly string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) + Path.DirectorySeparatorChar;

   protected TempFolderTest()
   {
      Directory.CreateDirectory( dir );
   }

   public void Dispose()
   {
      Directory.Delete( dir, true );
   }
}
}
