/*
 * Holds the settings FileSystem.CreateShortCut uses to write a shortcut file.
 */
namespace Cash.CoreUtils
{
public struct Shortcut
{
   public string linkPath;
   public string targetPath;
   public string arguments;
   /// <summary>
   /// An empty workingDir makes the shortcut start in its target's directory.
   /// </summary>
   public string workingDir;
   public string description;
   public string hotKey;
}

}
