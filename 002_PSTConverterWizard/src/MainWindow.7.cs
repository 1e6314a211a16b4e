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

        private void MigrateSourceFilesByType()
        {
            try
            {
				string applicationFilesCount = string.Empty;
				// Everything below cuts each file path at this length plus one to get its path
				// relative to the source folder. A file not under the source folder makes that
				// Substring throw; the nearby catch then leaves the relative path empty.
				int intsourceDirectoryLen = strSourceDirectory.Length;

				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						// This flag is checked before every file, so once it is set no further
						// files are processed. The same flag later picks the final message.
						if (c0baff1649cc8e2de69aae48f62370d46)
						{
							break;
						}
						else
						{

							string srcMboxFileName = string.Empty;
							// This gives the file name without folder or extension, e.g.
							// "C:\in\a\box.pst" becomes "box". It stays empty when the path has no
							// backslash. Only the last dot is cut, so "box.old.pst" becomes
							// "box.old".
							int intLastBackslash = srcMboxFiles[i].ToString().LastIndexOf('\\');

							if (intLastBackslash != -1)
							{
								//Get the File Name without the extension
								srcMboxFileName = srcMboxFiles[i].ToString().Substring(intLastBackslash + 1);
								intLastBackslash = srcMboxFileName.ToString().LastIndexOf('.');
								if (intLastBackslash != -1)
									srcMboxFileName = srcMboxFileName.ToString().Substring(0, intLastBackslash);
							}

							bool blPST = false;
							bool blMbox = false;
							bool blEML = false;
							bool blZip = false;

							//set the status info flag accordingly
							try
							{
								string strSrcFileName = srcMboxFiles[i].ToString();

								// The first suffix that matches wins. For the third suffix the
								// extension alone is not enough, so CheckFileRawLevel sets the
								// flags by passing them by ref.
								if (strSrcFileName.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7608)))
									blPST = true;
								else if (strSrcFileName.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7639)))
									blMbox = true;
								else if (strSrcFileName.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23315), System.StringComparison.CurrentCulture))
								{
									string dominoFilePath = strSrcFileName;
									// The ref flags are filled by position. Here they go in the
									// order PST, Mbox, Zip, EML.
									CheckFileRawLevel("", dominoFilePath, ref blPST, ref blMbox, ref blZip, ref blEML);
								}
							}
							catch { }

							//now modify for forlders last extension check
							try
							{
								// This second check runs on the name without its extension and can
								// set a flag even after the check above has set another. If both
								// blPST and blMbox end up true, blPST wins at the branch below.
								string Esrc = srcMboxFileName;
								if (Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23491)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23508)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23529)))
									blMbox = true;
								else if (Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23337)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23354)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23373)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23412)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23453)) || Esrc.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23472)))
									blPST = true;
							}
							catch { }

							//now create directory Structure
							//to check for the source directory
							//which contains the original mbox and pst files
							//we will check were last '\' lies to check for the folder name

							string TargetFolder = string.Empty;
							string satTargetFolder = string.Empty;
							int temp_position = strSourceDirectory.ToString().LastIndexOf('\\');

							// When the source path has no backslash, the output folder itself is
							// the target and no subfolder is made for the type.
							if (temp_position != -1)
							{
								satTargetFolder = strSourceDirectory.ToString().Substring(temp_position + 1);
								TargetFolder = satTargetFolder;

                                try
                                {
                                    if (blPST)
                                    {
										// All PST-type files share one fixed folder under the
										// output folder. Their source subfolders are not rebuilt
										// here.
										TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text + '\\' + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49329);

										if (!System.IO.Directory.Exists(TargetFolder))
										{
											System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(TargetFolder);
										}
                                    }
                                    else if (blMbox)
                                    {
                                        string strLastFolder = string.Empty;
                                        try
                                        {
                                            // Mbox files get only the folder part of their
                                            // relative path below the fixed folder, e.g.
                                            // "sub\x\box.mbox" gives "sub\x". A file lying
                                            // directly in the source folder gives an empty part,
                                            // so it lands in the fixed folder itself.
                                            strLastFolder = srcMboxFiles[i].ToString().Substring(intsourceDirectoryLen + 1);
                                            // The length guard keeps Substring(Length - 4, 4) in
                                            // range. Replace then removes every occurrence of the
                                            // text, not just the trailing one.
                                            if (strLastFolder.Length > 4)
                                            {
                                                string ext = strLastFolder.Substring(strLastFolder.Length - 4, 4);
                                                if (ext.IndexOf(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                                    strLastFolder = strLastFolder.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), "");
                                                strLastFolder = strLastFolder.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23326), "");
                                            }

                                        }
                                        catch
                                        {
                                            strLastFolder = string.Empty;
                                        }

                                        temp_position = strSourceDirectory.ToString().LastIndexOf('\\');

                                        try
                                        {
                                            string strLastFolderPath = string.Empty;
                                            int intLastSlashPosition = strLastFolder.LastIndexOf('\\');
                                            if (intLastSlashPosition != -1)
                                            {
                                                strLastFolderPath = strLastFolder.Substring(0, intLastSlashPosition);
                                            }
                                            strLastFolder = strLastFolderPath;
                                        }
                                        catch { }

                                        string strLastFolderName = strLastFolder;

										TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49366);
										// CreateDirectory builds any missing levels of the nested
										// relative part in one call.
										TargetFolder = TargetFolder + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + strLastFolderName;

										if (!System.IO.Directory.Exists(TargetFolder))
                                        {
                                            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(TargetFolder);
                                        }
                                    }
                                    else
                                    {
										TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text + '\\' + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49385) + TargetFolder;
										if (!System.IO.Directory.Exists(TargetFolder))
                                            System.IO.Directory.CreateDirectory(TargetFolder);
                                    }
                                }
                                catch { }
							}
							else
							{
								TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text;
							}

							//now that we know the Support Folder
							//now we will extract the exact folder name
							if (blPST || blMbox)
							{
							}
							else
							{
								
                                string completePath = string.Empty;
                                try
                                {
                                    completePath = srcMboxFiles[i].ToString().Substring(intsourceDirectoryLen + 1);
                                    if (completePath.Length > 4)
                                    {
                                        string ext = completePath.Substring(completePath.Length - 4, 4);
                                        if (ext.IndexOf(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                            completePath = completePath.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), "");
                                        completePath = completePath.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23326), "");
                                    }
                                }
                                catch
                                {
                                    completePath = string.Empty;
                                }

                                temp_position = strSourceDirectory.ToString().LastIndexOf('\\');

                                if (temp_position != -1)
                                {
                                    // temp_position never changes inside this loop, so the loop
                                    // ends only through the break in the else branch. Each pass
                                    // turns the text before the next backslash into a folder and
                                    // removes it, e.g. "a\b\c.ext" creates "a", then "a\b", then
                                    // handles "c.ext".
                                    while (temp_position != -1)
                                    {
                                        int intSlashSeperater = completePath.IndexOf('\\');
                                        if (intSlashSeperater != -1)
                                        {
                                            string strFolderName = completePath.Substring(0, intSlashSeperater);
                                            if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
                                            {
                                                TargetFolder = TargetFolder + '\\' + strFolderName;
                                                System.IO.Directory.CreateDirectory(TargetFolder);
                                            }
                                            else
                                                TargetFolder = TargetFolder + '\\' + strFolderName;
                                            //move comple path value by strFoldername + '\\';
                                            completePath = completePath.Remove(0, (intSlashSeperater + 1));
                                        }
                                        else
                                        {
                                            // check if completePath contains extension if yes then lets continue
                                            if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23337)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23354)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23373)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23412)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23453)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23472)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23491)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23508)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23529)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23550)))
                                                completePath = completePath;
                                            else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23561)))
                                                completePath = completePath;
                                            else
                                                completePath = "";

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

							// Mode 22 is used on this path; MigrateSourceFiles passes 2 for the
							// same call.
							ReadFolderStructure(i, 22, null, null, null, TargetFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
						}
					}
					catch
					{
					}
				}

				//now lets rename the source folder to destination folder last value
				try
				{
					// This call with -3 comes before the move and the call with -2 comes before
					// the delete. Keep that order if these steps are rearranged.
					cdb83adfb061a716b06cf7486de3a46dd(-3);
					string tempSourceFolder = cecd23e9a82b7912dee0795cce0178468.Text + '\\' + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49448);
					string tempDestinationFolder = cecd23e9a82b7912dee0795cce0178468.Text + '\\' + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49517);
					FMove(tempSourceFolder, tempDestinationFolder);
				}
				catch { }

				//lets move log file to destination folder as well
				try
				{
					DateTime dt = DateTime.Now;
					// The log file name is built from the current date in this format, so only the
					// log matching today's name is moved.
					string strToday = dt.ToString(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(5669));
					string completelogfile = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49580) + strToday + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49629);
					string destinationlogfile = cecd23e9a82b7912dee0795cce0178468.Text.ToString() + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + completelogfile;
					c5940714748dc308eb1586e69ebdf2d1d(cecd23e9a82b7912dee0795cce0178468.Text.ToString(), destinationlogfile);
				}
				catch
				{ }

				//removed temp folder copies
				try
				{
					string tempsourcefolder = cecd23e9a82b7912dee0795cce0178468.Text.ToString() + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(49638);
					cdb83adfb061a716b06cf7486de3a46dd(-2);
					// This is a recursive delete of the temporary copies. A failure is ignored and
					// leaves the copies in place.
					System.IO.Directory.Delete(tempsourcefolder, true);
				}
				catch { }

				string tempMessageString;

				// The stop flag decides which of the two messages the user sees. The output path
				// is appended to either one.
				if (c0baff1649cc8e2de69aae48f62370d46)
					tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23572);
                else
					tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23611);

				tempMessageString += A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23680) + cecd23e9a82b7912dee0795cce0178468.Text.Trim();

				try
				{
					// The output path is passed first, then a line that depends on whether
					// processing was stopped.
					string strFileName = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23747) + cecd23e9a82b7912dee0795cce0178468.Text.Trim();
                    c0a9d5b80375d38acd01b4723dc0d784e(strFileName);

					if (c0baff1649cc8e2de69aae48f62370d46)
					{
						string[] ne = new string[1];
						ne[0] = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23786);
						c0a9d5b80375d38acd01b4723dc0d784e(string.Concat(ne));
					}
					else
					{
						string[] strAppending = new string[1];
						strAppending[0] = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23841);
						c0a9d5b80375d38acd01b4723dc0d784e(string.Concat(strAppending));
					}
				}
				catch { }

				// The output path is read before the call below and used afterwards to open the
				// folder.
				string tsstSourceFolder = cecd23e9a82b7912dee0795cce0178468.Text;
				c320ff56265b9ce636520089e2fbd2af8();

				MainWindow.TopMostMessageBox.Show(tempMessageString, this.c856d0dea434c3c454ce1960c410c9991);

				// This second dialog appears only when this flag is set. blFullTrialSaving then
				// chooses its text.
				if (c66159d337f915f908b284ca957e33b9e)
				{
					if (blFullTrialSaving)
						tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23926);
					else
						tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24166);

					DialogResult dr = MainWindow.TopMostMessageBox.Show(tempMessageString, this.c856d0dea434c3c454ce1960c410c9991);
				}

				string strFileNameForExecutableExcel = strInstallationPath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(4823);
				// The installed file is opened only if it exists, so a missing file is skipped
				// without error. This start is not inside a try, so a failure here goes to the
				// outer handler.
				if (File.Exists(strFileNameForExecutableExcel))
					System.Diagnostics.Process.Start(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24452), strFileNameForExecutableExcel);

				if (Directory.Exists(tsstSourceFolder))
				{
					Process process = System.Diagnostics.Process.Start(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24452), tsstSourceFolder);
				}

				//Start Opening folders
				try
				{
					// The argument for this start is derived from the output path. Any failure is
					// ignored.
					Process process = System.Diagnostics.Process.Start(ce979486176815e4090b20ebae35b6118(cecd23e9a82b7912dee0795cce0178468.Text.Trim()));
				}
				catch
				{ }
			}
			catch (Exception ex)
			{
				// Only errors outside the per-file loop and its guarded steps reach here, and they
				// are shown as a plain message.
				DialogResult dr = MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// This is the same flow as MigrateSourceFilesByType, but every file keeps its own source
		/// folder layout under a folder named after the source folder. It also skips the temp move,
		/// log move and cleanup steps.
		/// </summary>
		private void MigrateSourceFiles()
        {
            try
            {
				string applicationFilesCount = string.Empty;

				int intsourceDirectoryLen = strSourceDirectory.Length;

				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						if (c0baff1649cc8e2de69aae48f62370d46)
						{
							break;
						}
						else
						{

							string srcMboxFileName = string.Empty;
							int intLastBackslash = srcMboxFiles[i].ToString().LastIndexOf('\\');

							if (intLastBackslash != -1)
							{
								//Get the File Name without the extension
								srcMboxFileName = srcMboxFiles[i].ToString().Substring(intLastBackslash + 1);
								intLastBackslash = srcMboxFileName.ToString().LastIndexOf('.');
								if (intLastBackslash != -1)
									srcMboxFileName = srcMboxFileName.ToString().Substring(0, intLastBackslash);
							}

							//now create directory Structure
							//to check for the source directory
							//which contains the original mbox and pst files
							//we will check were last '\' lies to check for the folder name

							string TargetFolder = string.Empty;
							string satTargetFolder = string.Empty;
							int temp_position = strSourceDirectory.ToString().LastIndexOf('\\');

							if (temp_position != -1)
							{
								satTargetFolder = strSourceDirectory.ToString().Substring(temp_position + 1);
								TargetFolder = satTargetFolder;
								try
								{
									TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text + '\\' + TargetFolder;
									// The guard keeps the five-character Substring in range. When
									// the tail matches, Replace removes that text from the whole
									// target path.
									if (TargetFolder.Length > 5)
									{
										string ext = TargetFolder.Substring(TargetFolder.Length - 5, 5);
										if (ext == A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23304))
										{
											TargetFolder = TargetFolder.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23304), "");
										}
									}
									if (!System.IO.Directory.Exists(TargetFolder))
									{
										System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(TargetFolder);
									}
								}
								catch { }
							}
							else
							{
								TargetFolder = cecd23e9a82b7912dee0795cce0178468.Text;
							}

							//now that we know the Support Folder
							//now we will extract the exact folder name
							string completePath = string.Empty;
							bool blEml = false;
							bool blMbx = false;
							bool blPst = false;
							bool blNsf = false;
							try
							{
								// The relative path is taken before the type checks, because the
								// content-checked branch rewrites its last segment.
								completePath = srcMboxFiles[i].ToString().Substring(intsourceDirectoryLen + 1);
								string srcFileExtensionCheck = srcMboxFiles[i].ToString();

								// The flags are set by suffix in this order: the first suffix sets
								// blMbx and the second sets blPst.
								if (srcFileExtensionCheck.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7608)))
									blMbx = true;
								else if (srcFileExtensionCheck.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7639)))
									blPst = true;
								else if (srcFileExtensionCheck.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23315), System.StringComparison.CurrentCulture))
								{
									// The flags go in here in the order Mbx, Pst, Nsf, Eml, and
									// each result lands in the local at that position.
									CheckFileRawLevel("", srcFileExtensionCheck, ref blMbx, ref blPst, ref blNsf, ref blEml);
									// For content-checked files the original file name is replaced
									// by a fixed name for the detected kind, e.g. "d\file" becomes
									// "d\" plus that name. When no flag is set, the relative path
									// is left unchanged.
									temp_position = completePath.LastIndexOf('\\');
									if (temp_position != -1)
									{
										completePath = completePath.Substring(0, temp_position);
										if (blMbx == true)
											completePath = completePath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7486);
										else if (blPst == true)
											completePath = completePath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7503);
										else if (blNsf == true)
											completePath = completePath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7531);
										else if (blEml == true)
											completePath = completePath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7075) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7520);
									}
									else
									{
										// A file directly in the source folder has no folder part,
										// so only the fixed name remains.
										if (blMbx == true)
											completePath = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7486);
										else if (blPst == true)
											completePath = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7503);
										else if (blNsf == true)
											completePath = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7531);
										else if (blEml == true)
											completePath = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7520);
									}

								}
							}
							catch { }

							try
							{
								// The guard keeps Substring(Length - 4, 4) in range; shorter paths
								// are left as they are.
								if ((completePath.Length > 4))
								{
									string ext = completePath.Substring(completePath.Length - 4, 4);
									if (ext.IndexOf(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), 0, StringComparison.OrdinalIgnoreCase) != -1)
										completePath = completePath.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(7565), "");
									completePath = completePath.Replace(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23326), "");
								}
							}
							catch
							{
								completePath = string.Empty;
							}

							temp_position = strSourceDirectory.ToString().LastIndexOf('\\');

							if (temp_position != -1)
							{
								// temp_position stays constant inside this loop, so only the break
								// exits it. Each segment before a backslash is created or reused
								// as a folder.
								while (temp_position != -1)
								{
									int intSlashSeperater = completePath.IndexOf('\\');
									if (intSlashSeperater != -1)
									{
										string strFolderName = completePath.Substring(0, intSlashSeperater);
										if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
										{
											TargetFolder = TargetFolder + '\\' + strFolderName;
											System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(TargetFolder);
										}
										else
											TargetFolder = TargetFolder + '\\' + strFolderName;
										//move comple path value by strFoldername + '\\';
										completePath = completePath.Remove(0, (intSlashSeperater + 1));
									}
									else
									{

										// check if completePath contains extension if yes then lets continue
										if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23337)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23354)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23373)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23412)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23453)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23472)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23491)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23508)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23529)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23550)))
											completePath = completePath;
										else if (completePath.ToLower().EndsWith(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23561)))
											completePath = completePath;
										else if (blMbx)
											completePath = completePath;
										else if (blPst)
											completePath = completePath;
										else if (blEml)
											completePath = completePath;
										else
											completePath = "";

										if (!string.IsNullOrEmpty(completePath))
										{
											string strFolderName = completePath;
											if (!System.IO.Directory.Exists(TargetFolder + '\\' + strFolderName))
											{
												TargetFolder = TargetFolder + '\\' + strFolderName;
												System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(TargetFolder);
											}
											else
												TargetFolder = TargetFolder + '\\' + strFolderName;
										}

										break;
									}
								}
							}

							// Mode 2 is used on this path.
							ReadFolderStructure(i, 2, null, null, null, TargetFolder, srcMboxFiles[i].ToString(), "", null, null, null, null);
						}
					}
					catch
					{
					}
				}

				string tempMessageString;


				// The message is built in one step here, with the same parts as in the other
				// method.
				if (c0baff1649cc8e2de69aae48f62370d46)
					tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23572) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23680) + cecd23e9a82b7912dee0795cce0178468.Text.Trim();
				else
					tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23611) + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23680) + cecd23e9a82b7912dee0795cce0178468.Text.Trim();


				try
				{
					string strFileName = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23747) + cecd23e9a82b7912dee0795cce0178468.Text.Trim();
					c0a9d5b80375d38acd01b4723dc0d784e(strFileName);

					if (c0baff1649cc8e2de69aae48f62370d46)
					{
						c0a9d5b80375d38acd01b4723dc0d784e(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23786));
					}
					else
					{
						c0a9d5b80375d38acd01b4723dc0d784e(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23841));
					}
				}
				catch { }

				string tsstSourceFolder = cecd23e9a82b7912dee0795cce0178468.Text;

				c320ff56265b9ce636520089e2fbd2af8();

				MainWindow.TopMostMessageBox.Show(tempMessageString, this.c856d0dea434c3c454ce1960c410c9991);

				if (c66159d337f915f908b284ca957e33b9e)
				{

					if (blFullTrialSaving)
						tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(23926);
					else
						tempMessageString = A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24166);

					DialogResult dr = MainWindow.TopMostMessageBox.Show(tempMessageString, this.c856d0dea434c3c454ce1960c410c9991);
				}

				string strFileNameForExecutableExcel = strInstallationPath + A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(4823);
				if (File.Exists(strFileNameForExecutableExcel))
					System.Diagnostics.Process.Start(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24452), strFileNameForExecutableExcel);

				if (Directory.Exists(tsstSourceFolder))
				{
					Process process = System.Diagnostics.Process.Start(A.c68d289ceca64fbdb1f58efec49ba9436.ccc1a2337c03a16ffa9e56c86ca7c85ff(24452), tsstSourceFolder);
				}

				//Start Opening folders
				try
				{
					Process process = System.Diagnostics.Process.Start(ce979486176815e4090b20ebae35b6118(cecd23e9a82b7912dee0795cce0178468.Text.Trim()));
				}
				catch
				{ }
			}
			catch (Exception ex)
			{
				DialogResult dr = System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

        #endregion
    }
}
