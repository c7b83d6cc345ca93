using System.IO;
using System.Xml;


namespace Cash.CoreUtils
{
public static class Management
{
   /// <summary>
   /// Returns the result of creating the shortcuts for the first release whose id equals
   /// aReleaseId, or 0 if there is no such release before the end of "releases".
   /// </summary>
   public static int SetReleaseData( string aReleaseId, string aRootPath, string aFilePath )
   {
      // Aparse XML releases file, find the release that contains aReleaseId.
      int result = 0;
      bool doParse = true;
      using( XmlReader xmlReader = XmlReader.Create( aFilePath ) )
      {
         try
         {
            // Parse to the first 'releases' node.  
            xmlReader.ReadToDescendant( "releases" );

            while( doParse && xmlReader.Read() )
            {
               switch( xmlReader.NodeType )
               {
                  case XmlNodeType.Element:
                     if( xmlReader.Name == "release"
                        && xmlReader.GetAttribute( "id" ) == aReleaseId )
                     {
                        result = initRelease( xmlReader, aRootPath );
                        doParse = false;
                     }
                     break;

                  // Release wth aReleaseId not found.
                  case XmlNodeType.EndElement:
                     if( xmlReader.Name == "releases" )
                     {
                        doParse = false;
                     }
                     break;

                  // Content, whitespace and declaration nodes are skipped.
                  case XmlNodeType.Text:
                  case XmlNodeType.CDATA:
                  case XmlNodeType.EntityReference:
                  case XmlNodeType.ProcessingInstruction:
                  case XmlNodeType.Comment:
                  case XmlNodeType.Document:
                  case XmlNodeType.DocumentType:
                  case XmlNodeType.Whitespace:
                  case XmlNodeType.XmlDeclaration:
                     break;

                  // All other Nodes.
                  default:
                     IXmlLineInfo lineInfo = (IXmlLineInfo)xmlReader;
                     // Any node type not listed, for example an attribute or entity declaration
                     // reached as a node, stops parsing with the line number.
                     throw ( new XmlException( "Unknown xml node type parsed in xml file '" + aFilePath + "' at line number " + lineInfo.LineNumber ) );
               }
            }
         }
         catch( XmlException )
         {
            throw;
         }
      }

      return result;
   }

   /// <summary>
   /// Initialize the CASH release by creating its shortcuts.
   /// </summary>
   /// <param name="aXmlReader">Reader positioned on the release node.</param>
   /// <param name="aRootPath">Root path of the release.</param>
   /// <returns>int Returns 1 on success, 0 on Failure</returns>
   private static int initRelease( XmlReader aXmlReader, string aRootPath )
   {
      int result = 0;

      // Create the shortcuts using XML file data.
      result = createScriptShortcuts( aXmlReader, aRootPath );

      return result;
   }

   private static int createScriptShortcuts( XmlReader aXmlReader, string aRootPath )
   {
      int result = 0;

      // Parse to the first 'shortcut' node.  
      // Moves the reader into this release's "shortcuts" element; the loop below then leaves at
      // its end tag. A release without shortcuts, or with an empty element, is not parsed, so the
      // reader does not go on into the next release.
      bool doParse = aXmlReader.ReadToDescendant( "shortcuts" ) && !aXmlReader.IsEmptyElement;

      while( doParse && aXmlReader.Read() )
      {
         switch( aXmlReader.NodeType )
         {
            case System.Xml.XmlNodeType.Element:
               if( aXmlReader.Name == "shortcut" )
               {
                  Shortcut shortcut = new Shortcut();
                  string shortcutTarget = aXmlReader.GetAttribute( "target" );
                  // Only this exact target is treated as relative to the root, so aRootPath must
                  // end with a separator, e.g. "C:\app\" gives "C:\app\bin\cash.exe"; other
                  // targets are used as written.
                  if( shortcutTarget == "bin\\cash.exe" )
                  {
                     shortcut.targetPath = aRootPath + shortcutTarget;
                  }
                  else
                  {
                     shortcut.targetPath = shortcutTarget;
                  }

                  // A missing "id" attribute still gives a link path, with the name ".lnk".
                  shortcut.linkPath = aRootPath + aXmlReader.GetAttribute( "id" ) + ".lnk";
                  // A missing "args" or "descr" attribute gives null here, which CreateShortCut
                  // still assigns.
                  shortcut.arguments = aXmlReader.GetAttribute( "args" );
                  shortcut.description = aXmlReader.GetAttribute( "descr" );
                  shortcut.workingDir = aRootPath + "bin";
                  shortcut.hotKey = "";

                  result = FileSystem.CreateShortCut( shortcut );

                  // If CreateShortcut() fails, assume failure, abort parse, return failure.
                  if( result == 0 )
                  {
                     // The first failure stops processing, and later shortcuts are not created; an
                     // empty list returns 0.
                     doParse = false;
                  }
               }
               break;
            // Reached end of the 'shortcuts' node, so quit.
            case System.Xml.XmlNodeType.EndElement:
               if( aXmlReader.Name == "shortcuts" )
               {
                  doParse = false;
               }
               break;

            // Content, whitespace and declaration nodes are skipped.
            case System.Xml.XmlNodeType.Text:
            case System.Xml.XmlNodeType.CDATA:
            case System.Xml.XmlNodeType.EntityReference:
            case System.Xml.XmlNodeType.ProcessingInstruction:
            case System.Xml.XmlNodeType.Comment:
            case System.Xml.XmlNodeType.Document:
            case System.Xml.XmlNodeType.DocumentType:
            case System.Xml.XmlNodeType.Whitespace:
            case System.Xml.XmlNodeType.XmlDeclaration:
               break;

            // All other Nodes.
            default:
               IXmlLineInfo lineInfo = (IXmlLineInfo)aXmlReader;
               // The file name is not known here, so the message shows an empty name.
               throw ( new XmlException( "Unknown xml node type parsed in xml file '" + "" + "' at line number " + lineInfo.LineNumber ) );
         }
      }
      return result;
   }
}

}
