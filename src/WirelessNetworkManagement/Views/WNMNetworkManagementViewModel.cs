/*
 * Backs the page that lists stored network credentials and edits them through commands. All reads
 * and writes go through the IWNMProxy obtained from ServiceLocator. The view binds to the proxy's
 * NetworkCredentials collection, and most commands call a proxy method and then ask for the list
 * again with GetAllCredential. OnNavigatedTo subscribes to the collection and proxy events and
 * loads data, and OnNavigatedFrom removes the same handlers, so the two must stay paired.
 * Selection survives a reload: NetworkCredentials_PreClear stores the selected credential, and the
 * Reset handler picks the credential with the same Id from the new list.
 */
using Atheros.Toolkit;
using Atheros.Toolkit.Behaviors;
using Atheros.Toolkit.Navigability;
using Atheros.Toolkit.Wizards;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Wizards;

namespace Brilerel.WirelessNetworkManagement.Views
{
    /// <summary>
    /// Implements INavigationAware so the navigation framework calls OnNavigatedTo and
    /// OnNavigatedFrom as the page is shown and left; no event handlers are attached before the
    /// first OnNavigatedTo.
    /// </summary>
    public sealed class WNMNetworkManagementViewModel : ObservableObject, INavigationAware
    {
        /// <summary>
        /// Created once in the constructor and shared by the add and edit commands, which open
        /// different wizard views on it.
        /// </summary>
        private readonly IWizardService ProfileCreationWizardService;

        private readonly System.Threading.SynchronizationContext SynchronizationContext;

        /// <summary>
        /// Single proxy for the whole lifetime of this view model; every property and command below
        /// reads or writes credentials through it.
        /// </summary>
        private readonly IWNMProxy _configProxy;

        private DCCredential _selectedCredential;

        /// <summary>
        /// Credential whose name is being edited in place, or null when no rename is active;
        /// CanEnterRenamingCredential and CanRenameCredential both turn on whether it is null.
        /// </summary>
        private DCCredential _renamingCredential = null;

        /// <summary>
        /// Commands are built here, before any navigation, so bindings see them at once; each pairs
        /// an action with a can-execute check defined further down.
        /// </summary>
        public WNMNetworkManagementViewModel()
        {
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();

            SynchronizationContext = System.Threading.SynchronizationContext.Current;

            ProfileCreationWizardService = NetworkProfileCreationWizardService.Create();

            this.AddCredentialCommand = new DelegateCommand<object>(AddCredential, CanAddCredential);
            this.EditCredentialCommand = new DelegateCommand<object>(EditCredential, CanEditCredential);
            this.DeleteCredentialCommand = new DelegateCommand<object>(DeleteCredential, CanDeleteCredential);

            this.MoveUpCredentialCommand = new DelegateCommand<object>(MoveUpCredential, CanMoveUpCredential);
            this.MoveDownCredentialCommand = new DelegateCommand<object>(MoveDownCredential, CanMoveDownCredential);

            this.EnterRenamingCredentialCommand = new DelegateCommand<object>(EnterRenamingCredential, CanEnterRenamingCredential);
            this.RenameCredentialCommand = new DelegateCommand<object>(RenameCredential, CanRenameCredential);

            this.DragDropCredentialCommand = new DelegateCommand<DragDropParameters>(DragDropCredential, CanDragDropCredential);
        }


        #region Network Credential -- IsAvailable
        /// <summary>
        /// True only while the proxy reports both that it is available and that the card is in; it
        /// gates AddCredentialCommand and decides in GetOrClearData whether to load or clear the
        /// list.
        /// </summary>
        public bool IsAvailable
        {
            get { return (_configProxy.IsAvailable && _configProxy.IsCardIn); }
        }
        #endregion

        #region Network Credential -- NetworkCredentials
        /// <summary>
        /// Returns the proxy's own collection rather than a copy, so reloads done by the proxy show
        /// in the view, and OnNavigatedTo attaches the CollectionChanged handler to this same
        /// instance.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DCCredential> NetworkCredentials
        {
            get { return _configProxy.NetworkCredentials; }
        }

