/*
 * Converts each path in srcMboxFiles in one of two archive modes: ArchiveFolderData passes mode 8
 * to ReadFolderStructure and ArchiveJournalingFolderData passes mode 20. Both methods first set up
 * objWordHelper and call InitWord. For each file they then build an output folder from
 * txtOutputFolder, the last segment of strSourceDirectory and the file's path relative to that
 * directory, creating the folders on disk as they go. After the loop they call CloseWord, build a
 * summary that includes FailedFilesNotice, delete temporary folders, call OnConversionCompleted,
 * show dialogs and start processes on the output. blStopJob is read at each pass and again after
 * the loop.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Diagnostics;
using System.Resources;
using System.IO;

using System.Security.Cryptography.X509Certificates;


using Microsoft.Win32;
using Microsoft.Identity.Client;


namespace PSTConverterWizard
{
	public partial class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Converts every file in srcMboxFiles in archive mode (ReadFolderStructure mode 8),
		/// recreating its folder layout under txtOutputFolder, then clears temporary folders,
		/// reports the result and opens the output. Every step catches its own exceptions, so one
		/// bad file never stops the rest; a file that fails is logged and counted.
		/// </summary>
		private void ArchiveFolderData()
		{
			// An exception that escapes the inner handlers ends in a plain MessageBox at the
			// bottom and skips every step after the point where it was thrown.
			try
			{
				try
				{
					// If construction throws, objWordHelper keeps its earlier value, and InitWord
					// and CloseWord below may then throw into their own empty catches.
					objWordHelper = new SautinSoft.UseOffice();
					objWordHelper.Serial = SmarterMailMigrator_64.strTEXT_0;
				}
				catch
				{
				}

				string strTemp;
				try
				{
					// Only a result of 4 stops the run, before any file is touched and without
					// OnConversionCompleted; any other result, or an exception, lets the
					// conversion go on.
					int iResult = objWordHelper.InitWord();
					if (iResult == 4)
					{
						strTemp = SmarterMailMigrator_64.strTEXT_1;
						TopMostMessageBox.Show(strTemp, strTitle);
						return;
					}
				}
				catch
				{
				}
		
			
				// Used to cut the source root off each file: with strSourceDirectory "C:\In"
				// (length 5), "C:\In\a\b.pst".Substring(6) gives "a\b.pst". A path not longer than
				// the root throws there, and safePath stays empty.
				int nSourceLen = this.strSourceDirectory.Length;
				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						// With the stop flag set, the loop exits on the first pass and no file is
						// converted, yet the completion message and cleanup below still run.
						if (blStopJob==true)
						{
							break;
						}
						string strArchFileName=string.Empty;
						// For "C:\In\a\b.pst" this leaves strArchFileName as "b"; a path with no
						// backslash leaves it empty.
						int ichar=srcMboxFiles[i].LastIndexOf('\\');
						if (ichar!=-1)
						{
							strArchFileName = srcMboxFiles[i].Substring(ichar + 1);
							ichar=strArchFileName.LastIndexOf('.');
							if (ichar!=-1)
								strArchFileName=strArchFileName.Substring(0, ichar);
						}

						//Create folder structure if it's not one file
						string safeOutputDir = string.Empty;
						string strInputDirectoryName=string.Empty;
						// Source "C:\In" and output "D:\Out" give base folder "D:\Out\In". With no
						// backslash in strSourceDirectory, files go straight into txtOutputFolder
						// and no subfolders are made below.
						ichar=strSourceDirectory.LastIndexOf('\\');
						if (ichar!=-1)
						{
						
							strInputDirectoryName = strSourceDirectory.Substring(ichar + 1);
							safeOutputDir = strInputDirectoryName;
							try
							{
								safeOutputDir = txtOutputFolder.Text + '\\' + safeOutputDir;
								// A match in the last five characters is cut from the end of
								// the path.
								if (safeOutputDir.Length > 5)
								{
									string tempStr = safeOutputDir.Substring(safeOutputDir.Length - 5, 5);
									if (tempStr == SmarterMailMigrator_64.strTEXT_2)
										safeOutputDir = safeOutputDir.Substring(0, safeOutputDir.Length - 5);
								}
								// A failure to create the folder is swallowed, and the loop goes
								// on with the path as built.
								if (!Directory.Exists(safeOutputDir))
									Directory.CreateDirectory(safeOutputDir);

							}
							catch 
							{
							}
						}
						else
						{
						
							safeOutputDir= txtOutputFolder.Text;
						}


						// At most one flag is set by the extension checks; only a .pst name goes
						// through CheckFileRawLevel, which may set any of the four.
						string safePath=string.Empty;
						bool blMbox=false;
						bool blEml=false;
						bool blOst=false;
						bool blNsf=false;
						try
						{
							safePath = srcMboxFiles[i].Substring(nSourceLen + 1);
							string strSourceFile=srcMboxFiles[i];
							if ((strSourceFile.ToLower().EndsWith(".mbox")))
							{
								blMbox=true;
							}
							else if ((strSourceFile.ToLower().EndsWith(".eml")))
							{
								blEml=true;
							}
							else
								if ((strSourceFile.ToLower().EndsWith(".pst", StringComparison.CurrentCulture)))
							{
								//check raw level
								// A .pst name does not prove the format; the content check sets
								// one of the four flags, and the file name part is then swapped
								// for a format folder, so "x\y.pst" detected as mbox becomes
								// "x\Mbox".
								CheckFileRawLevel("", strSourceFile, ref blMbox, ref blEml, ref blOst, ref blNsf);
							
								// If CheckFileRawLevel sets no flag, "x\y.pst" is cut to "x",
								// while a bare "y.pst" is left unchanged.
								ichar=safePath.LastIndexOf('\\');
								if (ichar!=-1)
								{
									safePath = safePath.Substring(0, ichar);
									if (blMbox)
										safePath = safePath + "\\" +  "Mbox";
									else 
										if (blEml)
										safePath = safePath + "\\" +  "Eml";
									else 
										if (blOst)
										safePath = safePath + "\\" +  "Ost";
									else 
										if (blNsf)
										safePath = safePath + "\\" +  "Nsf";
								}
								else
								{
									if (blMbox)
										safePath =  "Mbox";
									else 
										if (blEml)
										safePath =  "Eml";
									else 
										if (blOst)
										safePath =  "Ost";
									else 
										if (blNsf)
										safePath =  "Nsf";
								}
							}
						}
						catch
						{
						
						}

						//Crop
						try
						{
							// The regex runs only when the path ends in ".pst" in any case, and
							// then it removes every ".pst", so "a.pst\b.PST" becomes "a\b". ".tmp"
							// is removed case-sensitively whether or not that happens.
							if (safePath.Length > 4)
							{
								string tempStr;
								tempStr = safePath.Substring(safePath.Length - 4, 4);
								if(tempStr.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
									safePath = System.Text.RegularExpressions.Regex.Replace(safePath, @"\.pst", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
								safePath = safePath.Replace(".tmp", "");	
							}
						}
						catch
						{
							safePath=string.Empty;
						}

						// Create local direcories corresponding to Documents hierarchy
						ichar=strSourceDirectory.LastIndexOf('\\');
						// Each backslash-separated segment of safePath except the last is appended
						// to safeOutputDir and created if absent, so "a\b\c" adds "\a" and then
						// "\b". ichar comes from strSourceDirectory only to enter the loop.
						if (ichar!=-1)
						{
							while(ichar != -1) // double level and more
							{
								// Process double slash
								ichar = safePath.IndexOf('\\');
								if(ichar != -1) // ok, found double slash klsss\\dlaslda
								{
									string strSegment = safePath.Substring(0, ichar);
									if(!Directory.Exists(safeOutputDir + "\\" + strSegment))
									{
										safeOutputDir = safeOutputDir + "\\" + strSegment;
										Directory.CreateDirectory(safeOutputDir);
									}
									else
										safeOutputDir = safeOutputDir + "\\" + strSegment;
									safePath = safePath.Remove(0, ichar+1);
								}
								else 
								{
									// process 1 level and exit
									if(!(!safePath.ToLower().EndsWith(".sbd")
										&& !safePath.ToLower().EndsWith(".ecl")
										&& !safePath.ToLower().EndsWith(".jrn")
										&& !safePath.ToLower().EndsWith(".lnk")
										&& !safePath.ToLower().EndsWith(".nfo")
										&& !safePath.ToLower().EndsWith(".nft")
										&& !safePath.ToLower().EndsWith(".nfc")
										&& !safePath.ToLower().EndsWith(".nfr")
										&& !safePath.ToLower().EndsWith(".ntf")
										&& !safePath.ToLower().EndsWith(".box") 
										&& (!(safePath.ToLower().EndsWith(".eml")) 
										&& !(blMbox)
										&& !(blEml))
										&& !(blNsf)))
									{
										// Reached only when the last segment ends in one of the
										// listed extensions or blMbox, blEml or blNsf is set.
										// "x\Mbox" thus gets a "Mbox" folder and "a\b.mbox" a
										// "b.mbox" folder. "x\Ost" and a plain "b" add no folder.
										string strSegment = safePath;
										if(!Directory.Exists(safeOutputDir + "\\" + strSegment))
										{
											safeOutputDir = safeOutputDir + "\\" + strSegment;
											Directory.CreateDirectory(safeOutputDir);
										}
										else
											safeOutputDir = safeOutputDir + "\\" + strSegment;
									}
									// The walk stops after the last segment whether or not a
									// folder was added for it.
									break;
								}
							}	
						}


						// The index, the mode and the folder built above are the per-file inputs.
						// ArchiveJournalingFolderData differs here only by passing 20.
						ReadFolderStructure(i, 8, null, null, null, safeOutputDir, srcMboxFiles[i], "", null, null, null, null);
					}
					catch (Exception ex)
					{
						// The record is the full source path plus the exception message, and
						// FailedFilesNotice later appends the failures to the summary.
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}

				try
				{
					// Runs after a stop too, and also when InitWord threw.
					objWordHelper.CloseWord();
				}
				catch
				{
				}

				// The summary is one of two openings chosen by blStopJob, then strTEXT_6, the
				// trimmed output path and the failed-files notice.
				if(blStopJob==true)
					strTemp = SmarterMailMigrator_64.strTEXT_4;
				else
					strTemp = SmarterMailMigrator_64.strTEXT_5;

				strTemp = strTemp + SmarterMailMigrator_64.strTEXT_6 + txtOutputFolder.Text.Trim();
				strTemp += FailedFilesNotice();
            
				try
				{
					// The temporary folder name is strTEXT_7 followed by the trimmed output path.
					// Which second folder is deleted depends on blStopJob, and any failure skips
					// the rest of this block silently.
					string strTempFolder = SmarterMailMigrator_64.strTEXT_7 + txtOutputFolder.Text.Trim();
					DeleteFolder(strTempFolder);
					if(blStopJob==true)
					{
						DeleteFolder(SmarterMailMigrator_64.strTEXT_8);
					}
					else
					{
						DeleteFolder(SmarterMailMigrator_64.strTEXT_9);
					}
				}
				catch
				{
				}

				string strOutDir = txtOutputFolder.Text;
				OnConversionCompleted();
				// The summary is shown after the controls are enabled again; the extra notice
				// follows only when blnTrialMode is set.
				TopMostMessageBox.Show(strTemp, strTitle);
				if (blnTrialMode == true)
				{
					// blFullTrialSaving picks one of two trial notices.
					if (blFullTrialSaving == true)
						strTemp = SmarterMailMigrator_64.strTEXT_10;
					else
						strTemp = SmarterMailMigrator_64.strTEXT_20;

					DialogResult result2;
					result2 = TopMostMessageBox.Show(strTemp, strTitle);
				}
			
				// The file is started through strTEXT_26 only if it exists under
				// strInstallationPath, and Process.Start does not wait for it.
				string progname = strInstallationPath + SmarterMailMigrator_64.strTEXT_27;
				if (File.Exists(progname))
				{
					Process.Start(SmarterMailMigrator_64.strTEXT_26, progname);
				}

				// The output folder is opened only if it exists; the later Process.Start on
				// GetParentFolder may open a second window, and its failure is ignored.
				if (Directory.Exists(strOutDir))
					Process.Start(SmarterMailMigrator_64.strTEXT_26, strOutDir);

				//open output direcory after operation
				try
				{
					// The parent of the trimmed output path is started directly; any failure is
					// swallowed.
					Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (System.Exception ex)
			{
				// Only the exception text is shown, with no title and no record through
				// ReportFailedFile.
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Follows the same steps as ArchiveFolderData but passes mode 20 to ReadFolderStructure.
		/// strArchFileName is declared once before the loop and reset on each pass.
		/// </summary>
		private void ArchiveJournalingFolderData()
		{
			try
			{
				try
				{
					objWordHelper = new SautinSoft.UseOffice();
					objWordHelper.Serial = SmarterMailMigrator_64.strTEXT_0;
				}
				catch
				{
				}
			
				string strTemp;
				try
				{
					// As above, a result of 4 returns before any file is processed, so the stop
					// flag, the summary and the cleanup are never reached.
					int iResult = objWordHelper.InitWord();
					if (iResult == 4)
					{
						strTemp = SmarterMailMigrator_64.strTEXT_1;
						TopMostMessageBox.Show(strTemp, strTitle);
						return;
					}
				}
				catch
				{
				}

				string strArchFileName=string.Empty;
			
				// Each file path must be longer than strSourceDirectory, because the relative path
				// is taken with Substring(nSourceLen + 1).
				int nSourceLen = this.strSourceDirectory.Length;
				for (int i = 0; i < srcMboxFiles.Count; i++)
				{
					try
					{
						// With the stop flag set, the loop ends at once, yet the summary, the
						// cleanup and the dialogs still run.
						if (blStopJob==true)
						{
							break;
						}
					
						strArchFileName=string.Empty;
						int ichar=srcMboxFiles[i].LastIndexOf('\\');
						if (ichar!=-1)
						{
							strArchFileName = srcMboxFiles[i].Substring(ichar + 1);
							ichar=strArchFileName.LastIndexOf('.');
							if (ichar!=-1)
								strArchFileName=strArchFileName.Substring(0, ichar);
						}

						//Create folder structure if it's not single file
						string safeOutputDir = string.Empty;
						string strInputDirectoryName=string.Empty;
						ichar=strSourceDirectory.LastIndexOf('\\');
						if (ichar!=-1)
						{
						
							strInputDirectoryName = strSourceDirectory.Substring(ichar + 1);
							safeOutputDir =strInputDirectoryName;
							try
							{
								safeOutputDir = txtOutputFolder.Text + '\\' +   safeOutputDir;
								// If the last five characters equal strTEXT_2, they are cut from
								// the end of the base folder path before it is created.
								if (safeOutputDir.Length > 5)
								{
									string tempStr = safeOutputDir.Substring(safeOutputDir.Length - 5, 5);
									if (tempStr == SmarterMailMigrator_64.strTEXT_2)
										safeOutputDir = safeOutputDir.Substring(0, safeOutputDir.Length - 5);
								}
								if (!Directory.Exists(safeOutputDir))
									Directory.CreateDirectory(safeOutputDir);

							}
							catch 
							{
							}
						}

						else
						{
							safeOutputDir= txtOutputFolder.Text;
						}

						string safePath=string.Empty;
						bool blMbox=false;
						bool blEml=false;
						bool blOst=false;
						bool blNsf=false;
						try
						{

							// For "C:\In\a\b.mbox" this gives "a\b.mbox", and blMbox is set from
							// the extension alone, with no content check.
							safePath = srcMboxFiles[i].Substring(nSourceLen + 1);
							string strSourceFile=srcMboxFiles[i];
						
							if ((strSourceFile.ToLower().EndsWith(".mbox")))
							{
								blMbox=true;
							}
							else if ((strSourceFile.ToLower().EndsWith(".eml")))
							{
								blEml=true;
							}
							else if ((strSourceFile.ToLower().EndsWith(".pst", StringComparison.CurrentCulture)))
							{
								//check raw level
							
								CheckFileRawLevel("", strSourceFile, ref blMbox, ref blEml, ref blOst, ref blNsf);

					
								// A .pst file's name part is replaced by the folder for the
								// detected format, so "x\y.pst" detected as eml becomes "x\Eml".
								ichar=safePath.LastIndexOf('\\');
								if (ichar!=-1)
								{
									safePath = safePath.Substring(0, ichar);
									if (blMbox)
										safePath = safePath + "\\" +  "Mbox";
									else if (blEml)
										safePath = safePath + "\\" +  "Eml";
									else if (blOst)
										safePath = safePath + "\\" +  "Ost";
									else if (blNsf)
										safePath = safePath + "\\" +  "Nsf";
								}
								else
								{
									if (blMbox)
										safePath =  "Mbox";
									else if (blEml)
										safePath =  "Eml";
									else if (blOst)
										safePath =  "Ost";
									else if (blNsf)
										safePath =  "Nsf";
								}
							}
						
						}
						catch
						{
						
						}

						//Crop
						try
						{
							// If cropping throws, safePath is emptied, and the walk below then
							// adds no subfolder.
							if (safePath.Length > 4)
							{
								string tempStr;
								tempStr = safePath.Substring(safePath.Length - 4, 4);
								if(tempStr.IndexOf(".pst", 0, StringComparison.OrdinalIgnoreCase) != -1)
									safePath = System.Text.RegularExpressions.Regex.Replace(safePath, @"\.pst", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
								safePath = safePath.Replace(".tmp", "");	
							}
						}
						catch
						{
							safePath=string.Empty;
						}

						// Create local direcories corresponding to Documents hierarchy
						ichar=strSourceDirectory.LastIndexOf('\\');
						if (ichar!=-1)
						{
							// Every segment but the last becomes a folder, and
							// Directory.CreateDirectory runs only when that folder is missing.
							while(ichar != -1) // double level and more
							{
								// Process double slash
								ichar = safePath.IndexOf('\\');
								if(ichar != -1) // ok, found double slash kl\\sss\\dlaslda
								{
									string strSegment = safePath.Substring(0, ichar);
									if(!Directory.Exists(safeOutputDir + "\\" + strSegment))
									{
										safeOutputDir = safeOutputDir + "\\" + strSegment;
										Directory.CreateDirectory(safeOutputDir);
									}
									else
										safeOutputDir = safeOutputDir + "\\" + strSegment;
									safePath = safePath.Remove(0, ichar+1);
								}
								else 
								{
									// process 1 level and exit
									if(!(!safePath.ToLower().EndsWith(".sbd")
										&& !safePath.ToLower().EndsWith(".ecl")
										&& !safePath.ToLower().EndsWith(".jrn")
										&& !safePath.ToLower().EndsWith(".lnk")
										&& !safePath.ToLower().EndsWith(".nfo")
										&& !safePath.ToLower().EndsWith(".nft")
										&& !safePath.ToLower().EndsWith(".nfc")
										&& !safePath.ToLower().EndsWith(".nfr")
										&& !safePath.ToLower().EndsWith(".ntf")
										&& !safePath.ToLower().EndsWith(".box") 
										&& !safePath.ToLower().EndsWith(".eml")
										&& !blMbox
										&& !blEml
										&& !blNsf))
									{
										// As in the archive method, this runs only for a listed
										// extension or when blMbox, blEml or blNsf is set, so an
										// Ost detection adds no folder for its last segment.
										string strSegment = safePath;
									
										if(!Directory.Exists(safeOutputDir + "\\" + strSegment))
										{
											safeOutputDir = safeOutputDir + "\\" + strSegment;
											Directory.CreateDirectory(safeOutputDir);
										}
										else
											safeOutputDir = safeOutputDir + "\\" + strSegment;
									}
									break;
								}
							}	
						}
						// Mode 20 is the only per-file input that differs from ArchiveFolderData.
						ReadFolderStructure(i, 20, null, null, null, safeOutputDir, srcMboxFiles[i], "", null, null, null, null);
	
					}
					catch (Exception ex)
					{
						// The exception is recorded as the file path plus its message, and the
						// loop moves on to the next file.
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}

				try
				{
					objWordHelper.CloseWord();
				}
				catch
				{
				}
			
				// The opening text reflects whether blStopJob ended the loop early.
				if(blStopJob==true)
					strTemp = SmarterMailMigrator_64.strTEXT_4;
				else
					strTemp = SmarterMailMigrator_64.strTEXT_5;

				strTemp = strTemp + SmarterMailMigrator_64.strTEXT_6 + txtOutputFolder.Text.Trim();
				strTemp += FailedFilesNotice();

				try
				{
					// Cleanup failures are swallowed, so the summary below is shown even when
					// deletion fails.
					string strTempFolder = SmarterMailMigrator_64.strTEXT_7 + txtOutputFolder.Text.Trim();
					DeleteFolder(strTempFolder);
					if(blStopJob==true)
					{
						DeleteFolder(SmarterMailMigrator_64.strTEXT_8);
					}
					else
					{
						DeleteFolder(SmarterMailMigrator_64.strTEXT_9);
					}
				}
				catch
				{
				}

				string strOutDir = txtOutputFolder.Text;
				OnConversionCompleted();
				// OnConversionCompleted runs before this dialog, and the trial notice below
				// follows only in trial mode.
				TopMostMessageBox.Show(strTemp, strTitle);
				if (blnTrialMode == true)
				{
					if (blFullTrialSaving == true)
						strTemp = SmarterMailMigrator_64.strTEXT_10;
					else
						strTemp = SmarterMailMigrator_64.strTEXT_20;

					TopMostMessageBox.Show(strTemp, strTitle);
				}

				// The program is started only if the file exists under strInstallationPath.
				string progname = strInstallationPath + SmarterMailMigrator_64.strTEXT_27;
				if (File.Exists(progname))
				{
					Process.Start(SmarterMailMigrator_64.strTEXT_26, progname);
				}

				if (Directory.Exists(strOutDir))
					Process.Start(SmarterMailMigrator_64.strTEXT_26, strOutDir);

				//open output direcory after operation
				try
				{
					// Started directly, without strTEXT_26, and a failure here is ignored.
					Process.Start(GetParentFolder(txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (System.Exception ex)
			{
				// This is reached only for exceptions that the inner handlers do not catch.
				MessageBox.Show(ex.Message);
			}
		}
	}
}
