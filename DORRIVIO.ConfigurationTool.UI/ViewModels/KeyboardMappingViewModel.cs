/*
 * Backs a key-mapping editor made of a fixed palette of keys (digits, Cancel, Enter and a blank)
 * and a row of editable slots, each an ExpandoObject with a dynamic Key property. The constructor
 * sizes the slots, then fills them from a comma-separated string. The user picks a palette key
 * through KeyPressedCommand and drops it onto a slot through KeyboardPressedCommand, and the two
 * commands pass the choice through the shared keyPressed field. Keyboard turns the slots back into
 * the same comma-separated form, writing Enter as Y and Cancel as N, while Accept and Cancel raise
 * events for the host.
 */
namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
    using Commands;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;

    using Views;

    public class KeyboardMappingViewModel : BaseViewModel
    {
        #region Fields ***************************************************
        #region private ***************************************************
        /// <summary>
        /// Selects 40 slots instead of 20; InitializeKeys and InitializeKeyboard both read it.
        /// </summary>
        private bool isAlphaKeyboard;
        #endregion private ***************************************************

        #region public ****************************************************

        public BoardConfigurationView boardConfigurationView;

        #endregion public ****************************************************
        #endregion Fields ***************************************************

        #region Variables ***************************************************
        #region private ***************************************************        
        /// <summary>
        /// Number of slots built and the most entries LoadKeyboard will read; both initializers
        /// reset it.
        /// </summary>
        private int keyLength = 20;
        private IEnumerable<string> keys;
        private List<object> keyboardKeys;
        private string keyPressedMessage;
        /// <summary>
        /// Palette key chosen by the last KeyPressed, held until KeyboardPressed writes it into a
        /// slot and clears it; it starts as null.
        /// </summary>
        private string keyPressed;

        private RelayCommand keyPressedCommand;
        private RelayCommand keyboardPressedCommand;
        private RelayCommand acceptCommand;
        private RelayCommand cancelCommand;
        #endregion private ***************************************************

        #region public ****************************************************
        /// <summary>
        /// Both backing delegates start as empty delegates so Accept and Cancel can invoke them
        /// with no subscribers and no null check.
        /// </summary>
        private EventHandler Accepting = delegate { };
        private EventHandler Canceling = delegate { };
        #endregion public ****************************************************
        #endregion Variables ***************************************************

        #region Constructors ***************************************************
        #region public ****************************************************
        /// <summary>
        /// The order matters: InitializeKeyboard must build the slot list before LoadKeyboard
        /// indexes into it, and LoadKeyboard caps its count at the keyLength set just before.
        /// </summary>
        public KeyboardMappingViewModel(string keyboard)
        {
            this.InitializeKeys();
            this.InitializeKeyboard();
            this.LoadKeyboard(keyboard);
        }

        #endregion public ****************************************************
        #endregion Constructors ***************************************************

        #region Events ***************************************************
        #region public ****************************************************
        /// <summary>
        /// Routes subscriptions to the private Accepting delegate, which Accept invokes when
        /// AcceptCommand runs.
        /// </summary>
        public event EventHandler Accepted
        {
            add { this.Accepting += value; }
            remove { this.Accepting -= value; }
        }
        public event EventHandler Canceled
        {
            add { this.Canceling += value; }
            remove { this.Canceling -= value; }
        }
        #endregion public ****************************************************
        #endregion Events ***************************************************


        #region Properties ***************************************************
        #region public ****************************************************
        public IEnumerable<string> Keys
        {
            get { return this.keys; }
            set
            {
                this.keys = value;
                this.OnPropertyChanged("Keys");
            }
        }

        public List<object> KeyboardKeys
        {
            get { return this.keyboardKeys; }
            set
            {
                this.keyboardKeys = value;
                this.OnPropertyChanged("KeyboardKeys");
            }
        }

        public string KeyPressedMessage
        {
            get { return this.keyPressedMessage; }
            set
            {
                this.keyPressedMessage = value;
                this.OnPropertyChanged("KeyPressedMessage");
            }
        }

        /// <summary>
        /// Wraps the keyboardType auto-property so that setting it through this name raises change
        /// notification; setting keyboardType directly raises none.
        /// </summary>
        public bool AKeyboardType
        {
            get { return this.keyboardType; }
            set
            {
                this.keyboardType = value;
                this.OnPropertyChanged("AKeyboardType");
            }
        }
        /// <summary>
        /// Joins every slot with commas, mapping Enter to Y and Cancel to N; slots "1", "Enter" and
        /// 18 blanks give "1,Y" followed by 18 commas. The list holds keyLength entries from
        /// construction, so Aggregate always has at least one item.
        /// </summary>
        public string Keyboard
        {
            get
            {
                return KeyboardKeys
                .Select((dynamic x) => x.Key != "Enter" && x.Key != "Cancel" ? x.Key : (x.Key == "Enter" ? "Y" : "N"))
                .Aggregate((a, k) => a + "," + k);
            }
        }

        public bool keyboardType { get; set; }

        #region Commands
        public RelayCommand KeyPressedCommand
        {
            // Each command is built on first access and cached in its field, and its can-execute
            // check always returns true.
            get { return keyPressedCommand ?? (keyPressedCommand = new RelayCommand(KeyPressed, param => this.CanKeyPressed)); }
        }

        public RelayCommand KeyboardPressedCommand
        {
            get { return keyboardPressedCommand ?? (keyboardPressedCommand = new RelayCommand(KeyboardPressed, param => this.CanKeyboardPressed)); }
        }

        public RelayCommand AcceptCommand
        {
            get { return acceptCommand ?? (acceptCommand = new RelayCommand(param => this.Accept(), param => this.CanAccept)); }
        }

        public RelayCommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(param => this.Cancel(), param => this.CanCancel)); }
        }

        #endregion Commands
        #endregion public ****************************************************
        #endregion Properties ***************************************************

        #region Methods ***************************************************
        #region public ****************************************************
        #endregion public ****************************************************
        #region private ***************************************************
        private bool CanKeyPressed
        {
            get { return true; }
        }
        private bool CanKeyboardPressed
        {
            get { return true; }
        }
        private bool CanAccept
        {
            get { return true; }
        }
        private bool CanCancel
        {
            get { return true; }
        }

        private void KeyPressed(object key)
        {
            // Replaces any earlier unplaced choice, so only the latest palette key is kept.
            this.keyPressed = key.ToString();
            this.KeyPressedMessage = "Key '" + this.keyPressed + "' Pressed";
        }
        private void KeyboardPressed(object key)
        {
            // The parameter is a slot ExpandoObject; setting Key through dynamic changes that slot
            // in place, and ExpandoObject raises its own property change, so KeyboardKeys need not
            // be reassigned.
            dynamic keyPair = key;
            keyPair.Key = this.keyPressed;

            // Because the choice is cleared, clicking another slot without a new palette pick
            // writes an empty string and blanks that slot.
            this.keyPressed = string.Empty;
            this.KeyPressedMessage = string.Empty;
        }

        private void Accept()
        {
            this.Accepting(this, EventArgs.Empty);
        }

        private void Cancel()
        {
            this.Canceling(this, EventArgs.Empty);
        }

        private void InitializeKeys()
        {
            // isAlphaKeyboard is never assigned in this class, so it stays false here. keyLength then
            // comes out as 20.
            if (isAlphaKeyboard)
            {
                this.keyLength = 40;
                // The palette is the same in both branches; only keyLength differs.
                this.Keys = new List<string>() { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Cancel", "Enter", string.Empty };
            }
            else
            {
                this.keyLength = 20;
                this.Keys = new List<string>() { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Cancel", "Enter", string.Empty };
            }
        }

        private void InitializeKeyboard()
        {
            // Each slot is a fresh ExpandoObject whose Key starts as an empty string, so unfilled
            // slots serialize as empty entries in Keyboard.
            this.KeyboardKeys = new List<object>();

            // Recomputes keyLength from the same flag as InitializeKeys, so the slot count agrees
            // with it.
            if (isAlphaKeyboard)
            {
                this.keyLength = 40;
            }
            else
            {
                this.keyLength = 20;
            }

            for (var i = 0; i < this.keyLength; i++)
            {
                dynamic expando = new ExpandoObject();

                expando.Key = string.Empty;
                this.KeyboardKeys.Add(expando);
            }
        }

        private void LoadKeyboard(string keyboard)
        {
            // Null, empty or whitespace input leaves every slot blank.
            if (string.IsNullOrWhiteSpace(keyboard))
            {
                return;
            }

            var splitKeys = keyboard.Split(',');
            var index = 0;
            // Takes the smaller count: "1,2,Y" fills three slots with "1", "2" and "Enter"; a
            // 25-entry string fills only the first 20 slots and drops the rest.
            var length = splitKeys.Length > this.keyLength ? this.keyLength : splitKeys.Length;

            for (int i = 0; i < length; i++)
            {
                var value = splitKeys[i];

                // Reverses the encoding used by Keyboard: Y becomes Enter, N becomes Cancel, and
                // any other entry, blank included, is stored as written, so Keyboard output
                // reloads into the same slots.
                if (value != "Y" && value != "N")
                {
                    ((dynamic)this.KeyboardKeys[index]).Key = value;
                }
                else
                {
                    ((dynamic)this.KeyboardKeys[index]).Key = value == "Y" ? "Enter" : "Cancel";
                }

                // index advances with i, so entry i always lands in slot i.
                index++;
            }
        }
        #endregion private ***************************************************
        #endregion Methods ***************************************************
    }
}
