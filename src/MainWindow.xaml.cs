/*
 * Code-behind for the main window, which binds to itself and generates service proxy code. It runs
 * SvcUtil.exe or SlSvcUtil.exe with arguments built by ConfigViewModel. The buttons first check
 * that a service reference and an output folder are set, then either run the tool or copy its
 * command line. A run resets the progress properties and can check the service with an HTTP GET
 * first. It streams the tool's output into Messages on the UI thread and ends with a status
 * banner. Menu handlers copy ConfigViewModel to and from a Settings XML file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using SVCUtilGenerator.Classes;
using SVCUtilGenerator.Config;
using SVCUtilGenerator.Enumerations;
using SVCUtilGenerator.Templates;
using SVCUtilGenerator.ViewModels;
using MessageBox = System.Windows.MessageBox;

namespace SVCUtilGenerator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Construction
        public MainWindow()
        {
            InitializeComponent();
            // Bindings under LayoutRoot resolve against this window, and ConfigViewModel is
            // assigned after this line, so its setter's notification reaches those bindings.
            LayoutRoot.DataContext = this;
            ConfigViewModel = new ConfigViewModel();
        }
        #endregion

        #region Private Members
        private ConfigViewModel _configViewModel;
        private bool _isCompleted;
        private bool _isLoading;
        /// <summary>
        /// Each run resets this to the same text and sets it to Done when the run ends.
        /// </summary>
        private string _loadingText = "Loading Service Reference";
        /// <summary>
        /// Null until the first run creates it; the output handler and the completion step add to
        /// whichever collection is current.
        /// </summary>
        private ObservableCollection<string> _messages;
        #endregion

        #region Public Properties
        public event PropertyChangedEventHandler PropertyChanged;
        public ConfigViewModel ConfigViewModel
        {
            get { return _configViewModel; }
            set { _configViewModel = value; NotifyPropertyChanged("ConfigViewModel"); }
        }
        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { _isCompleted = value; NotifyPropertyChanged("IsCompleted"); }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; NotifyPropertyChanged("IsLoading"); }
        }
        public string LoadingText
        {
            get { return _loadingText; }
            set { _loadingText = value; NotifyPropertyChanged("LoadingText"); }
        }
        public ObservableCollection<string> Messages
        {
            get { return _messages; }
            set { _messages = value; NotifyPropertyChanged("Messages"); }
        }
        #endregion

        #region Private Methods
        private void AddReference_Click(object sender, RoutedEventArgs e)
        {
            var mDialog = new OpenFileDialog {Multiselect = true, Filter = "Assembly Files (*.dll)| *.dll"};
            mDialog.ShowDialog();

            // A cancelled dialog leaves FileNames empty and returns here, since the result of
            // ShowDialog is not checked.
            if (mDialog.FileNames.Count() == 0)
            {
                return;
            }

            foreach (var file in mDialog.FileNames)
            {
                //check file if it exists
                var fileRef = new FileReference { AssemblyFile = file };
                if (fileRef.Exists)
                {
                    //check to see if the file was allready added to the list of references.
                    if (ConfigViewModel.References.FirstOrDefault(a => a.AssemblyFile.ToLower() == file.ToLower()) == null)
                    {
                        ConfigViewModel.References.Add(fileRef);
                    }
                }
            }
        }
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // During a run IsCompleted is false, so a click on the overlay is ignored until the
            // run has finished.
            if (!IsCompleted) { return; }
            IsLoading = false;
        }
        private void CreateService_WorkerThread()
        {
            // These resets run on the UI thread before any task starts, so the overlay opens with
            // an empty log; Messages is replaced rather than cleared, which raises PropertyChanged
            // so the list rebinds.
            IsCompleted = false;
            LoadingText = "Loading Service Reference";
            Messages = new ObservableCollection<string>();
            IsLoading = true;
            
            Action runProcessAction = () => {
                var mLaunchProcess = new Process();
                mLaunchProcess.StartInfo = new ProcessStartInfo(GetSVCUtilityFileName(), ConfigViewModel.GetServiceProcessArguments());
                // Output redirection requires UseShellExecute to be false; CreateNoWindow keeps a
                // console window from appearing.
                mLaunchProcess.StartInfo.UseShellExecute = false;
                mLaunchProcess.StartInfo.RedirectStandardOutput = true;
                mLaunchProcess.StartInfo.RedirectStandardError = true;
                mLaunchProcess.StartInfo.CreateNoWindow = true;
                mLaunchProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;                 
                mLaunchProcess.OutputDataReceived += OnServiceProcess_OutputDataReceived;
                // Both streams feed the same handler, so error lines mix with output lines in
                // Messages in the order they arrive.
                mLaunchProcess.ErrorDataReceived += OnServiceProcess_OutputDataReceived;
                mLaunchProcess.Start();
                // The asynchronous reads may start only after Start; they raise the handler on
                // pool threads.
                mLaunchProcess.BeginOutputReadLine();
                mLaunchProcess.BeginErrorReadLine();
                // WaitForExit with no timeout also waits for the redirected streams to reach their
                // end, so every line has been delivered before the handlers are detached.
                mLaunchProcess.WaitForExit();
                mLaunchProcess.OutputDataReceived -= OnServiceProcess_OutputDataReceived;
                mLaunchProcess.ErrorDataReceived -= OnServiceProcess_OutputDataReceived;
                mLaunchProcess.Dispose();
            };

            Task startTask = null;

            // Without polling, the generator starts at once. With polling, it starts only after a
            // GET request to the service reference has succeeded; a failed request faults startTask
            // instead.
            if (!ConfigViewModel.PollServiceReference)
            {
                // The tool runs on a thread-pool thread, which keeps the window responsive.
                startTask = Task.Factory.StartNew(runProcessAction);
            }
            else
            {               
                startTask = Task.Factory.StartNew(() => {
                    var handler = new HttpClientHandler { Proxy = WebRequest.GetSystemWebProxy() };
                    // Disposing the client also disposes the handler.
                    using (var client = new HttpClient(handler, true))
                    {
                        // Timeout is in minutes, so 2 gives a 120-second limit; a request that
                        // takes longer is cancelled and faults the task.
                        client.Timeout = TimeSpan.FromMinutes(ConfigViewModel.Timeout); 
                        var continuationTask = client.GetAsync(ConfigViewModel.ServiceReference).ContinueWith((messageWithResult) => {
                            // Result rethrows a failed request, such as a timeout, as an
                            // AggregateException; the using statement disposes the response.
                            using (messageWithResult.Result)
                            {
                                // Any status outside 2xx, such as 404, counts as an unreachable
                                // service.
                                if (messageWithResult.Result.IsSuccessStatusCode == false)
                                {
                                    throw new Exception("Unable to locate the service reference");
                                }
                            }
                        });
                        // Blocks the pool thread until the check has finished, so the outer task
                        // completes only after the check and carries its fault.
                        continuationTask.Wait();
                    }
                }).ContinueWith(t1 => {
                    // Wait rethrows the request's fault, so the generator is not run.
                    t1.Wait();
                    // The generator runs on the continuation's pool thread.
                    runProcessAction.Invoke();
                });
            }

            // Runs on the UI synchronization context captured here, so it can touch Messages,
            // messageShower and the bound properties directly; it runs whether the run succeeded
            // or faulted.
            startTask.ContinueWith(completionTask =>
            {
                LoadingText = "Done";
                Messages.Add("--------------------------");
                // A failed check, a failed process start or any thrown exception faults the task;
                // a nonzero exit code from the tool alone does not.
                Messages.Add(completionTask.IsFaulted ? "Service creation Failed" : "Service creation Completed");
                Messages.Add("--------------------------");
                Messages.Add("...");
                messageShower.ScrollIntoView(Messages.LastOrDefault());

                if (ConfigViewModel.OpenFolderComplete)
                {
                    // The folder is opened even after a failed run when the option is set.
                    OpenOuputFolder();
                }

                // From here on, a click on the overlay dismisses it.
                IsCompleted = true;
                // Wait rethrows the run's fault, so the handler below shows it.
                completionTask.Wait();
            }, TaskScheduler.FromCurrentSynchronizationContext())
                .ContinueWith(exceptionTask =>
            {
                // Because of OnlyOnFaulted, this runs only when the UI step rethrew; Flatten
                // unwraps nested AggregateExceptions, and InnerException shows the first
                // underlying error, such as Unable to locate the service reference.
                if (exceptionTask.Exception != null)
                {
                    MessageBox.Show(exceptionTask.Exception.Flatten().InnerException.ToString());
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
        private void GenerateService_Click(object sender, RoutedEventArgs e)
        {
            // A failed check shows a message box and stops before any state changes.
            if (!ValidateUserInput()) { return; }
            CreateService_WorkerThread();
        }
        private void GenerateServiceTextOnly_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateUserInput()) { return; }
            // The executable path is quoted because it lies under Program Files, which contains a
            // space; the arguments follow unchanged.
            Clipboard.SetText(string.Format("\"{0}\" {1}", GetSVCUtilityFileName(), ConfigViewModel.GetServiceProcessArguments()));
            MessageBox.Show("String copied to clipboard");
        }
        private string GetSVCUtilityFileName()
        {
            // The tool path is rebuilt from the selected version folder for the active platform,
            // using the same relative paths that SVCUtilEnvironmentConfig checked.
            if (ConfigViewModel.IsSilverlightPlatForm)
            {
                return Path.Combine(ConfigViewModel.SelectedSilverlightPlatformVersion.DirectoryLocation, "Tools\\SlSvcUtil.exe");
            }

            return Path.Combine(ConfigViewModel.SelectedDotNetPlatformVersion.DirectoryLocation, "bin\\NETFX 4.0 Tools\\SvcUtil.exe");
        }
        private void LoadOutputDirectory_Click(object sender, RoutedEventArgs e)
        {
            var mDialog = new System.Windows.Forms.FolderBrowserDialog();
            var mResult = mDialog.ShowDialog();
            // Cancelling leaves OutputDirectory unchanged.
            if (mResult != System.Windows.Forms.DialogResult.OK) { return; }
            ConfigViewModel.OutputDirectory = mDialog.SelectedPath;
        }
        private void MenuLoad_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog();
            fileDialog.Filter = "XML files|*.xml";
            fileDialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, and nothing is loaded.
            if (string.IsNullOrWhiteSpace(fileDialog.FileName))
            {
                return;
            }

            // The platform is assigned before the platform-specific version is chosen below, since
            // IsSilverlightPlatForm decides which list is searched.
            var settings = Settings.LoadFromFile(fileDialog.FileName);
            ConfigViewModel.ServiceReference = settings.ServiceReference;
            ConfigViewModel.OutputDirectory = settings.OutputFolder;
            ConfigViewModel.OutputFileName = settings.OutputFileName;
            ConfigViewModel.Timeout = settings.Timeout;
            ConfigViewModel.NamespaceDefinition = settings.NamespaceDefinition;
            // Enum.Parse is case-sensitive here and throws on an unknown name, which leaves the
            // fields above already applied.
            ConfigViewModel.SelectedLanguage = (AvailableLanguages)Enum.Parse(typeof(AvailableLanguages), settings.SelectedLanguage);
            ConfigViewModel.SelectedPlatform = (Platforms)Enum.Parse(typeof(Platforms), settings.SelectedPlatform);
            ConfigViewModel.CollectionType = (CollectionTypes)Enum.Parse(typeof(CollectionTypes), settings.CollectionType);
            ConfigViewModel.GenerateAsyncMethods = settings.GenerateAsyncMethods;
            ConfigViewModel.OpenFolderComplete = settings.OpenFolderComplete;

            if (ConfigViewModel.IsSilverlightPlatForm)
            {
                // The saved folder path must match exactly; a version not installed on this
                // machine gives null.
                ConfigViewModel.SelectedSilverlightPlatformVersion = ConfigViewModel.SilverlightPlatformVersions.FirstOrDefault(a => a.DirectoryLocation == settings.SelectedPlatformVersion);
            }
            else
            {
                ConfigViewModel.SelectedDotNetPlatformVersion = ConfigViewModel.DotNetPlatformVersions.FirstOrDefault(a => a.DirectoryLocation == settings.SelectedPlatformVersion);
            }

            // Clearing first makes a loaded file replace the list; these entries skip the
            // existence and duplicate checks that AddReference_Click applies.
            ConfigViewModel.References.Clear();
            if (settings.References.Count > 0)
            {
                foreach (var reference in settings.References)
                {
                    ConfigViewModel.References.Add(new FileReference { AssemblyFile = reference });
                }
            }
        }
        private void MenuSave_Click(object sender, RoutedEventArgs e)
        {
            var diag = new SaveFileDialog();
            diag.Filter = "XML files|*.xml";
            diag.ShowDialog();

            // Cancelling leaves FileName empty, and nothing is saved.
            if (string.IsNullOrWhiteSpace(diag.FileName)) { return; }

            var settings = new Settings();
            settings.ServiceReference = ConfigViewModel.ServiceReference;
            settings.OutputFolder = ConfigViewModel.OutputDirectory;
            settings.OutputFileName = ConfigViewModel.OutputFileName;
            settings.NamespaceDefinition = ConfigViewModel.NamespaceDefinition;
            settings.Timeout = ConfigViewModel.Timeout;
            // Enums are stored by member name so that MenuLoad_Click can Enum.Parse them back.
            settings.SelectedLanguage = ConfigViewModel.SelectedLanguage.ToString();
            settings.SelectedPlatform = ConfigViewModel.SelectedPlatform.ToString();
            settings.CollectionType = ConfigViewModel.CollectionType.ToString();
            settings.GenerateAsyncMethods = ConfigViewModel.GenerateAsyncMethods;
            settings.OpenFolderComplete = ConfigViewModel.OpenFolderComplete;

            if (ConfigViewModel.IsSilverlightPlatForm)
            {
                // Stores the version folder path, which MenuLoad_Click later matches exactly.
                settings.SelectedPlatformVersion = ConfigViewModel.SelectedSilverlightPlatformVersion.DirectoryLocation;
            }
            else
            {
                settings.SelectedPlatformVersion = ConfigViewModel.SelectedDotNetPlatformVersion.DirectoryLocation;
            }

            // With no references, settings.References keeps whatever value Settings gave it.
            if (ConfigViewModel.References.Count > 0)
            {
                settings.References = new System.Collections.Generic.List<string>();
                foreach (var reference in ConfigViewModel.References)
                {
                    settings.References.Add(reference.AssemblyFile);
                }
            }

            settings.SaveToFile(diag.FileName);
        }
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
        private void OnServiceProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // The process calls this on pool threads, where CheckAccess is false, so the method
            // re-enters itself through Dispatcher.Invoke; that blocks the reading thread until the
            // UI thread has added the line, which keeps lines in order.
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action<object, DataReceivedEventArgs> action = this.OnServiceProcess_OutputDataReceived;
                this.Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal, new object[] { sender, e }); 
                return;
            }

            // Null Data marks the end of a stream and is logged as an empty line, so each of the
            // two streams ends with one blank entry.
            if (e.Data == null) { Messages.Add(string.Empty); }
            else
            {
                Messages.Add(e.Data);
            }
            messageShower.ScrollIntoView(Messages.LastOrDefault());
        }
        private void OpenOuputFolder()
        {
            // A missing output folder is skipped without a message.
            if (!Directory.Exists(ConfigViewModel.OutputDirectory)) { return; }


            // Explorer is launched from the Windows folder with the output path as its only
            // argument.
            var explorerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
            var process = new Process();
            process.StartInfo.FileName = explorerPath;
            process.StartInfo.Arguments = ConfigViewModel.OutputDirectory;
            process.Start();
            process.Dispose();
        }
        private void References_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete replaces References with a new collection that lacks the selected items;
                // because Except works on sets, duplicate entries are also dropped.
                ConfigViewModel.References = new ObservableCollection<FileReference>(ConfigViewModel.References.Except(((ListBox)sender).SelectedItems.Cast<FileReference>()));
            }
        }
        private void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }
        private bool ValidateUserInput()
        {
            // Only the service reference and the output folder are checked before a run or a copy.
            if (String.IsNullOrWhiteSpace(ConfigViewModel.ServiceReference))
            {
                ShowMessage("No Service Reference Defined");
                return false;
            }
            if (string.IsNullOrWhiteSpace(ConfigViewModel.OutputDirectory))
            {
                ShowMessage("No Output Directory Defined");
                return false;
            }

            return true;
        }
        #endregion
    }
}
