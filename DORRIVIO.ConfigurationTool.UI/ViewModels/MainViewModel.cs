/*
 * Drives a serial-connected board from the main window. Each board command starts its own worker
 * thread, which is stored in processingThread, and the CanExecute checks refuse new board commands
 * while that thread is alive. Workers talk to the board through the injected protocol, after
 * copying CommSerial.Port into it. In GetConfiguration the request and reply go straight over
 * CommSerial. Workers report progress through SendingStatusMessage and SendingResult, and use the
 * dispatcher to read SelectedBoardConfiguration and to show message boxes. The constructor
 * restores the stored port and the last board configuration, then subscribes to the protocol's
 * connection events. Cancel sets cancelByUser and aborts the worker; the disconnect paths then
 * show the cancel text.
 */
using DORRIVIO.ConfigurationTool.Domain.Comms;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Enums;
using DORRIVIO.ConfigurationTool.Domain.Exceptions;
using DORRIVIO.ConfigurationTool.Domain.Protocols;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;
using DORRIVIO.ConfigurationTool.UI.Commands;
using DORRIVIO.ConfigurationTool.UI.Properties;
using DORRIVIO.ConfigurationTool.UI.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
    /// <summary>
    /// Holds the main window's state and runs board commands on worker threads; Dispose ends a
    /// worker that is still running.
    /// </summary>
    public class MainViewModel : BaseViewModel, IDisposable
    {
        #region Events

        /// <summary>
        /// Raised with EventArgs.Empty by ConnectionSettingsCommand; this class does nothing else
        /// when settings are opened, so any dialog is up to the subscriber.
        /// </summary>
        public event EventHandler ConnectionSettingsOpened;
        /// <summary>
        /// Raised with EventArgs.Empty by LoadConfigurationCommand; the loading itself is left to
        /// the subscriber.
        /// </summary>
        public event EventHandler ConfigurationLoaded;
        #endregion

        #region Members

        /// <summary>
        /// Dispatcher given by the caller; workers use it to read SelectedBoardConfiguration and
        /// show message boxes, and DisplayErrorMessage posts failure reports through it.
        /// </summary>
        private readonly Dispatcher dispatcher;
        private readonly IRepository<BoardConfiguration> boardConfigurationRepository;
        /// <summary>
        /// Shared protocol object used by every command except the raw request and reply in
        /// GetConfiguration; its Port is set from CommSerial.Port before each use, and its
        /// connection events are wired in InitializeProtocol.
        /// </summary>
        private readonly IMinevelProtocol protocol;
        private readonly IRepository<Configuration> configurationRepository;
        /// <summary>
        /// Only the most recently started worker is kept; IsProcessing, Cancel and Dispose look at
        /// this thread alone, and each command start overwrites it.
        /// </summary>
        private Thread processingThread;
        /// <summary>
        /// Set by Cancel and cleared by whichever of DisconnectCommSerial or ProtocolDisconnected
        /// runs next, which then replaces the status with "Canceled by User.".
        /// </summary>
        private bool cancelByUser;
        private CommSerial commSerial;
        private bool isConnected;
        private BoardConfiguration selectedBoardConfiguration;
        private string sendingStatusMessage;
        private SendingResult sendingResult;
        #endregion

        #region Properties

        /// <summary>
        /// Each setter here raises PropertyChanged on every assignment, even for an unchanged
        /// value, and workers assign these properties from their own threads.
        /// </summary>
        public CommSerial CommSerial
        {
            get { return commSerial; }
            set
            {
                commSerial = value;
                this.OnPropertyChanged("CommSerial");
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                this.OnPropertyChanged("IsConnected");
            }
        }

        public BoardConfiguration SelectedBoardConfiguration
        {
            get { return selectedBoardConfiguration; }
            set
            {
                selectedBoardConfiguration = value;
                this.OnPropertyChanged("SelectedBoardConfiguration");
            }
        }

        public string SendingStatusMessage
        {
            get { return sendingStatusMessage; }
            set
            {
                sendingStatusMessage = value;
                this.OnPropertyChanged("SendingStatusMessage");
            }
        }

        public SendingResult SendingResult
        {
            get { return sendingResult; }
            set
            {
                sendingResult = value;
                this.OnPropertyChanged("SendingResult");
            }
        }

        #endregion

        #region Commands

        private RelayCommand connectionSettingsCommand;
        /// <summary>
        /// Commands are created on first read and cached in their fields, so later reads return the
        /// same instance.
        /// </summary>
        public RelayCommand SendConfigurationCommand
        {
            get
            {
                return sendConfigurationCommand ?? (sendConfigurationCommand =
                    new RelayCommand(param => SendConfiguration(), param => CanSendConfiguration));
            }
        }

        private RelayCommand sendConfigurationCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand =
                    new RelayCommand(param => Cancel(), param => CanCancel));
            }
        }

        private RelayCommand cancelCommand;
        public RelayCommand ConnectionSettingsCommand
        {
            get
            {
                return connectionSettingsCommand ?? (connectionSettingsCommand =
                    new RelayCommand(param => ConnectionSettings(), param => CanConnectionSettings));
            }
        }

        private RelayCommand loadConfigurationCommand;
        public RelayCommand LoadConfigurationCommand
        {
            get
            {
                return loadConfigurationCommand ?? (loadConfigurationCommand =
                    new RelayCommand(param => LoadConfiguration(), param => CanLoadConfiguration));
            }
        }

        private RelayCommand getConfigurationCommand;
        public RelayCommand GetConfigurationCommand
        {
            get
            {
                return getConfigurationCommand ?? (getConfigurationCommand =
                    new RelayCommand(param => GetConfiguration(), param => CanGetConfiguration));
            }
        }

        private RelayCommand sendKeyboardCommand;
        public RelayCommand SendKeyboardLayoutCommand
        {
            get
            {
                return sendKeyboardCommand ?? (sendKeyboardCommand =
                    new RelayCommand(param => SendKeyboardLayout(), param => CanSendKeyboardLayout));
            }
        }

        private RelayCommand getKeyboardCommand;
        public RelayCommand GetKeyboardLayoutCommand
        {
            get
            {
                return getKeyboardCommand ?? (getKeyboardCommand =
                    new RelayCommand(param => GetKeyboardLayout(), param => CanGetKeyboardLayout));
            }
        }

        private RelayCommand getMaxTerminalQuantityAllowedCommand;
        public RelayCommand GetMaxTerminalQuantityAllowedCommand
        {
            get
            {
                return getMaxTerminalQuantityAllowedCommand ?? (getMaxTerminalQuantityAllowedCommand =
                    new RelayCommand(param => GetMaxTerminalQuantityAllowed(), param => CanGetMaxTerminalQuantityAllowed));
            }
        }
        #endregion

        #region Properties Commands CanExecute

        /// <summary>
        /// One worker at a time uses the port: the board commands wait until it has ended.
        /// </summary>
        private bool IsProcessing
        {
            get { return processingThread != null && processingThread.IsAlive; }
        }

        /// <summary>
        /// Needs a port accepted by CommSerialRules.ValidatePort, a selected board configuration
        /// and no live worker; CommSerial must not be null, since the port is read from it.
        /// </summary>
        private bool CanSendConfiguration
        {
            get { return CommSerialRules.ValidatePort(this.CommSerial.Port) && SelectedBoardConfiguration != null && !IsProcessing; }
        }

        private bool CanCancel
        {
            // Depends only on IsConnected, not on IsProcessing, so cancel is offered whenever the
            // connection flag is set.
            get { return IsConnected; }
        }

        private bool CanConnectionSettings
        {
            // Opening settings and loading a configuration are always allowed, even while a worker
            // runs.
            get { return true; }
        }

        private bool CanLoadConfiguration
        {
            get { return true; }
        }

        private bool CanGetConfiguration
        {
            // Reading from the board needs no selected configuration, only a valid port and no
            // live worker.
            get { return CommSerialRules.ValidatePort(this.CommSerial.Port) && !IsProcessing; }
        }

        private bool CanSendKeyboardLayout
        {
            get { return CommSerialRules.ValidatePort(this.CommSerial.Port) && SelectedBoardConfiguration != null && !IsProcessing; }
        }

        private bool CanGetKeyboardLayout
        {
            get { return CommSerialRules.ValidatePort(this.CommSerial.Port) && !IsProcessing; }
        }

        private bool CanGetMaxTerminalQuantityAllowed
        {
            get { return CommSerialRules.ValidatePort(this.CommSerial.Port) && !IsProcessing; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Steps run in order: CommSerial is created before SelectStoredPort writes its Port, then
        /// the saved board configuration is looked up, and the protocol events are subscribed last.
        /// </summary>
        public MainViewModel(Dispatcher dispatcher, IRepository<BoardConfiguration> boardConfigurationRepository,
            IMinevelProtocol minevelProtocol, IRepository<Configuration> configurationRepository)
        {
            this.dispatcher = dispatcher;
            this.boardConfigurationRepository = boardConfigurationRepository;
            this.protocol = minevelProtocol;
            this.configurationRepository = configurationRepository;
            CommSerial = new CommSerial();
            SelectStoredPort();

            // Finds the board configuration whose Id equals the saved setting; with no match the
            // property stays null.
            SelectedBoardConfiguration = boardConfigurationRepository.GetAll()
                .FirstOrDefault(b => b.Id == Settings.Default.LastBoardConfiguration);
            // An id with no matching configuration is reset to Guid.Empty and saved, so the
            // settings no longer hold it.
            if (SelectedBoardConfiguration == null)
            {
                Settings.Default.LastBoardConfiguration = Guid.Empty;
                Settings.Default.Save();
            }

            // Starts with no sending result before any command has run.
            SendingResult = SendingResult.None;
            InitializeProtocol();
        }
        #endregion

        #region Destructor

        /// <summary>
        /// Aborts a worker that is still running without setting cancelByUser; DisplayErrorMessage
        /// posts no failure for ThreadAbortException, and any exception thrown by Abort itself is
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            if (processingThread != null && processingThread.IsAlive)
            {
                try { processingThread.Abort(); }
                catch { /* Ignore thread aborting exceptions */ }
            }
        }
        #endregion


        /// <summary>
        /// Builds a multi-line debug text of a board configuration: a controller count, then each
        /// controller's id, type, serial settings and terminal lines, joined with CRLF.
        /// </summary>
        private static string GetBoardConfigurationString(IBoardConfiguration boardConfiguration)
        {
            List<string> lines = new List<string>() { string.Format("# of Controllers: {0}", boardConfiguration.Controllers.Count) };
            foreach (var controller in boardConfiguration.Controllers)
            {
                lines.Add(string.Format("Controller Id: {0}", controller.ControllerId));
                lines.Add(string.Format("\tType: {0}", controller.Type));
                // Parity is cut to its first character, so port COM3 at 9600 baud, 8 data bits,
                // parity None and 1 stop bit prints as "Port: COM3, 9600 8N1"; an empty Parity
                // string makes Substring throw.
                lines.Add(string.Format("\tPort: {0}, {1} {2}{3}{4}", controller.Port, controller.Baud, controller.DataBits,
                    controller.Parity.Substring(0, 1), controller.StopBits));
                lines.Add(string.Format("\t# of Terminals: {0}", controller.Terminals.Count));
                lines.AddRange(controller.Terminals.Select(terminal => string.Format("\t\tFit Id: {0}, Pump Terminal Id: {1}",
                    terminal.TerminalId, terminal.WiredId)));
            }

            return string.Join("\r\n", lines);
        }

        #region Methods

        /// <summary>
        /// Starts a worker that fetches the board's terminal limit and checks the selected
        /// configuration against it. It then sends the configuration, followed by its keyboard
        /// layout. A failure in either send step skips the rest and is reported, and CommSerial is
        /// disconnected at the end of the try block.
        /// </summary>
        private void SendConfiguration()
        {
            processingThread = new Thread(() =>
            {
                #region Getting available Terminal Quantity

                // The limit must be fetched first because CheckAndValidateTerminalQuantity reads
                // protocol.MaxTerminalQuantityAllowed; on failure the error has already been
                // reported by ExecuteProtocolGetMaxTerminalQuantityAllowed, so the thread just
                // returns.
                if (!ExecuteProtocolGetMaxTerminalQuantityAllowed())
                {
                    return;
                }

                //Check and validate maximum terminal allowed
                if (!CheckAndValidateTerminalQuantity())
                {
                    // A No answer to the limit warning ends the worker here, before the try block,
                    // so DisconnectCommSerial does not run on this path.
                    return;
                }

                #endregion

                #region Sending Configurations

                try
                {
                    Logger.LogInfo("Sending Configuration.");

                    //Configurating Port, Sending Status and showing valide message
                    protocol.Port = commSerial.Port;
                    // Clears the previous result; the status text that follows stays until
                    // DisplaySuccessfulMessage replaces it.
                    this.SendingResult = SendingResult.None;
                    this.SendingStatusMessage = "Configuring the Board...";

                    //Sending the configuration to the Device
                    BoardConfiguration config = null;
                    // The selection is read once through the dispatcher, and that same instance is
                    // used for both the configuration and the keyboard layout, even if the
                    // selection changes meanwhile.
                    dispatcher.Invoke(() => { config = SelectedBoardConfiguration; });
                    protocol.SendConfiguration(config);

                    DisplaySuccessfulMessage();

                    //Sending the Keyboad
                    Logger.LogInfo("Sending Keyboard Layout.");
                    this.SendingResult = SendingResult.None;
                    protocol.SendKeyboardLayout(config);

                    DisplaySuccessfulMessage();

                    //Getting Maximum Terminal Quantity.
                    if (protocol.MaxTerminalQuantityAllowed == 0)
                    {
                        // Reached only when the limit read before sending is 0; the limit is read
                        // again after the send and the new value is reported.
                        Logger.LogInfo("Getting the Maximum Quantity of Terminals allowed.");

                        //Getting the Maximum Terminal quantity allowed from the Device
                        this.SendingResult = SendingResult.None;
                        protocol.GetMaxTerminalQuantityAllowed();

                        DisplaySuccessfulMessage("The Maximum number of Terminals allowed for this Board is " + protocol.MaxTerminalQuantityAllowed);
                    }
                }
                catch (Exception ex)
                {
                    // A ThreadAbortException raised by Cancel also lands here; DisplayErrorMessage
                    // reports nothing for it, and the finally block still runs.
                    DisplayErrorMessage(ex);
                }
                finally
                {
                    // Runs after success, failure and abort alike; when CommSerial is not open it
                    // only touches the status text and IsConnected, and it shows the cancel text
                    // if Cancel was used.
                    this.DisconnectCommSerial();
                }

                #endregion
            });

            processingThread.Start();
        }

        /// <summary>
        /// Sets the flag before aborting, so the disconnect step that the aborted worker reaches
        /// can show "Canceled by User."; with no live worker, only the flag is set, and it waits
        /// for the next disconnect.
        /// </summary>
        private void Cancel()
        {
            cancelByUser = true;
            try
            {
                if (processingThread != null && processingThread.IsAlive)
                {
                    processingThread.Abort();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Closes CommSerial if it is open and refreshes IsConnected from it. The status gets the
        /// "Disconnecting..." suffix, which is then removed, so "The Configuration has been
        /// successful." ends unchanged unless a cancel is pending. Failures are only logged.
        /// </summary>
        private void DisconnectCommSerial()
        {
            try
            {
                SendingStatusMessage += "\nDisconnecting...";
                Logger.LogInfo("Disconnecting...");

                if (CommSerial.IsConnected)
                    CommSerial.Disconnect();

                // Replace removes every occurrence of the suffix, including one appended by
                // ProtocolDisconnecting.
                this.SendingStatusMessage = SendingStatusMessage.Replace("\nDisconnecting...", string.Empty);
                this.IsConnected = CommSerial.IsConnected;
                Logger.LogInfo("Disconnected");

                if (cancelByUser)
                {
                    this.SendingStatusMessage = "Canceled by User.";
                    cancelByUser = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void ConnectionSettings()
        {
            if (this.ConnectionSettingsOpened != null)
                ConnectionSettingsOpened(this, System.EventArgs.Empty);
        }

        private void LoadConfiguration()
        {
            if (this.ConfigurationLoaded != null)
                ConfigurationLoaded(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Starts a worker that requests the configuration over CommSerial and parses the reply. It
        /// then reads the keyboard layout through the shared protocol and saves the result to the
        /// repository. The finally block disconnects CommSerial in every outcome.
        /// </summary>
        private void GetConfiguration()
        {
            this.processingThread = new Thread(() =>
            {
                try
                {
                    Logger.LogInfo("Getting message requested.");
                    this.SendingResult = SendingResult.None;
                    if (!CommSerial.IsConnected)
                    {
                        this.SendingStatusMessage = "Connecting...";
                        Logger.LogInfo(string.Format("Connecting to port: {0}", CommSerial.Port));

                        // IsConnected is set true before Connect and then replaced with the port's
                        // real state, which also enables CancelCommand while Connect is running.
                        this.IsConnected = true;
                        CommSerial.Connect();
                        this.IsConnected = CommSerial.IsConnected;
                    }

                    this.SendingStatusMessage = "Connected";
                    this.SendingStatusMessage = "Getting Configuration from the Board...";

                    Logger.LogInfo("Getting the configuration...");
                    Logger.LogInfo("Sending requesting command...");
                    // This local MinevelProtocol hides the field of the same name; it only builds
                    // the request and parses the reply, while the bytes travel through CommSerial.
                    var protocol = new MinevelProtocol();
                    this.CommSerial.Write(protocol.RequestBoardConfigurationCommand());

                    Logger.LogInfo("Waiting for response from the Board...");
                    // An empty reply makes response[0] throw IndexOutOfRangeException, which the
                    // outer catch reports as an unknown error.
                    byte[] response = this.CommSerial.Read();
                    Logger.LogDebug("Configuration Bytes: " + string.Join(" ", response.Select(b => b.ToString())));

                    if (response[0] == 2)
                    {
                        BoardConfiguration config = protocol.GetBoardConfiguration(response);
                        Logger.LogDebug("Response Bytes: " + string.Join(" ", response.Where(b => b != 0).Select(b => b.ToString())));
                        Logger.LogDebug(GetBoardConfigurationString(config));
                        Logger.LogInfo("Configuration gotten");

                        DisplaySuccessfulMessage();

                        // CommSerial is closed here, before this.protocol is given the same port
                        // name for the keyboard step; the second call in the finally block then
                        // finds it already closed.
                        this.DisconnectCommSerial();

                        Logger.LogInfo("Getting Keyboard Layout.");
                        this.protocol.Port = commSerial.Port;
                        this.SendingResult = SendingResult.None;
                        try
                        {
                            this.protocol.GetKeyboardLayout(config);

                            DisplaySuccessfulMessage();

                            // The selection is replaced from the worker with the protocol's last
                            // gotten configuration, then saved and committed; a failure in
                            // GetKeyboardLayout skips both the selection change and the save.
                            this.SelectedBoardConfiguration = this.protocol.GetLastGottenConfiguration();

                            this.boardConfigurationRepository.Save(this.SelectedBoardConfiguration);
                            this.boardConfigurationRepository.Proxy.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // Sets the Failed result with the default text; DisplayErrorMessage
                            // then posts its own text through the dispatcher, which later replaces
                            // it, except for ThreadAbortException.
                            ReportCommandFailed();
                            DisplayErrorMessage(ex);
                        }
                    }
                    else
                    {
                        // Any first byte other than 2 goes to CheckResponse: a blank answer is
                        // reported as a board with no configuration, and a non-blank one sets the
                        // default failure text, without the answer itself being shown or logged
                        // here.
                        string message = protocol.CheckResponse(response);
                        if (string.IsNullOrWhiteSpace(message))
                        {
                            DisplaySuccessfulMessage("No Configuration available.");
                        }
                        else
                        {
                            ReportCommandFailed();
                        }
                    }
                }
                catch (Exception ex) { DisplayErrorMessage(ex); }
                finally
                {
                    this.DisconnectCommSerial();
                }
            });
            this.processingThread.Start();
        }

        /// <summary>
        /// Starts a worker that sends only the keyboard layout of the selected configuration
        /// through the shared protocol; this worker has no finally step, so it does not call
        /// DisconnectCommSerial.
        /// </summary>
        private void SendKeyboardLayout()
        {
            this.processingThread = new Thread(() =>
            {
                try
                {
                    Logger.LogInfo("Sending Keyboard Layout.");
                    protocol.Port = commSerial.Port;
                    this.SendingResult = SendingResult.None;

                    BoardConfiguration config = null;
                    dispatcher.Invoke(() => { config = SelectedBoardConfiguration; });
                    protocol.SendKeyboardLayout(config);

                    DisplaySuccessfulMessage();
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            });
            this.processingThread.Start();
        }

        /// <summary>
        /// Starts a worker that reads the keyboard layout for the selected configuration through
        /// the shared protocol, after reading the selection through the dispatcher.
        /// </summary>
        private void GetKeyboardLayout()
        {
            this.processingThread = new Thread(() =>
            {
                try
                {
                    Logger.LogInfo("Getting Keyboard Layout.");
                    protocol.Port = commSerial.Port;
                    this.SendingResult = SendingResult.None;

                    BoardConfiguration config = null;
                    dispatcher.Invoke(() => { config = SelectedBoardConfiguration; });
                    protocol.GetKeyboardLayout(config);

                    DisplaySuccessfulMessage();

                    // The configuration with the board's keyboards is selected, then stored and
                    // committed, as GetConfiguration does.
                    this.SelectedBoardConfiguration = this.protocol.GetLastGottenConfiguration();
                    this.boardConfigurationRepository.Save(this.SelectedBoardConfiguration);
                    this.boardConfigurationRepository.Proxy.SaveChanges();
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            });
            this.processingThread.Start();
        }

        private void GetMaxTerminalQuantityAllowed()
        {
            // Runs ExecuteProtocolGetMaxTerminalQuantityAllowed on a named background thread, so
            // the process can end without waiting for it; its true or false result is not used
            // here.
            this.processingThread = new Thread(() =>
            {
                ExecuteProtocolGetMaxTerminalQuantityAllowed();
            })
            { IsBackground = true, Name = "GettingMaximumTerminalQuantityAllowed" };
            this.processingThread.Start();
        }

        /// <summary>
        /// Restores the port stored in the first Configuration record only if the system still lists
        /// it, and clears it otherwise. With no ports or no record, the port keeps its CommSerial
        /// default. Errors are only logged.
        /// </summary>
        private void SelectStoredPort()
        {
            try
            {
                var ports = SerialPort.GetPortNames();
                if (ports.Length == 0)
                {
                    return;
                }
                var config = this.configurationRepository.GetAll().FirstOrDefault();
                if (config != null)
                {
                    this.CommSerial.Port = ports.Contains(config.SerialPort) ? config.SerialPort : null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Called from the constructor; the handlers keep IsConnected and the status text in step
        /// with the protocol's own connect and disconnect.
        /// </summary>
        private void InitializeProtocol()
        {
            this.protocol.Connecting += ProtocolConnecting;
            this.protocol.Connected += ProtocolConnected;
            this.protocol.Disconnecting += ProtocolDisconnecting;
            this.protocol.Disconnected += ProtocolDisconnected;
        }

        private void ProtocolConnecting(object sender, System.EventArgs e)
        {
            this.IsConnected = false;
            this.SendingStatusMessage = "Connecting...";
            Logger.LogInfo(string.Format("Connecting to port: {0}", CommSerial.Port));
        }

        private void ProtocolConnected(object sender, System.EventArgs e)
        {
            this.IsConnected = true;
            // Blocks the thread that raised Connected for 2000 ms, after IsConnected is set and
            // before the status reads "Connected".
            Thread.Sleep(2000);
            this.SendingStatusMessage = "Connected";
            Logger.LogInfo("Connected");
        }

        private void ProtocolDisconnecting(object sender, System.EventArgs e)
        {
            // IsConnected is set true while disconnecting, so CancelCommand stays enabled until
            // ProtocolDisconnected clears it.
            this.IsConnected = true;
            this.SendingStatusMessage += "\nDisconnecting...";
            Logger.LogInfo("Disconnecting...");
        }

        /// <summary>
        /// Mirrors the end of DisconnectCommSerial: it drops the "Disconnecting..." suffix and, if
        /// Cancel set the flag, shows the cancel text and clears the flag.
        /// </summary>
        private void ProtocolDisconnected(object sender, Domain.EventArgs.ErrorOccurredEventArgs e)
        {
            this.IsConnected = false;
            this.SendingStatusMessage = SendingStatusMessage.Replace("\nDisconnecting...", string.Empty);
            Logger.LogInfo("Disconnected");

            if (cancelByUser)
            {
                this.SendingStatusMessage = "Canceled by User.";
                cancelByUser = false;
            }
        }

        /// <summary>
        /// Maps an exception to a user message, logs it, and posts ReportCommandFailed with
        /// BeginInvoke, so the Failed result is set later on the dispatcher's thread while this
        /// worker goes on.
        /// </summary>
        private void DisplayErrorMessage(Exception ex)
        {
            // The message stays empty only for ThreadAbortException, which suppresses the failure
            // report, so an abort is not shown as a failure.
            string message = string.Empty;
            // Types are matched with their subclasses; any other exception is reported as unknown.
            if (ex is TimeoutException)
            {
                Logger.LogException(ex);
                message = "A Timeout occurred waiting for a response.\nThe Configuration has failed. Try again.";
            }
            else if (ex is UnauthorizedAccessException)
            {
                Logger.LogException(ex);
                message = string.Format("Unauthorized Access to Port {0}.\nThe Configuration has failed. Try again.", CommSerial.Port);
            }
            else if (ex is IOException)
            {
                Logger.LogException(ex);
                message = "The Configuration has failed. Try again.";
            }
            else if (ex is ValidationException)
            {
                Logger.LogException(ex);
                // Puts the inner exception's message on the second line; with no inner exception,
                // {1} formats as empty, giving the outer message followed by three line breaks
                // before the failure sentence.
                message = string.Format("{0}\n{1}\n\nThe Configuration has failed. Try again.", ex.Message,
                    ex.InnerException != null ? ex.InnerException.Message : null);
            }
            else if (ex is ThreadAbortException) { }
            else
            {
                Logger.LogException(ex);
                message = "An unknown error has occurred. The Configuration has failed. Try again.";
            }

            // Logged here for every type, including ThreadAbortException, which no branch above
            // logs.
            Logger.LogException(ex);
            Action action = (() =>
                            {
                                if (!string.IsNullOrWhiteSpace(message))
                                {
                                    ReportCommandFailed(message);
                                }
                            });

            this.dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Uses the given text, or the default success text when it is null or blank, marks the
        /// result Successful and logs the status; workers call it from their own threads.
        /// </summary>
        private void DisplaySuccessfulMessage(string message = null)
        {
            this.SendingStatusMessage = string.IsNullOrWhiteSpace(message) ? "The Configuration has been successful." : message;
            this.SendingResult = SendingResult.Successful;
            Logger.LogInfo(this.SendingStatusMessage);
        }

        /// <summary>
        /// Counterpart of DisplaySuccessfulMessage for the Failed result; workers call it directly,
        /// and DisplayErrorMessage calls it through the dispatcher.
        /// </summary>
        private void ReportCommandFailed(string message = null)
        {
            this.SendingStatusMessage = string.IsNullOrWhiteSpace(message) ? "The Configuration has failed. Try again." : message;
            this.SendingResult = SendingResult.Failed;
            Logger.LogInfo(this.SendingStatusMessage);
        }

        #region Auxiliary Methods

        /// <summary>
        /// Fetches the board's terminal limit through the shared protocol and reports it as a
        /// success message; it returns true on success and false after DisplayErrorMessage has
        /// handled a failure, which SendConfiguration uses to stop.
        /// </summary>
        private bool ExecuteProtocolGetMaxTerminalQuantityAllowed()
        {
            try
            {
                Logger.LogInfo("Getting the Maximum Quantity of Terminals allowed.");
                protocol.Port = commSerial.Port;
                this.SendingResult = SendingResult.None;
                protocol.GetMaxTerminalQuantityAllowed();
                // A limit of 2 is reported as not available; CheckAndValidateTerminalQuantity
                // gives the same value its own branch.
                if (protocol.MaxTerminalQuantityAllowed == 2)
                {
                    DisplaySuccessfulMessage("The Maximum Quantity of Terminals allowed is not available");
                }
                else
                {
                    DisplaySuccessfulMessage("The Maximum Quantity of Terminals allowed is " + protocol.MaxTerminalQuantityAllowed);
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns whether sending may go on: true when the limit is 2, when it is not exceeded, or
        /// when the user answers Yes to the warning; false only on a No answer.
        /// </summary>
        private bool CheckAndValidateTerminalQuantity()
        {
            if (protocol.MaxTerminalQuantityAllowed == 2)
            {
                // Runs on a worker thread, so each message box and the read of
                // SelectedBoardConfiguration go through dispatcher.Invoke, which waits until the
                // call on the dispatcher's thread returns.
                this.dispatcher.Invoke(() =>
                {
                    MessageBox.Show("The Board has no Configuration burned, therefore the Maximum number of Terminals allowed for this Board is not available.\n" +
                        "Once the Maximum number becomes available, the difference will not be configured by the Board.",
                                "DORRIVIO Configuration Tool", MessageBoxButton.OK, MessageBoxImage.Information);
                });
                return true;
            }

            bool isExceeded = false;
            this.dispatcher.Invoke(() =>
            {
                // Counts terminals over all controllers: controllers with 3 and 4 terminals give
                // 7, which exceeds a limit of 6 and triggers the Yes/No warning, while a limit of
                // 7 passes; SelectedBoardConfiguration must not be null here.
                isExceeded = SelectedBoardConfiguration.Controllers.Sum(s => s.Terminals.Count) > protocol.MaxTerminalQuantityAllowed;
            });
            if (isExceeded)
            {
                // Defaults to No, so only an explicit Yes lets the send continue.
                MessageBoxResult result = MessageBoxResult.No;
                this.dispatcher.Invoke(() =>
                {
                    result = MessageBox.Show(string.Format("The Maximum number of Terminals allowed for this Board is {0}, and your Configuration exceeds it." +
                        "The difference will not be configured by the Board.\nAre you sure you want to continue?", protocol.MaxTerminalQuantityAllowed),
                    "Maximum exceeded", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                });
                if (result == MessageBoxResult.No)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #endregion
    }
}
