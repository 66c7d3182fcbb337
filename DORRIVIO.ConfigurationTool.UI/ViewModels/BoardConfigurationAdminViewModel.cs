/*
 * Backs a page for listing, creating, deleting and choosing board configurations stored through a
 * repository. The list is always held sorted by name and is reloaded from the repository after
 * each change; the commands act on the current selection. Edit, Delete and Accept are enabled only
 * while something is selected. Accept hands the chosen configuration to listeners through the
 * BoardConfigurationSelected event. A failed delete is reported through the ErrorMessage and
 * IsErrorVisible pair, which HideErrorMessage clears.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.UI.Commands;

namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
   public class BoardConfigurationAdminViewModel : BaseViewModel
   {
      private readonly IRepository<BoardConfiguration> boardConfigurationRepository;

      /// <summary>
      /// Raised by Accept; the sender is the selected configuration and the event args are empty.
      /// </summary>
      public event EventHandler BoardConfigurationSelected;

      private ObservableCollection<BoardConfiguration> boardConfigurations;
      public ObservableCollection<BoardConfiguration> BoardConfigurations
      {
         get { return boardConfigurations; }
         set
         {
            boardConfigurations = value;
            OnPropertyChanged("BoardConfigurations");
         }
      }

      private BoardConfiguration selectedBoardConfiguration;
      public BoardConfiguration SelectedBoardConfiguration
      {
         get { return selectedBoardConfiguration; }
         set
         {
            selectedBoardConfiguration = value;
            OnPropertyChanged("SelectedBoardConfiguration");
         }
      }

      private bool isErrorVisible;
      public bool IsErrorVisible
      {
         get { return isErrorVisible; }
         set
         {
            isErrorVisible = value;
            OnPropertyChanged("IsErrorVisible");
         }
      }

      private string errorMessage;
      public string ErrorMessage
      {
         get { return errorMessage; }
         set
         {
            errorMessage = value;
            OnPropertyChanged("ErrorMessage");
         }
      }

      /// <summary>
      /// Each command is built on first read and then reused, so bindings always see the same
      /// instance.
      /// </summary>
      private RelayCommand newCommand;
      public RelayCommand NewCommand
      {
         get
         {
            return newCommand ??
                   (newCommand = new RelayCommand(param => New(), param => CanNew));
         }
      }

      private RelayCommand editCommand;
      public RelayCommand EditCommand
      {
         get
         {
            return editCommand ??
                   (editCommand = new RelayCommand(param => Edit(), param => CanEdit));
         }
      }

      private RelayCommand deleteCommand;
      public RelayCommand DeleteCommand
      {
         get
         {
            return deleteCommand ??
                   (deleteCommand = new RelayCommand(param => Delete(), param => CanDelete));
         }
      }

      private RelayCommand acceptCommand;
      public RelayCommand AcceptCommand
      {
         get
         {
            return acceptCommand ??
                   (acceptCommand = new RelayCommand(param => Accept(), param => CanAccept));
         }
      }

      private RelayCommand hideErrorMessageCommand;
      public RelayCommand HideErrorMessageCommand
      {
         get
         {
            return hideErrorMessageCommand ??
                   (hideErrorMessageCommand = new RelayCommand(param => HideErrorMessage(), param => CanHideErrorMessage));
         }
      }

      public BoardConfigurationAdminViewModel(IRepository<BoardConfiguration> boardConfigurationRepository)
      {
         this.boardConfigurationRepository = boardConfigurationRepository;

         // The initial list is sorted by name, as are all later reloads, so a rebuilt list keeps
         // the same order.
         BoardConfigurations = new ObservableCollection<BoardConfiguration>(this.boardConfigurationRepository.GetAll().OrderBy(o => o.Name));
      }

      private bool CanNew
      {
         get { return true; }
      }

      private bool CanEdit
      {
         get { return SelectedBoardConfiguration != null; }
      }

      private bool CanDelete
      {
         get { return SelectedBoardConfiguration != null; }
      }

      private bool CanAccept
      {
         get { return SelectedBoardConfiguration != null; }
      }

      private bool CanHideErrorMessage
      {
         get { return true; }
      }

      /// <summary>
      /// Needs a current selection, because its Id is read before anything else.
      /// </summary>
      public void RefreshSelectedBoardConfiguration()
      {
         Guid selectedId = SelectedBoardConfiguration.Id;
         // The repository gets a new proxy before reloading, so the list is read again through a
         // fresh context.
         boardConfigurationRepository.Proxy = new ProxyEF();
         BoardConfigurations = new ObservableCollection<BoardConfiguration>(boardConfigurationRepository.GetAll().OrderBy(o => o.Name));
         // The selection is matched by Id, not by reference, and becomes null if that Id is no
         // longer in the reloaded list.
         SelectedBoardConfiguration = BoardConfigurations.Where(b => b.Id == selectedId).FirstOrDefault();
      }

      private void New()
      {
         // Finds the lowest free "Configuration N" name: with "Configuration 1" and "Configuration
         // 2" taken, the loop ends on "Configuration 3".
         int i = 1;
         string suggestedName = "Configuration " + i;

         while (BoardConfigurations.Where(c => c.Name == suggestedName).Count() > 0)
         {
            suggestedName = "Configuration " + i++;
         }

         BoardConfiguration boardConfiguration = new BoardConfiguration()
         {
            Id = Guid.NewGuid(),
            Name = suggestedName,
            Controllers = new System.Data.Objects.DataClasses.EntityCollection<Controller>()
         };

         // Save only registers the entity; SaveChanges on the proxy writes it to the store.
         boardConfigurationRepository.Save(boardConfiguration);
         boardConfigurationRepository.Proxy.SaveChanges();

         // Reloading keeps the new entry in its sorted place instead of appending it at the end.
         BoardConfigurations = new ObservableCollection<BoardConfiguration>(boardConfigurationRepository.GetAll().OrderBy(o => o.Name));
         SelectedBoardConfiguration = boardConfiguration;
      }

      private void Edit()
      {
      }

      private void Delete()
      {
         try
         {
            boardConfigurationRepository.Delete(SelectedBoardConfiguration);
            boardConfigurationRepository.Proxy.SaveChanges();

            // On success the entry is removed locally rather than reloaded, so the rest of the
            // list and its order are kept.
            BoardConfigurations.Remove(SelectedBoardConfiguration);
            // The last entry in name order becomes the new selection; an empty list leaves nothing
            // selected, which disables Edit, Delete and Accept.
            SelectedBoardConfiguration = BoardConfigurations.Count > 0 ? BoardConfigurations.Last() : null;
         }
         catch (Exception ex)
         {
            // After a failed save, the list is rebuilt from a fresh proxy and the error is shown
            // on this page.
            boardConfigurationRepository.Proxy = new ProxyEF();
            BoardConfigurations = new ObservableCollection<BoardConfiguration>(boardConfigurationRepository.GetAll().OrderBy(o => o.Name));
            // Same fallback selection as on success, taken from the reloaded list.
            SelectedBoardConfiguration = BoardConfigurations.Count > 0 ? BoardConfigurations.Last() : null;

            IsErrorVisible = true;
            // Only the exception's own message is shown; inner exceptions are not read.
            ErrorMessage = ex.Message;
         }
      }

      private void Accept()
      {
         OnBoardConfigurationSelected();
      }

      private void HideErrorMessage()
      {
         IsErrorVisible = false;
         // The message is reset to an empty string, not null, while the error is hidden.
         ErrorMessage = String.Empty;
      }

      private void OnBoardConfigurationSelected()
      {
         // With no subscribers, accepting does nothing.
         if (BoardConfigurationSelected != null)
         {
            BoardConfigurationSelected(SelectedBoardConfiguration, System.EventArgs.Empty);
         }
      }
   }
}