        /// <summary>
        /// Changing the selection also zeroes the rename toggle counter, so the next
        /// EnterRenamingCredential call with a null parameter starts a rename instead of being
        /// skipped.
        /// </summary>
        public DCCredential SelectedCredential
        {
            get
            {
                return _selectedCredential;
            }

            set
            {
                if (_selectedCredential != value)
                {
                    this._selectedCredential = value;

                    //Grid_PreviewMouseLeftButtonDown can not be triggered, so that it should be reset here.
                    _enterRenamingCredentialFactor = 0;

                    this.RaisePropertyChanged("SelectedCredential");
                }
            }
        }

        /// <summary>
        /// Private, so its setter raises change notifications for the two derived public properties
        /// that the view can bind to, not for itself.
        /// </summary>
        private DCCredential RenamingCredential
        {
            get
            {
                return _renamingCredential;
            }
            set
            {
                if (_renamingCredential != value)
                {
                    _renamingCredential = value;

                    this.RaisePropertyChanged("RenamingCredentialName");
                    this.RaisePropertyChanged("RenamingCredentialId");
                }
            }
        }

        public string RenamingCredentialName
        {
            get
            {
                if (this.RenamingCredential == null)
                {
                    return null;
                }

                return this.RenamingCredential.CredentialName;
            }
        }

        /// <summary>
        /// -1 stands for no active rename, since there is no credential to take an Id from.
        /// </summary>
        public int RenamingCredentialId
        {
            get
            {
                if (this.RenamingCredential == null)
                {
                    return -1;
                }

                return this.RenamingCredential.Id;
            }
        }
        #endregion

