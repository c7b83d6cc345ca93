// Stand-in for Windows Script Host's COM interop (IWshRuntimeLibrary), which Mono cannot load.
// It holds only the members that FileSystem.CreateShortCut calls. Save() writes the link file as
// plain text, one "Name=value" line per property, so that a caller can read the shortcut back.
using System.IO;

namespace IWshRuntimeLibrary
{
public interface IWshShortcut
{
   string TargetPath { get; set; }
   string Arguments { get; set; }
   string Description { get; set; }
   string Hotkey { get; set; }
   string WorkingDirectory { get; set; }
   void Save();
}

public class WshShell
{
   public IWshShortcut CreateShortcut( string aLinkPath )
   {
      return new WshShortcut( aLinkPath );
   }

   private class WshShortcut : IWshShortcut
   {
      private readonly string linkPath;

      public WshShortcut( string aLinkPath )
      {
         linkPath = aLinkPath;
      }

      public string TargetPath { get; set; }
      public string Arguments { get; set; }
      public string Description { get; set; }
      public string Hotkey { get; set; }
      public string WorkingDirectory { get; set; }

      public void Save()
      {
         File.WriteAllLines( linkPath, new[] {
            "TargetPath=" + TargetPath,
            "Arguments=" + Arguments,
            "Description=" + Description,
            "Hotkey=" + Hotkey,
            "WorkingDirectory=" + WorkingDirectory } );
      }
   }
}
}
