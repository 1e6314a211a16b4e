/*
 * Converts every path in srcMboxFiles in list order. For each file it works out an output folder
 * under txtOutputFolder.Text, mostly by copying the file's path relative to strSourceDirectory,
 * creates that folder and passes the file and folder to ReadFolderStructure.
 * MigrateSourceFilesByType first sorts each file into one of three output subtrees by its suffix
 * or by CheckFileRawLevel, and after the loop it also moves folders, copies the log and deletes a
 * temporary folder. MigrateSourceFiles copies the relative path straight below a folder named
 * after the source directory. Both methods read the same form state (srcMboxFiles,
 * strSourceDirectory, txtOutputFolder, blStopJob and the trial flags), and both end by logging,
 * calling OnConversionCompleted, showing message boxes and starting processes on the output
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;

namespace PSTConverterWizard
{
    /// <summary>
    /// converter class
    /// </summary>
    public partial class MainWindow : System.Windows.Forms.Form
    {
        #region Methods

        /// <summary>
        /// Runs the whole job for files sorted by kind, then does the closing steps. An exception
        /// for one file is caught inside the loop, so only that file is skipped. Anything thrown
        /// outside the per-file handler is caught by the outer catch and shown only as its message.
        /// </summary>
        private void MigrateSourceFilesByType()
        {
            try
            {
				// Used to cut the source directory and the separator after it from each file path.
				// For example, source "C:\in" has length 5, so file "C:\in\a\b.x" gives
				// Substring(6) = "a\b.x". This needs every listed path to start with
				// strSourceDirectory.
				int intsourceDirectoryLen = strSourceDirectory.Length;

				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						// Checked once before each file, so a stop request takes effect only
						// between files. The steps after the loop still run when the job is
						// stopped.
						if (blStopJob)
						{
							break;
						}
						else
						{

							string srcMboxFileName = string.Empty;
							// Gets the file name without its extension. For example,
							// "C:\in\a\box.dat" gives "box.dat" and then "box". A name with no dot
							// is kept whole, and a path with no backslash leaves the name empty.
							int intLastBackslash = srcMboxFiles[i].LastIndexOf('\\');

							if (intLastBackslash != -1)
							{
								//Get the File Name without the extension
								srcMboxFileName = srcMboxFiles[i].Substring(intLastBackslash + 1);
								intLastBackslash = srcMboxFileName.LastIndexOf('.');
								if (intLastBackslash != -1)
									srcMboxFileName = srcMboxFileName.Substring(0, intLastBackslash);
							}

							// In the folder choice below, blPST is tested first, so it wins when
							// both it and blMbox are set.
							bool blPST = false;
							bool blMbox = false;
							bool blEML = false;
							bool blZip = false;

							//set the status info flag accordingly
							try
							{
								string strSrcFileName = srcMboxFiles[i];

								// Only the file's side is lowercased before the suffix test. The
								// third suffix does not set a flag directly: the flags are passed
								// by ref so that CheckFileRawLevel can set them.
								if (strSrcFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7608)))
									blPST = true;
								else if (strSrcFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7639)))
									blMbox = true;
								else if (strSrcFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23315), System.StringComparison.CurrentCulture))
								{
									CheckFileRawLevel("", strSrcFileName, ref blPST, ref blMbox, ref blZip, ref blEML);
								}
							}
							catch { }

							//now modify for forlders last extension check
							try
							{
								// A second test runs on the name without its extension. It only
								// ever sets flags to true, so a flag set by the first test stays
								// set, and both flags can end up true.
								if (srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23491)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23508)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23529)))
									blMbox = true;
								else if (srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23337)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23354)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23373)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23412)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23453)) || srcMboxFileName.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23472)))
									blPST = true;
							}
							catch { }

							//now create directory Structure
							//to check for the source directory
							//which contains the original mbox and pst files
							//we will check were last '\' lies to check for the folder name

							string TargetFolder = string.Empty;
							string strSourceFolderName = string.Empty;
							// If strSourceDirectory has no backslash, the file goes straight into
							// the output folder text and no subfolder is created.
							int intSlashPosition = strSourceDirectory.LastIndexOf('\\');

							if (intSlashPosition != -1)
							{
								strSourceFolderName = strSourceDirectory.Substring(intSlashPosition + 1);
								TargetFolder = strSourceFolderName;

                                try
                                {
                                    if (blPST)
                                    {
										// Every file flagged blPST goes into one fixed subfolder.
										// Its source subfolders are not copied.
										TargetFolder = txtOutputFolder.Text + '\\' + UmtKit.m_Unicode.GetStr(49329);

										if (!System.IO.Directory.Exists(TargetFolder))
										{
											System.IO.Directory.CreateDirectory(TargetFolder);
										}
                                    }
                                    else if (blMbox)
                                    {
                                        string strLastFolder = string.Empty;
                                        try
                                        {
                                            // Gives the file's path relative to the source
                                            // directory. If the path is shorter than that
                                            // directory, Substring throws and the catch sets the
                                            // path to empty.
                                            strLastFolder = srcMboxFiles[i].Substring(intsourceDirectoryLen + 1);
                                            if (strLastFolder.Length > 4)
                                            {
                                                // The test looks only at the last four characters
                                                // and ignores case. Replace, however, removes every
                                                // exact-case occurrence of that text anywhere in the
                                                // path. The second Replace runs whenever the path is
                                                // longer than four characters.
                                                string ext = strLastFolder.Substring(strLastFolder.Length - 4, 4);
                                                if (ext.IndexOf(UmtKit.m_Unicode.GetStr(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                                    strLastFolder = strLastFolder.Replace(UmtKit.m_Unicode.GetStr(7565), "");
                                                strLastFolder = strLastFolder.Replace(UmtKit.m_Unicode.GetStr(23326), "");
                                            }

                                        }
                                        catch
                                        {
                                            // With an empty relative path, the file goes into the
                                            // base folder built below.
                                            strLastFolder = string.Empty;
                                        }

                                        intSlashPosition = strSourceDirectory.LastIndexOf('\\');

                                        try
                                        {
                                            string strLastFolderPath = string.Empty;
                                            // Keeps only the directory part of the relative path.
                                            // For example, "a\b\box.dat" gives "a\b", while a file
                                            // lying directly in the source directory gives "", so
                                            // it lands in the base folder.
                                            int intLastSlashPosition = strLastFolder.LastIndexOf('\\');
                                            if (intLastSlashPosition != -1)
                                            {
                                                strLastFolderPath = strLastFolder.Substring(0, intLastSlashPosition);
                                            }
                                            strLastFolder = strLastFolderPath;
                                        }
                                        catch { }


										// Builds the folder from the output folder text, two fixed
										// pieces of text and the relative directory.
										// CreateDirectory also creates any missing parent folders
										// in one call.
										TargetFolder = txtOutputFolder.Text + UmtKit.m_Unicode.GetStr(49366);
										TargetFolder = TargetFolder + UmtKit.m_Unicode.GetStr(7075) + strLastFolder;

										if (!System.IO.Directory.Exists(TargetFolder))
                                        {
                                            System.IO.Directory.CreateDirectory(TargetFolder);
                                        }
                                    }
                                    else
                                    {
										// Any other file goes under a fixed piece of text followed
										// directly by the source folder's own name. For example, a
										// source directory "C:\in" adds "in".
										TargetFolder = txtOutputFolder.Text + '\\' + UmtKit.m_Unicode.GetStr(49385) + TargetFolder;
										if (!System.IO.Directory.Exists(TargetFolder))
                                            System.IO.Directory.CreateDirectory(TargetFolder);
                                    }
                                }
                                catch { }
							}
							else
							{
								// Output folder used as it is; nothing is created here.
								TargetFolder = txtOutputFolder.Text;
							}

							//now that we know the Support Folder
							//now we will extract the exact folder name
							if (blPST || blMbox)
							{
							}
							else
							{
								
                                // Only files with neither flag set reach this point. Their
                                // relative path is copied below TargetFolder one folder per
                                // segment, and each folder is created or reused in turn.
                                string completePath = string.Empty;
                                try
                                {
                                    completePath = srcMboxFiles[i].Substring(intsourceDirectoryLen + 1);
                                    if (completePath.Length > 4)
                                    {
                                        string ext = completePath.Substring(completePath.Length - 4, 4);
                                        if (ext.IndexOf(UmtKit.m_Unicode.GetStr(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                            completePath = completePath.Replace(UmtKit.m_Unicode.GetStr(7565), "");
                                        completePath = completePath.Replace(UmtKit.m_Unicode.GetStr(23326), "");
                                    }
                                }
                                catch
                                {
                                    completePath = string.Empty;
                                }

                                intSlashPosition = strSourceDirectory.LastIndexOf('\\');

                                if (intSlashPosition != -1)
                                {
                                    // intSlashPosition never changes inside this loop, so the loop
                                    // ends only through the break in the else branch. Each pass
                                    // turns the text before the next backslash into a folder and
                                    // removes it, e.g. "a\b\c.ext" creates "a", then "a\b", then
                                    // handles "c.ext".
                                    while (intSlashPosition != -1)
                                    {
                                        int intSlashSeparator = completePath.IndexOf('\\');
                                        if (intSlashSeparator != -1)
                                        {
                                            string strFolderName = completePath.Substring(0, intSlashSeparator);
                                            if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
                                            {
                                                TargetFolder = TargetFolder + '\\' + strFolderName;
                                                System.IO.Directory.CreateDirectory(TargetFolder);
                                            }
                                            else
                                                TargetFolder = TargetFolder + '\\' + strFolderName;
                                            //move comple path value by strFoldername + '\\';
                                            completePath = completePath.Remove(0, (intSlashSeparator + 1));
                                        }
                                        else
                                        {
                                            // check if completePath contains extension if yes then lets continue
                                            if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23337)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23354)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23373)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23412)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23453)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23472)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23491)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23508)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23529)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23550)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23561)))
                                                completePath = completePath;
                                            else
                                                completePath = "";

                                            // The last segment becomes a folder of its own only if
                                            // its lowercased name ends with one of the listed
                                            // suffixes. Otherwise completePath was cleared and the
                                            // file stays in the folder of its parent segment.
                                            if (!string.IsNullOrEmpty(completePath))
                                            {
                                                string strFolderName = completePath;
                                                if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
                                                {
                                                    TargetFolder = TargetFolder + '\\' + strFolderName;
                                                    System.IO.Directory.CreateDirectory(TargetFolder);
                                                }
                                                else
                                                    TargetFolder = TargetFolder + '\\' + strFolderName;
                                            }
                                            break;
                                        }
                                    }
                                }
							}

							// The inner catches swallow folder-creation errors, so this call still
							// runs with whatever TargetFolder was built, even if that folder was
							// not created.
							ReadFolderStructure(i, 22, null, null, null, TargetFolder, srcMboxFiles[i], "", null, null, null, null);
						}
					}
					catch (Exception ex)
					{
						// Records the failure and lets the loop carry on with the next file.
						// FailedFilesNotice later adds these failures to the final message.
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}

				//now lets rename the source folder to destination folder last value
				try
				{
					// Each closing step has its own empty catch, so a failure in one does not skip
					// the others. These steps run whether the loop finished or was stopped.
					ShowJobStep(-3);
					string tempSourceFolder = txtOutputFolder.Text + '\\' + UmtKit.m_Unicode.GetStr(49448);
					string tempDestinationFolder = txtOutputFolder.Text + '\\' + UmtKit.m_Unicode.GetStr(49517);
					// Both paths are built from the output folder text and fixed pieces of text.
					FMove(tempSourceFolder, tempDestinationFolder);
				}
				catch { }

				//lets move log file to destination folder as well
				try
				{
					DateTime dt = DateTime.Now;
					// The log file name is built again from DateTime.Now, using the date at the
					// moment this step runs.
					string strToday = dt.ToString(UmtKit.m_Unicode.GetStr(5669));
					string completelogfile = UmtKit.m_Unicode.GetStr(49580) + strToday + UmtKit.m_Unicode.GetStr(49629);
					string destinationlogfile = txtOutputFolder.Text + UmtKit.m_Unicode.GetStr(7075) + completelogfile;
					CopyLogFile(txtOutputFolder.Text, destinationlogfile);
				}
				catch
				{ }

				//removed temp folder copies
				try
				{
					string tempsourcefolder = txtOutputFolder.Text + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(49638);
					ShowJobStep(-2);
					// The recursive delete removes the folder and everything in it. If the folder
					// is missing, the exception is swallowed.
					System.IO.Directory.Delete(tempsourcefolder, true);
				}
				catch { }

				string tempMessageString;

				// The opening text depends on whether the job was stopped. The output folder path
				// and the notice of failed files are then added to it.
				if (blStopJob)
					tempMessageString = UmtKit.m_Unicode.GetStr(23572);
                else
					tempMessageString = UmtKit.m_Unicode.GetStr(23611);

				tempMessageString += UmtKit.m_Unicode.GetStr(23680) + txtOutputFolder.Text.Trim();
				tempMessageString += FailedFilesNotice();

				try
				{
					string strFileName = UmtKit.m_Unicode.GetStr(23747) + txtOutputFolder.Text.Trim();
                    // Writes the output folder to the log, then a line whose text depends on
                    // whether the job was stopped.
                    WriteToLog(strFileName);

					if (blStopJob)
					{
						WriteToLog(UmtKit.m_Unicode.GetStr(23786));
					}
					else
					{
						WriteToLog(UmtKit.m_Unicode.GetStr(23841));
					}
				}
				catch { }

				// The output folder text is read here, before OnConversionCompleted runs, and this
				// saved value is the folder opened below.
				string strOutDir = txtOutputFolder.Text;
				OnConversionCompleted();

				// The message boxes wait until the user closes them, so the processes below start
				// only after that.
				MainWindow.TopMostMessageBox.Show(tempMessageString, this.strTitle);

				if (blnTrialMode)
				{
					if (blFullTrialSaving)
						tempMessageString = UmtKit.m_Unicode.GetStr(23926);
					else
						tempMessageString = UmtKit.m_Unicode.GetStr(24166);

					DialogResult dr = MainWindow.TopMostMessageBox.Show(tempMessageString, this.strTitle);
				}

				// The installation file is opened only if it exists. It is passed as the argument
				// to the program named by the fixed text.
				string strInstallationFileName = strInstallationPath + UmtKit.m_Unicode.GetStr(4823);
				if (File.Exists(strInstallationFileName))
					System.Diagnostics.Process.Start(UmtKit.m_Unicode.GetStr(24452), strInstallationFileName);

				if (Directory.Exists(strOutDir))
				{
					// These two Process.Start calls have no inner try, so any error they raise
					// goes to the outer catch.
					Process.Start(UmtKit.m_Unicode.GetStr(24452), strOutDir);
				}

				//Start Opening folders
				try
				{
					// Opens the parent of the output folder. Any failure is ignored.
					Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));
				}
				catch
				{ }
			}
			catch (Exception ex)
			{
				// Catches anything not handled inside, including errors from the message boxes and
				// from Process.Start above, and shows only the exception message.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Runs the job without the three subtrees: each file keeps its relative path below a
		/// folder named after the source directory, and ReadFolderStructure is called with 2
		/// instead of 22. None of the closing folder moves, log copy or delete steps happen here.
		/// </summary>
		private void MigrateSourceFiles()
        {
            try
            {

				// This length is used as in the method above, to cut the source directory from
				// each file path.
				int intsourceDirectoryLen = strSourceDirectory.Length;

				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						// A stop request is checked only between files; the summary and launch
						// steps below still run.
						if (blStopJob)
						{
							break;
						}
						else
						{

							string srcMboxFileName = string.Empty;
							int intLastBackslash = srcMboxFiles[i].LastIndexOf('\\');

							if (intLastBackslash != -1)
							{
								//Get the File Name without the extension
								srcMboxFileName = srcMboxFiles[i].Substring(intLastBackslash + 1);
								intLastBackslash = srcMboxFileName.LastIndexOf('.');
								if (intLastBackslash != -1)
									srcMboxFileName = srcMboxFileName.Substring(0, intLastBackslash);
							}

							//now create directory Structure
							//to check for the source directory
							//which contains the original mbox and pst files
							//we will check were last '\' lies to check for the folder name

							string TargetFolder = string.Empty;
							string strSourceFolderName = string.Empty;
							// If strSourceDirectory has no backslash, the file goes straight into
							// the output folder text.
							int intSlashPosition = strSourceDirectory.LastIndexOf('\\');

							if (intSlashPosition != -1)
							{
								strSourceFolderName = strSourceDirectory.Substring(intSlashPosition + 1);
								TargetFolder = strSourceFolderName;
								try
								{
									TargetFolder = txtOutputFolder.Text + '\\' + TargetFolder;
									// If the last five characters of the path exactly equal the
									// fixed text, Replace removes that text wherever it appears in
									// the path, not only at the end.
									if (TargetFolder.Length > 5)
									{
										string ext = TargetFolder.Substring(TargetFolder.Length - 5, 5);
										if (ext == UmtKit.m_Unicode.GetStr(23304))
										{
											TargetFolder = TargetFolder.Replace(UmtKit.m_Unicode.GetStr(23304), "");
										}
									}
									if (!System.IO.Directory.Exists(TargetFolder))
									{
										System.IO.Directory.CreateDirectory(TargetFolder);
									}
								}
								catch { }
							}
							else
							{
								TargetFolder = txtOutputFolder.Text;
							}

							//now that we know the Support Folder
							//now we will extract the exact folder name
							string completePath = string.Empty;
							// Set below either from the file's suffix or by CheckFileRawLevel.
							// They decide the file's final folder name and whether the last
							// segment becomes a folder.
							bool blEml = false;
							bool blMbx = false;
							bool blPst = false;
							bool blNsf = false;
							try
							{
								// Relative path as in the method above. If the path is shorter
								// than the source directory, this throws and completePath stays
								// empty.
								completePath = srcMboxFiles[i].Substring(intsourceDirectoryLen + 1);
								string srcFileExtensionCheck = srcMboxFiles[i];

								if (srcFileExtensionCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7608)))
									blMbx = true;
								else if (srcFileExtensionCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(7639)))
									blPst = true;
								else if (srcFileExtensionCheck.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23315), System.StringComparison.CurrentCulture))
								{
									// For files with the third suffix, the file's own name is
									// replaced by a fixed name chosen from the first flag
									// CheckFileRawLevel set, and the relative directory is kept.
									// For example, "a\b\x.y" becomes "a\b", a separator and that
									// fixed name. If no flag is set, only "a\b" is left.
									CheckFileRawLevel("", srcFileExtensionCheck, ref blMbx, ref blPst, ref blNsf, ref blEml);
									intSlashPosition = completePath.LastIndexOf('\\');
									if (intSlashPosition != -1)
									{
										completePath = completePath.Substring(0, intSlashPosition);
										if (blMbx == true)
											completePath = completePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7486);
										else if (blPst == true)
											completePath = completePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7503);
										else if (blNsf == true)
											completePath = completePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7531);
										else if (blEml == true)
											completePath = completePath + UmtKit.m_Unicode.GetStr(7075) + UmtKit.m_Unicode.GetStr(7520);
									}
									else
									{
										// A file lying directly in the source directory is renamed
										// to the fixed name alone. If no flag is set, completePath
										// is left as it is.
										if (blMbx == true)
											completePath = UmtKit.m_Unicode.GetStr(7486);
										else if (blPst == true)
											completePath = UmtKit.m_Unicode.GetStr(7503);
										else if (blNsf == true)
											completePath = UmtKit.m_Unicode.GetStr(7531);
										else if (blEml == true)
											completePath = UmtKit.m_Unicode.GetStr(7520);
									}

								}
							}
							catch { }

							try
							{
								// Suffix removal here runs on the path after any renaming above.
								// It follows the same rules as in the method above: a
								// case-insensitive test on the last four characters, then a
								// case-sensitive Replace across the whole path.
								if ((completePath.Length > 4))
								{
									string ext = completePath.Substring(completePath.Length - 4, 4);
									if (ext.IndexOf(UmtKit.m_Unicode.GetStr(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
										completePath = completePath.Replace(UmtKit.m_Unicode.GetStr(7565), "");
									completePath = completePath.Replace(UmtKit.m_Unicode.GetStr(23326), "");
								}
							}
							catch
							{
								completePath = string.Empty;
							}

							intSlashPosition = strSourceDirectory.LastIndexOf('\\');

							if (intSlashPosition != -1)
							{
								// intSlashPosition stays constant inside this loop, so only the break
								// exits it. Each segment before a backslash is created or reused
								// as a folder.
								while (intSlashPosition != -1)
								{
									int intSlashSeparator = completePath.IndexOf('\\');
									if (intSlashSeparator != -1)
									{
										string strFolderName = completePath.Substring(0, intSlashSeparator);
										if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
										{
											TargetFolder = TargetFolder + '\\' + strFolderName;
											System.IO.Directory.CreateDirectory(TargetFolder);
										}
										else
											TargetFolder = TargetFolder + '\\' + strFolderName;
										//move comple path value by strFoldername + '\\';
										completePath = completePath.Remove(0, (intSlashSeparator + 1));
									}
									else
									{

										// check if completePath contains extension if yes then lets continue
										if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23337)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23354)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23373)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23412)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23453)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23472)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23491)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23508)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23529)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23550)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(UmtKit.m_Unicode.GetStr(23561)))
											completePath = completePath;
										else if (blMbx)
											completePath = completePath;
										else if (blPst)
											completePath = completePath;
										else if (blEml)
											completePath = completePath;
										else
											completePath = "";

										// The last segment is kept as a folder if it ends with a
										// listed suffix or if blMbx, blPst or blEml is set; blNsf
										// on its own does not keep it. Otherwise the file goes
										// into the parent segment's folder.
										if (!string.IsNullOrEmpty(completePath))
										{
											string strFolderName = completePath;
											if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
											{
												TargetFolder = TargetFolder + '\\' + strFolderName;
												System.IO.Directory.CreateDirectory(TargetFolder);
											}
											else
												TargetFolder = TargetFolder + '\\' + strFolderName;
										}

										break;
									}
								}
							}

							// This runs with whatever TargetFolder was built, even if creating
							// that folder failed silently above.
							ReadFolderStructure(i, 2, null, null, null, TargetFolder, srcMboxFiles[i], "", null, null, null, null);
						}
					}
					catch (Exception ex)
					{
						// The file is recorded for the failure notice, and the loop carries on
						// with the next file.
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}

				string tempMessageString;


				// The same message as in the method above: the text depends on whether the job was
				// stopped, and the output path and failed-file notice are added.
				if (blStopJob)
					tempMessageString = UmtKit.m_Unicode.GetStr(23572) + UmtKit.m_Unicode.GetStr(23680) + txtOutputFolder.Text.Trim();
				else
					tempMessageString = UmtKit.m_Unicode.GetStr(23611) + UmtKit.m_Unicode.GetStr(23680) + txtOutputFolder.Text.Trim();
				tempMessageString += FailedFilesNotice();


				try
				{
					string strFileName = UmtKit.m_Unicode.GetStr(23747) + txtOutputFolder.Text.Trim();
					// Logs the output folder, then a line whose text depends on whether the job
					// was stopped.
					WriteToLog(strFileName);

					if (blStopJob)
					{
						WriteToLog(UmtKit.m_Unicode.GetStr(23786));
					}
					else
					{
						WriteToLog(UmtKit.m_Unicode.GetStr(23841));
					}
				}
				catch { }

				// Read before OnConversionCompleted, and this value is the folder opened below.
				string strOutDir = txtOutputFolder.Text;

				OnConversionCompleted();

				// This blocks until the user closes it. In trial mode a second message follows,
				// chosen by blFullTrialSaving.
				MainWindow.TopMostMessageBox.Show(tempMessageString, this.strTitle);

				if (blnTrialMode)
				{

					if (blFullTrialSaving)
						tempMessageString = UmtKit.m_Unicode.GetStr(23926);
					else
						tempMessageString = UmtKit.m_Unicode.GetStr(24166);

					DialogResult dr = MainWindow.TopMostMessageBox.Show(tempMessageString, this.strTitle);
				}

				// The installation file is opened only if it exists. This call and the
				// output-folder launch have no inner try, so their errors reach the outer catch.
				string strInstallationFileName = strInstallationPath + UmtKit.m_Unicode.GetStr(4823);
				if (File.Exists(strInstallationFileName))
					System.Diagnostics.Process.Start(UmtKit.m_Unicode.GetStr(24452), strInstallationFileName);

				if (Directory.Exists(strOutDir))
				{
					Process.Start(UmtKit.m_Unicode.GetStr(24452), strOutDir);
				}

				//Start Opening folders
				try
				{
					// Opens the parent of the output folder, ignoring any failure.
					Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));
				}
				catch
				{ }
			}
			catch (Exception ex)
			{
				// Shows the message of any exception not handled inside, such as one from the
				// dialogs or the unguarded Process.Start calls.
				MessageBox.Show(ex.Message);
			}
		}

        #endregion
    }
}
