using SautinSoft;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace PSTConverterWizard
{
	public partial class MainWindow : Form
	{
		private void StartConversion()
		{
			try
			{
				string text = string.Empty;
				int length = this.strSourceDirectory.TrimEnd('\\').Length;
				for (int i = 0; i < this.srcMboxFiles.Count; i++)
				{
					try
					{
						// When this flag is set, the remaining files are skipped and the run goes
						// straight to the completion steps.
						if (this.blStopJob)
						{
							break;
						}
						string text2 = string.Empty;
						// This is the file name without folder or extension. It stays empty when
						// the path has no backslash.
						int num = ((string)this.srcMboxFiles[i]).LastIndexOf('\\');
						if (num != -1)
						{
							text2 = ((string)this.srcMboxFiles[i]).Substring(num + 1);
							num = text2.ToString().LastIndexOf('.');
							if (num != -1)
							{
								text2 = text2.ToString().Substring(0, num);
							}
						}
						string text3 = string.Empty;
						string text4 = string.Empty;
						// The last segment of the source folder names the top output folder under
						// the destination.
						num = this.strSourceDirectory.ToString().LastIndexOf('\\');
						if (num != -1)
						{
							text4 = this.strSourceDirectory.ToString().Substring(num + 1);
							text3 = text4;
							try
							{
								text3 = this.txtOutputFolder.Text + "\\" + text3;
								if (text3.Length > 5)
								{
									string strB = text3.Substring(text3.Length - 4, 4);
									if (strB == ".pst")
									{
										text3 = text3.Replace(".pst", "");
									}
								}
								if (!Directory.Exists(text3))
								{
									DirectoryInfo directoryInfo = Directory.CreateDirectory(text3);
								}
							}
							catch
							{
							}
						}
						else
						{
							text3 = this.txtOutputFolder.Text;
						}
						string text5 = string.Empty;
						bool blNSF = false;
						bool blMBX = false;
						bool blPST_OST = false;
						bool blTixTNEF = false;
						try
						{
							// Cutting at length + 1 leaves the path relative to the source folder,
							// without its leading backslash. For example, source "C:\Mail" and
							// file "C:\Mail\A\b.eml" give "A\b.eml". If the file path is not
							// longer than the source folder, Substring throws and text5 stays
							// empty.
							text5 = ((string)this.srcMboxFiles[i]).Substring(length + 1);
							string text6 = (string)this.srcMboxFiles[i];
							if (text6.ToLower().EndsWith(".eml"))
							{
								blNSF = true;
							}
							else if (text6.ToLower().EndsWith(".mbx"))
							{
								blMBX = true;
							}
							else if (text6.ToLower().EndsWith(".pst", StringComparison.CurrentCulture))
							{
								// A .pst file is probed at raw level, and its relative name is
								// rebuilt with the extension of the detected type. For example,
								// "A\x.pst" detected as EML becomes "A\x.eml". If no flag is set,
								// the name is left as it was.
								CheckFileRawLevel(string.Empty, text6, ref blNSF, ref blMBX, ref blTixTNEF, ref blPST_OST);
								int num2 = text5.LastIndexOf('\\');
								if (num2 != -1)
								{
									text5 = text5.Substring(0, num2);
									if (blNSF)
									{
										text5 = text5 + "\\" + text2 + ".eml";
									}
									else if (blMBX)
									{
										text5 = text5 + "\\" + text2 + ".mbx";
									}
									else if (blTixTNEF)
									{
										text5 = text5 + "\\" + text2 + ".tix";
									}
									else if (blPST_OST)
									{
										text5 = text5 + "\\" + text2 + ".pst";
									}
								}
								else
								{
									if (blNSF)
									{
										text5 = text2 + ".eml";
									}
									else if (blMBX)
									{
										text5 = text2 + ".mbx";
									}
									else if (blTixTNEF)
									{
										text5 = text2 + ".tix";
									}
									else if (blPST_OST)
									{
										text5 = text2 + ".pst";
									}
								}
							}
						}
						catch
						{
						}
						try
						{
							// ".eml" is removed only when it sits in the last four characters,
							// matched case-insensitively. The Replace itself is case-sensitive and
							// removes every occurrence.
							if (text5.Length > 4)
							{
								string strB2 = text5.Substring(text5.Length - 4, 4);
								if (strB2.IndexOf(".eml", 0, StringComparison.OrdinalIgnoreCase) != -1)
								{
									text5 = text5.Replace(".eml", "");
								}
								text5 = text5.Replace("#U000", "");
							}
						}
						catch
						{
							text5 = string.Empty;
						}
						// When the source folder path has no backslash, text3 is the destination
						// root and no subfolders are built.
						num = this.strSourceDirectory.ToString().LastIndexOf('\\');
						if (num != -1)
						{
							// Each leading directory segment is created in turn under text3, so
							// "A\B\c" creates out\Src\A and out\Src\A\B and leaves "c".
							while ((num = text5.IndexOf('\\')) != -1)
							{
								string str = text5.Substring(0, num);
								if (!Directory.Exists(text3 + "\\" + str))
								{
									text3 = text3 + "\\" + str;
									DirectoryInfo directoryInfo2 = Directory.CreateDirectory(text3);
								}
								else
								{
									text3 = text3 + "\\" + str;
								}
								text5 = text5.Remove(0, num + 1);
							}
							// The last segment becomes a folder of its own when it has a listed
							// extension or a type flag is set. An .eml file has already lost its
							// extension here, so blNSF is what gives it its own folder.
							if (text5.ToLower().EndsWith(".msg") || text5.ToLower().EndsWith(".vcf") || text5.ToLower().EndsWith(".ics") || text5.ToLower().EndsWith(".csv") || text5.ToLower().EndsWith(".htm") || text5.ToLower().EndsWith(".xml") || text5.ToLower().EndsWith(".rtf") || text5.ToLower().EndsWith(".log") || text5.ToLower().EndsWith(".reg") || text5.ToLower().EndsWith("UNREADABLE_STRING") || text5.ToLower().EndsWith(".txt") || blNSF || blMBX || blPST_OST)
							{
								string str2 = text5;
								if (!Directory.Exists(text3 + "\\" + str2))
								{
									text3 = text3 + "\\" + str2;
									DirectoryInfo directoryInfo3 = Directory.CreateDirectory(text3);
								}
								else
								{
									text3 = text3 + "\\" + str2;
								}
							}
						}
						// Mode 6 is passed here and mode 7 in the Word variant. An exception for
						// one file is logged and counted, and the loop moves on to the next file.
						this.ReadFolderStructure(i, 6, null, null, null, text3, (string)this.srcMboxFiles[i], "", null, null, null, null);
					}
					catch (Exception ex)
					{
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}
				string str3;
				if (this.blStopJob)
				{
					str3 = "Conversion Completed Successfully!!";
				}
				else
				{
					str3 = "Migration Completed Successfully!!";
				}
				str3 += string.Format("{0}Converted mails are saved at: {0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
				str3 += FailedFilesNotice();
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
				// The destination path is read before RestoreControls, and it is later opened in
				// Explorer.
				string text7 = this.txtOutputFolder.Text;
				OnConversionCompleted();
				DialogResult dialogResult = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(str3, this.strTitle);
				// The demo notice is shown only after the completion message, and it picks one of
				// two links by blFullTrialSaving.
				if (this.blnTrialMode)
				{
					string text8;
					if (!this.blFullTrialSaving)
					{
						text8 = "www.mailtools.example/products/purchase-now";
					}
					else
					{
						text8 = "www.mailtools.example/Support/Upgrade-Demo-Limit";
					}
					str3 = "Perform migration in Demo version is possible up to limited number of items only. To migrate all items,please purchase the full version of software." + Environment.NewLine + "Buy this software " + text8;
					DialogResult dialogResult2 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(str3, this.strTitle);
				}
				// The log is opened only if it exists in the installation folder.
				string path = this.strInstallationPath + "\\log.txt";
				if (File.Exists(path))
				{
					Process process = Process.Start("explorer.exe", path);
				}
				if (Directory.Exists(text7))
				{
					Process process2 = Process.Start("explorer.exe", text7);
				}
				try
				{
					// A failure to open the report is ignored.
					Process.Start(GetParentFolder(this.txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				// Only errors outside the per-file loop reach this handler.
				DialogResult dialogResult3 = MessageBox.Show(ex.Message);
			}
		}

		private void StartConversionWithWord()
		{
			try
			{
				try
				{
					this.objWordHelper = new UseOffice();
					this.objWordHelper.Serial = "YOUR-SERIAL-KEY";
				}
				catch
				{
				}
				try
				{
					// A return value of 4 ends the whole run before any file is read. Other
					// values, and exceptions, let the run continue.
					int num = this.objWordHelper.InitWord();
					if (num == 4)
					{
						string text = "please install microsoft word and try again";
						DialogResult dialogResult = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(text, this.strTitle);
						return;
					}
				}
				catch
				{
				}
				string str = string.Empty;
				int length = this.strSourceDirectory.TrimEnd('\\').Length;
				for (int i = 0; i < this.srcMboxFiles.Count; i++)
				{
					try
					{
						// When this flag is set, the remaining files are skipped and the run goes
						// straight to the completion steps.
						if (this.blStopJob)
						{
							break;
						}
						string text2 = string.Empty;
						// This is the file name without folder or extension. It stays empty when
						// the path has no backslash.
						int num = ((string)this.srcMboxFiles[i]).LastIndexOf('\\');
						if (num != -1)
						{
							text2 = ((string)this.srcMboxFiles[i]).Substring(num + 1);
							num = text2.ToString().LastIndexOf('.');
							if (num != -1)
							{
								text2 = text2.ToString().Substring(0, num);
							}
						}
						string text3 = string.Empty;
						string text4 = string.Empty;
						// The last segment of the source folder names the top output folder under
						// the destination.
						num = this.strSourceDirectory.ToString().LastIndexOf('\\');
						if (num != -1)
						{
							text4 = this.strSourceDirectory.ToString().Substring(num + 1);
							text3 = text4;
							try
							{
								text3 = this.txtOutputFolder.Text + "\\" + text3;
								if (text3.Length > 5)
								{
									string strB = text3.Substring(text3.Length - 4, 4);
									if (strB == ".pst")
									{
										text3 = text3.Replace(".pst", "");
									}
								}
								if (!Directory.Exists(text3))
								{
									DirectoryInfo directoryInfo = Directory.CreateDirectory(text3);
								}
							}
							catch
							{
							}
						}
						else
						{
							text3 = this.txtOutputFolder.Text;
						}
						string text5 = string.Empty;
						bool blNSF = false;
						bool blMBX = false;
						bool blPST_OST = false;
						bool blTixTNEF = false;
						try
						{
							// Cutting at length + 1 leaves the path relative to the source folder,
							// without its leading backslash. For example, "C:\Mail\A\b.eml" under
							// "C:\Mail" gives "A\b.eml". If it throws, text5 stays empty.
							text5 = ((string)this.srcMboxFiles[i]).Substring(length + 1);
							string text6 = (string)this.srcMboxFiles[i];
							if (text6.ToLower().EndsWith(".eml"))
							{
								blNSF = true;
							}
							else if (text6.ToLower().EndsWith(".mbx"))
							{
								blMBX = true;
							}
							else if (text6.ToLower().EndsWith(".pst", StringComparison.CurrentCulture))
							{
								// A .pst file is probed at raw level, and its relative name is
								// rebuilt with the extension of the detected type. If no flag is
								// set, the name is left as it was.
								CheckFileRawLevel(string.Empty, text6, ref blNSF, ref blMBX, ref blTixTNEF, ref blPST_OST);
								int num2 = text5.LastIndexOf('\\');
								if (num2 != -1)
								{
									text5 = text5.Substring(0, num2);
									if (blNSF)
									{
										text5 = text5 + "\\" + text2 + ".eml";
									}
									else if (blMBX)
									{
										text5 = text5 + "\\" + text2 + ".mbx";
									}
									else if (blTixTNEF)
									{
										text5 = text5 + "\\" + text2 + ".tix";
									}
									else if (blPST_OST)
									{
										text5 = text5 + "\\" + text2 + ".pst";
									}
								}
								else
								{
									if (blNSF)
									{
										text5 = text2 + ".eml";
									}
									else if (blMBX)
									{
										text5 = text2 + ".mbx";
									}
									else if (blTixTNEF)
									{
										text5 = text2 + ".tix";
									}
									else if (blPST_OST)
									{
										text5 = text2 + ".pst";
									}
								}
							}
						}
						catch
						{
						}
						try
						{
							// ".eml" is removed only when it sits in the last four characters,
							// matched case-insensitively. The Replace itself is case-sensitive and
							// removes every occurrence.
							if (text5.Length > 4)
							{
								string strB2 = text5.Substring(text5.Length - 4, 4);
								if (strB2.IndexOf(".eml", 0, StringComparison.OrdinalIgnoreCase) != -1)
								{
									text5 = text5.Replace(".eml", "");
								}
								text5 = text5.Replace("#U000", "");
							}
						}
						catch
						{
							text5 = string.Empty;
						}
						// When the source folder path has no backslash, text3 is the destination
						// root and no subfolders are built.
						num = this.strSourceDirectory.ToString().LastIndexOf('\\');
						if (num != -1)
						{
							// Each leading directory segment is created in turn under text3, so
							// "A\B\c" creates out\Src\A and out\Src\A\B and leaves "c".
							while ((num = text5.IndexOf('\\')) != -1)
							{
								string str2 = text5.Substring(0, num);
								if (!Directory.Exists(text3 + "\\" + str2))
								{
									text3 = text3 + "\\" + str2;
									DirectoryInfo directoryInfo2 = Directory.CreateDirectory(text3);
								}
								else
								{
									text3 = text3 + "\\" + str2;
								}
								text5 = text5.Remove(0, num + 1);
							}
							// The last segment becomes a folder of its own when it has a listed
							// extension or a type flag is set. An .eml file has already lost its
							// extension here, so blNSF is what gives it its own folder.
							if (text5.ToLower().EndsWith(".msg") || text5.ToLower().EndsWith(".vcf") || text5.ToLower().EndsWith(".ics") || text5.ToLower().EndsWith(".csv") || text5.ToLower().EndsWith(".htm") || text5.ToLower().EndsWith(".xml") || text5.ToLower().EndsWith(".rtf") || text5.ToLower().EndsWith(".log") || text5.ToLower().EndsWith(".reg") || text5.ToLower().EndsWith("UNREADABLE_STRING") || text5.ToLower().EndsWith(".txt") || blNSF || blMBX || blPST_OST)
							{
								string str3 = text5;
								if (!Directory.Exists(text3 + "\\" + str3))
								{
									text3 = text3 + "\\" + str3;
									DirectoryInfo directoryInfo3 = Directory.CreateDirectory(text3);
								}
								else
								{
									text3 = text3 + "\\" + str3;
								}
							}
						}
						// Mode 7 is passed here. An exception for one file is logged and counted,
						// and the loop moves on to the next file.
						this.ReadFolderStructure(i, 7, null, null, null, text3, (string)this.srcMboxFiles[i], "", null, null, null, null);
					}
					catch (Exception ex)
					{
						ReportFailedFile(srcMboxFiles[i] + ": " + ex.Message);
					}
				}
				try
				{
					// Word is closed once, after the loop, and this also happens after an early
					// break.
					this.objWordHelper.CloseWord();
				}
				catch
				{
				}
				string str4;
				if (this.blStopJob)
				{
					str4 = "Conversion Completed Successfully!!";
				}
				else
				{
					str4 = "Migration Completed Successfully!!";
				}
				str4 += string.Format("{0}Converted mails are saved at: {0}{1}", Environment.NewLine, this.txtOutputFolder.Text.Trim());
				str4 += FailedFilesNotice();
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
				// The destination path is read before RestoreControls, and it is later opened in
				// Explorer.
				string text7 = this.txtOutputFolder.Text;
				OnConversionCompleted();
				DialogResult dialogResult2 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(str4, this.strTitle);
				if (this.blnTrialMode)
				{
					string text8;
					if (!this.blFullTrialSaving)
					{
						text8 = "www.mailtools.example/products/purchase-now";
					}
					else
					{
						text8 = "www.mailtools.example/Support/Upgrade-Demo-Limit";
					}
					str4 = "Perform migration in Demo version is possible up to limited number of items only. To migrate all items,please purchase the full version of software." + Environment.NewLine + "Buy this software " + text8;
					DialogResult dialogResult3 = PSTConverterWizard.MainWindow.TopMostMessageBox.Show(str4, this.strTitle);
				}
				// The log is opened only if it exists in the installation folder.
				string text9 = this.strInstallationPath + "\\log.txt";
				if (File.Exists(text9))
				{
					Process.Start("explorer.exe", text9);
				}
				if (Directory.Exists(text7))
				{
					Process.Start("explorer.exe", text7);
				}
				try
				{
					Process process = Process.Start(GetParentFolder(this.txtOutputFolder.Text.Trim()));
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				DialogResult dialogResult4 = MessageBox.Show(ex.Message);
			}
		}
	}
}
