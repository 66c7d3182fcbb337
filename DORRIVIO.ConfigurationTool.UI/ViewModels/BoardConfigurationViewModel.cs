/*
 * Edits one board configuration, meaning its controllers and each controller's terminals, for a
 * WPF view that binds to RelayCommands whose Can… properties gate each action. The constructor
 * reloads the configuration by Id from the board repository, so every later change lands on the
 * entities that repository returns. Controller and terminal add, edit, save, cancel and delete
 * change those entities and the selection properties in memory, and SaveBoardConfiguration is the
 * one step that calls SaveChanges. Selecting a controller or starting a terminal edit rebuilds the
 * dropdown lists of free controller ids, ports, terminal ids and wired ids: each is the allowed
 * set minus the values already in use. A terminal edit keeps the previous ids in two fields so
 * that cancel can put them back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Windows;
using DORRIVIO.ConfigurationTool.UI.Views;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.UI.Commands;
using DORRIVIO.ConfigurationTool.Domain.ValidationRules;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;
using DORRIVIO.ConfigurationTool.Domain.Enums;

namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
    /// <summary>
    /// Each setter raises OnPropertyChanged with its own property name, so a bound control
    /// refreshes when the value is replaced.
    /// </summary>
    public class BoardConfigurationViewModel: BaseViewModel
    {
        public BoardConfigurationView boardConfigurationView;

        /// <summary>
        /// The empty delegate means the event is never null, so EditKeyboard can raise it even when
        /// no handler is attached.
        /// </summary>
        public event EventHandler KeyboardMappingOpened = delegate { };

        /// <summary>
        /// Terminals and controllers are removed through their own repositories, and controllers
        /// are also refreshed through theirs; the board repository loads the configuration and
        /// commits changes.
        /// </summary>
        private readonly IRepository<Terminal> terminalRepository;
        private readonly IRepository<Controller> controllerRepository;
        private readonly IRepository<BoardConfiguration> boardConfigurationRepository;

        private BoardConfiguration selectedBoardConfiguration;
        public BoardConfiguration SelectedBoardConfiguration
        {
            get { return selectedBoardConfiguration; }
            private set
            {
                selectedBoardConfiguration = value;
                OnPropertyChanged("SelectedBoardConfiguration");
            }
        }

        // For controllers
        private bool isControllerEditing;
        public bool IsControllerEditing
        {
            get { return isControllerEditing; }
            set
            {
                isControllerEditing = value;
                OnPropertyChanged("IsControllerEditing");
            }
        }

        /// <summary>
        /// AddTerminal uses this flag to pick which keyboard layout the new terminal gets: true
        /// gives the alphanumeric list, false the numeric one.
        /// </summary>
        private bool isAlphaKeyboard;
        
        private Controller selectedController;
        public Controller SelectedController
        {
            get { return selectedController; }
            set
            {
                selectedController = value;
                OnPropertyChanged("SelectedController");

                // Passing true adds the controller's own id and port back into the lists, so its
                // current values stay selectable. Example: allowed ids {1,2,3}, with controllers
                // using 1 and 2 and the selected one holding 2; Except leaves [3], and adding 2
                // gives [2,3]. Setting null leaves the old lists in place.
                if (value != null) 
                {
                    AvailableControllerIds = new ObservableCollection<int>(GetAvailableControllerIds(true));
                    AvailablePorts = new ObservableCollection<String>(GetAvailablePorts(true));
                }
            }
        }

        private ObservableCollection<int> availableControllerIds;
        public ObservableCollection<int> AvailableControllerIds
        {
            get { return availableControllerIds; }
            set
            {
                availableControllerIds = value;
                OnPropertyChanged("AvailableControllerIds");
            }
        }

        private ObservableCollection<String> availablePorts;
        public ObservableCollection<String> AvailablePorts
        {
            get { return availablePorts; }
            set
            {
                availablePorts = value;
                OnPropertyChanged("AvailablePorts");
            }
        }

        /// <summary>
        /// This is true from AddController until the controller is saved or cancelled.
        /// CancelController reads it to decide between removing the controller and refreshing it
        /// from the store.
        /// </summary>
        private bool isControllerAdding;

        // For terminals
        private Terminal selectedTerminal;
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set
            {
                selectedTerminal = value;
                OnPropertyChanged("SelectedTerminal");
            }
        }

        private bool isTerminalEditing;
        public bool IsTerminalEditing
        {
            get { return isTerminalEditing; }
            set
            {
                isTerminalEditing = value;
                OnPropertyChanged("IsTerminalEditing");

                // Turning editing on rebuilds both lists, with the selected terminal's own ids
                // added back. Turning it off leaves the lists unchanged. EditTerminal sets this
                // flag before it records the old ids.
                if (value == true)
                {
                    AvailableTerminalIds = new ObservableCollection<int>(GetAvailableTerminalIds(true));
                    AvailableWiredIds = new ObservableCollection<int>(GetAvailableWiredIds(true));
                }
            }
        }

        private ObservableCollection<int> availableTerminalIds;
        public ObservableCollection<int> AvailableTerminalIds
        {
            get { return availableTerminalIds; }
            set
            {
                availableTerminalIds = value;
                OnPropertyChanged("AvailableTerminalIds");
            }
        }

        private ObservableCollection<int> availableWiredIds;
        public ObservableCollection<int> AvailableWiredIds
        {
            get { return availableWiredIds; }
            set
            {
                availableWiredIds = value;
                OnPropertyChanged("AvailableWiredIds");
            }
        }

        /// <summary>
        /// These hold the ids the terminal had when EditTerminal ran, so CancelTerminal can restore
        /// them. Save and cancel both reset them to -1.
        /// </summary>
        int terminalIdEdited;
        int wiredIdEdited;

        /// <summary>
        /// SetSelectedTerminalKeyboard replaces the whole collection with the comma-split Keyboard
        /// string of the selected terminal; it does not change the existing collection in place.
        /// </summary>
        ObservableCollection<string> selectedTerminalKeyboard;
        public ObservableCollection<string> SelectedTerminalKeyboard
        {
            get { return selectedTerminalKeyboard; }
            set
            {
                selectedTerminalKeyboard = value;
                OnPropertyChanged("SelectedTerminalKeyboard");
            }
        }

        
        // For Commands
        RelayCommand addControllerCommand;
        public RelayCommand AddControllerCommand
        {
            // Each command is created on its first get and then cached, so the view always binds
            // to the same instance. Its second lambda reads the matching Can… property.
            get { return addControllerCommand ?? (addControllerCommand = new RelayCommand(param => AddController(), param => CanAddController)); }
        }

        RelayCommand saveControllerCommand;
        public RelayCommand SaveControllerCommand
        {
            get { return saveControllerCommand ?? (saveControllerCommand = new RelayCommand(param => SaveController(), param => CanSaveController)); }
        }

        RelayCommand cancelControllerCommand;
        public RelayCommand CancelControllerCommand
        {
            get { return cancelControllerCommand ?? (cancelControllerCommand = new RelayCommand(param => CancelController(), param => CanCancelController)); }
        }

        RelayCommand editControllerCommand;
        public RelayCommand EditControllerCommand
        {
            get { return editControllerCommand ?? (editControllerCommand = new RelayCommand(param => EditController(), param => CanEditController)); }
        }

        RelayCommand deleteControllerCommand;
        public RelayCommand DeleteControllerCommand
        {
            get { return deleteControllerCommand ?? (deleteControllerCommand = new RelayCommand(param => DeleteController(), param => CanDeleteController)); }
        }

        RelayCommand saveBoardConfigurationCommand;
        public RelayCommand SaveBoardConfigurationCommand
        {
            get { return saveBoardConfigurationCommand ?? (saveBoardConfigurationCommand = new RelayCommand(param => SaveBoardConfiguration(), param => CanSaveBoardConfiguration)); }
        }

        RelayCommand cancelBoardConfigurationCommand;
        public RelayCommand CancelBoardConfigurationCommand
        {
            get { return cancelBoardConfigurationCommand ?? (cancelBoardConfigurationCommand = new RelayCommand(param => CancelBoardConfiguration(), param => CanCancelBoardConfiguration)); }
        }

        RelayCommand addTerminalCommand;
        public RelayCommand AddTerminalCommand
        {
            get { return addTerminalCommand ?? (addTerminalCommand = new RelayCommand(param => AddTerminal(), param => CanAddTerminal)); }
        }

        RelayCommand editTerminalCommand;
        public RelayCommand EditTerminalCommand
        {
            get { return editTerminalCommand ?? (editTerminalCommand = new RelayCommand(param => EditTerminal(), param => CanEditTerminal)); }
        }

        RelayCommand deleteTerminalCommand;
        public RelayCommand DeleteTerminalCommand
        {
            get { return deleteTerminalCommand ?? (deleteTerminalCommand = new RelayCommand(param => DeleteTerminal(), param => CanDeleteTerminal)); }
        }

        RelayCommand saveTerminalCommand;
        public RelayCommand SaveTerminalCommand
        {
            get { return saveTerminalCommand ?? (saveTerminalCommand = new RelayCommand(param => SaveTerminal(), param => CanSaveTerminal)); }
        }

        RelayCommand cancelTerminalCommand;
        public RelayCommand CancelTerminalCommand
        {
            get { return cancelTerminalCommand ?? (cancelTerminalCommand = new RelayCommand(param => CancelTerminal(), param => CanCancelTerminal)); }
        }

        RelayCommand editKeyboardCommand;
        public RelayCommand EditKeyboardCommand
        {
            get { return editKeyboardCommand ?? (editKeyboardCommand = new RelayCommand(param => EditKeyboard(), param => CanEditKeyboard)); }
        }

        // Command Property
        private bool CanAddController
        {
            get
            {
                // Adding needs fewer controllers than there are allowed ids, plus at least one
                // port no controller uses. With four allowed ids and four controllers the result
                // is false. Passing false keeps the selected controller's port out of the free
                // count.
                return SelectedBoardConfiguration != null &&
                        SelectedBoardConfiguration.Controllers.Count < ControllerRules.ControllerIdsAllowed.Count() &&
                        GetAvailablePorts(false).Count() != 0;
            }
        }

        private bool CanSaveController
        {
            // HasErrors comes from the entity's own validation, so a controller with invalid
            // fields can't be saved.
            get { return SelectedController != null && !SelectedController.HasErrors; }
        }

        private bool CanCancelController { get { return SelectedController != null; } }

        private bool CanEditController { get { return SelectedController != null; } }

        private bool CanDeleteController { get { return SelectedController != null; } }

        private bool CanSaveBoardConfiguration { get { return SelectedBoardConfiguration != null && !SelectedBoardConfiguration.HasErrors; } }

        private bool CanCancelBoardConfiguration { get { return true; } }

        private bool CanAddTerminal
        {
            get
            {
                // MaxTerminalsQuantityAllowed caps the number of terminals across the whole board.
                // Example: with a max of 16 and controllers holding 10 and 6 terminals, the sum is
                // 16 and adding is disabled.
                return SelectedController != null &&
                        SelectedBoardConfiguration.Controllers.Sum(s => s.Terminals.Count) < TerminalRules.MaxTerminalsQuantityAllowed &&
                        SelectedController.Terminals.Count < TerminalRules.MaxTerminalsQuantityAllowed;
            }
        }

        private bool CanEditTerminal { get { return SelectedTerminal != null; } }

        private bool CanDeleteTerminal { get { return SelectedTerminal != null; } }

        /// <summary>
        /// Saving and cancelling a terminal are only offered during an edit that EditTerminal
        /// started.
        /// </summary>
        private bool CanSaveTerminal { get { return IsTerminalEditing == true; } }

        private bool CanCancelTerminal { get { return IsTerminalEditing == true; } }

        private bool CanEditKeyboard { get { return SelectedTerminal != null; } }

        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="boardConfiguration"></param>
        public BoardConfigurationViewModel(BoardConfiguration boardConfiguration,
                                            IRepository<BoardConfiguration> boardConfigurationRepository,
                                            IRepository<Controller> controllerRepository,
                                            IRepository<Terminal> terminalRepository)
        {
            this.terminalRepository = terminalRepository;
            this.controllerRepository = controllerRepository;
            this.boardConfigurationRepository = boardConfigurationRepository;

            // The passed object is used only for its Id, so it must be non-null. The view model
            // then works on the instance returned by the repository, and if no stored row has that
            // Id the constructor throws.
            SelectedBoardConfiguration = boardConfigurationRepository.GetAll().FirstOrDefault(b => b.Id == boardConfiguration.Id);

            if (SelectedBoardConfiguration == null)
                throw new ArgumentNullException("boardConfiguration", "The Selected Board Configuration no longer exist on the Database");
        }

        /// <summary>
        /// Methods to edit controllers
        /// </summary>
        private void AddController()
        {
            // These guards repeat the checks in CanAddController, so a direct call can't go past
            // the id or port limits.
            if (SelectedBoardConfiguration.Controllers.Count >= ControllerRules.ControllerIdsAllowed.Count())
                return;

            if(GetAvailablePorts(false).Count() == 0)
                return;

            // Add a new Controller model in this Board Configuration
            Controller newController = new Controller()
            {
                Id = Guid.NewGuid(),
                ControllerId = GetAvailableControllerIds(false).ElementAt(0),
                Type = ControllerType.DORRIVIO2.ToString(),
                Port = GetAvailablePorts(false).ElementAt(0),
                Terminals = new EntityCollection<Terminal>(),
                Baud = 9600,
                DataBits = 8,
                Parity = "None",
                StopBits = "One"
            };

            // The controller is added to the collection before it is selected, because the
            // SelectedController setter builds its lists from Controllers. Its id and port are the
            // lowest free values, since both lists come back sorted, and ports sort as text, so
            // "10" comes before "2".
            SelectedBoardConfiguration.Controllers.Add(newController);
            SelectedController = newController;
            IsControllerEditing = true;
            // With this flag set, a cancel removes the new controller from the collection instead
            // of refreshing it from the store.
            isControllerAdding = true;
        }

        private void SaveController()
        {
            // Saving only leaves edit mode; nothing is written until SaveBoardConfiguration runs.
            // If the controller has errors, nothing changes.
            if (!SelectedController.HasErrors)
            {
                IsControllerEditing = false;
                SelectedTerminal = null;
                // A saved controller is no longer being added, so a later cancel refreshes it.
                isControllerAdding = false;
            }
        }

        /// <summary>
        /// A controller that is still in the Added state, such as one added and saved here before
        /// SaveBoardConfiguration ran, is removed as well, because it has no stored row to refresh
        /// from.
        /// </summary>
        private void CancelController()
        {

            // Remove this new Controller model if it's being added yet, or not stored yet
            if (isControllerAdding || SelectedController.EntityState == EntityState.Added)
            {
                // A controller added on this screen is only dropped from the collection, since the
                // store has nothing to refresh it from. An existing one is reloaded with StoreWins,
                // which overwrites unsaved field edits with database values.
                SelectedBoardConfiguration.Controllers.Remove(SelectedController);
                isControllerAdding = false;
            }
            else
            {
                controllerRepository.Proxy.Refresh(RefreshMode.StoreWins, SelectedController);
            }

            // Edit mode ends in both branches.
            IsControllerEditing = false;
        }

        private void EditController()
        {
            // Only the flag changes here; the id and port lists were already built when the
            // controller was selected.
            IsControllerEditing = true;
        }

        private void DeleteController()
        {
            // Count and Last are read after Delete, so the new selection is the last controller
            // left, or null when none remain. Null disables edit, delete and add-terminal. The
            // deleted controller's terminal is no longer selected.
            controllerRepository.Delete(SelectedController);
            SelectedController = SelectedBoardConfiguration.Controllers.Count > 0
                                    ? SelectedBoardConfiguration.Controllers.Last()
                                    : null;
            SelectedTerminal = null;
        }

        /// <summary>
        /// Methods to edit Board Configuration
        /// </summary>
        private void SaveBoardConfiguration()
        {
            // SaveChanges on the proxy commits every pending change its context tracks. Until this
            // runs, controller and terminal changes exist only in memory.
            boardConfigurationRepository.Proxy.SaveChanges();
        }

        private void CancelBoardConfiguration()
        {
        }

        /// <summary>
        /// Methods to edit terminals
        /// </summary>
        private void AddTerminal()
        {
            // Abort if all ids could be used
            if (SelectedBoardConfiguration.Controllers.Sum(s => s.Terminals.Count) >= TerminalRules.MaxTerminalsQuantityAllowed ||
                    SelectedController.Terminals.Count >= TerminalRules.MaxTerminalsQuantityAllowed)
                return;

            // The terminal id is the lowest one unused anywhere on the board, while the wired id
            // is the lowest one unused on this controller only. Example: allowed terminal ids
            // {1,2,3,4} with 1 and 3 in use gives 2.
            int terminalId = GetAvailableTerminalIds(false).ElementAt(0);
            int wiredId = GetAvailableWiredIds(false).ElementAt(0);

            Logger.LogInfo(string.Format("Adding Terminal  NEW.{0}", addTerminalCommand));
            

            // This layout holds 41 comma-separated entries, 36 of which are the digits 0 to 9 and
            // the letters A to Z.
            Terminal alphaTerminal = new Terminal()
            {
                Id = Guid.NewGuid(),
                TerminalId = terminalId,
                WiredId = wiredId,
                Keyboard = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z,N,Y,c,d,s",
                IsAlphaKey = 1
            };

            // This shares TerminalId and WiredId with alphaTerminal. Only one of the two objects is
            // added, so the IDs stay unique.
            Terminal numericTerminal = new Terminal()
            {
                Id = Guid.NewGuid(),
                TerminalId = terminalId,
                WiredId = wiredId,
                Keyboard = "1,2,3,,,4,5,6,,,7,8,9,,,N,0,Y,,",
                IsAlphaKey = 0
            };
            
            // isAlphaKeyboard chooses which of the two layouts is added to the controller.
            if(isAlphaKeyboard)
            {
                // The new terminal becomes the selection, so the edit, delete and keyboard
                // commands act on it; edit mode is not switched on.
                SelectedController.Terminals.Add(alphaTerminal);
                SelectedTerminal = alphaTerminal;
            }
            else
            {
                SelectedController.Terminals.Add(numericTerminal);
                SelectedTerminal = numericTerminal;
            }
        }

        private void EditTerminal()
        {
            // Setting the flag first rebuilds the lists with this terminal's current ids; those
            // same ids are then kept for CancelTerminal.
            IsTerminalEditing = true;

            terminalIdEdited = SelectedTerminal.TerminalId;
            wiredIdEdited = SelectedTerminal.WiredId;

            SetSelectedTerminalKeyboard();
        }

        private void DeleteTerminal()
        {
            // The selection moves to the controller's last remaining terminal, or to null when
            // none remain. Null disables the terminal edit, delete and keyboard commands.
            terminalRepository.Delete(SelectedTerminal);
            SelectedTerminal = SelectedController.Terminals.Count > 0
                                    ? SelectedController.Terminals.Last()
                                    : null;
        }

        private void SaveTerminal()
        {
            // The new ids were already bound to the terminal, so saving only clears the kept
            // originals.
            IsTerminalEditing = false;

            terminalIdEdited = -1;
            wiredIdEdited = -1;
        }

        private void CancelTerminal()
        {
            IsTerminalEditing = false;

            // Only the two ids are put back; any other terminal field keeps the value it was given
            // during the edit.
            SelectedTerminal.TerminalId = terminalIdEdited;
            SelectedTerminal.WiredId = wiredIdEdited;

            terminalIdEdited = -1;
            wiredIdEdited = -1;
        }

        private void EditKeyboard()
        {
            // Handlers run synchronously, so the keyboard list is rebuilt from Keyboard only after
            // every handler has returned.
            KeyboardMappingOpened(this, new System.EventArgs());
            SetSelectedTerminalKeyboard();
        }

        
        // Private Methods
        private IEnumerable<int> GetAvailableControllerIds(bool addSelected = false)
        {
            IEnumerable<int> availableIds = ControllerRules.ControllerIdsAllowed;
            //Note: it gets all the id of other controller and removed from the availableIds
            IEnumerable<int> boardControllersId = SelectedBoardConfiguration.Controllers.Select(c => c.ControllerId);
            // Except works as a set difference and drops duplicates. Allowed {1,2,3,4} minus used
            // {2,4} gives [1,3].
            var available= availableIds.Except(boardControllersId).ToList();

            // The selected controller's id was removed by Except, so adding it back puts it in the
            // list exactly once.
            if (addSelected && SelectedController != null)
                available.Add(SelectedController.ControllerId);
            return available.OrderBy(o => o);
        }

        private IEnumerable<String> GetAvailablePorts(bool addSelected = false)
        {
            IEnumerable<String> availablePorts = ControllerRules.PortsAllowed;
            //Note: it gets all the ports of other controller and removed from the availablePorts
            IEnumerable<String> boardControllersPorts = SelectedBoardConfiguration.Controllers.Select(c => c.Port);
            // Ports follow the same rule as controller ids: each port can be used by only one
            // controller on the board.
            var available = availablePorts.Except(boardControllersPorts).ToList();
            if(addSelected && SelectedController != null)
                available.Add(SelectedController.Port);

            return available.OrderBy(o => o);
        }

        private IEnumerable<int> GetAvailableTerminalIds(bool addSelected = false)
        {
            IEnumerable<int> availableIds = TerminalRules.TerminalIdsAllowed;

            List<int> boardTerminalsIds = new List<int>();
            foreach (Controller c in SelectedBoardConfiguration.Controllers)
            {
                // Terminal ids from every controller are collected, which makes a terminal id
                // unique across the whole board. SelectedController must be non-null here.
                if (c.Id != SelectedController.Id)
                    boardTerminalsIds.AddRange(c.Terminals.Select(t => t.TerminalId));
                else
                    boardTerminalsIds.AddRange(SelectedController.Terminals.Select(t => t.TerminalId));
            }

            List<int> available = availableIds.Except(boardTerminalsIds).ToList();

            if (addSelected && SelectedTerminal != null)
                available.Add(SelectedTerminal.TerminalId);

            return available.OrderBy(o => o);
        }

        private IEnumerable<int> GetAvailableWiredIds(bool addSelected = false)
        {
            // The wired id must be unique per controller
            IEnumerable<int> availableIds = TerminalRules.WiredIdsAllowed;

            List<int> boardTerminalsIds = new List<int>();
            // Only this controller's wired ids are excluded, so two controllers can each have a
            // terminal with the same wired id.
            boardTerminalsIds.AddRange(SelectedController.Terminals.Select(t => t.WiredId));

            List<int> available = availableIds.Except(boardTerminalsIds).ToList();

            if (addSelected && SelectedTerminal != null)
                available.Add(SelectedTerminal.WiredId);

            return available.OrderBy(o => o);
        }

        private void SetSelectedTerminalKeyboard()
        {
            // SelectedTerminalKeyboard must be instanced to be edited
            if (string.IsNullOrWhiteSpace(selectedTerminal.Keyboard))
            {
                // A blank Keyboard gives an empty list rather than the single empty entry that
                // Split would return.
                SelectedTerminalKeyboard = new ObservableCollection<string>();
            }
            else
            {
                // Split keeps empty entries, so "1,2,3,,,4" gives "1", "2", "3", "", "", "4". This
                // keeps each key at its position, and the numeric layout yields 20 entries.
                SelectedTerminalKeyboard = new ObservableCollection<string>(selectedTerminal.Keyboard.Split(','));
            }
        }
    }
}