        #region Command -- AddCredentialCommand
        private DelegateCommand<object> _addCredentialCommand;
        public DelegateCommand<object> AddCredentialCommand
        {
            get { return _addCredentialCommand; }
            private set
            {
                if (_addCredentialCommand != value)
                {
                    _addCredentialCommand = value;
                    this.RaisePropertyChanged("AddCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Opens the creation wizard with no state, then requests the list again once WizardTo
        /// returns.
        /// </summary>
        private void AddCredential(object parameter)
        {
            ProfileCreationWizardService.WizardTo("CreateNetworkCredentialView", null);

            _configProxy.GetAllCredential();
        }
        private bool CanAddCredential(object parameter)
        {
            return IsAvailable;
        }
        #endregion

        #region Command -- EditCredentialCommand 
        private DelegateCommand<object> _editCredentialCommand;
        public DelegateCommand<object> EditCredentialCommand
        {
            get { return _editCredentialCommand; }
            private set
            {
                if (_editCredentialCommand != value)
                {
                    _editCredentialCommand = value;
                    this.RaisePropertyChanged("EditCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Passes the selected credential as the wizard state; unlike AddCredential, no reload is
        /// requested here.
        /// </summary>
        private void EditCredential(object parameter)
        {
            ProfileCreationWizardService.WizardTo("EditNetworkCredentialView", SelectedCredential);
        }
        private bool CanEditCredential(object parameter)
        {
            return (this.SelectedCredential != null);
        }
        #endregion

        #region Command -- DeleteCredentialCommand 
        private DelegateCommand<object> _deleteCredentialCommand;
        public DelegateCommand<object> DeleteCredentialCommand
        {
            get { return _deleteCredentialCommand; }
            private set
            {
                if (_deleteCredentialCommand != value)
                {
                    _deleteCredentialCommand = value;
                    this.RaisePropertyChanged("DeleteCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Shows an OK/Cancel confirmation; any result other than OK leaves the credential
        /// untouched.
        /// </summary>
        private void DeleteCredential(object parameter)
        {
            MessageBoxResult result = MessageBox.Show(ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWToolBarRemoveCaption"), ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWToolBarRemoveTip"), MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            _configProxy.DeleteCredential(this.SelectedCredential);

            // Selection is cleared before the reload so that NetworkCredentials_PreClear, if the
            // reload raises it, records nothing to reselect.
            this.SelectedCredential = null;

            _configProxy.GetAllCredential();
        }

        private bool CanDeleteCredential(object parameter)
        {
            return (this.SelectedCredential != null);
        }
        #endregion

        #region Command -- MoveUpCredentialCommand  MoveDownCredentialCommand
        /// <summary>
        /// Finds the selected credential's index by Id. Example with three items: index 0 allows
        /// down only, index 2 allows up only, and an Id not in the list gives -1, which fails both
        /// checks.
        /// </summary>
        private bool CanSetPostionCredential(bool isUp)
        {
            // is null?
            if (this.SelectedCredential == null || this.NetworkCredentials == null || this.NetworkCredentials.Count == 0)
            {
                return false;
            }
            int pos = -1;
            for (int i = 0; i < NetworkCredentials.Count; i++)
            {
                // Matches by Id, as SetPostionCredential does, since names may repeat.
                if (this.SelectedCredential.Id == NetworkCredentials[i].Id)
                {
                    pos = i;
                    break;
                }
            }

            // Can move up? Can move down?
            if (isUp == true)
            {
                return (pos > 0);
            }

            return (pos != -1 && pos < (NetworkCredentials.Count - 1));
        }
        /// <summary>
        /// Sends the selected credential's current index plus delta to the proxy as its new
        /// position; for example, index 2 moved up with delta -1 becomes 1. Nothing in this method
        /// refreshes the list.
        /// </summary>
        private void SetPostionCredential(int delta)
        {
            //Find Position
            int pos = -1;
            for (int i = 0; i < NetworkCredentials.Count; i++)
            {
                if (this.SelectedCredential.Id == NetworkCredentials[i].Id)
                {
                    pos = i;
                    break;
                }
            }
            // Up / Down
            pos += delta;
            //Send Position to proxy
            _configProxy.SetCredentialPosition(SelectedCredential.Id, SelectedCredential.CredentialName, pos);

            Logging.Info("SetCredentialPosition CredentialName =" + this.SelectedCredential.CredentialName + ",ID=" + this.SelectedCredential.Id.ToString() + ",new priority=" + pos.ToString());
        }

        private DelegateCommand<object> _moveUpCredentialCommand;
        public DelegateCommand<object> MoveUpCredentialCommand
        {
            get { return _moveUpCredentialCommand; }
            private set
            {
                if (_moveUpCredentialCommand != value)
                {
                    _moveUpCredentialCommand = value;
                    this.RaisePropertyChanged("MoveUpCredentialCommand");
                }
            }
        }
        private void MoveUpCredential(object parameter)
        {
            SetPostionCredential(-1);
        }
        private bool CanMoveUpCredential(object parameter)
        {
            return CanSetPostionCredential(true);
        }

        private DelegateCommand<object> _moveDownCredentialCommand;
        public DelegateCommand<object> MoveDownCredentialCommand
        {
            get { return _moveDownCredentialCommand; }
            private set
            {
                if (_moveDownCredentialCommand != value)
                {
                    _moveDownCredentialCommand = value;
                    this.RaisePropertyChanged("MoveDownCredentialCommand");
                }
            }
        }

        private void MoveDownCredential(object parameter)
        {
            SetPostionCredential(1);
        }
        private bool CanMoveDownCredential(object parameter)
        {
            return CanSetPostionCredential(false);
        }
        #endregion

        #region Command -- RenameCredentialCommand 

        private DelegateCommand<object> _enterRenamingCredentialCommand;
        public DelegateCommand<object> EnterRenamingCredentialCommand
        {
            get { return _enterRenamingCredentialCommand; }
            private set
            {
                if (_enterRenamingCredentialCommand != value)
                {
                    _enterRenamingCredentialCommand = value;
                    this.RaisePropertyChanged("EnterRenamingCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Toggle counter for EnterRenamingCredential. At 0, the next call with a null parameter
        /// starts a rename; at 1, that call is skipped. A new selection or a non-null parameter
        /// sets it back to 0.
        /// </summary>
        private int _enterRenamingCredentialFactor = 0;

        /// <summary>
        /// Trace with null parameters starting from 0: the first call sets RenamingCredential and
        /// counts up to 1, the second only counts back to 0, and the third starts a rename again. A
        /// non-null parameter zeroes the counter first, so that call always starts a rename.
        /// </summary>
        private void EnterRenamingCredential(object parameter)
        {
            if (parameter != null)
            {
                _enterRenamingCredentialFactor = 0;
            }

            if (_enterRenamingCredentialFactor > 0)
            {
                _enterRenamingCredentialFactor--;
                return;
            }

            this.RenamingCredential = this.SelectedCredential;

            _enterRenamingCredentialFactor++;
        }

        /// <summary>
        /// Refused while a rename is active, so an edit in progress cannot be switched to another
        /// credential until RenameCredential clears RenamingCredential.
        /// </summary>
        private bool CanEnterRenamingCredential(object parameter)
        {
            return (this.RenamingCredential == null && this.SelectedCredential != null);
        }

        private DelegateCommand<object> _renameCredentialCommand;
        public DelegateCommand<object> RenameCredentialCommand
        {
            get { return _renameCredentialCommand; }
            private set
            {
                if (_renameCredentialCommand != value)
                {
                    _renameCredentialCommand = value;
                    this.RaisePropertyChanged("RenameCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Takes the new name as a string parameter and applies it only when the old and new names
        /// are both non-empty and differ. In every case the rename mode ends and the list is
        /// requested again.
        /// </summary>
        private void RenameCredential(object parameter)
        {
            string name = parameter as string;
            string original = this.RenamingCredential?.CredentialName;
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(original) && original != name)
            {
                DCCredential temp = this.RenamingCredential;

                // Changes the renamed item in place before the duplicate check, so a rejected
                // name stays on that object until the reload below replaces the list.
                temp.CredentialName = name;

                // When DCCredentialHelp reports a duplicate, the proxy is not called and only a
                // message box is shown.
                if (!DCCredentialHelp.FindDuplicateNameAndAuthType(temp, this.NetworkCredentials, false))
                {
                    _configProxy.EditCredential(temp);
                }
                else
                {
                    MessageBox.Show(ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWWizardCreateNetworkCredentialRenameDuplicate"), ResourceManager.GetLocalization<string>("WirelessNetworkManagement/WNWToolBarRemoveTip"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }

            this.RenamingCredential = null;
            _configProxy.GetAllCredential();
        }
        private bool CanRenameCredential(object parameter)
        {
            return (this.RenamingCredential != null);
        }
        #endregion

        #region Command -- DragDropCredentialCommand
        private DelegateCommand<DragDropParameters> _dragDropCredentialCommand;
        public DelegateCommand<DragDropParameters> DragDropCredentialCommand
        {
            get { return _dragDropCredentialCommand; }
            private set
            {
                if (_dragDropCredentialCommand != value)
                {
                    _dragDropCredentialCommand = value;
                    this.RaisePropertyChanged("DragDropCredentialCommand");
                }
            }
        }

        /// <summary>
        /// Sends the dropped credential and the drop's NewIndex to the proxy as its new position;
        /// drops whose data is not a DCCredential are ignored.
        /// </summary>
        private void DragDropCredential(DragDropParameters parameter)
        {
            DCCredential ddCredential = parameter.Data as DCCredential;

            if (ddCredential == null)
            {
                return;
            }

            int position = parameter.NewIndex;

            _configProxy.SetCredentialPosition(ddCredential.Id, ddCredential.CredentialName, position);
        }
        /// <summary>
        /// Refuses only a null parameter; the type of the dragged data is checked in
        /// DragDropCredential.
        /// </summary>
        private bool CanDragDropCredential(DragDropParameters parameter)
        {
            return (parameter != null);
        }
        #endregion

        #region INavigationAware Members
        /// <summary>
        /// Selection is cleared first. Handlers are then attached before GetOrClearData, so any
        /// collection change or proxy event raised by that first load already reaches them.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            SelectedCredential = null;

            NetworkCredentials.CollectionChanged += NetworkCredentials_CollectionChanged;

            this._configProxy.CredentialListPreClear += NetworkCredentials_PreClear;
            // Card availability and card insertion share one handler, since either change can
            // alter IsAvailable.
            this._configProxy.IsAvailbleChanged += IsCardPlugOutOrInAndAvailbleChanged;
            this._configProxy.IsCardPlugOutOrInChanged += IsCardPlugOutOrInAndAvailbleChanged;

            GetOrClearData();
        }

        /// <summary>
        /// Removes exactly the handlers that OnNavigatedTo added; otherwise each later navigation
        /// would attach them again and every event would run them more than once.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.NetworkCredentials.CollectionChanged -= NetworkCredentials_CollectionChanged;
            this._configProxy.CredentialListPreClear -= NetworkCredentials_PreClear;
            this._configProxy.IsAvailbleChanged -= IsCardPlugOutOrInAndAvailbleChanged;
            this._configProxy.IsCardPlugOutOrInChanged -= IsCardPlugOutOrInAndAvailbleChanged;
        }
        #endregion

        /// <summary>
        /// Selection saved by NetworkCredentials_PreClear for the following Reset; each PreClear
        /// overwrites it, and it is not cleared after use.
        /// </summary>
        DCCredential RecordCredential = null;

        /// <summary>
        /// Runs before the proxy clears the list, while SelectedCredential still refers to an
        /// object from the old list.
        /// </summary>
        private void NetworkCredentials_PreClear(object sender, EventArgs e)
        {
            Logging.Info("NetworkCredentials_CollectionChanged pre reset,count=" + NetworkCredentials.Count.ToString());

            RecordCredential = this.SelectedCredential;

            if (this.SelectedCredential == null)
            {
                Logging.Info("NetworkCredentials_CollectionChanged pre Reset,this.SelectedCredential==null");
            }
            else
            {
                Logging.Info("NetworkCredentials_CollectionChanged pre Reset,this.SelectedCredential!=null,credname=" + this.SelectedCredential.CredentialName);
            }
        }

        /// <summary>
        /// Only AddCredentialCommand is refreshed, because it is the one command whose check
        /// depends on IsAvailable.
        /// </summary>
        private void RaiseCommand()
        {
            this.AddCredentialCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Acts only on Reset. The saved credential is looked up by Id in the new list, and
        /// SelectedCredential becomes null if no item has that Id. For example, a saved Id of 7
        /// reselects the new item with Id 7, while a deleted credential leaves nothing selected.
        /// </summary>
        private void NetworkCredentials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                if (RecordCredential != null)
                {
                    this.SelectedCredential = this.NetworkCredentials.FirstOrDefault(p => p.Id == RecordCredential.Id);
                    Logging.Info("NetworkCredentials_CollectionChanged add,count=" + NetworkCredentials.Count.ToString());

                    if (this.SelectedCredential == null)
                    {
                        Logging.Info("NetworkCredentials_CollectionChanged add,this.SelectedCredential==null");
                    }
                    else
                    {
                        Logging.Info("NetworkCredentials_CollectionChanged add,this.SelectedCredential!=null,credname=" + this.SelectedCredential.CredentialName);
                    }
                }

                RaiseCommand();
            }
        }

        /// <summary>
        /// Loads credentials when IsAvailable holds and otherwise empties the collection locally.
        /// It then tells the view that IsAvailable may have changed and refreshes the add command's
        /// check.
        /// </summary>
        private void GetOrClearData()
        {
            if (IsAvailable == true)
            {
                _configProxy.GetAllCredential();
            }
            else
            {
                NetworkCredentials.Clear();
            }
            this.RaisePropertyChanged("IsAvailable");
            RaiseCommand();
        }

        private void IsCardPlugOutOrInAndAvailbleChanged(object sender, EventArgs e)
        {
            GetOrClearData();
        }
    }
}
