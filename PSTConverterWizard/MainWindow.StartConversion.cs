/*
 * Converts each file in srcMboxFiles into a destination folder tree under the output folder that
 * mirrors the file's place under strSourceDirectory. Both methods run the same per-file steps.
 * Each takes the file's name without its extension, builds the root and subfolders, and sets type
 * flags from the extension or, for .pst, from CheckFileRawLevel. It then hands the file to
 * ReadFolderStructure with the chosen destination. blStopJob is checked before each file, and
 * per-file exceptions go to ReportFailedFile. The Word variant wraps the same loop between
 * InitWord and CloseWord on a UseOffice helper, and both finish by writing to the log, calling
 * OnConversionCompleted and opening the log and output folder in Explorer.
 */
using SautinSoft;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace PSTConverterWizard
{
	public partial class MainWindow : Form
	{
		/// <summary>
		/// Runs the conversion pass that passes mode 6 to ReadFolderStructure and then reports
		/// completion. Any exception escaping the per-file handler ends the whole run at the outer
		/// catch, skipping the summary and Explorer steps.
		/// </summary>
		private void StartConversion()
		{
			try
			{
				// The trailing backslash is trimmed so that "C:\Mail" and "C:\Mail\" both give a
				// length of 7, and the cut below lands just after the separator.
				int nSourceLen = this.strSourceDirectory.TrimEnd('\\').Length;
				for (int i = 0; i < this.srcMboxFiles.Count; i++)
				{
					try
					{
						// The flag is read only here, so a stop takes effect before the next file
						// starts and the completion steps after the loop still run.
						if (this.blStopJob)
						{
							break;
						}
						string strFileName = string.Empty;
						// This takes the bare file name without its last extension, so
						// "C:\Mail\A\b.c.pst" gives "b.c". A path with no backslash leaves it
						// empty.
						int iPos = this.srcMboxFiles[i].LastIndexOf('\\');
						if (iPos != -1)
						{
							strFileName = this.srcMboxFiles[i].Substring(iPos + 1);
							iPos = strFileName.LastIndexOf('.');
							if (iPos != -1)
							{
								strFileName = strFileName.Substring(0, iPos);
							}
						}
						string strDestination = string.Empty;
						string strSourceFolderName = string.Empty;
						// The destination root is the output folder joined with the last segment
						// of the source path. Output "D:\Out" with source "C:\Mail" gives
						// "D:\Out\Mail". A source ending in a backslash gives an empty segment, so
						// the root becomes "D:\Out\".
						iPos = this.strSourceDirectory.LastIndexOf('\\');
						if (iPos != -1)
						{
							strSourceFolderName = this.strSourceDirectory.Substring(iPos + 1);
							strDestination = strSourceFolderName;
							try
							{
								strDestination = this.txtOutputFolder.Text + "\\" + strDestination;
								// A root ending in ".pst" (case-sensitive) loses that text, so
								// "D:\Out\Archive.pst" becomes the folder "D:\Out\Archive".
								if (strDestination.Length > 5)
								{
									string strLast = strDestination.Substring(strDestination.Length - 4, 4);
									if (strLast == ".pst")
									{
										strDestination = strDestination.Replace(".pst", "");
									}
								}
								// If creating the root fails, the error is swallowed and
								// strDestination keeps the joined path for the steps below.
								if (!Directory.Exists(strDestination))
								{
									Directory.CreateDirectory(strDestination);
								}
							}
							catch
							{
							}
						}
						else
						{
							strDestination = this.txtOutputFolder.Text;
						}
						string strRelativePath = string.Empty;
						// These flags are set from the file type. A set NSF, MBX or PST flag later
						// makes the leaf name a folder of its own.
						bool blNSF = false;
						bool blMBX = false;
						bool blPST_OST = false;
						bool blTixTNEF = false;
						try
						{
							// Cutting at nSourceLen + 1 leaves the path relative to the source folder,
							// without its leading backslash. For example, source "C:\Mail" and
							// file "C:\Mail\A\b.eml" give "A\b.eml". If the file path is not
							// longer than the source folder, Substring throws and strRelativePath
							// stays empty.
							strRelativePath = this.srcMboxFiles[i].Substring(nSourceLen + 1);
							string strSourceFile = this.srcMboxFiles[i];
							// The name is lowercased before the check, so ".EML" and ".eml" both
							// count as .eml.
							if (strSourceFile.ToLower().EndsWith(".eml"))
							{
								blNSF = true;
							}
							else if (strSourceFile.ToLower().EndsWith(".mbx"))
							{
								blMBX = true;
							}
							else if (strSourceFile.ToLower().EndsWith(".pst", StringComparison.CurrentCulture))
							{
								// CheckFileRawLevel fills the four flags by reference from the
								// file itself. The leaf is then renamed to strFileName plus the
								// extension of the first flag set, checked in the order NSF, MBX,
								// TNEF, PST.
								CheckFileRawLevel(string.Empty, strSourceFile, ref blNSF, ref blMBX, ref blTixTNEF, ref blPST_OST);
								int iLeafSlash = strRelativePath.LastIndexOf('\\');
								// With a subfolder, for example "A\Box.pst" with blMBX set, this
								// gives "A\Box.mbx". If no flag is set, only the folder part "A"
								// is left.
								if (iLeafSlash != -1)
								{
									strRelativePath = strRelativePath.Substring(0, iLeafSlash);
									if (blNSF)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".eml";
									}
									else if (blMBX)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".mbx";
									}
									else if (blTixTNEF)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".tix";
									}
									else if (blPST_OST)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".pst";
									}
								}
								else
								{
									if (blNSF)
									{
										strRelativePath = strFileName + ".eml";
									}
									else if (blMBX)
									{
										strRelativePath = strFileName + ".mbx";
									}
									else if (blTixTNEF)
									{
										strRelativePath = strFileName + ".tix";
									}
									else if (blPST_OST)
									{
										strRelativePath = strFileName + ".pst";
									}
								}
							}
						}
						catch
						{
						}
						try
						{
							// The length guard keeps the four-character Substring in range.
							// "A\b.eml" becomes "A\b", so the later leaf step makes a folder named
							// "b".
							if (strRelativePath.Length > 4)
							{
								string strLast = strRelativePath.Substring(strRelativePath.Length - 4, 4);
								if (strLast.IndexOf(".eml", 0, StringComparison.OrdinalIgnoreCase) != -1)
								{
									strRelativePath = strRelativePath.Replace(".eml", "");
								}
								// Every "#U000" in the relative path is removed, not only one in
								// the leaf.
								strRelativePath = strRelativePath.Replace("#U000", "");
							}
						}
						catch
						{
							// If trimming throws, the path is emptied so the file is written
							// straight into the root.
							strRelativePath = string.Empty;
						}
						// When the source folder path has no backslash, strDestination is the
						// destination root and no subfolders are built.
						iPos = this.strSourceDirectory.LastIndexOf('\\');
						if (iPos != -1)
						{
							// Each leading directory segment is created in turn under strDestination,
							// so "A\B\c" creates out\Src\A and out\Src\A\B and leaves "c".
							while ((iPos = strRelativePath.IndexOf('\\')) != -1)
							{
								string strSegment = strRelativePath.Substring(0, iPos);
								// Both branches append the segment to strDestination, and only a
								// missing folder is created, so folders already there are reused.
								if (!Directory.Exists(strDestination + "\\" + strSegment))
								{
									strDestination = strDestination + "\\" + strSegment;
									Directory.CreateDirectory(strDestination);
								}
								else
								{
									strDestination = strDestination + "\\" + strSegment;
								}
								strRelativePath = strRelativePath.Remove(0, iPos + 1);
							}
							// The remaining leaf becomes a folder under the built path when it has
							// one of these extensions or a type flag is set. Otherwise the file's
							// output goes into its parent folder.
							if (strRelativePath.ToLower().EndsWith(".msg") || strRelativePath.ToLower().EndsWith(".vcf") || strRelativePath.ToLower().EndsWith(".ics") || strRelativePath.ToLower().EndsWith(".csv") || strRelativePath.ToLower().EndsWith(".htm") || strRelativePath.ToLower().EndsWith(".xml") || strRelativePath.ToLower().EndsWith(".rtf") || strRelativePath.ToLower().EndsWith(".log") || strRelativePath.ToLower().EndsWith(".reg") || strRelativePath.ToLower().EndsWith("UNREADABLE_STRING") || strRelativePath.ToLower().EndsWith(".txt") || blNSF || blMBX || blPST_OST)
							{
								string strLeaf = strRelativePath;
								if (!Directory.Exists(strDestination + "\\" + strLeaf))
								{
									strDestination = strDestination + "\\" + strLeaf;
									Directory.CreateDirectory(strDestination);
								}
								else
								{
									strDestination = strDestination + "\\" + strLeaf;
								}
							}
						}
						// Mode 6 is passed here and mode 7 in the Word variant. An exception for
						// one file is logged and counted, and the loop moves on to the next file.
						this.ReadFolderStructure(i, 6, null, null, null, strDestination, this.srcMboxFiles[i], "", null, null, null, null);
					}
					catch (Exception ex)
					{
						// The failure entry is the source path and the exception message joined by
						// ": ".
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}
				// The headline is picked by blStopJob, and FailedFilesNotice appends the failure
				// part.
				string strSummary;
				if (this.blStopJob)
				{
					strSummary = "Conversion Completed Successfully!!";
				}
				else
				{
					strSummary = "Migration Completed Successfully!!";
				}
				strSummary += string.Format("{0}Converted mails are saved at: {0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
				strSummary += FailedFilesNotice();
				// Log writes are wrapped so a log failure cannot stop OnConversionCompleted or the
				// dialogs below.
				try
				{
					string strContent = string.Format("Converted mails are saved at:{0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
					WriteToLog(strContent);
					if (this.blStopJob)
					{
						WriteToLog("\r\n" + Environment.NewLine + "Please check log file for more details about conversion process.");
					}
					else
					{
						WriteToLog(Environment.NewLine + "Please check log file for more details about migration process.");
					}
				}
				catch
				{
				}
				// The destination path is read before OnConversionCompleted, and it is later
				// opened in Explorer.
				string strOutDir = this.txtOutputFolder.Text;
				OnConversionCompleted();
				TopMostMessageBox.Show(strSummary, this.strTitle);
				// In trial mode a second dialog follows, and blFullTrialSaving picks which
				// purchase link it shows.
				if (this.blnTrialMode)
				{
					string strPurchaseLink;
					if (!this.blFullTrialSaving)
					{
						strPurchaseLink = "www.mailtools.example/products/purchase-now";
					}
					else
					{
						strPurchaseLink = "www.mailtools.example/Support/Upgrade-Demo-Limit";
					}
					strSummary = "Perform migration in Demo version is possible up to limited number of items only. To migrate all items,please purchase the full version of software." + Environment.NewLine + "Buy this software " + strPurchaseLink;
					DialogResult dialogResult2 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(strSummary, this.strTitle);
				}
				// The log file is opened only if it exists under the installation path, and the
				// output folder only if it exists.
				string strLogFile = this.strInstallationPath + "\\log.txt";
				if (File.Exists(strLogFile))
				{
					Process.Start("explorer.exe", strLogFile);
				}
				if (Directory.Exists(strOutDir))
				{
					Process.Start("explorer.exe", strOutDir);
				}
				try
				{
					// The parent of the trimmed output folder is started as a process, and any
					// error from it is ignored.
					Process.Start(GetParentFolder(this.txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				// The message box shows only the exception text.
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Runs the same per-file steps as StartConversion but passes mode 7, with a Word helper
		/// open for the whole loop.
		/// </summary>
		private void StartConversionWithWord()
		{
			try
			{
				try
				{
					// If creating the helper or setting its Serial throws, the error is ignored
					// and objWordHelper keeps whatever value it had before.
					this.objWordHelper = new UseOffice();
					this.objWordHelper.Serial = "YOUR-SERIAL-KEY";
				}
				catch
				{
				}
				try
				{
					// A result of 4 shows an install prompt and returns before any file is
					// touched, so OnConversionCompleted is not called. Any other result, or an
					// exception from InitWord, lets the loop run.
					int iResult = this.objWordHelper.InitWord();
					if (iResult == 4)
					{
						string strMessage = "please install microsoft word and try again";
						TopMostMessageBox.Show(strMessage, this.strTitle);
						return;
					}
				}
				catch
				{
				}
				// This uses the same trimmed length as in StartConversion, so "C:\Mail\A\b.eml" is
				// cut to "A\b.eml".
				int nSourceLen = this.strSourceDirectory.TrimEnd('\\').Length;
				for (int i = 0; i < this.srcMboxFiles.Count; i++)
				{
					try
					{
						// The stop flag is read once per file, so the file in progress finishes
						// and CloseWord still runs after the break.
						if (this.blStopJob)
						{
							break;
						}
						string strFileName = string.Empty;
						// This is the bare file name without its last extension, and it is used
						// only when a .pst is renamed by its detected type.
						int iPos = this.srcMboxFiles[i].LastIndexOf('\\');
						if (iPos != -1)
						{
							strFileName = this.srcMboxFiles[i].Substring(iPos + 1);
							iPos = strFileName.LastIndexOf('.');
							if (iPos != -1)
							{
								strFileName = strFileName.Substring(0, iPos);
							}
						}
						string strDestination = string.Empty;
						string strSourceFolderName = string.Empty;
						// The root is built as output folder plus the last segment of the source
						// path, with a trailing ".pst" stripped.
						iPos = this.strSourceDirectory.LastIndexOf('\\');
						if (iPos != -1)
						{
							strSourceFolderName = this.strSourceDirectory.Substring(iPos + 1);
							strDestination = strSourceFolderName;
							try
							{
								strDestination = this.txtOutputFolder.Text + "\\" + strDestination;
								if (strDestination.Length > 5)
								{
									string strLast = strDestination.Substring(strDestination.Length - 4, 4);
									if (strLast == ".pst")
									{
										strDestination = strDestination.Replace(".pst", "");
									}
								}
								if (!Directory.Exists(strDestination))
								{
									Directory.CreateDirectory(strDestination);
								}
							}
							catch
							{
							}
						}
						else
						{
							strDestination = this.txtOutputFolder.Text;
						}
						string strRelativePath = string.Empty;
						bool blNSF = false;
						bool blMBX = false;
						bool blPST_OST = false;
						bool blTixTNEF = false;
						try
						{
							// Cutting at nSourceLen + 1 leaves the path relative to the source folder,
							// without its leading backslash. For example, "C:\Mail\A\b.eml" under
							// "C:\Mail" gives "A\b.eml". If it throws, strRelativePath stays empty.
							strRelativePath = this.srcMboxFiles[i].Substring(nSourceLen + 1);
							string strSourceFile = this.srcMboxFiles[i];
							if (strSourceFile.ToLower().EndsWith(".eml"))
							{
								blNSF = true;
							}
							else if (strSourceFile.ToLower().EndsWith(".mbx"))
							{
								blMBX = true;
							}
							else if (strSourceFile.ToLower().EndsWith(".pst", StringComparison.CurrentCulture))
							{
								// The raw check decides the leaf's new extension, with the first
								// set flag winning in the order NSF, MBX, TNEF, PST.
								CheckFileRawLevel(string.Empty, strSourceFile, ref blNSF, ref blMBX, ref blTixTNEF, ref blPST_OST);
								int iLeafSlash = strRelativePath.LastIndexOf('\\');
								if (iLeafSlash != -1)
								{
									strRelativePath = strRelativePath.Substring(0, iLeafSlash);
									if (blNSF)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".eml";
									}
									else if (blMBX)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".mbx";
									}
									else if (blTixTNEF)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".tix";
									}
									else if (blPST_OST)
									{
										strRelativePath = strRelativePath + "\\" + strFileName + ".pst";
									}
								}
								else
								{
									if (blNSF)
									{
										strRelativePath = strFileName + ".eml";
									}
									else if (blMBX)
									{
										strRelativePath = strFileName + ".mbx";
									}
									else if (blTixTNEF)
									{
										strRelativePath = strFileName + ".tix";
									}
									else if (blPST_OST)
									{
										strRelativePath = strFileName + ".pst";
									}
								}
							}
						}
						catch
						{
						}
						try
						{
							// A trailing ".eml" is dropped so that .eml files map to a folder
							// named after the file.
							if (strRelativePath.Length > 4)
							{
								string strLast = strRelativePath.Substring(strRelativePath.Length - 4, 4);
								if (strLast.IndexOf(".eml", 0, StringComparison.OrdinalIgnoreCase) != -1)
								{
									strRelativePath = strRelativePath.Replace(".eml", "");
								}
								strRelativePath = strRelativePath.Replace("#U000", "");
							}
						}
						catch
						{
							// An emptied path sends the file to the root folder.
							strRelativePath = string.Empty;
						}
						// When the source folder path has no backslash, strDestination is the
						// destination root and no subfolders are built.
						iPos = this.strSourceDirectory.LastIndexOf('\\');
						if (iPos != -1)
						{
							// Each leading directory segment is created in turn under strDestination,
							// so "A\B\c" creates out\Src\A and out\Src\A\B and leaves "c".
							while ((iPos = strRelativePath.IndexOf('\\')) != -1)
							{
								string strSegment = strRelativePath.Substring(0, iPos);
								if (!Directory.Exists(strDestination + "\\" + strSegment))
								{
									strDestination = strDestination + "\\" + strSegment;
									Directory.CreateDirectory(strDestination);
								}
								else
								{
									strDestination = strDestination + "\\" + strSegment;
								}
								strRelativePath = strRelativePath.Remove(0, iPos + 1);
							}
							// Leaves with a listed extension or a set NSF, MBX or PST flag become
							// their own folder.
							if (strRelativePath.ToLower().EndsWith(".msg") || strRelativePath.ToLower().EndsWith(".vcf") || strRelativePath.ToLower().EndsWith(".ics") || strRelativePath.ToLower().EndsWith(".csv") || strRelativePath.ToLower().EndsWith(".htm") || strRelativePath.ToLower().EndsWith(".xml") || strRelativePath.ToLower().EndsWith(".rtf") || strRelativePath.ToLower().EndsWith(".log") || strRelativePath.ToLower().EndsWith(".reg") || strRelativePath.ToLower().EndsWith("UNREADABLE_STRING") || strRelativePath.ToLower().EndsWith(".txt") || blNSF || blMBX || blPST_OST)
							{
								string strLeaf = strRelativePath;
								if (!Directory.Exists(strDestination + "\\" + strLeaf))
								{
									strDestination = strDestination + "\\" + strLeaf;
									Directory.CreateDirectory(strDestination);
								}
								else
								{
									strDestination = strDestination + "\\" + strLeaf;
								}
							}
						}
						// Mode 7 is passed here. An exception for one file is logged and counted,
						// and the loop moves on to the next file.
						this.ReadFolderStructure(i, 7, null, null, null, strDestination, this.srcMboxFiles[i], "", null, null, null, null);
					}
					catch (Exception ex)
					{
						// This records the failure for FailedFilesNotice and moves on to the next
						// file.
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}
				try
				{
					// Word is closed once after the loop, whether it ran to the end or broke on
					// blStopJob, and errors from closing are ignored.
					this.objWordHelper.CloseWord();
				}
				catch
				{
				}
				string strSummary;
				if (this.blStopJob)
				{
					strSummary = "Conversion Completed Successfully!!";
				}
				else
				{
					strSummary = "Migration Completed Successfully!!";
				}
				// The summary lists the trimmed output folder, and FailedFilesNotice adds the
				// failures recorded during the loop.
				strSummary += string.Format("{0}Converted mails are saved at: {0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
				strSummary += FailedFilesNotice();
				try
				{
					string strContent = string.Format("Converted mails are saved at:{0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
					WriteToLog(strContent);
					if (this.blStopJob)
					{
						WriteToLog("\r\n" + Environment.NewLine + "Please check log file for more details about conversion process.");
					}
					else
					{
						WriteToLog(Environment.NewLine + "Please check log file for more details about migration process.");
					}
				}
				catch
				{
				}
				// The destination path is read before OnConversionCompleted, and it is later
				// opened in Explorer.
				string strOutDir = this.txtOutputFolder.Text;
				OnConversionCompleted();
				TopMostMessageBox.Show(strSummary, this.strTitle);
				// The trial dialog appears only after the main summary has been shown.
				if (this.blnTrialMode)
				{
					string strPurchaseLink;
					if (!this.blFullTrialSaving)
					{
						strPurchaseLink = "www.mailtools.example/products/purchase-now";
					}
					else
					{
						strPurchaseLink = "www.mailtools.example/Support/Upgrade-Demo-Limit";
					}
					strSummary = "Perform migration in Demo version is possible up to limited number of items only. To migrate all items,please purchase the full version of software." + Environment.NewLine + "Buy this software " + strPurchaseLink;
					DialogResult dialogResult3 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(strSummary, this.strTitle);
				}
				// Explorer is started for the log first and then for the output folder read before
				// OnConversionCompleted.
				string strLogFile = this.strInstallationPath + "\\log.txt";
				if (File.Exists(strLogFile))
				{
					Process.Start("explorer.exe", strLogFile);
				}
				if (Directory.Exists(strOutDir))
				{
					Process.Start("explorer.exe", strOutDir);
				}
				try
				{
					// Starting the parent folder is best effort, and any error is ignored.
					Process.Start(GetParentFolder(this.txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				// Exceptions not handled per file end up here, after which the completion steps
				// are skipped.
				MessageBox.Show(ex.Message);
			}
		}
	}
}
