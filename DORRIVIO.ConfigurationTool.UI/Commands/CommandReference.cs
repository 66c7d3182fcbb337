/*
 * Wraps another ICommand in a Freezable so the command can be assigned through the Command
 * dependency property and then used wherever an ICommand is expected. CanExecute and Execute go to
 * whatever command is currently set. When the property changes, event subscriptions are moved from
 * the old command to the new one.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DORRIVIO.ConfigurationTool.UI.Commands
{
    public class CommandReference : Freezable, ICommand
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof (ICommand), typeof (CommandReference),
            new PropertyMetadata(OnCommandChanged));

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // Reports false while no command is set, rather than forwarding the call.
            return Command != null && Command.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }

        #endregion

        /// <summary>
        /// Freezable calls this factory to make new instances when the object is cloned or copied.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var commandReference = d as CommandReference;
            var oldCommand = e.OldValue as ICommand;
            var newCommand = e.NewValue as ICommand;

            // The delegates subscribed to this reference's CanExecuteChanged at the moment of the
            // change are removed from the old command and then added to the new one.
            if (oldCommand != null && commandReference != null)
            {
                oldCommand.CanExecuteChanged -= commandReference.CanExecuteChanged;
            }

            if (newCommand == null) return;

            if (commandReference != null)
            {
                newCommand.CanExecuteChanged += commandReference.CanExecuteChanged;
            }
        }

        #region Properties

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion
    }
}
