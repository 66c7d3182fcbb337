/*
 * Backs the serial connection settings page: it lists the machine's serial ports, picks one for
 * the CommSerial being edited and stores the choice. The constructor remembers the incoming port,
 * fills the list, selects a port and starts a timer. The timer rescans port names every three
 * seconds but leaves the selection alone. Save writes the port into the first stored
 * Configuration, or into a new one if none exists. Cancel restores the remembered port and raises
 * CancelView. Save, Cancel and Dispose each stop the timer.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using DORRIVIO.ConfigurationTool.Domain;
using DORRIVIO.ConfigurationTool.Domain.Comms;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;
using DORRIVIO.ConfigurationTool.UI.Commands;

namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
    public class ConnectionSettingsPageViewModel : BaseViewModel, IDisposable
    {
        private readonly IRepository<Configuration> configurationRepository;
        /// <summary>
        /// The port as passed in, captured before the first selection so that Cancel can put it
        /// back.
        /// </summary>
        private readonly String portEdited;
        /// <summary>
        /// Fires on a thread-pool thread every 3000 ms until Save, Cancel or Dispose disposes it.
        /// </summary>
        private readonly Timer searchPortsTimer;
        private CommSerial commSerial;
        private ObservableCollection<String> availablePorts;
        private RelayCommand refreshPortsCommand;
        private RelayCommand saveCommSerialCommand;
        private RelayCommand cancelCommSerialCommand;

        public ConnectionSettingsPageViewModel(CommSerial commSerial, IRepository<Configuration> configurationRepository)
        {
            this.configurationRepository = configurationRepository;
            CommSerial = commSerial;
            portEdited = CommSerial.Port;
            RefreshPorts();
            // The due time is 0, so the timer rescans at once, right after the synchronous refresh
            // above.
            searchPortsTimer = new Timer(RefreshPorts, null, 0, 3000);
        }

        public CommSerial CommSerial
        {
            get { return commSerial; }
            set
            {
                commSerial = value;
                OnPropertyChanged("CommSerial");
            }
        }

        public ObservableCollection<String> AvailablePorts
        {
            get { return availablePorts; }
            set
            {
                availablePorts = value;
                OnPropertyChanged("AvailablePorts");
            }
        }

        private bool CanRefreshPorts
        {
            get { return true; }
        }

        private bool CanSaveCommSerial
        {
            // Save is enabled only while the domain port rule accepts the port currently entered.
            get { return CommSerialRules.ValidatePort(CommSerial.Port); }
        }

        private bool CanCancelCommSerial
        {
            get { return true; }
        }

        public RelayCommand RefreshPortsCommand
        {
            get
            {
                // Each command is built on first read, and that same instance is returned
                // afterwards.
                return refreshPortsCommand ?? (refreshPortsCommand = new RelayCommand(param => RefreshPorts(),
                    param => CanRefreshPorts
                    ));
            }
        }

        public RelayCommand SaveCommSerialCommand
        {
            get
            {
                return saveCommSerialCommand ?? (saveCommSerialCommand = new RelayCommand(param => SaveCommSerial(),
                    param => CanSaveCommSerial
                    ));
            }
        }

        public RelayCommand CancelCommSerialCommand
        {
            get
            {
                return cancelCommSerialCommand ?? (cancelCommSerialCommand = new RelayCommand(param => CancelCommSerial(),
                    param => CanCancelCommSerial
                    ));
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            searchPortsTimer.Dispose();
        }

        #endregion

        public event EventHandler CancelView;

        /// <summary>
        /// Used at startup and by the refresh command; unlike the timer callback, it also picks the
        /// port.
        /// </summary>
        private void RefreshPorts()
        {
            GetAvailablePorts();
            SelectFirstAvailablePort();
        }

        private void SaveCommSerial()
        {
            // Only the first stored configuration is used. If none is stored, a new one with a
            // fresh Guid is created.
            Configuration configuration = configurationRepository.GetAll().FirstOrDefault();
            if (configuration == null)
                configuration = new Configuration
                {
                    Id = Guid.NewGuid(),
                    SerialPort = CommSerial.Port
                };
            else
            {
                configuration.SerialPort = CommSerial.Port;
            }
            configurationRepository.Save(configuration);
            configurationRepository.Proxy.SaveChanges();
            searchPortsTimer.Dispose();
        }

        private void CancelCommSerial()
        {
            CommSerial.Port = portEdited;
            searchPortsTimer.Dispose();
            // CancelView is raised only after the port is restored and the timer is stopped.
            if (CancelView != null)
                CancelView(this, System.EventArgs.Empty);
        }

        private void SelectFirstAvailablePort()
        {
            // With no ports found, the current port is left unchanged. One list is read throughout,
            // although the timer may replace AvailablePorts meanwhile.
            ObservableCollection<String> ports = AvailablePorts;
            if (ports.Count == 0) return;
            // A stored port that is still listed is kept; otherwise the first listed port is used.
            // For example, stored COM4 with ports COM1 and COM3 gives COM1.
            Configuration configuration = configurationRepository.GetAll().FirstOrDefault();
            if (configuration != null)
            {
                CommSerial.Port = ports.Contains(configuration.SerialPort)
                    ? configuration.SerialPort
                    : ports[0];
            }
            else
            {
                CommSerial.Port = ports[0];
            }
        }

        /// <summary>
        /// Timer callback: it only replaces the list and leaves CommSerial.Port untouched, so the
        /// user's choice survives rescans.
        /// </summary>
        private void RefreshPorts(Object state)
        {
            GetAvailablePorts();
        }

        private void GetAvailablePorts()
        {
            // Ports are sorted by the text after their first three characters, left-padded with
            // '0' to two places. COM3 becomes 03 and COM10 stays 10, so COM3 comes before COM10,
            // unlike plain text order. Each call builds a new collection, which raises
            // AvailablePorts.
            AvailablePorts =
                new ObservableCollection<String>(
                    SerialPort.GetPortNames().OrderBy(o => o.Remove(0, 3).PadLeft(2, '0')));
        }
    }
}
