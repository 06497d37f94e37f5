/*
 * The main window shows one list entry per watcher and passes the user's commands on to a
 * WatcherThread, which runs the watchers and reports back through events. Ribbon buttons, tray
 * context menu items and the Delete key run RelayCommands. These collect watcher IDs from the list
 * and ask the thread to pause, continue or remove them. The list changes only when the thread
 * raises Added, Removed or StateChanged. The thread is given this window's Dispatcher, and
 * AddWatcherEntry uses VerifyAccess to check that it runs on the UI thread. Closing or minimizing
 * only hides the window; the exit command tears the thread down and then shuts the application
 * down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fluent;
using NLog;

namespace FileWatcher {
	public partial class MainWindow : RibbonWindow {
		private static Logger Log = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Created in InitializeObjects, and stopped, joined and disposed only in DisposeObjects,
		/// which runs on the exit path.
		/// </summary>
		private WatcherThread watcherThread;
		/// <summary>
		/// Maps each watcher ID to its ListBoxItem. Every add and remove updates this map and
		/// WatcherEntries.Items together, so a lookup by ID finds the item shown in the list.
		/// </summary>
		private IDictionary<WatcherID, ListBoxItem> watcherWidgets = new Dictionary<WatcherID, ListBoxItem>();
		/// <summary>
		/// Running count of selected items, kept from the added and removed counts of each
		/// SelectionChanged event rather than read from SelectedItems.
		/// </summary>
		private int selectedItemsCount;
		
		public MainWindow()
		{
			// The order matters: named controls must exist before events and commands are
			// attached, SubscribeEvents needs watcherThread to exist, and the thread starts only
			// once its events are subscribed, so that no restored entry is missed.
			InitializeComponent();
			InitializeObjects();
			SubscribeEvents();
			InitializeCommands();
			watcherThread.Start();
		}
		
		public void BringOnTop()
		{
			// ShowWindow comes first because the window may be hidden in the tray.
			ShowWindow();
			Activate();
		}
		
		/// <summary>
		/// The commands below stay null until InitializeCommands creates them and binds them to the
		/// ribbon, backstage, tray menu and keyboard.
		/// </summary>
		private RelayCommand ExitCommand { get; set; }
		
		private RelayCommand AddWatcherCommand { get; set; }
		
		private RelayCommand RemoveSelectedItemsCommand { get; set; }
		
		private RelayCommand PauseSelectedItemsCommand { get; set; }
		
		private RelayCommand ContinueSelectedItemsCommand { get; set; }
		
		private RelayCommand PauseAllItemsCommand { get; set; }
		
		private RelayCommand ContinueAllItemsCommand { get; set; }
		
		private RelayCommand ShowWindowCommand { get; set; }
		
		/// <summary>
		/// The label is Target joined to Filter with Path.Combine; for example, "C:\Logs" and
		/// "*.txt" give "C:\Logs\*.txt". The Paused flag chooses the first state mark, and each
		/// configured action is added with null as its second argument.
		/// </summary>
		private static WatcherEntryInfo MakeWatcherEntryControl(WatcherID id, ConfigWatcherEntry config)
		{
			var res = new WatcherEntryInfo(id);
			res.WatchpointControl.Content = System.IO.Path.Combine(config.Target, config.Filter);
			if (config.Paused)
				res.MarkPaused();
			else
				res.MarkRunning();
			foreach (var action in config.Actions)
				res.AddAction(action.Action, null);

			return res;
		}
		
		/// <summary>
		/// Any item that is not a ListBoxItem holding a WatcherEntryInfo is logged and skipped, so
		/// the result can be shorter than the input. An empty collection gives an empty list.
		/// </summary>
		private static List<WatcherID> GetIDs(IList selectedItems)
		{
			var ids = new List<WatcherID>(selectedItems.Count);
			
			foreach (var itemObj in selectedItems) {
				var item = itemObj as ListBoxItem;
				if (item == null) {
					Log.Error("WatcherEntries contains selected item which is not ListBoxItem");
					continue;
				}
				var info = item.Content as WatcherEntryInfo;
				if (info == null) {
					Log.Error("WatcherEntries contains selected item which does not include WatcherEntryInfo");
					continue;
				}
				ids.Add(info.Id);
			}
			
			return ids;
		}

		#region Constructor parts
		private void InitializeObjects()
		{
			watcherThread = new WatcherThread(Dispatcher);
		}
		
		/// <summary>
		/// Stop only asks the thread to end. Join then waits with no limit, so shutdown blocks
		/// until the thread has exited, and only then is it disposed.
		/// </summary>
		private void DisposeObjects()
		{
			watcherThread.Stop();
			watcherThread.Join(); // No timeout
			watcherThread.Dispose();
		}
		
		private void SubscribeEvents()
		{
			// Our events
			BackstageAddingPage.WatcherAdded += WatcherAdded;
			RemovalDialog.DecisionMade += RemovalDecisionMade;
			
			// Watcher thread
			watcherThread.Error += OnError;
			watcherThread.Added += OnAdded;
			watcherThread.Removed += OnRemoved;
			watcherThread.StateChanged += OnStateChanged;
			
			// Backstage
			BackstageSettingsPage.ResetSettings += OnResetSettings;
			BackstageSettingsPage.SettingsApplied += OnSettingsApplied;
			BackstageSettingsPage.SettingsCanceled += OnSettingsCancelled;
		}
		
		private void UnsubscribeEvents()
		{
			// Our events
			BackstageAddingPage.WatcherAdded -= WatcherAdded;
			RemovalDialog.DecisionMade -= RemovalDecisionMade;
			
			// Watcher thread
			watcherThread.Error -= OnError;
			watcherThread.Added -= OnAdded;
			watcherThread.Removed -= OnRemoved;
			watcherThread.StateChanged -= OnStateChanged;
			
			// Backstage
			BackstageSettingsPage.ResetSettings -= OnResetSettings;
		}
		
		private void InitializeCommands()
		{
			// Our commands
			ExitCommand = new RelayCommand(Shutdown);
			AddWatcherCommand = new RelayCommand(AddWatcher);
			RemoveSelectedItemsCommand = new RelayCommand(RemoveSelectedItemsUnconfirmed);
			PauseSelectedItemsCommand = new RelayCommand(PauseSelectedItems);
			ContinueSelectedItemsCommand = new RelayCommand(ContinueSelectedItems);
			PauseAllItemsCommand = new RelayCommand(PauseAllItems);
			ContinueAllItemsCommand = new RelayCommand(ContinueAllItems);
			ShowWindowCommand = new RelayCommand(ShowWindow);
			
			// Linking buttons
			BackstageExitItem.Command = ExitCommand;
			RibbonAddButton.Command = AddWatcherCommand;
			RibbonRemoveButton.Command = RemoveSelectedItemsCommand;
			RibbonPauseButton.Command = PauseSelectedItemsCommand;
			RibbonContinueButton.Command = ContinueSelectedItemsCommand;
			
			// Linking context menu
			ContextMenuExit.Command = ExitCommand;
			ContextMenuPauseAll.Command = PauseAllItemsCommand;
			ContextMenuContinueAll.Command = ContinueAllItemsCommand;
			// A double click on the tray icon brings the hidden window back.
			ContextMenuControl.DoubleClickCommand = ShowWindowCommand;
			
			// Key bindings
			InputBindings.Add(new KeyBinding(RemoveSelectedItemsCommand, Key.Delete, ModifierKeys.None));
		}
		#endregion

		#region Adding watcher
		/// <summary>
		/// MainWindow subscribes on <see cref="BackstageAddingPage.WatcherAdded"/>
		/// event and passes the data to the watcher thread.
		/// </summary>
		private void WatcherAdded(object sender, WatcherAddedEventArgs args)
		{
			// The result goes to the adding page first. The backstage closes only on success, so
			// after a failure the page stays open with its message.
			Action<WatcherID, bool, string> callback = (id, success, errorMessage) => {
				args.Callback(id, success, errorMessage);
				if (!success) return;
				RibbonBackstage.IsOpen = false;
			};
			// No list entry is made here; it appears only when the thread raises Added.
			watcherThread.Add(args.Config, callback);
		}
		#endregion

		#region Watcher UI operations
		private void AddWatcherEntry(WatcherID id, ConfigWatcherEntry config)
		{
			// VerifyAccess throws InvalidOperationException when the caller is not on this
			// window's dispatcher thread.
			Dispatcher.VerifyAccess();
			// A repeated ID throws instead of replacing the old entry, so one ID never has two
			// items.
			if (watcherWidgets.ContainsKey(id))
				throw new ArgumentException("Duplicating watcher ID added into MainWindow", "id");
			var content = MakeWatcherEntryControl(id, config);
			var entry = new ListBoxItem() { Content = content, Style = FindResource("MainWindowItem") as System.Windows.Style };
			watcherWidgets.Add(id, entry);
			WatcherEntries.Items.Add(entry);
		}
		
		/// <summary>
		/// Removes a watcher item from the list by its ID.
		/// </summary>
		private void RemoveWatcherEntry(WatcherID id)
		{
			ListBoxItem entry;
			
			// An unknown ID is logged and ignored rather than thrown.
			if (!watcherWidgets.TryGetValue(id, out entry)) {
				Log.Error("Removal of non-existent watcher entry {0}", id);
				return;
			}
			
			watcherWidgets.Remove(id);
			WatcherEntries.Items.Remove(entry);
		}
		
		private void PauseWatcherEntry(WatcherID id)
		{
			ListBoxItem entry;
			
			if (!watcherWidgets.TryGetValue(id, out entry)) {
				Log.Error("Pause of non-existent watcher entry {0}", id);
				return;
			}
			
			var info = entry.Content as WatcherEntryInfo;
			info.MarkPaused();
		}
		
		private void ContinueWatcherEntry(WatcherID id)
		{
			ListBoxItem entry;
			
			if (!watcherWidgets.TryGetValue(id, out entry)) {
				Log.Error("Continuing of non-existent watcher entry {0}", id);
				return;
			}
			
			var info = entry.Content as WatcherEntryInfo;
			info.MarkRunning();
		}
		#endregion

		#region Commands and associated events
		private void AddWatcher()
		{
			RibbonBackstage.IsOpen = true;
			RibbonBackstageAddPage.IsSelected = true;
		}
		
		/// <summary>
		/// Disables the main grid and shows the dialog overlay; the actual removal waits for
		/// RemovalDecisionMade.
		/// </summary>
		private void RemoveSelectedItemsUnconfirmed()
		{
			MainGrid.IsEnabled = false;
			RemovalDialogGrid.Visibility = Visibility.Visible;
		}
		
		private void RemoveSelectedItemsConfirmed()
		{
			// The IDs only go to the thread as requests; each item leaves the list when the thread
			// raises Removed for it.
			var selectedUIItems = WatcherEntries.SelectedItems;
			var watchersToRemove = GetIDs(selectedUIItems);
			foreach (var id in watchersToRemove)
				watcherThread.Remove(id);
		}

		/// <summary>
		/// Marks in the list change only later, when the thread raises StateChanged for each ID.
		/// </summary>
		private void PauseSelectedItems()
		{
			var selectedUIItems = WatcherEntries.SelectedItems;
			var watchersToStop = GetIDs(selectedUIItems);
			foreach (var id in watchersToStop)
				watcherThread.Pause(id);
		}
		
		private void ContinueSelectedItems()
		{
			var selectedUIItems = WatcherEntries.SelectedItems;
			var watchersToContinue = GetIDs(selectedUIItems);
			foreach (var id in watchersToContinue)
				watcherThread.Continue(id);
		}
		
		private void PauseAllItems()
		{
			// Uses every displayed item, whatever is selected.
			var displayedUIItems = WatcherEntries.Items;
			var watchersToStop = GetIDs(displayedUIItems);
			foreach (var id in watchersToStop)
				watcherThread.Pause(id);
		}
		
		private void ContinueAllItems()
		{
			var displayedUIItems = WatcherEntries.Items;
			var watchersToContinue = GetIDs(displayedUIItems);
			foreach (var id in watchersToContinue)
				watcherThread.Continue(id);
		}
		
		private void RemovalDecisionMade(object sender, ConfirmationEventArgs e)
		{
			// The dialog is hidden and the grid enabled again whether or not the user approved.
			RemovalDialogGrid.Visibility = Visibility.Hidden;
			MainGrid.IsEnabled = true;
			if (e.Approved)
				RemoveSelectedItemsConfirmed();
		}
		
		private void ShowWindow()
		{
			// Show alone leaves a minimized window minimized, so the state is set back to Normal.
			Show();
			if (WindowState == WindowState.Minimized)
				WindowState = WindowState.Normal;
		}
		
		private void ShutdownCleanup()
		{
			// Handlers are detached before the thread stops, so events it raises while stopping no
			// longer reach the window.
			UnsubscribeEvents();
			DisposeObjects();
		}

		private void Shutdown()
		{
			ShutdownCleanup();
			// Needed because closing the window only hides it; this is the only call here that
			// ends the application.
			Application.Current.Shutdown();
		}
		#endregion

		#region Watcher thread events
		private void ReportError(WatcherID id, string message)
		{
			ListBoxItem entry;
			// Used only to format the log text.
			var culture = System.Globalization.CultureInfo.InvariantCulture;
			
			if (!watcherWidgets.TryGetValue(id, out entry)) {
				Log.Error(string.Format(culture, "Error reported for non-existent watcher GUI entry {0}", id));
				return;
			}
			
			var info = entry.Content as WatcherEntryInfo;
			info.ReportError(message);
		}
		
		private void OnError(object sender, WatcherErrorEventArgs e)
		{
			ReportError(e.Id, e.ErrorMessage);
		}
		
		private void OnAdded(object sender, AddedEventArgs e)
		{
			AddWatcherEntry(e.Id, e.Config);
		}
		
		private void OnRemoved(object sender, RemovedEventArgs e)
		{
			RemoveWatcherEntry(e.Id);
		}
		
		// Pause / continue
		private void OnStateChanged(object sender, StateChangedEventArgs e)
		{
			// True gives the paused mark; false gives the running mark.
			if (e.Paused)
				PauseWatcherEntry(e.Id);
			else
				ContinueWatcherEntry(e.Id);
		}
		#endregion

		#region Settings page
		private void OnResetSettings(object sender, EventArgs e)
		{
			// Loads the thread's current scheduler configuration into the settings page, replacing
			// what the page holds.
			BackstageSettingsPage.Configuration = watcherThread.SchedulerConfiguration;
		}
		
		/// <summary>
		/// Settings are applied, save them in watcher thread.
		/// </summary>
		private void OnSettingsApplied(object sender, SettingsAppliedEventArgs e)
		{
			// The thread keeps the new configuration, and the backstage closes.
			watcherThread.SchedulerConfiguration = e.Config;
			RibbonBackstage.IsOpen = false;
		}

		private void OnSettingsCancelled(object sender, EventArgs e)
		{
			RibbonBackstage.IsOpen = false;
		}
		#endregion
		
		#region GUI events
		void WatcherEntries_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Example: with 2 selected, a click that selects one new item and deselects both old
			// ones gives 2 - 2 + 1 = 1.
			int added = e.AddedItems.Count;
			int removed = e.RemovedItems.Count;
			
			selectedItemsCount -= removed;
			selectedItemsCount += added;
			
			// The count is clamped at zero so the visibility check below stays meaningful.
			if (selectedItemsCount < 0) {
				Log.Error("Selected items count became less than 0");
				selectedItemsCount = 0;
			}
			
			// Avoid selecting watcher tab group if less than one watcher selected
			if (selectedItemsCount > 0) {
				taskTabGroup.Visibility = Visibility.Visible;
			} else {
				taskTabGroup.Visibility = Visibility.Collapsed;
			}
		}
		
		/// <summary>
		/// If user minimizes window, hide it.
		/// </summary>
		void MainApp_StateChanged(object sender, EventArgs e)
		{
			// The hidden window drops off the taskbar and comes back through ShowWindowCommand
			// from the tray.
			if (WindowState == WindowState.Minimized)
				Hide();
		}

		/// <summary>
		/// Cancel closing, hide window instead.
		/// </summary>
		void MainApp_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps the app and its watcher thread running; only the exit command ends
			// it.
			e.Cancel = true;
			Hide();
		}
		#endregion
	}
}
