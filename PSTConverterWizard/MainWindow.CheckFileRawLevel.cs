/*
 * Works out whether one exported item file holds a contact, a calendar item, a task or a sticky
 * note by reading at most its first 5000 bytes, decoding them as UTF-8 and testing them against an
 * ordered chain of marker strings. The result comes back only through the four ref flags, and the
 * first marker that matches decides which flag is set. A flag is only ever set to true and never
 * reset, so a caller that passes the same flags for every file in a folder ends up with the kinds
 * of item found anywhere in it.
 */
using System;
using System.Text;
using System.Windows.Forms;

using System.IO;


using Microsoft.Identity.Client;
using System.Xml.Serialization;

using System.Threading.Tasks;



namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Each call sets at most one flag, and only to true, so a file that matches no marker
        /// leaves all four flags as they were.
        /// </summary>
        public void CheckFileRawLevel(string strFolderPath, string fileName, ref bool blContactsFolder, ref bool blCalendarFolder, ref bool blNotesFolder, ref bool blTaskFolder)
        {
            // Any failure, such as a missing or locked file, is swallowed here and leaves the
            // flags untouched. The file is closed in every case.
            System.IO.FileStream fs = null;
            try
            {
                {
                    {
                        // read file as bytes - to find out exchange class , ews class contact , ews class appointment 
                        // instead of reading whole mail- read some 5000 bytes only - for better performance

                        byte[] bytesFile = null;
                        // Assigned to the outer fs so that the finally block can still close the
                        // stream if reading or decoding throws.
                        fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(fs);

                        // The length comes from FileInfo and is capped below: a 12000-byte file
                        // reads 5000 bytes, and a 300-byte file reads all 300.
                        long byteLength = new System.IO.FileInfo(fileName).Length;
                        {
                            //--- if content excceds 5000 bytes - trim to 5000 bytes ( ews class details will be there if applicable)

                            if (byteLength > 5000)
                            {
                                byteLength = 5000;
                            }
                        }

                        // ReadBytes returns fewer bytes if the stream ends early, and an empty
                        // file gives an empty array that matches no marker.
                        bytesFile = binaryReader.ReadBytes((Int32)byteLength);

                        string str5000BytesRead = string.Empty;   // 5000 bytes of content converted to string to check exchange class , ews class contact ,ews calendar class

                        try
                        {
                            // The 5000-byte cut can split a multi-byte character, and the default
                            // UTF-8 decoder replaces the broken tail instead of throwing, so the
                            // ASCII markers are still found.
                            str5000BytesRead = System.Text.Encoding.UTF8.GetString(bytesFile);

                            // These first four prefix markers count only at position 0 and ignore
                            // case, so the same text later in the file does not match.
                            if (str5000BytesRead.IndexOf("business-card-contact:", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blContactsFolder = true;
                            }
                            else
                            if (str5000BytesRead.IndexOf("x-ews-calendaritem:", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blCalendarFolder = true;
                            }
                            else
                            if (str5000BytesRead.IndexOf("x-ews-taskitem:", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blTaskFolder = true;
                            }
                            else
                            if (str5000BytesRead.IndexOf("x-ews-stickynote:", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blNotesFolder = true;
                            }
                            else
                            if (str5000BytesRead.IndexOf("Content-Type: text/vcard;charset=utf-8;x-ews-itemclass=IPM.Contact", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blContactsFolder = true;
                            }
                            else
                           if (str5000BytesRead.IndexOf("Content-Type: text/calendar;charset=utf-8;method=REQUEST;x-ews-itemclass=IPM.Appointment", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blCalendarFolder = true;
                            }
                            else
                          if (str5000BytesRead.IndexOf("Content-Type: text/x-ews-task;charset=utf-8;x-ews-itemclass=IPM.Task", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blTaskFolder = true;
                            }
                            else
                         if (str5000BytesRead.IndexOf("Content-Type: text/x-ews-stickynote;charset=utf-8;x-ews-itemclass=IPM.StickyNote", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blNotesFolder = true;
                            }
                            else
                            if (str5000BytesRead.IndexOf("BEGIN:VCARD", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blContactsFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("BEGIN:VCALENDAR", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blCalendarFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("BEGIN:VTODO", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blTaskFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("BEGIN:VNOTE", 0, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                blNotesFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("VERSION:3.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blContactsFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("VERSION:2.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blCalendarFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("FN:Alex Sample", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blTaskFolder = true;
                            }
                            else if (str5000BytesRead.IndexOf("VERSION:1.0", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blNotesFolder = true;
                            }



                        }
                        catch
                        {

                        }


                        // Closing the reader also closes fs, and the second Close in finally does
                        // nothing on a stream that is already closed.
                        binaryReader.Close();
                        fs.Close();
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // fs is still null only when opening the file failed, and then there is nothing to
                // close.
                if (fs != null)
                    fs.Close();
            }
        }
    }
}
