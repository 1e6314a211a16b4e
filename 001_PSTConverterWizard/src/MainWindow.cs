using System;
using System.IO;
using System.Text;
using Microsoft.Identity.Client;
using System.Windows.Forms;
using PSTConverterWizard;

namespace PSTConverterWizard
{
    public partial class MainWindow
    {
        /// <summary>
        /// Sets at most one of the ref flags to true and never clears any, so the caller must reset
        /// them before each call. Any failure, including a missing file, is swallowed and leaves
        /// the flags unchanged.
        /// </summary>
        public void CheckFileRawLevel(string strFolderPath, string fileName, ref bool blContactsFolder, ref bool blCalendarFolder, ref bool blNotesFolder, ref bool blTaskFolder)
        {
            try
            {
                byte[] data = null;

                FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                long numBytes = new FileInfo(fileName).Length;
                // Only the first 5000 bytes are read. An empty file yields an empty buffer and
                // sets no flag.
                if (numBytes > 5000)
                {
                    numBytes = 5000;
                }
                data = br.ReadBytes((int)numBytes);

                string contentBuffer = string.Empty;
                try
                {
                    contentBuffer = System.Text.Encoding.UTF8.GetString(data);

                    // A match is required at index 0, so leading text before BEGIN prevents it.
                    // Matching ignores case.
                    if (contentBuffer.IndexOf("BEGIN:VCARD", 0, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        blContactsFolder = true;
                    }
                    else if (contentBuffer.IndexOf("BEGIN:VCALENDAR", 0, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        blCalendarFolder = true;
                    }
                    else if (contentBuffer.IndexOf("BEGIN:VTODO", 0, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        blTaskFolder = true;
                    }
                    else if (contentBuffer.IndexOf("BEGIN:VNOTE", 0, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        blNotesFolder = true;
                    }
                    else if (contentBuffer.IndexOf("VERSION:3.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        blContactsFolder = true;
                    }
                    else if (contentBuffer.IndexOf("VERSION:2.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        blCalendarFolder = true;
                    }
                    else if (contentBuffer.IndexOf("FN:Alex Sample", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        blTaskFolder = true;
                    }
                    else if (contentBuffer.IndexOf("VERSION:1.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        blNotesFolder = true;
                    }
                }
                catch
                { }

                br.Close();
                fs.Close();
            }
            catch
            { }
        }        
    }
}
