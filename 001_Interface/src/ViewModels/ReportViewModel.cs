/*
 * Drives the report screen's commands: going back to the settings screen, saving the project,
 * exporting spreadsheets, exporting a Word report and building the upload package. Every export
 * reads the shared GlobalSettings.CurrentReports, CurrentChartImages and CurrentFigureImages. It
 * works in the shared temporary directory, or in a fresh subdirectory for the upload package. Each
 * long export shows a cancellable progress dialog and sets a wait cursor. The work then runs off
 * the UI thread, and results, errors and cursor resets are marshalled back through UIAction.Invoke
 * or the application dispatcher. Filename must be set before the Word or upload export, because it
 * is the base for every generated file name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Business.Services;
using Core;
using Core.Utilities;
using Interface.Helpers;
using Interface.Helpers.Report;
using Interface.Helpers.Report.Excel;
using Interface.Views;
using ModalDialog;
using ModalDialog.Dialogs;
using Resources;
using Resources.Helpers;

namespace Interface.ViewModels
{
    /// <summary>
    /// View model behind the report screen; it holds no report data itself and reads everything
    /// from GlobalSettings and the shared custom settings service.
    /// </summary>
    public class ReportViewModel : ViewModelBase
    {
		/// <summary>
		/// Used for screen navigation, the window title and for creating the progress and message
		/// dialogs.
		/// </summary>
		private readonly MainWindowViewModel _mainWindowViewModel;

		/// <summary>
		/// Base name for the .docx, .json and package files; the raw-data export ignores it and
		/// takes its names from each report.
		/// </summary>
		public String Filename;
		/// <summary>
		/// Each command field is filled on first access to its property and reused afterwards, so
		/// bindings always get the same instance.
		/// </summary>
		private RelayCommand _backCommand;
		private RelayCommand _saveCommand;
		private RelayCommand _exportRawDataCommand;
		private RelayCommand _exportWordCommand;
		private RelayCommand _exportToPhastCommand;

		/// <summary>
		/// Shared settings service; IsPathwayResidential picks between the residential and CSB
		/// branch of every command.
		/// </summary>
		private readonly CustomSettingsService _customSettingsService;

		public ReportViewModel(MainWindowViewModel mainWindowViewModel)
		{
			_customSettingsService = ServiceManager.Instance.SharedCustomSettingsService;
			_mainWindowViewModel = mainWindowViewModel;
		}

		#region Properties

		private string _title;
		/// <summary>
		/// Like the subtitles below, raises a change notification only when the new value differs,
		/// so rebinding the same text causes no UI refresh.
		/// </summary>
		public string Title
		{
			get => _title;
			set
			{
				if (value != _title)
				{
					_title = value;
					NotifyPropertyChanged("Title");
				}
			}
		}

		private string _subtitle1;
		public string Subtitle1
		{
			get => _subtitle1;
			set
			{
				if (value != _subtitle1)
				{
					_subtitle1 = value;
					NotifyPropertyChanged("Subtitle1");
				}
			}
		}

		private string _subtitle2;
		public string Subtitle2
		{
			get => _subtitle2;
			set
			{
				if (value != _subtitle2)
				{
					_subtitle2 = value;
					NotifyPropertyChanged("Subtitle2");
				}
			}
		}

		#endregion

		#region Commands

		public ICommand BackCommand
		{
			get
			{
				return _backCommand ?? (_backCommand = new RelayCommand(param =>
				{
					// Goes to the settings screen of the current pathway and reopens the tab
					// recorded in GlobalSettings.LastTabIndex.
					if (_customSettingsService.IsPathwayResidential)
					{
						_mainWindowViewModel.GoToScreen(new ResSettings(new ResSettingsViewModel(_mainWindowViewModel)
						{
							SelectedTabIndex = GlobalSettings.LastTabIndex
						}));
					}
					else
					{
						_mainWindowViewModel.GoToScreen(new CsbSettings(new CsbSettingsViewModel(_mainWindowViewModel)
						{
							SelectedTabIndex = GlobalSettings.LastTabIndex
						}));
					}
				}));
			}
		}

		public ICommand SaveCommand
		{
			get
			{
				return _saveCommand ?? (_saveCommand = new RelayCommand(param =>
				{
					// The title is refreshed only when the save reports success, so a cancelled or
					// failed save keeps the current title.
					var saved = FileActions.SaveDatabase(true);
					if (saved)
					{
						_mainWindowViewModel.ApplicationTitle = GlobalSettings.ApplicationTitle;
					}
				}));
			}
		}

		public ICommand ExportRawDataCommand
		{
			get
			{
				return _exportRawDataCommand ?? (_exportRawDataCommand = new RelayCommand(delegate(object param)
				{
					// The wait cursor is cleared only in RunWorkerCompleted, after the background
					// work ends.
					Mouse.OverrideCursor = Cursors.Wait;
					var filePaths = new List<string>();

					Exception exception = null;
					var numberOfExportedReports = 0;
					var numberOfOpenedReports = 0;

					// CancelAsync only sets CancellationPending; the loop below polls it between
					// reports, so a spreadsheet already being written finishes first.
					var worker = new BackgroundWorker
					{
						WorkerSupportsCancellation = true
					};

					// Pressing Cancel passes true to this callback, which forwards the request to
					// the worker.
					IModalDialog progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Exporting Raw Data...", cancel =>
					{
						if (cancel)
						{
							worker.CancelAsync();
						}
					}, "Cancel", true);
					progressDialog.Show(true);

					// DoWork runs on a thread-pool thread, so every progress update goes through
					// UIAction.Invoke and any exception is stored for the completion handler.
					worker.DoWork += delegate(object e, DoWorkEventArgs args)
					{
						try
						{
							if (_customSettingsService.IsPathwayResidential)
							{
								// Each element of CurrentReports is cast to ResReportData here; an
								// element of another type throws, and the catch below stores the
								// exception.
								foreach (ResReportData report in GlobalSettings.CurrentReports)
								{
									if (worker.CancellationPending)
									{
										args.Cancel = true;
										return;
									}
									// The second argument is the negation of the report's own
									// ResSimulation.IsCustom setting.
									var recommendedFilename = FileActions.GetRecommendedResExportFileName(report, !report.CustomSettingsService.GetCustomSetting<bool>("ResSimulation.IsCustom"));
									// Asks for a name that is not yet taken in the temporary
									// directory, so exporting twice does not overwrite a file that
									// may still be open.
									var filename = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), recommendedFilename, "xlsx", true);
									// Metric is chosen when the shared Contaminant.AreUnitsPpb
									// setting is false, and US when it is true.
									var areUnitsPpb = !ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");
									var generator = new ResExcelDataGenerator()
									{
										Data = report,
										Units = (areUnitsPpb ? Units.Metric : Units.US),
										FilePath = filename
									};
									generator.GenerateExcelData();
									filePaths.Add(filename);
									Interlocked.Increment(ref numberOfExportedReports);

									// Export covers the first half of the bar; with 4 reports, the
									// second finished export sets 2 / 4 * 0.5 = 0.25.
									UIAction.Invoke(() =>
									{
										((Progress)progressDialog.Content).SetPercentComplete(numberOfExportedReports / (double) GlobalSettings.CurrentReports.Length * 0.5);
									});
								}
							}
							else
							{
								// In the CSB branch cancellation is checked once, before the loop
								// starts.
								if (worker.CancellationPending)
								{
									args.Cancel = true;
									return;
								}

								foreach (CsbReportData report in GlobalSettings.CurrentReports)
								{
									// The CSB name marks whether the report's facility has a
									// communal shower.
									var recommendedFilename = FileActions.GetRecommendedCsbExportFileName(report, !report.CustomSettingsService.GetCustomSetting<bool>("CsbSimulation.IsFacilityTypeBathroomOnly"));
									var filename = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), recommendedFilename, "xlsx", true);
									var areUnitsPpb = !ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");
									var generator = new CsbExcelDataGenerator()
									{
										Data = report,
										Units = (areUnitsPpb ? Units.Metric : Units.US),
										FilePath = filename
									};
									generator.GenerateExcelData();
									filePaths.Add(filename);
									Interlocked.Increment(ref numberOfExportedReports);

									UIAction.Invoke(() =>
									{
										((Progress)progressDialog.Content).SetPercentComplete(numberOfExportedReports / (double) GlobalSettings.CurrentReports.Length * 0.5);
									});
								}
							}
						}
						catch (Exception e1)
						{
							// The export stops at the first failing report; files written before
							// it stay in filePaths, but the completion handler opens none of them.
							exception = e1;
						}
					};
					// BackgroundWorker raises this on the thread that called RunWorkerAsync, here
					// the UI thread, so message boxes and the cursor can be used directly.
					worker.RunWorkerCompleted += delegate(object e, RunWorkerCompletedEventArgs args)
					{
						if (!args.Cancelled)
						{
							if (exception == null)
							{
								// Opening covers the second half of the bar; with 4 reports, the
								// third opened file sets 3 / 4 * 0.5 + 0.5 = 0.875.
								foreach (var filePath in filePaths)
								{
									FileActions.TryOpenFile(filePath);
									Interlocked.Increment(ref numberOfOpenedReports);

									UIAction.Invoke(() =>
									{
										((Progress) progressDialog.Content).SetPercentComplete(numberOfOpenedReports / (double) GlobalSettings.CurrentReports.Length * 0.5 + 0.5);
									});
								}
							}
							else
							{
								MessageBox.Show(exception.Message, "Raw Data Export Issues:", MessageBoxButton.OK, MessageBoxImage.Error);
							}
						}

						Mouse.OverrideCursor = null;
						// The dialog is closed here after a failed export, or when the count of opened
						// files equals the number of current reports; its Cancel button closes it itself.
						if (exception != null || Equals(numberOfOpenedReports, GlobalSettings.CurrentReports.Length))
						{
							progressDialog.Close();
						}
					};
					worker.RunWorkerAsync();
				}));
			}
		}

		public ICommand ExportWordCommand
		{
			get
			{
				return _exportWordCommand ?? (_exportWordCommand = new RelayCommand(param =>
				{
					ReportGeneratorBase reportGenerator;
					// The token is checked once, before generation starts; cancelling later relies
					// on CleanUp of the builder.
					var tokenSource = new CancellationTokenSource();
					var token = tokenSource.Token;
					Mouse.OverrideCursor = Cursors.Wait;
					// Passing false gives a different flag to the unique-name helper than the
					// raw-data export passes.
					var filename = Files.GetUniqueFilenameInPath(Files.GetTemporaryDirectory(), Filename, "docx", false);
					var savedPath = Path.Combine(Files.GetTemporaryDirectory(), filename);

					ReportBuilder reportBuilder = null;

					// reportBuilder is still null when the dialog is created; the callback reads
					// the captured variable when Cancel is pressed, so it sees the builder
					// assigned below.
					var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Exporting Word...", cancel =>
					{
						if (cancel)
						{
							tokenSource.Cancel();
							Application.Current.Dispatcher.BeginInvoke((Action)(() => { Mouse.OverrideCursor = null; }));
							if (reportBuilder != null)
							{
								// CleanUp is queued on the UI thread so it does not run on the
								// thread that raised the cancel.
								Application.Current.Dispatcher.BeginInvoke((Action)(() =>
								{
									reportBuilder.CleanUp();
								}));
							}
						}
					}, "Cancel", true);
					progressDialog.Show(true);

					var watch = Stopwatch.StartNew();

					// Metric is chosen when Contaminant.AreUnitsPpb is false, US when it is true,
					// as in the spreadsheet export.
					var areUnitsPpb = !ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");

					// The builder reports progress as it writes the document; each value is sent
					// to the dialog on the UI thread.
					reportBuilder = new ReportBuilderWord(savedPath, percentComplete => UIAction.Invoke(() =>
					{
						((Progress)progressDialog.Content).SetPercentComplete(percentComplete);
					}));

					// Use this report generation type if this is a Residential.
					if (_customSettingsService.IsPathwayResidential)
					{
						// The residential generator receives every current report, while the CSB
						// generator below receives only the first one.
						reportGenerator = new ResReportGenerator()
						{
							IsPreview = false,
							AllReports = GlobalSettings.CurrentReports.Cast<ResReportData>().ToArray(),
							Builder = reportBuilder,
							Units = (areUnitsPpb ? Units.Metric : Units.US),
							ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
							FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
						};
					}
					else
					{
						reportGenerator = new CsbReportGenerator()
						{
							IsPreview = false,
							Report = (CsbReportData) GlobalSettings.CurrentReports[0],
							Builder = reportBuilder,
							Units = (areUnitsPpb ? Units.Metric : Units.US),
							ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
							FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
						};
					}

					try
					{
						// If the token is already cancelled when Task.Run is called, the delegate
						// does not run at all.
						Task.Run(() =>
						{
							try
							{
								// Generation runs on a dedicated thread whose apartment state is
								// set to STA before Start, as the runtime requires.
								var thread = new Thread(() =>
								{
									// After a cancel, nothing is generated and no error is shown.
									if (!token.IsCancellationRequested)
									{
										try
										{
											reportGenerator.GenerateReport();
											Console.WriteLine("Word generated in {0} seconds", watch.Elapsed.TotalSeconds);
											watch.Stop();

											// The file is opened and the cursor reset on the UI
											// thread, after generation has returned.
											Application.Current.Dispatcher.BeginInvoke((Action) (() =>
											{
												FileActions.TryOpenFile(savedPath);
												Mouse.OverrideCursor = null;
											}));
										}
										catch (Exception exception)
										{
											Application.Current.Dispatcher.BeginInvoke((Action)(() =>
											{
												Mouse.OverrideCursor = null;
												// No error box is shown when the failure followed a
												// cancel request, since CleanUp may have broken off
												// the build.
												if (!token.IsCancellationRequested)
												{
													MessageBox.Show(exception.Message, "Word Export Issues:", MessageBoxButton.OK, MessageBoxImage.Error);
												}
											}));
										}
									}
								})
								{
									IsBackground = true
								};
								thread.SetApartmentState(ApartmentState.STA);
								thread.Start();
								// Join blocks this pool thread until generation ends, so the
								// dialog is closed only after success, failure or a skipped run.
								thread.Join();
								progressDialog.Close();
							}
							catch (OperationCanceledException)
							{
							}
						}, token);
					}
					catch (OperationCanceledException)
					{
					}
				}));
			}
		}

		public ICommand ExportToPhastCommand
		{
			get
			{
				return _exportToPhastCommand ?? (_exportToPhastCommand = new RelayCommand(param =>
				{
					// An empty or null path means the user chose nothing, and the command ends
					// with no files created.
					var userChosenExportPath = FileActions.GetExportDatabaseToPhastPath(Filename);
					if (!String.IsNullOrEmpty(userChosenExportPath))
					{
						ReportGeneratorBase reportGenerator;
						var tokenSource = new CancellationTokenSource();
						var token = tokenSource.Token;
						Mouse.OverrideCursor = Cursors.Wait;
						// All three files go into one new subdirectory, and each gets a unique
						// name there from the same Filename base.
						var fileTempDirectory = Files.GetTemporarySubdirectory();

						var filename = Files.GetUniqueFilenameInPath(fileTempDirectory, Filename, "docx", false);
						var wordPath = Path.Combine(fileTempDirectory, filename);

						var jsonFilename = Files.GetUniqueFilenameInPath(fileTempDirectory, Filename, "json", false);
						var jsonPath = Path.Combine(fileTempDirectory, jsonFilename);

						// The zip is first written to this temporary path and only copied to the
						// user's chosen path once it is complete.
						var temporaryZipFilename = Files.GetUniqueFilenameInPath(fileTempDirectory, Filename, "showermodelphastexport", false);
						var temporaryZipPath = Path.Combine(fileTempDirectory, temporaryZipFilename);

						ReportBuilder reportBuilder = null;

						// Only the first stage, the Word report, can be cancelled; the second
						// stage dialog below has no cancel callback.
						var progressDialog = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Exporting Word for PHAST (1 of 2)...", cancel =>
						{
							if (cancel)
							{
								tokenSource.Cancel();
								if (reportBuilder != null)
								{
									Application.Current.Dispatcher.BeginInvoke((Action)(() =>
									{
										reportBuilder.CleanUp();
									}));
								}
							}
						}, "Cancel", true);
						progressDialog.Show(true);

						var watch = Stopwatch.StartNew();

						var areUnitsPpb = !ServiceManager.Instance.SharedCustomSettingsService.GetCustomSetting<bool>("Contaminant.AreUnitsPpb");

						// Word progress goes to the first dialog, as in the plain Word export.
						reportBuilder = new ReportBuilderWord(wordPath, percentComplete => UIAction.Invoke(() =>
						{
							((Progress)progressDialog.Content).SetPercentComplete(percentComplete);
						}));

						// The same generator choice as the Word export: all reports for
						// residential, the first report cast to CsbReportData otherwise.
						if (_customSettingsService.IsPathwayResidential)
						{
							reportGenerator = new ResReportGenerator()
							{
								IsPreview = false,
								AllReports = GlobalSettings.CurrentReports.Cast<ResReportData>().ToArray(),
								Builder = reportBuilder,
								Units = (areUnitsPpb ? Units.Metric : Units.US),
								ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
								FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
							};
						}
						else
						{
							reportGenerator = new CsbReportGenerator()
							{
								IsPreview = false,
								Report = (CsbReportData) GlobalSettings.CurrentReports[0],
								Builder = reportBuilder,
								Units = (areUnitsPpb ? Units.Metric : Units.US),
								ChartImages = GlobalSettings.CurrentChartImages.ToDictionary(x => x.Key, x => x.Value),
								FigureImages = GlobalSettings.CurrentFigureImages.ToDictionary(x => x.Key, x => x.Value)
							};
						}

						try
						{
							Task.Run(() =>
							{
								try
								{
									var thread = new Thread(() =>
									{
										if (!token.IsCancellationRequested)
										{
											try
											{
												// The Word file must be fully generated before the
												// JSON and the zip are produced, which is why the
												// second stage is queued from here.
												reportGenerator.GenerateReport();
												Console.WriteLine("PHAST generated in {0} seconds", watch.Elapsed.TotalSeconds);
												watch.Stop();

												Application.Current.Dispatcher.BeginInvoke((Action)(() =>
												{
													Mouse.OverrideCursor = null;
													// The second stage runs on the UI thread, and its
													// progress dialog is shown with false and no cancel
													// callback.
													var progressDialog1 = _mainWindowViewModel.ModalDialogManager.CreateProgressModalDialog("Exporting PHAST upload data (2 of 2)...", null, "Cancel", false);
													progressDialog1.Show(false);

													// The JSON export is synchronous and writes to
													// jsonPath; the result says whether it succeeded and
													// whether the chemical was found.
													FileActions.ExportDatabaseToPhastResult exportDatabaseToPhastResult;
													if (_customSettingsService.IsPathwayResidential)
													{
														exportDatabaseToPhastResult = FileActions.ExportResDatabaseToPhast(jsonPath);
													}
													else
													{
														exportDatabaseToPhastResult = FileActions.ExportCsbDatabaseToPhast(jsonPath);
													}

													if (exportDatabaseToPhastResult.ExportedSuccessfully)
													{
														progressDialog1.Close();

														//Create the zip file manually instead of just zipping it. There seems to be a
														//race condition where, if the user immediately exports a phast file, the doc file
														//is used in the zip process before it can fully be written.
														//Create zip manually except save the last write dates so PHAST knows that it can check for an overwrite.
														Task.Delay(100).ContinueWith(x =>
														{
															// FileMode.Create replaces any earlier file at the
															// temporary zip path.
															using (var zipStream = new FileStream(temporaryZipPath, FileMode.Create))
															{
																using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
																{
																	// Each entry is named after the file alone, so the
																	// archive is flat with just the document and the
																	// JSON, each with its last-write time copied from
																	// the source file.
																	var wordEntry = archive.CreateEntry(Path.GetFileName(wordPath));
																	wordEntry.LastWriteTime = File.GetLastWriteTime(wordPath);
																	// FileShare.ReadWrite lets the file be read even if
																	// another handle still has it open for writing.
																	using (var fileStream = new FileStream(wordPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
																	using (var entryStream = wordEntry.Open())
																	{
																		fileStream.CopyTo(entryStream);
																	}

																	var jsonEntry = archive.CreateEntry(Path.GetFileName(jsonPath));
																	jsonEntry.LastWriteTime = File.GetLastWriteTime(jsonPath);
																	using (var fileStream = new FileStream(jsonPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
																	using (var entryStream = jsonEntry.Open())
																	{
																		fileStream.CopyTo(entryStream);
																	}
																}
															}

															// The finished zip overwrites any existing file at
															// the user's chosen path.
															File.Copy(temporaryZipPath, userChosenExportPath, true);

															// The message depends only on WasChemicalInPHAST;
															// both variants confirm the file was written.
															if (exportDatabaseToPhastResult.WasChemicalInPHAST)
															{
																_mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Scenario Exported for PHAST", "Your scenario and results have been exported to the chosen file. You can now upload that file to PHAST.", null, "OK", false).Show(true);
															}
															else
															{
																_mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Scenario Exported for PHAST with Warnings", $"Your scenario and results have been exported to the chosen file. However, the chemical you have modeled was not available for analysis within PHAST version 2.0, though it may have been added to later versions of PHAST. As a result, this export file may not load in the current version of PHAST. To request that this chemical be added to PHAST, please contact the NORLABEX PHAST team at phastteam@agency.example.", null, "OK", false).Show(true);
															}
														})
														// A failed zip or copy shows its error, since nothing waits on the task above.
														.ContinueWith(x => _mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Unable to Export Scenario for PHAST", x.Exception.InnerException.Message, null, "OK", false).Show(true), TaskContinuationOptions.OnlyOnFaulted);
													}
													else
													{
														progressDialog1.Close();
														_mainWindowViewModel.ModalDialogManager.CreateOkModalDialog("Unable to Export Scenario for PHAST", "Please try again.", null, "OK", false).Show(true);
													}
												}));
											}
											catch (Exception exception)
											{
												// On a generation failure the first dialog is closed
												// and the cursor reset at once, with the error shown
												// only if no cancel was requested.
												Application.Current.Dispatcher.BeginInvoke((Action)(() =>
												{
													progressDialog.Close();
													Mouse.OverrideCursor = null;
													if (!token.IsCancellationRequested)
													{
														MessageBox.Show(exception.Message, "PHAST Export Issues:", MessageBoxButton.OK, MessageBoxImage.Error);
													}
												}));
											}
										}
									})
									{
										IsBackground = true
									};
									thread.SetApartmentState(ApartmentState.STA);
									thread.Start();
									thread.Join();
									// Runs after the join whatever the outcome, so the first
									// dialog always closes; the second stage has already been
									// queued on the dispatcher by then.
									Application.Current.Dispatcher.BeginInvoke((Action)(() =>
									{
										progressDialog.Close();
										Mouse.OverrideCursor = null;
									}));
								}
								catch (OperationCanceledException)
								{
									// Closes the dialog and resets the cursor on the UI thread if
									// the task body ends with OperationCanceledException.
									Application.Current.Dispatcher.BeginInvoke((Action)(() =>
									{
										progressDialog.Close();
										Mouse.OverrideCursor = null;
									}));
								}
							}, token);
						}
						catch (OperationCanceledException)
						{
							// Closes the dialog and resets the cursor on the UI thread if starting
							// the task throws OperationCanceledException.
							Application.Current.Dispatcher.BeginInvoke((Action)(() =>
							{
								progressDialog.Close();
								Mouse.OverrideCursor = null;
							}));
						}
					}
				}));
			}
		}

		#endregion
	}
}
