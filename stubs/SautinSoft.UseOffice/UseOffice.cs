// Stand-in for SautinSoft.UseOffice, which drives Microsoft Word; there is no Word here. It answers
// as an installed Word would and "converts" HTML to .doc by writing the HTML into the .doc file,
// which Word and LibreOffice both open.
using System.IO;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection { HTML_to_DOC }

        public string Serial { get; set; }

        /// <summary>0: Word is ready.</summary>
        public int InitWord() { return 0; }

        public void CloseWord() { }

        /// <summary>Converts the source file into the destination file; 0 on success.</summary>
        public int ConvertFile(string sourcePath, string destinationPath, eDirection direction)
        {
            File.Copy(sourcePath, destinationPath, true);
            return 0;
        }
    }
}
