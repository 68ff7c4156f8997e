/*
 * Builds the main window's menus, tabs, calendars, detail panes, dialogs and timers, and wires
 * their events to form handlers.
 */
namespace Life_Balance
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.IO;

	using RenreVo;

	using Controls;

	public partial class LBForm : System.Windows.Forms.Form, IStorableObject
	{
		/// <summary>
		/// Layout stays suspended until all controls are added; autosave starts enabled at 300000
		/// ms, five minutes.
		/// </summary>
		private void InitializeComponent() {
	this.components = new System.ComponentModel.Container();
	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LBForm));
	this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
	this.fileMenu = new System.Windows.Forms.MenuItem();
	this.newItem = new System.Windows.Forms.MenuItem();
	this.sampleDataItem = new System.Windows.Forms.MenuItem();
	this.openItem = new System.Windows.Forms.MenuItem();
	this.closeItem = new System.Windows.Forms.MenuItem();
	this.menuItem8 = new System.Windows.Forms.MenuItem();
	this.insertExchangeItem = new System.Windows.Forms.MenuItem();
	this.exportItem = new System.Windows.Forms.MenuItem();
	this.menuItem1 = new System.Windows.Forms.MenuItem();
	this.saveItem = new System.Windows.Forms.MenuItem();
	this.saveAsItem = new System.Windows.Forms.MenuItem();
	this.menuItem12 = new System.Windows.Forms.MenuItem();
	this.pageSetupItem = new System.Windows.Forms.MenuItem();
	this.outlineSetupItem = new System.Windows.Forms.MenuItem();
	this.todoSetupItem = new System.Windows.Forms.MenuItem();
	this.accomplishmentsSetupItem = new System.Windows.Forms.MenuItem();
	this.monthSetupItem = new System.Windows.Forms.MenuItem();
	this.weekSetupItem = new System.Windows.Forms.MenuItem();
	this.daySetupItem = new System.Windows.Forms.MenuItem();
	this.printPreviewItem = new System.Windows.Forms.MenuItem();
	this.outlinePreviewItem = new System.Windows.Forms.MenuItem();
	this.toDoListPreviewItem = new System.Windows.Forms.MenuItem();
	this.accomplishmentsPreviewItem = new System.Windows.Forms.MenuItem();
	this.monthPreviewItem = new System.Windows.Forms.MenuItem();
	this.weekPreviewItem = new System.Windows.Forms.MenuItem();
	this.dayPreviewItem = new System.Windows.Forms.MenuItem();
	this.printItem = new System.Windows.Forms.MenuItem();
	this.printOutlineItem = new System.Windows.Forms.MenuItem();
	this.printToDoListItem = new System.Windows.Forms.MenuItem();
	this.printAccomplishmentsItem = new System.Windows.Forms.MenuItem();
	this.printMonthItem = new System.Windows.Forms.MenuItem();
	this.printWeekItem = new System.Windows.Forms.MenuItem();
	this.printDayItem = new System.Windows.Forms.MenuItem();
	this.menuItem2 = new System.Windows.Forms.MenuItem();
	this.exitItem = new System.Windows.Forms.MenuItem();
	this.editMenu = new System.Windows.Forms.MenuItem();
	this.undoMenuItem = new System.Windows.Forms.MenuItem();
	this.redoMenuItem = new System.Windows.Forms.MenuItem();
	this.menuItem19 = new System.Windows.Forms.MenuItem();
	this.cutItem = new System.Windows.Forms.MenuItem();
	this.copyItem = new System.Windows.Forms.MenuItem();
	this.pasteItem = new System.Windows.Forms.MenuItem();
	this.clearItem = new System.Windows.Forms.MenuItem();
	this.menuItem27 = new System.Windows.Forms.MenuItem();
	this.allItem = new System.Windows.Forms.MenuItem();
	this.menuItem25 = new System.Windows.Forms.MenuItem();
	this.duplicateItem = new System.Windows.Forms.MenuItem();
	this.deleteItem = new System.Windows.Forms.MenuItem();
	this.menuItem29 = new System.Windows.Forms.MenuItem();
	this.taskItem = new System.Windows.Forms.MenuItem();
	this.subtaskItem = new System.Windows.Forms.MenuItem();
	this.menuItem4 = new System.Windows.Forms.MenuItem();
	this.findItem = new System.Windows.Forms.MenuItem();
	this.findAgainItem = new System.Windows.Forms.MenuItem();
	this.menuItem32 = new System.Windows.Forms.MenuItem();
	this.preferencesItem = new System.Windows.Forms.MenuItem();
	this.iPhoneSyncSettingsItem = new System.Windows.Forms.MenuItem();
	this.taskMenu = new System.Windows.Forms.MenuItem();
	this.CollapseAll = new System.Windows.Forms.MenuItem();
	this.ExpandAll = new System.Windows.Forms.MenuItem();
	this.collapseItem = new System.Windows.Forms.MenuItem();
	this.expandItem = new System.Windows.Forms.MenuItem();
	this.menuItem38 = new System.Windows.Forms.MenuItem();
	this.selectPreviousItem = new System.Windows.Forms.MenuItem();
	this.selectNextItem = new System.Windows.Forms.MenuItem();
	this.menuItem6 = new System.Windows.Forms.MenuItem();
	this.moveUpMenuItem = new System.Windows.Forms.MenuItem();
	this.moveDownMenuItem = new System.Windows.Forms.MenuItem();
	this.moveLeftMenuItem = new System.Windows.Forms.MenuItem();
	this.moveRightMenuItem = new System.Windows.Forms.MenuItem();
	this.menuItem13 = new System.Windows.Forms.MenuItem();
	this.completeMenuItem = new System.Windows.Forms.MenuItem();
	this.catchUpMenuItem = new System.Windows.Forms.MenuItem();
	this.skipMenuItem = new System.Windows.Forms.MenuItem();
	this.postponeMenuItem = new System.Windows.Forms.MenuItem();
	this.menuItem9 = new System.Windows.Forms.MenuItem();
	this.purgeItem = new System.Windows.Forms.MenuItem();
	this.resetItem = new System.Windows.Forms.MenuItem();
	this.hotSyncMenu = new System.Windows.Forms.MenuItem();
	this.installPalmSoftwareMenuItem = new System.Windows.Forms.MenuItem();
	this.menuItem5 = new System.Windows.Forms.MenuItem();
	this.windowMenu = new System.Windows.Forms.MenuItem();
	this.cascadeItem = new System.Windows.Forms.MenuItem();
	this.restoreItem = new System.Windows.Forms.MenuItem();
	this.menuItem43 = new System.Windows.Forms.MenuItem();
	this.helpMenu = new System.Windows.Forms.MenuItem();
	this.helpItem = new System.Windows.Forms.MenuItem();
	this.menuItem47 = new System.Windows.Forms.MenuItem();
	this.meadowItem = new System.Windows.Forms.MenuItem();
	this.userForumsItem = new System.Windows.Forms.MenuItem();
	this.buyNowItem = new System.Windows.Forms.MenuItem();
	this.menuItem50 = new System.Windows.Forms.MenuItem();
	this.licenseItem = new System.Windows.Forms.MenuItem();
	this.aboutItem = new System.Windows.Forms.MenuItem();
	this.debugMenu = new System.Windows.Forms.MenuItem();
	this.testConduit = new System.Windows.Forms.MenuItem();
	this.TabsControl = new System.Windows.Forms.TabControl();
	this.OutlineTab = new System.Windows.Forms.TabPage();
	this.outlinePanel = new System.Windows.Forms.Panel();
	this.outlineScrollBar = new System.Windows.Forms.VScrollBar();
	this.Outline = new Outline();
	this.subtaskBtn = new System.Windows.Forms.Button();
	this.taskBtn = new System.Windows.Forms.Button();
	this.ToDoTab = new System.Windows.Forms.TabPage();
	this.placePopup = new PlacePopup();
	this.toDoPanel = new System.Windows.Forms.Panel();
	this.toDoScrollBar = new System.Windows.Forms.VScrollBar();
	this.ToDoList = new WishList();
	this.updateBtn = new System.Windows.Forms.Button();
	this.closedPlacesCheck = new System.Windows.Forms.CheckBox();
	this.placeLabel = new System.Windows.Forms.Label();
	this.lockCheck = new System.Windows.Forms.CheckBox();
	this.imageList1 = new System.Windows.Forms.ImageList(this.components);
	this.Places = new System.Windows.Forms.TabPage();
	this.placesView = new System.Windows.Forms.ListView();
	this.dummyHeader = new System.Windows.Forms.ColumnHeader();
	this.newPlaceBtn = new System.Windows.Forms.Button();
	this.Balance = new System.Windows.Forms.TabPage();
	this.sliceLabel = new System.Windows.Forms.Label();
	this.actualPieChart = new ActualPieChart();
	this.desiredPieChart = new DesiredPieChart();
	this.accomplishmentsPanel = new System.Windows.Forms.Panel();
	this.accomplishmentsScrollBar = new System.Windows.Forms.VScrollBar();
	this.Accomplishments = new WishList();
	this.actualLabel = new System.Windows.Forms.Label();
	this.desiredLabel = new System.Windows.Forms.Label();
	this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
	this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
	this.mainPanel = new System.Windows.Forms.Panel();
	this.mainSplitter = new System.Windows.Forms.Splitter();
	this.rightPanel = new System.Windows.Forms.Panel();
	this.rightSplitter = new System.Windows.Forms.Splitter();
	this.bottomRightPanel = new System.Windows.Forms.Panel();
	this.calendarTabs = new System.Windows.Forms.TabControl();
	this.monthPage = new System.Windows.Forms.TabPage();
	this.monthYearPicker = new System.Windows.Forms.HScrollBar();
	this.monthTodayBtn = new System.Windows.Forms.Button();
	this.monthYearLabel = new System.Windows.Forms.Label();
	this.monthView = new MonthView();
	this.weekPage = new System.Windows.Forms.TabPage();
	this.weekPicker = new System.Windows.Forms.HScrollBar();
	this.weekTodayBtn = new System.Windows.Forms.Button();
	this.weekLabel = new System.Windows.Forms.Label();
	this.weekView = new WeekView();
	this.dayPage = new System.Windows.Forms.TabPage();
	this.panel1 = new System.Windows.Forms.Panel();
	this.dayAppointmentList = new AppointmentList();
	this.dayPicker = new System.Windows.Forms.HScrollBar();
	this.dayTodayBtn = new System.Windows.Forms.Button();
	this.dayLabel = new System.Windows.Forms.Label();
	this.topRightPanel = new System.Windows.Forms.Panel();
	this.taskDetails = new Life_Balance.Controls.TaskDetails();
	this.placeDetails = new Life_Balance.Controls.PlaceDetails();
	this.appointmentDetails = new AppointmentDetails();
	this.printDialog = new System.Windows.Forms.PrintDialog();
	this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
	this.printDocument = new System.Drawing.Printing.PrintDocument();
	this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
	this.dragImage = new LBForm.DragImage();
	this.placesTimer = new System.Windows.Forms.Timer(this.components);
	this.lbHelpProvider = new System.Windows.Forms.HelpProvider();
	this.toolTips = new System.Windows.Forms.ToolTip(this.components);
	this.midnightTimer = new System.Windows.Forms.Timer(this.components);
	this.autoUpdateTimer = new System.Windows.Forms.Timer(this.components);
	this.insertFileDialog = new System.Windows.Forms.OpenFileDialog();
	this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
	this.autoSaveTimer = new System.Windows.Forms.Timer(this.components);
	this.TabsControl.SuspendLayout();
	this.OutlineTab.SuspendLayout();
	this.outlinePanel.SuspendLayout();
	this.ToDoTab.SuspendLayout();
	this.toDoPanel.SuspendLayout();
	this.Places.SuspendLayout();
	this.Balance.SuspendLayout();
	this.accomplishmentsPanel.SuspendLayout();
	this.mainPanel.SuspendLayout();
	this.rightPanel.SuspendLayout();
	this.bottomRightPanel.SuspendLayout();
	this.calendarTabs.SuspendLayout();
	this.monthPage.SuspendLayout();
	this.weekPage.SuspendLayout();
	this.dayPage.SuspendLayout();
	this.panel1.SuspendLayout();
	this.topRightPanel.SuspendLayout();
	this.SuspendLayout();
	//
	// mainMenu1
	//
	this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.fileMenu,
			this.editMenu,
			this.taskMenu,
			this.hotSyncMenu,
			this.windowMenu,
			this.helpMenu,
			this.debugMenu});
	//
	// fileMenu
	//
	this.fileMenu.Index = 0;
	this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.newItem,
			this.sampleDataItem,
			this.openItem,
			this.closeItem,
			this.menuItem8,
			this.insertExchangeItem,
			this.exportItem,
			this.menuItem1,
			this.saveItem,
			this.saveAsItem,
			this.menuItem12,
			this.pageSetupItem,
			this.printPreviewItem,
			this.printItem,
			this.menuItem2,
			this.exitItem});
	this.fileMenu.Text = "&File";
	this.fileMenu.Popup += new System.EventHandler(this.fileMenu_Popup);
	//
	// newItem
	//
	this.newItem.Index = 0;
	this.newItem.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftN;
	this.newItem.Text = "&New";
	this.newItem.Click += new System.EventHandler(this.newItem_Click);
	//
	// sampleDataItem
	//
	this.sampleDataItem.Index = 1;
	this.sampleDataItem.Text = "New Sample &Data";
	this.sampleDataItem.Click += new System.EventHandler(this.sampleDataItem_Click);
	//
	// openItem
	//
	this.openItem.Index = 2;
	this.openItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
	this.openItem.Text = "&Open...";
	this.openItem.Click += new System.EventHandler(this.openItem_Click);
	//
	// closeItem
	//
	this.closeItem.Index = 3;
	this.closeItem.Text = "&Close";
	this.closeItem.Click += new System.EventHandler(this.closeItem_Click);
	//
	// menuItem8
	//
	this.menuItem8.Index = 4;
	this.menuItem8.Text = "-";
	//
	// insertExchangeItem
	//
	this.insertExchangeItem.Index = 5;
	this.insertExchangeItem.Text = "&Insert Exchange File...";
	this.insertExchangeItem.Click += new System.EventHandler(this.insertExchangeItem_Click);
	//
	// exportItem
	//
	this.exportItem.Index = 6;
	this.exportItem.Text = "&Export Exchange File...";
	this.exportItem.Click += new System.EventHandler(this.exportItem_Click);
	//
	// menuItem1
	//
	this.menuItem1.Index = 7;
	this.menuItem1.Text = "-";
	//
	// saveItem
	//
	this.saveItem.Enabled = false;
	this.saveItem.Index = 8;
	this.saveItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
	this.saveItem.Text = "&Save";
	this.saveItem.Click += new System.EventHandler(this.saveItem_Click);
	//
	// saveAsItem
	//
	this.saveAsItem.Index = 9;
	this.saveAsItem.Text = "Save &As...";
	this.saveAsItem.Click += new System.EventHandler(this.saveAsItem_Click);
	//
	// menuItem12
	//
	this.menuItem12.Index = 10;
	this.menuItem12.Text = "-";
	//
	// pageSetupItem
	//
	this.pageSetupItem.Index = 11;
	this.pageSetupItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.outlineSetupItem,
			this.todoSetupItem,
			this.accomplishmentsSetupItem,
			this.monthSetupItem,
			this.weekSetupItem,
			this.daySetupItem});
	this.pageSetupItem.Text = "Page Set&up";
	//
	// outlineSetupItem
	//
	this.outlineSetupItem.Index = 0;
	this.outlineSetupItem.Text = "&Outline...";
	this.outlineSetupItem.Click += new System.EventHandler(this.outlineSetupItem_Click);
	//
	// todoSetupItem
	//
	this.todoSetupItem.Index = 1;
	this.todoSetupItem.Text = "&To Do List...";
	this.todoSetupItem.Click += new System.EventHandler(this.todoSetupItem_Click);
	//
	// accomplishmentsSetupItem
	//
	this.accomplishmentsSetupItem.Index = 2;
	this.accomplishmentsSetupItem.Text = "&Accomplishments...";
	this.accomplishmentsSetupItem.Click += new System.EventHandler(this.accomplishmentsSetupItem_Click);
	//
	// monthSetupItem
	//
	this.monthSetupItem.Index = 3;
	this.monthSetupItem.Text = "&Month...";
	this.monthSetupItem.Click += new System.EventHandler(this.monthSetupItem_Click);
	//
	// weekSetupItem
	//
	this.weekSetupItem.Index = 4;
	this.weekSetupItem.Text = "&Week...";
	this.weekSetupItem.Click += new System.EventHandler(this.weekSetupItem_Click);
	//
	// daySetupItem
	//
	this.daySetupItem.Index = 5;
	this.daySetupItem.Text = "&Day...";
	this.daySetupItem.Click += new System.EventHandler(this.daySetupItem_Click);
	//
	// printPreviewItem
	//
	this.printPreviewItem.Index = 12;
	this.printPreviewItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.outlinePreviewItem,
			this.toDoListPreviewItem,
			this.accomplishmentsPreviewItem,
			this.monthPreviewItem,
			this.weekPreviewItem,
			this.dayPreviewItem});
	this.printPreviewItem.Text = "Print Pre&view";
	//
	// outlinePreviewItem
	//
	this.outlinePreviewItem.Index = 0;
	this.outlinePreviewItem.Text = "&Outline...";
	this.outlinePreviewItem.Click += new System.EventHandler(this.outlinePreviewItem_Click);
	//
	// toDoListPreviewItem
	//
	this.toDoListPreviewItem.Index = 1;
	this.toDoListPreviewItem.Text = "&To Do List...";
	this.toDoListPreviewItem.Click += new System.EventHandler(this.toDoListPreviewItem_Click);
	//
	// accomplishmentsPreviewItem
	//
	this.accomplishmentsPreviewItem.Index = 2;
	this.accomplishmentsPreviewItem.Text = "&Accomplishments...";
	this.accomplishmentsPreviewItem.Click += new System.EventHandler(this.accomplishmentsPreviewItem_Click);
	//
	// monthPreviewItem
	//
	this.monthPreviewItem.Index = 3;
	this.monthPreviewItem.Text = "&Month...";
	this.monthPreviewItem.Click += new System.EventHandler(this.monthPreviewItem_Click);
	//
	// weekPreviewItem
	//
	this.weekPreviewItem.Index = 4;
	this.weekPreviewItem.Text = "&Week...";
	this.weekPreviewItem.Click += new System.EventHandler(this.weekPreviewItem_Click);
	//
	// dayPreviewItem
	//
	this.dayPreviewItem.Index = 5;
	this.dayPreviewItem.Text = "&Day...";
	this.dayPreviewItem.Click += new System.EventHandler(this.dayPreviewItem_Click);
	//
	// printItem
	//
	this.printItem.Index = 13;
	this.printItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.printOutlineItem,
			this.printToDoListItem,
			this.printAccomplishmentsItem,
			this.printMonthItem,
			this.printWeekItem,
			this.printDayItem});
	this.printItem.Text = "&Print";
	//
	// printOutlineItem
	//
	this.printOutlineItem.Index = 0;
	this.printOutlineItem.Text = "&Outline...";
	this.printOutlineItem.Click += new System.EventHandler(this.printOutlineItem_Click);
	//
	// printToDoListItem
	//
	this.printToDoListItem.Index = 1;
	this.printToDoListItem.Text = "&To Do List...";
	this.printToDoListItem.Click += new System.EventHandler(this.printToDoListItem_Click);
	//
	// printAccomplishmentsItem
	//
	this.printAccomplishmentsItem.Index = 2;
	this.printAccomplishmentsItem.Text = "&Accomplishments...";
	this.printAccomplishmentsItem.Click += new System.EventHandler(this.printAccomplishmentsItem_Click);
	//
	// printMonthItem
	//
	this.printMonthItem.Index = 3;
	this.printMonthItem.Text = "&Month...";
	this.printMonthItem.Click += new System.EventHandler(this.printMonthItem_Click);
	//
	// printWeekItem
	//
	this.printWeekItem.Index = 4;
	this.printWeekItem.Text = "&Week...";
	this.printWeekItem.Click += new System.EventHandler(this.printWeekItem_Click);
	//
	// printDayItem
	//
	this.printDayItem.Index = 5;
	this.printDayItem.Text = "&Day...";
	this.printDayItem.Click += new System.EventHandler(this.printDayItem_Click);
	//
	// menuItem2
	//
	this.menuItem2.Index = 14;
	this.menuItem2.Text = "-";
	//
	// exitItem
	//
	this.exitItem.Index = 15;
	this.exitItem.Text = "E&xit";
	this.exitItem.Click += new System.EventHandler(this.exitItem_Click);
	//
	// editMenu
	//
	this.editMenu.Index = 1;
	this.editMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.undoMenuItem,
			this.redoMenuItem,
			this.menuItem19,
			this.cutItem,
			this.copyItem,
			this.pasteItem,
			this.clearItem,
			this.menuItem27,
			this.allItem,
			this.menuItem25,
			this.duplicateItem,
			this.deleteItem,
			this.menuItem29,
			this.taskItem,
			this.subtaskItem,
			this.menuItem4,
			this.findItem,
			this.findAgainItem,
			this.menuItem32,
			this.preferencesItem,
			this.iPhoneSyncSettingsItem});
	this.editMenu.Text = "&Edit";
	this.editMenu.Popup += new System.EventHandler(this.editMenu_Popup);
	//
	// undoMenuItem
	//
	this.undoMenuItem.Enabled = false;
	this.undoMenuItem.Index = 0;
	this.undoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
	this.undoMenuItem.Text = "&Undo";
	this.undoMenuItem.Click += new System.EventHandler(this.undoMenuItem_Click);
	//
	// redoMenuItem
	//
	this.redoMenuItem.Enabled = false;
	this.redoMenuItem.Index = 1;
	this.redoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
	this.redoMenuItem.Text = "&Redo";
	this.redoMenuItem.Click += new System.EventHandler(this.redoMenuItem_Click);
	//
	// menuItem19
	//
	this.menuItem19.Index = 2;
	this.menuItem19.Text = "-";
	//
	// cutItem
	//
	this.cutItem.Enabled = false;
	this.cutItem.Index = 3;
	this.cutItem.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
	this.cutItem.Text = "Cu&t";
	this.cutItem.Click += new System.EventHandler(this.cutItem_Click);
	//
	// copyItem
	//
	this.copyItem.Enabled = false;
	this.copyItem.Index = 4;
	this.copyItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
	this.copyItem.Text = "&Copy";
	this.copyItem.Click += new System.EventHandler(this.copyItem_Click);
	//
	// pasteItem
	//
	this.pasteItem.Enabled = false;
	this.pasteItem.Index = 5;
	this.pasteItem.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
	this.pasteItem.Text = "&Paste";
	this.pasteItem.Click += new System.EventHandler(this.pasteItem_Click);
	//
	// clearItem
	//
	this.clearItem.Enabled = false;
	this.clearItem.Index = 6;
	this.clearItem.Text = "C&lear";
	this.clearItem.Click += new System.EventHandler(this.clearItem_Click);
	//
	// menuItem27
	//
	this.menuItem27.Index = 7;
	this.menuItem27.Text = "-";
	//
	// allItem
	//
	this.allItem.Enabled = false;
	this.allItem.Index = 8;
	this.allItem.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
	this.allItem.Text = "Select &All";
	this.allItem.Click += new System.EventHandler(this.allItem_Click);
	//
	// menuItem25
	//
	this.menuItem25.Index = 9;
	this.menuItem25.Text = "-";
	//
	// duplicateItem
	//
	this.duplicateItem.Enabled = false;
	this.duplicateItem.Index = 10;
	this.duplicateItem.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
	this.duplicateItem.Text = "Dup&licate";
	this.duplicateItem.Click += new System.EventHandler(this.duplicateItem_Click);
	//
	// deleteItem
	//
	this.deleteItem.Enabled = false;
	this.deleteItem.Index = 11;
	this.deleteItem.Shortcut = System.Windows.Forms.Shortcut.Del;
	this.deleteItem.Text = "&Delete";
	this.deleteItem.Click += new System.EventHandler(this.deleteItem_Click);
	//
	// menuItem29
	//
	this.menuItem29.Index = 12;
	this.menuItem29.Text = "-";
	//
	// taskItem
	//
	this.taskItem.Index = 13;
	this.taskItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
	this.taskItem.Text = "New &Task";
	this.taskItem.Click += new System.EventHandler(this.taskItem_Click);
	//
	// subtaskItem
	//
	this.subtaskItem.Index = 14;
	this.subtaskItem.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
	this.subtaskItem.Text = "New &Subtask";
	this.subtaskItem.Click += new System.EventHandler(this.subtaskItem_Click);
	//
	// menuItem4
	//
	this.menuItem4.Index = 15;
	this.menuItem4.Text = "-";
	//
	// findItem
	//
	this.findItem.Index = 16;
	this.findItem.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
	this.findItem.Text = "&Find...";
	this.findItem.Click += new System.EventHandler(this.findItem_Click);
	//
	// findAgainItem
	//
	this.findAgainItem.Index = 17;
	this.findAgainItem.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
	this.findAgainItem.Text = "Find A&gain";
	this.findAgainItem.Click += new System.EventHandler(this.findAgainItem_Click);
	//
	// menuItem32
	//
	this.menuItem32.Index = 18;
	this.menuItem32.Text = "-";
	//
	// preferencesItem
	//
	this.preferencesItem.Index = 19;
	this.preferencesItem.Text = "&Preferences...";
	this.preferencesItem.Click += new System.EventHandler(this.preferencesItem_Click);
	//
	// iPhoneSyncSettingsItem
	//
	this.iPhoneSyncSettingsItem.Index = 20;
	this.iPhoneSyncSettingsItem.Text = "iPhone Sync Settings...";
	this.iPhoneSyncSettingsItem.Click += new System.EventHandler(this.iPhoneSyncSettingsItem_Click);
	//
	// taskMenu
	//
	this.taskMenu.Index = 2;
	this.taskMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.CollapseAll,
			this.ExpandAll,
			this.collapseItem,
			this.expandItem,
			this.menuItem38,
			this.selectPreviousItem,
			this.selectNextItem,
			this.menuItem6,
			this.moveUpMenuItem,
			this.moveDownMenuItem,
			this.moveLeftMenuItem,
			this.moveRightMenuItem,
			this.menuItem13,
			this.completeMenuItem,
			this.catchUpMenuItem,
			this.skipMenuItem,
			this.postponeMenuItem,
			this.menuItem9,
			this.purgeItem,
			this.resetItem});
	this.taskMenu.Text = "&Task";
	this.taskMenu.Popup += new System.EventHandler(this.taskMenu_Popup);
	//
	// CollapseAll
	//
	this.CollapseAll.Index = 0;
	this.CollapseAll.Shortcut = System.Windows.Forms.Shortcut.F5;
	this.CollapseAll.Text = "&Collapse All";
	this.CollapseAll.Click += new System.EventHandler(this.CollapseAll_Click);
	//
	// ExpandAll
	//
	this.ExpandAll.Index = 1;
	this.ExpandAll.Shortcut = System.Windows.Forms.Shortcut.F6;
	this.ExpandAll.Text = "&Expand All";
	this.ExpandAll.Click += new System.EventHandler(this.ExpandAll_Click);
	//
	// collapseItem
	//
	this.collapseItem.Enabled = false;
	this.collapseItem.Index = 2;
	this.collapseItem.Shortcut = System.Windows.Forms.Shortcut.F7;
	this.collapseItem.Text = "Co&llapse";
	this.collapseItem.Click += new System.EventHandler(this.collapseItem_Click);
	//
	// expandItem
	//
	this.expandItem.Enabled = false;
	this.expandItem.Index = 3;
	this.expandItem.Shortcut = System.Windows.Forms.Shortcut.F8;
	this.expandItem.Text = "E&xpand";
	this.expandItem.Click += new System.EventHandler(this.expandItem_Click);
	//
	// menuItem38
	//
	this.menuItem38.Index = 4;
	this.menuItem38.Text = "-";
	//
	// selectPreviousItem
	//
	this.selectPreviousItem.Index = 5;
	this.selectPreviousItem.Text = "&Select Previous";
	this.selectPreviousItem.Click += new System.EventHandler(this.selectPreviousItem_Click);
	//
	// selectNextItem
	//
	this.selectNextItem.Index = 6;
	this.selectNextItem.Text = "Select &Next";
	this.selectNextItem.Click += new System.EventHandler(this.selectNextItem_Click);
	//
	// menuItem6
	//
	this.menuItem6.Index = 7;
	this.menuItem6.Text = "-";
	//
	// moveUpMenuItem
	//
	this.moveUpMenuItem.Index = 8;
	this.moveUpMenuItem.Text = "Move Up";
	this.moveUpMenuItem.Click += new System.EventHandler(this.moveUpMenuItem_Click);
	//
	// moveDownMenuItem
	//
	this.moveDownMenuItem.Index = 9;
	this.moveDownMenuItem.Text = "Move Down";
	this.moveDownMenuItem.Click += new System.EventHandler(this.moveDownMenuItem_Click);
	//
	// moveLeftMenuItem
	//
	this.moveLeftMenuItem.Index = 10;
	this.moveLeftMenuItem.Text = "Move Left";
	this.moveLeftMenuItem.Click += new System.EventHandler(this.moveLeftMenuItem_Click);
	//
	// moveRightMenuItem
	//
	this.moveRightMenuItem.Index = 11;
	this.moveRightMenuItem.Text = "Move Right";
	this.moveRightMenuItem.Click += new System.EventHandler(this.moveRightMenuItem_Click);
	//
	// menuItem13
	//
	this.menuItem13.Index = 12;
	this.menuItem13.Text = "-";
	//
	// completeMenuItem
	//
	this.completeMenuItem.Index = 13;
	this.completeMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlJ;
	this.completeMenuItem.Text = "&Mark as Done";
	this.completeMenuItem.Click += new System.EventHandler(this.completeMenuItem_Click);
	//
	// catchUpMenuItem
	//
	this.catchUpMenuItem.Index = 14;
	this.catchUpMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
	this.catchUpMenuItem.Text = "Ca&tch Up";
	this.catchUpMenuItem.Click += new System.EventHandler(this.catchUpMenuItem_Click);
	//
	// skipMenuItem
	//
	this.skipMenuItem.Index = 15;
	this.skipMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlK;
	this.skipMenuItem.Text = "S&kip";
	this.skipMenuItem.Click += new System.EventHandler(this.skipMenuItem_Click);
	//
	// postponeMenuItem
	//
	this.postponeMenuItem.Index = 16;
	this.postponeMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
	this.postponeMenuItem.Text = "Postpone &Until...";
	this.postponeMenuItem.Click += new System.EventHandler(this.postponeMenuItem_Click);
	//
	// menuItem9
	//
	this.menuItem9.Index = 17;
	this.menuItem9.Text = "-";
	//
	// purgeItem
	//
	this.purgeItem.Index = 18;
	this.purgeItem.Text = "&Purge...";
	this.purgeItem.Click += new System.EventHandler(this.purgeItem_Click);
	//
	// resetItem
	//
	this.resetItem.Enabled = false;
	this.resetItem.Index = 19;
	this.resetItem.Text = "&Reset Desired Pie Slices";
	this.resetItem.Click += new System.EventHandler(this.resetItem_Click);
	//
	// hotSyncMenu
	//
	this.hotSyncMenu.Index = 3;
	this.hotSyncMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.installPalmSoftwareMenuItem,
			this.menuItem5});
	this.hotSyncMenu.Text = "Hot&Sync";
	this.hotSyncMenu.Visible = false;
	this.hotSyncMenu.Popup += new System.EventHandler(this.hotSyncMenu_Popup);
	//
	// installPalmSoftwareMenuItem
	//
	this.installPalmSoftwareMenuItem.Index = 0;
	this.installPalmSoftwareMenuItem.Text = "Install Palm Software...";
	this.installPalmSoftwareMenuItem.Click += new System.EventHandler(this.installPalmSoftwareMenuItem_Click);
	//
	// menuItem5
	//
	this.menuItem5.Index = 1;
	this.menuItem5.Text = "-";
	//
	// windowMenu
	//
	this.windowMenu.Index = 4;
	this.windowMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.cascadeItem,
			this.restoreItem,
			this.menuItem43});
	this.windowMenu.Text = "&Window";
	this.windowMenu.Popup += new System.EventHandler(this.windowMenu_Popup);
	//
	// cascadeItem
	//
	this.cascadeItem.Index = 0;
	this.cascadeItem.Text = "&Cascade";
	this.cascadeItem.Click += new System.EventHandler(this.cascadeItem_Click);
	//
	// restoreItem
	//
	this.restoreItem.Index = 1;
	this.restoreItem.Text = "Restore Default Layout";
	this.restoreItem.Click += new System.EventHandler(this.restoreItem_Click);
	//
	// menuItem43
	//
	this.menuItem43.Index = 2;
	this.menuItem43.Text = "-";
	//
	// helpMenu
	//
	this.helpMenu.Index = 5;
	this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.helpItem,
			this.menuItem47,
			this.meadowItem,
			this.userForumsItem,
			this.buyNowItem,
			this.menuItem50,
			this.licenseItem,
			this.aboutItem});
	this.helpMenu.Text = "&Help";
	//
	// helpItem
	//
	this.helpItem.Index = 0;
	this.helpItem.Text = "Life Balance &Help";
	this.helpItem.Click += new System.EventHandler(this.helpItem_Click);
	//
	// menuItem47
	//
	this.menuItem47.Index = 1;
	this.menuItem47.Text = "-";
	//
	// meadowItem
	//
	this.meadowItem.Index = 2;
	this.meadowItem.Text = "Visit the &Meadow";
	this.meadowItem.Click += new System.EventHandler(this.meadowItem_Click);
	//
	// userForumsItem
	//
	this.userForumsItem.Index = 3;
	this.userForumsItem.Text = "Visit the User &Forums";
	this.userForumsItem.Click += new System.EventHandler(this.userForumsItem_Click);
	//
	// buyNowItem
	//
	this.buyNowItem.Index = 4;
	this.buyNowItem.Text = "&Buy Now";
	this.buyNowItem.Click += new System.EventHandler(this.buyNowItem_Click);
	//
	// menuItem50
	//
	this.menuItem50.Index = 5;
	this.menuItem50.Text = "-";
	//
	// licenseItem
	//
	this.licenseItem.Index = 6;
	this.licenseItem.Text = "&License Code...";
	this.licenseItem.Click += new System.EventHandler(this.licenseItem_Click);
	//
	// aboutItem
	//
	this.aboutItem.Index = 7;
	this.aboutItem.Text = "&About Life Balance";
	this.aboutItem.Click += new System.EventHandler(this.aboutItem_Click);
	//
	// debugMenu
	//
	this.debugMenu.Index = 6;
	this.debugMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.testConduit});
	this.debugMenu.Text = "Debug";
	//
	// testConduit
	//
	this.testConduit.Index = 0;
	this.testConduit.Text = "Test conduit...";
	this.testConduit.Click += new System.EventHandler(this.testConduit_Click);
	//
	// TabsControl
	//
	this.TabsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.TabsControl.Controls.Add(this.OutlineTab);
	this.TabsControl.Controls.Add(this.ToDoTab);
	this.TabsControl.Controls.Add(this.Places);
	this.TabsControl.Controls.Add(this.Balance);
	this.TabsControl.Font = new System.Drawing.Font("Tahoma", 8F);
	this.TabsControl.ImageList = this.imageList1;
	this.TabsControl.ItemSize = new System.Drawing.Size(67, 19);
	this.TabsControl.Location = new System.Drawing.Point(0, 0);
	this.TabsControl.Name = "TabsControl";
	this.TabsControl.SelectedIndex = 0;
	this.lbHelpProvider.SetShowHelp(this.TabsControl, false);
	this.TabsControl.Size = new System.Drawing.Size(357, 578);
	this.TabsControl.TabIndex = 0;
	this.TabsControl.SelectedIndexChanged += new System.EventHandler(this.TabsControl_SelectedIndexChanged);
	//
	// OutlineTab
	//
	this.OutlineTab.Controls.Add(this.outlinePanel);
	this.OutlineTab.Controls.Add(this.subtaskBtn);
	this.OutlineTab.Controls.Add(this.taskBtn);
	this.OutlineTab.ImageIndex = 0;
	this.OutlineTab.Location = new System.Drawing.Point(4, 23);
	this.OutlineTab.Name = "OutlineTab";
	this.lbHelpProvider.SetShowHelp(this.OutlineTab, false);
	this.OutlineTab.Size = new System.Drawing.Size(349, 551);
	this.OutlineTab.TabIndex = 0;
	this.OutlineTab.Text = "Outline";
	//
	// outlinePanel
	//
	this.outlinePanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.outlinePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.outlinePanel.Controls.Add(this.outlineScrollBar);
	this.outlinePanel.Controls.Add(this.Outline);
	this.outlinePanel.Location = new System.Drawing.Point(10, 9);
	this.outlinePanel.Name = "outlinePanel";
	this.lbHelpProvider.SetShowHelp(this.outlinePanel, false);
	this.outlinePanel.Size = new System.Drawing.Size(328, 495);
	this.outlinePanel.TabIndex = 0;
	this.outlinePanel.TabStop = true;
	//
	// outlineScrollBar
	//
	this.outlineScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	this.outlineScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.outlineScrollBar.LargeChange = 6;
	this.outlineScrollBar.Location = new System.Drawing.Point(308, 0);
	this.outlineScrollBar.Maximum = 5;
	this.outlineScrollBar.Name = "outlineScrollBar";
	this.lbHelpProvider.SetShowHelp(this.outlineScrollBar, false);
	this.outlineScrollBar.Size = new System.Drawing.Size(16, 491);
	this.outlineScrollBar.TabIndex = 1;
	//
	// Outline
	//
	this.Outline.AllowDrop = true;
	this.Outline.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.Outline.BackColor = System.Drawing.SystemColors.Window;
	this.Outline.Context = null;
	this.Outline.Font = new System.Drawing.Font("Tahoma", 10F);
	this.Outline.Location = new System.Drawing.Point(0, 0);
	this.Outline.Name = "Outline";
	this.Outline.ScrollBar = null;
	this.Outline.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.Outline, false);
	this.Outline.Size = new System.Drawing.Size(308, 491);
	this.Outline.TabIndex = 0;
	this.Outline.Visibility = null;
	this.Outline.WishCursor = null;
	this.Outline.NoteIconClicked += new WishList.NoteIconClickedHandler(this.WishlistNoteIconClicked);
	this.Outline.DueDateClicked += new WishList.DueDateClickedHandler(this.WishlistDueDateClicked);
	//
	// subtaskBtn
	//
	this.subtaskBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
	this.subtaskBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.subtaskBtn.Location = new System.Drawing.Point(120, 514);
	this.subtaskBtn.Name = "subtaskBtn";
	this.lbHelpProvider.SetShowHelp(this.subtaskBtn, false);
	this.subtaskBtn.Size = new System.Drawing.Size(96, 28);
	this.subtaskBtn.TabIndex = 2;
	this.subtaskBtn.Text = "New &Subtask";
	this.subtaskBtn.VisibleChanged += new System.EventHandler(this.subtaskBtn_VisibleChanged);
	this.subtaskBtn.Click += new System.EventHandler(this.subtaskBtn_Click);
	//
	// taskBtn
	//
	this.taskBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
	this.taskBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.taskBtn.Location = new System.Drawing.Point(10, 514);
	this.taskBtn.Name = "taskBtn";
	this.lbHelpProvider.SetShowHelp(this.taskBtn, false);
	this.taskBtn.Size = new System.Drawing.Size(96, 28);
	this.taskBtn.TabIndex = 1;
	this.taskBtn.Text = "&New Task";
	this.taskBtn.VisibleChanged += new System.EventHandler(this.taskBtn_VisibleChanged);
	this.taskBtn.Click += new System.EventHandler(this.taskBtn_Click);
	//
	// ToDoTab
	//
	this.ToDoTab.Controls.Add(this.placePopup);
	this.ToDoTab.Controls.Add(this.toDoPanel);
	this.ToDoTab.Controls.Add(this.updateBtn);
	this.ToDoTab.Controls.Add(this.closedPlacesCheck);
	this.ToDoTab.Controls.Add(this.placeLabel);
	this.ToDoTab.Controls.Add(this.lockCheck);
	this.ToDoTab.ImageIndex = 1;
	this.ToDoTab.Location = new System.Drawing.Point(4, 23);
	this.ToDoTab.Name = "ToDoTab";
	this.lbHelpProvider.SetShowHelp(this.ToDoTab, false);
	this.ToDoTab.Size = new System.Drawing.Size(349, 551);
	this.ToDoTab.TabIndex = 1;
	this.ToDoTab.Text = "To Do List";
	//
	// placePopup
	//
	this.placePopup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.placePopup.Context = null;
	this.placePopup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	this.placePopup.IsUpdating = false;
	this.placePopup.ItemHeight = 13;
	this.placePopup.Location = new System.Drawing.Point(56, 9);
	this.placePopup.MaxDropDownItems = 16;
	this.placePopup.Name = "placePopup";
	this.placePopup.ShowAllPlaces = false;
	this.lbHelpProvider.SetShowHelp(this.placePopup, false);
	this.placePopup.Size = new System.Drawing.Size(282, 21);
	this.placePopup.TabIndex = 1;
	this.placePopup.SelectedIndexChanged += new System.EventHandler(this.placePopup_SelectedIndexChanged);
	//
	// toDoPanel
	//
	this.toDoPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.toDoPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.toDoPanel.Controls.Add(this.toDoScrollBar);
	this.toDoPanel.Controls.Add(this.ToDoList);
	this.toDoPanel.Location = new System.Drawing.Point(10, 75);
	this.toDoPanel.Name = "toDoPanel";
	this.lbHelpProvider.SetShowHelp(this.toDoPanel, false);
	this.toDoPanel.Size = new System.Drawing.Size(328, 429);
	this.toDoPanel.TabIndex = 3;
	//
	// toDoScrollBar
	//
	this.toDoScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	this.toDoScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.toDoScrollBar.Location = new System.Drawing.Point(308, 0);
	this.toDoScrollBar.Name = "toDoScrollBar";
	this.lbHelpProvider.SetShowHelp(this.toDoScrollBar, false);
	this.toDoScrollBar.Size = new System.Drawing.Size(16, 425);
	this.toDoScrollBar.TabIndex = 1;
	//
	// ToDoList
	//
	this.ToDoList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.ToDoList.BackColor = System.Drawing.SystemColors.Window;
	this.ToDoList.Context = null;
	this.ToDoList.Font = new System.Drawing.Font("Tahoma", 10F);
	this.ToDoList.Location = new System.Drawing.Point(0, 0);
	this.ToDoList.Name = "ToDoList";
	this.ToDoList.ScrollBar = null;
	this.ToDoList.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.ToDoList, false);
	this.ToDoList.Size = new System.Drawing.Size(308, 425);
	this.ToDoList.TabIndex = 0;
	this.ToDoList.WishCursor = null;
	this.ToDoList.NoteIconClicked += new WishList.NoteIconClickedHandler(this.WishlistNoteIconClicked);
	this.ToDoList.DueDateClicked += new WishList.DueDateClickedHandler(this.WishlistDueDateClicked);
	//
	// updateBtn
	//
	this.updateBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
	this.updateBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.updateBtn.Location = new System.Drawing.Point(136, 517);
	this.updateBtn.Name = "updateBtn";
	this.lbHelpProvider.SetShowHelp(this.updateBtn, false);
	this.updateBtn.Size = new System.Drawing.Size(88, 27);
	this.updateBtn.TabIndex = 5;
	this.updateBtn.Text = "&Update Now";
	this.updateBtn.VisibleChanged += new System.EventHandler(this.updateBtn_VisibleChanged);
	this.updateBtn.Click += new System.EventHandler(this.updateBtn_Click);
	//
	// closedPlacesCheck
	//
	this.closedPlacesCheck.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.closedPlacesCheck.Location = new System.Drawing.Point(10, 37);
	this.closedPlacesCheck.Name = "closedPlacesCheck";
	this.lbHelpProvider.SetShowHelp(this.closedPlacesCheck, false);
	this.closedPlacesCheck.Size = new System.Drawing.Size(178, 29);
	this.closedPlacesCheck.TabIndex = 2;
	this.closedPlacesCheck.Text = "&Include closed places";
	this.closedPlacesCheck.CheckedChanged += new System.EventHandler(this.closedPlacesCheck_CheckedChanged);
	//
	// placeLabel
	//
	this.placeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.placeLabel.Location = new System.Drawing.Point(10, 9);
	this.placeLabel.Name = "placeLabel";
	this.lbHelpProvider.SetShowHelp(this.placeLabel, false);
	this.placeLabel.Size = new System.Drawing.Size(46, 19);
	this.placeLabel.TabIndex = 0;
	this.placeLabel.Text = "&Place:";
	//
	// lockCheck
	//
	this.lockCheck.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
	this.lockCheck.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
	this.lockCheck.ImageIndex = 5;
	this.lockCheck.ImageList = this.imageList1;
	this.lockCheck.Location = new System.Drawing.Point(8, 520);
	this.lockCheck.Name = "lockCheck";
	this.lockCheck.Size = new System.Drawing.Size(128, 24);
	this.lockCheck.TabIndex = 4;
	this.lockCheck.Text = "&Auto Update";
	this.lockCheck.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	this.lockCheck.CheckedChanged += new System.EventHandler(this.lockCheck_CheckedChanged);
	//
	// imageList1
	//
	this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
	this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
	this.imageList1.Images.SetKeyName(0, "");
	this.imageList1.Images.SetKeyName(1, "");
	this.imageList1.Images.SetKeyName(2, "");
	this.imageList1.Images.SetKeyName(3, "");
	this.imageList1.Images.SetKeyName(4, "");
	this.imageList1.Images.SetKeyName(5, "");
	this.imageList1.Images.SetKeyName(6, "");
	//
	// Places
	//
	this.Places.Controls.Add(this.placesView);
	this.Places.Controls.Add(this.newPlaceBtn);
	this.Places.ImageIndex = 2;
	this.Places.Location = new System.Drawing.Point(4, 23);
	this.Places.Name = "Places";
	this.lbHelpProvider.SetShowHelp(this.Places, false);
	this.Places.Size = new System.Drawing.Size(349, 551);
	this.Places.TabIndex = 2;
	this.Places.Text = "Places";
	//
	// placesView
	//
	this.placesView.AllowDrop = true;
	this.placesView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.placesView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.dummyHeader});
	this.placesView.Font = new System.Drawing.Font("Tahoma", 10F);
	this.placesView.FullRowSelect = true;
	this.placesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
	this.placesView.HideSelection = false;
	this.placesView.LabelEdit = true;
	this.placesView.Location = new System.Drawing.Point(10, 9);
	this.placesView.MultiSelect = false;
	this.placesView.Name = "placesView";
	this.lbHelpProvider.SetShowHelp(this.placesView, false);
	this.placesView.Size = new System.Drawing.Size(326, 495);
	this.placesView.Sorting = System.Windows.Forms.SortOrder.Ascending;
	this.placesView.TabIndex = 0;
	this.placesView.UseCompatibleStateImageBehavior = false;
	this.placesView.View = System.Windows.Forms.View.Details;
	this.placesView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.placesView_AfterLabelEdit);
	this.placesView.SelectedIndexChanged += new System.EventHandler(this.placesView_SelectedIndexChanged);
	this.placesView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.placesView_MouseUp);
	this.placesView.Enter += new System.EventHandler(this.placesView_Enter);
	this.placesView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.placesView_KeyPress);
	this.placesView.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.placesView_BeforeLabelEdit);
	this.placesView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.placesView_KeyDown);
	//
	// dummyHeader
	//
	this.dummyHeader.Text = "";
	this.dummyHeader.Width = 300;
	//
	// newPlaceBtn
	//
	this.newPlaceBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
	this.newPlaceBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.newPlaceBtn.Location = new System.Drawing.Point(10, 514);
	this.newPlaceBtn.Name = "newPlaceBtn";
	this.lbHelpProvider.SetShowHelp(this.newPlaceBtn, false);
	this.newPlaceBtn.Size = new System.Drawing.Size(88, 28);
	this.newPlaceBtn.TabIndex = 1;
	this.newPlaceBtn.Text = "&New Place";
	this.newPlaceBtn.Click += new System.EventHandler(this.newPlaceBtn_Click);
	//
	// Balance
	//
	this.Balance.Controls.Add(this.sliceLabel);
	this.Balance.Controls.Add(this.actualPieChart);
	this.Balance.Controls.Add(this.desiredPieChart);
	this.Balance.Controls.Add(this.accomplishmentsPanel);
	this.Balance.Controls.Add(this.actualLabel);
	this.Balance.Controls.Add(this.desiredLabel);
	this.Balance.ImageIndex = 3;
	this.Balance.Location = new System.Drawing.Point(4, 23);
	this.Balance.Name = "Balance";
	this.lbHelpProvider.SetShowHelp(this.Balance, false);
	this.Balance.Size = new System.Drawing.Size(349, 551);
	this.Balance.TabIndex = 3;
	this.Balance.Text = "Balance";
	//
	// sliceLabel
	//
	this.sliceLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.sliceLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.sliceLabel.Location = new System.Drawing.Point(19, 219);
	this.sliceLabel.Name = "sliceLabel";
	this.lbHelpProvider.SetShowHelp(this.sliceLabel, false);
	this.sliceLabel.Size = new System.Drawing.Size(311, 18);
	this.sliceLabel.TabIndex = 8;
	this.sliceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	this.sliceLabel.UseMnemonic = false;
	//
	// actualPieChart
	//
	this.actualPieChart.Anchor = System.Windows.Forms.AnchorStyles.Top;
	this.actualPieChart.Location = new System.Drawing.Point(178, 37);
	this.actualPieChart.Name = "actualPieChart";
	this.lbHelpProvider.SetShowHelp(this.actualPieChart, false);
	this.actualPieChart.Size = new System.Drawing.Size(171, 171);
	this.actualPieChart.TabIndex = 7;
	this.actualPieChart.TabStop = false;
	//
	// desiredPieChart
	//
	this.desiredPieChart.Anchor = System.Windows.Forms.AnchorStyles.Top;
	this.desiredPieChart.Location = new System.Drawing.Point(0, 37);
	this.desiredPieChart.Name = "desiredPieChart";
	this.lbHelpProvider.SetShowHelp(this.desiredPieChart, false);
	this.desiredPieChart.Size = new System.Drawing.Size(172, 172);
	this.desiredPieChart.TabIndex = 6;
	this.desiredPieChart.TabStop = false;
	//
	// accomplishmentsPanel
	//
	this.accomplishmentsPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.accomplishmentsPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.accomplishmentsPanel.Controls.Add(this.accomplishmentsScrollBar);
	this.accomplishmentsPanel.Controls.Add(this.Accomplishments);
	this.accomplishmentsPanel.Location = new System.Drawing.Point(10, 250);
	this.accomplishmentsPanel.Name = "accomplishmentsPanel";
	this.lbHelpProvider.SetShowHelp(this.accomplishmentsPanel, false);
	this.accomplishmentsPanel.Size = new System.Drawing.Size(333, 296);
	this.accomplishmentsPanel.TabIndex = 0;
	//
	// accomplishmentsScrollBar
	//
	this.accomplishmentsScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	this.accomplishmentsScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.accomplishmentsScrollBar.Location = new System.Drawing.Point(314, 0);
	this.accomplishmentsScrollBar.Name = "accomplishmentsScrollBar";
	this.lbHelpProvider.SetShowHelp(this.accomplishmentsScrollBar, false);
	this.accomplishmentsScrollBar.Size = new System.Drawing.Size(16, 292);
	this.accomplishmentsScrollBar.TabIndex = 1;
	//
	// Accomplishments
	//
	this.Accomplishments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.Accomplishments.BackColor = System.Drawing.SystemColors.Window;
	this.Accomplishments.Context = null;
	this.Accomplishments.Font = new System.Drawing.Font("Tahoma", 10F);
	this.Accomplishments.Location = new System.Drawing.Point(0, 0);
	this.Accomplishments.Name = "Accomplishments";
	this.Accomplishments.ScrollBar = null;
	this.Accomplishments.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.Accomplishments, false);
	this.Accomplishments.Size = new System.Drawing.Size(314, 293);
	this.Accomplishments.TabIndex = 0;
	this.Accomplishments.WishCursor = null;
	this.Accomplishments.NoteIconClicked += new WishList.NoteIconClickedHandler(this.WishlistNoteIconClicked);
	//
	// actualLabel
	//
	this.actualLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
	this.actualLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.actualLabel.Location = new System.Drawing.Point(237, 9);
	this.actualLabel.Name = "actualLabel";
	this.lbHelpProvider.SetShowHelp(this.actualLabel, false);
	this.actualLabel.Size = new System.Drawing.Size(52, 19);
	this.actualLabel.TabIndex = 3;
	this.actualLabel.Text = "Actual";
	this.actualLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	//
	// desiredLabel
	//
	this.desiredLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
	this.desiredLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.desiredLabel.Location = new System.Drawing.Point(58, 9);
	this.desiredLabel.Name = "desiredLabel";
	this.lbHelpProvider.SetShowHelp(this.desiredLabel, false);
	this.desiredLabel.Size = new System.Drawing.Size(56, 19);
	this.desiredLabel.TabIndex = 2;
	this.desiredLabel.Text = "Desired";
	this.desiredLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	//
	// openFileDialog
	//
	this.openFileDialog.DefaultExt = "lbd";
	this.openFileDialog.Filter = "All Life Balance files (*.lbd *.lbe)|*.lbd;*.lbe| Life Balance Desktop (*.lbd)|*.lb" +
			"d| Life Balance Exchange (*.lbe)|*.lbe";
	this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
	//
	// saveFileDialog
	//
	this.saveFileDialog.DefaultExt = "lbd";
	this.saveFileDialog.FileName = "Life Balance Data";
	this.saveFileDialog.Filter = LBForm.kSaveFilterWithExchange;
	this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
	//
	// mainPanel
	//
	this.mainPanel.Controls.Add(this.TabsControl);
	this.mainPanel.Dock = System.Windows.Forms.DockStyle.Left;
	this.mainPanel.Location = new System.Drawing.Point(9, 9);
	this.mainPanel.Name = "mainPanel";
	this.lbHelpProvider.SetShowHelp(this.mainPanel, false);
	this.mainPanel.Size = new System.Drawing.Size(366, 580);
	this.mainPanel.TabIndex = 7;
	this.mainPanel.Resize += new System.EventHandler(this.mainPanel_Resize);
	//
	// mainSplitter
	//
	this.mainSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.mainSplitter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.mainSplitter.Location = new System.Drawing.Point(375, 9);
	this.mainSplitter.Name = "mainSplitter";
	this.lbHelpProvider.SetShowHelp(this.mainSplitter, false);
	this.mainSplitter.Size = new System.Drawing.Size(7, 580);
	this.mainSplitter.TabIndex = 8;
	this.mainSplitter.TabStop = false;
	this.mainSplitter.Resize += new System.EventHandler(this.LBForm_Resize);
	//
	// rightPanel
	//
	this.rightPanel.Controls.Add(this.rightSplitter);
	this.rightPanel.Controls.Add(this.bottomRightPanel);
	this.rightPanel.Controls.Add(this.topRightPanel);
	this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
	this.rightPanel.Location = new System.Drawing.Point(382, 9);
	this.rightPanel.Name = "rightPanel";
	this.rightPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
	this.lbHelpProvider.SetShowHelp(this.rightPanel, false);
	this.rightPanel.Size = new System.Drawing.Size(415, 580);
	this.rightPanel.TabIndex = 9;
	//
	// rightSplitter
	//
	this.rightSplitter.BackColor = System.Drawing.SystemColors.Control;
	this.rightSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.rightSplitter.Dock = System.Windows.Forms.DockStyle.Top;
	this.rightSplitter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.rightSplitter.Location = new System.Drawing.Point(8, kDefaultRightHeight);
	this.rightSplitter.Name = "rightSplitter";
	this.rightSplitter.RightToLeft = System.Windows.Forms.RightToLeft.No;
	this.lbHelpProvider.SetShowHelp(this.rightSplitter, false);
	this.rightSplitter.Size = new System.Drawing.Size(407, 7);
	this.rightSplitter.TabIndex = 12;
	this.rightSplitter.TabStop = false;
	this.rightSplitter.Resize += new System.EventHandler(this.LBForm_Resize);
	//
	// bottomRightPanel
	//
	this.bottomRightPanel.Controls.Add(this.calendarTabs);
	this.bottomRightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
	this.bottomRightPanel.Location = new System.Drawing.Point(8, kDefaultRightHeight);
	this.bottomRightPanel.Name = "bottomRightPanel";
	this.lbHelpProvider.SetShowHelp(this.bottomRightPanel, false);
	this.bottomRightPanel.Size = new System.Drawing.Size(407, 300);
	this.bottomRightPanel.TabIndex = 5;
	//
	// calendarTabs
	//
	this.calendarTabs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.calendarTabs.Controls.Add(this.monthPage);
	this.calendarTabs.Controls.Add(this.weekPage);
	this.calendarTabs.Controls.Add(this.dayPage);
	this.calendarTabs.ImageList = this.imageList1;
	this.calendarTabs.ItemSize = new System.Drawing.Size(64, 19);
	this.calendarTabs.Location = new System.Drawing.Point(0, 19);
	this.calendarTabs.Name = "calendarTabs";
	this.calendarTabs.SelectedIndex = 0;
	this.lbHelpProvider.SetShowHelp(this.calendarTabs, false);
	this.calendarTabs.Size = new System.Drawing.Size(405, 279);
	this.calendarTabs.TabIndex = 0;
	this.calendarTabs.SelectedIndexChanged += new System.EventHandler(this.calendarTabs_SelectedIndexChanged);
	//
	// monthPage
	//
	this.monthPage.Controls.Add(this.monthYearPicker);
	this.monthPage.Controls.Add(this.monthTodayBtn);
	this.monthPage.Controls.Add(this.monthYearLabel);
	this.monthPage.Controls.Add(this.monthView);
	this.monthPage.ImageIndex = 6;
	this.monthPage.Location = new System.Drawing.Point(4, 23);
	this.monthPage.Name = "monthPage";
	this.lbHelpProvider.SetShowHelp(this.monthPage, false);
	this.monthPage.Size = new System.Drawing.Size(397, 252);
	this.monthPage.TabIndex = 0;
	this.monthPage.Text = "Month";
	this.monthPage.Resize += new System.EventHandler(this.monthPage_Resize);
	//
	// monthYearPicker
	//
	this.monthYearPicker.Anchor = System.Windows.Forms.AnchorStyles.None;
	this.monthYearPicker.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.monthYearPicker.LargeChange = 1;
	this.monthYearPicker.Location = new System.Drawing.Point(349, 9);
	this.monthYearPicker.Name = "monthYearPicker";
	this.lbHelpProvider.SetShowHelp(this.monthYearPicker, false);
	this.monthYearPicker.Size = new System.Drawing.Size(38, 18);
	this.monthYearPicker.TabIndex = 1;
	this.monthYearPicker.TabStop = true;
	this.monthYearPicker.Scroll += new System.Windows.Forms.ScrollEventHandler(this.monthYearPicker_Scroll);
	//
	// monthTodayBtn
	//
	this.monthTodayBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
	this.monthTodayBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.monthTodayBtn.Location = new System.Drawing.Point(276, 9);
	this.monthTodayBtn.Name = "monthTodayBtn";
	this.lbHelpProvider.SetShowHelp(this.monthTodayBtn, false);
	this.monthTodayBtn.Size = new System.Drawing.Size(56, 19);
	this.monthTodayBtn.TabIndex = 0;
	this.monthTodayBtn.Text = "To&day";
	this.monthTodayBtn.Click += new System.EventHandler(this.monthTodayBtn_Click);
	//
	// monthYearLabel
	//
	this.monthYearLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
	this.monthYearLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.monthYearLabel.Location = new System.Drawing.Point(10, 9);
	this.monthYearLabel.Name = "monthYearLabel";
	this.lbHelpProvider.SetShowHelp(this.monthYearLabel, false);
	this.monthYearLabel.Size = new System.Drawing.Size(197, 28);
	this.monthYearLabel.TabIndex = 1;
	//
	// monthView
	//
	this.monthView.AllowDrop = true;
	this.monthView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.monthView.Document = null;
	this.monthView.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
	this.monthView.Location = new System.Drawing.Point(0, 37);
	this.monthView.Month = 8;
	this.monthView.Name = "monthView";
	this.monthView.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.monthView, false);
	this.monthView.Size = new System.Drawing.Size(394, 214);
	this.monthView.TabIndex = 0;
	this.monthView.TabStop = false;
	this.monthView.Year = 2002;
	//
	// weekPage
	//
	this.weekPage.Controls.Add(this.weekPicker);
	this.weekPage.Controls.Add(this.weekTodayBtn);
	this.weekPage.Controls.Add(this.weekLabel);
	this.weekPage.Controls.Add(this.weekView);
	this.weekPage.Location = new System.Drawing.Point(4, 23);
	this.weekPage.Name = "weekPage";
	this.lbHelpProvider.SetShowHelp(this.weekPage, false);
	this.weekPage.Size = new System.Drawing.Size(397, 252);
	this.weekPage.TabIndex = 1;
	this.weekPage.Text = "Week";
	this.weekPage.Visible = false;
	this.weekPage.Resize += new System.EventHandler(this.weekPage_Resize);
	//
	// weekPicker
	//
	this.weekPicker.Anchor = System.Windows.Forms.AnchorStyles.None;
	this.weekPicker.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.weekPicker.LargeChange = 1;
	this.weekPicker.Location = new System.Drawing.Point(349, 9);
	this.weekPicker.Name = "weekPicker";
	this.lbHelpProvider.SetShowHelp(this.weekPicker, false);
	this.weekPicker.Size = new System.Drawing.Size(38, 18);
	this.weekPicker.TabIndex = 1;
	this.weekPicker.TabStop = true;
	this.weekPicker.Scroll += new System.Windows.Forms.ScrollEventHandler(this.weekPicker_Scroll);
	//
	// weekTodayBtn
	//
	this.weekTodayBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
	this.weekTodayBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.weekTodayBtn.Location = new System.Drawing.Point(276, 9);
	this.weekTodayBtn.Name = "weekTodayBtn";
	this.lbHelpProvider.SetShowHelp(this.weekTodayBtn, false);
	this.weekTodayBtn.Size = new System.Drawing.Size(56, 19);
	this.weekTodayBtn.TabIndex = 0;
	this.weekTodayBtn.Text = "To&day";
	this.weekTodayBtn.Click += new System.EventHandler(this.weekTodayBtn_Click);
	//
	// weekLabel
	//
	this.weekLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
	this.weekLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.weekLabel.Location = new System.Drawing.Point(10, 9);
	this.weekLabel.Name = "weekLabel";
	this.lbHelpProvider.SetShowHelp(this.weekLabel, false);
	this.weekLabel.Size = new System.Drawing.Size(301, 28);
	this.weekLabel.TabIndex = 4;
	//
	// weekView
	//
	this.weekView.AllowDrop = true;
	this.weekView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.weekView.Document = null;
	this.weekView.Location = new System.Drawing.Point(0, 37);
	this.weekView.Name = "weekView";
	this.weekView.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.weekView, false);
	this.weekView.Size = new System.Drawing.Size(396, 210);
	this.weekView.StartOfWeek = new System.DateTime(2002, 7, 22, 0, 0, 0, 0);
	this.weekView.TabIndex = 0;
	this.weekView.TabStop = false;
	//
	// dayPage
	//
	this.dayPage.Controls.Add(this.panel1);
	this.dayPage.Controls.Add(this.dayPicker);
	this.dayPage.Controls.Add(this.dayTodayBtn);
	this.dayPage.Controls.Add(this.dayLabel);
	this.dayPage.Location = new System.Drawing.Point(4, 23);
	this.dayPage.Name = "dayPage";
	this.lbHelpProvider.SetShowHelp(this.dayPage, false);
	this.dayPage.Size = new System.Drawing.Size(397, 252);
	this.dayPage.TabIndex = 2;
	this.dayPage.Text = "Day";
	this.dayPage.Visible = false;
	this.dayPage.Resize += new System.EventHandler(this.dayPage_Resize);
	//
	// panel1
	//
	this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
	this.panel1.Controls.Add(this.dayAppointmentList);
	this.panel1.Location = new System.Drawing.Point(8, 40);
	this.panel1.Name = "panel1";
	this.panel1.Size = new System.Drawing.Size(384, 208);
	this.panel1.TabIndex = 5;
	//
	// dayAppointmentList
	//
	this.dayAppointmentList.AllowDrop = true;
	this.dayAppointmentList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.dayAppointmentList.BackColor = System.Drawing.Color.White;
	this.dayAppointmentList.ColorBarWidth = 6;
	this.dayAppointmentList.Document = null;
	this.dayAppointmentList.LeftMargin = 6;
	this.dayAppointmentList.Location = new System.Drawing.Point(0, 0);
	this.dayAppointmentList.Name = "dayAppointmentList";
	this.dayAppointmentList.Settings = null;
	this.lbHelpProvider.SetShowHelp(this.dayAppointmentList, false);
	this.dayAppointmentList.Size = new System.Drawing.Size(384, 208);
	this.dayAppointmentList.TabIndex = 4;
	this.dayAppointmentList.TabStop = false;
	//
	// dayPicker
	//
	this.dayPicker.Anchor = System.Windows.Forms.AnchorStyles.None;
	this.dayPicker.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.dayPicker.LargeChange = 1;
	this.dayPicker.Location = new System.Drawing.Point(349, 9);
	this.dayPicker.Name = "dayPicker";
	this.lbHelpProvider.SetShowHelp(this.dayPicker, false);
	this.dayPicker.Size = new System.Drawing.Size(38, 18);
	this.dayPicker.TabIndex = 1;
	this.dayPicker.TabStop = true;
	this.dayPicker.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dayPicker_Scroll);
	//
	// dayTodayBtn
	//
	this.dayTodayBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
	this.dayTodayBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.dayTodayBtn.Location = new System.Drawing.Point(276, 9);
	this.dayTodayBtn.Name = "dayTodayBtn";
	this.lbHelpProvider.SetShowHelp(this.dayTodayBtn, false);
	this.dayTodayBtn.Size = new System.Drawing.Size(56, 19);
	this.dayTodayBtn.TabIndex = 0;
	this.dayTodayBtn.Text = "Today";
	this.dayTodayBtn.Click += new System.EventHandler(this.dayTodayBtn_Click);
	//
	// dayLabel
	//
	this.dayLabel.AutoSize = true;
	this.dayLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
	this.dayLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.dayLabel.Location = new System.Drawing.Point(10, 9);
	this.dayLabel.Name = "dayLabel";
	this.lbHelpProvider.SetShowHelp(this.dayLabel, false);
	this.dayLabel.Size = new System.Drawing.Size(0, 13);
	this.dayLabel.TabIndex = 2;
	//
	// topRightPanel
	//
	this.topRightPanel.Controls.Add(this.taskDetails);
	this.topRightPanel.Controls.Add(this.placeDetails);
	this.topRightPanel.Controls.Add(this.appointmentDetails);
	this.topRightPanel.Dock = System.Windows.Forms.DockStyle.Top;
	this.topRightPanel.Location = new System.Drawing.Point(8, 0);
	this.topRightPanel.Name = "topRightPanel";
	this.lbHelpProvider.SetShowHelp(this.topRightPanel, false);
	this.topRightPanel.Size = new System.Drawing.Size(407, kDefaultRightHeight);
	this.topRightPanel.TabIndex = 3;
	this.topRightPanel.Resize += new System.EventHandler(this.topRightPanel_Resize);
	//
	// taskDetails
	//
	this.taskDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.taskDetails.BackColor = System.Drawing.SystemColors.Control;
	this.taskDetails.Context = null;
	this.taskDetails.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
	this.taskDetails.Location = new System.Drawing.Point(0, 0);
	this.taskDetails.Name = "taskDetails";
	this.taskDetails.SelectedIndex = 0;
	this.lbHelpProvider.SetShowHelp(this.taskDetails, false);
	this.taskDetails.Size = new System.Drawing.Size(405, 271);
	this.taskDetails.TabIndex = 4;
	this.taskDetails.Wish = null;
	//
	// placeDetails
	//
	this.placeDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.placeDetails.BackColor = System.Drawing.SystemColors.Control;
	this.placeDetails.Location = new System.Drawing.Point(0, 0);
	this.placeDetails.Name = "placeDetails";
	this.placeDetails.Place = null;
	this.placeDetails.SelectedIndex = 0;
	this.lbHelpProvider.SetShowHelp(this.placeDetails, false);
	this.placeDetails.Size = new System.Drawing.Size(405, 271);
	this.placeDetails.TabIndex = 5;
	this.placeDetails.Visible = false;
	//
	// appointmentDetails
	//
	this.appointmentDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
	this.appointmentDetails.Appointment = null;
	this.appointmentDetails.Location = new System.Drawing.Point(0, 0);
	this.appointmentDetails.Name = "appointmentDetails";
	this.appointmentDetails.SelectedIndex = 0;
	this.lbHelpProvider.SetShowHelp(this.appointmentDetails, false);
	this.appointmentDetails.Size = new System.Drawing.Size(405, 271);
	this.appointmentDetails.TabIndex = 10;
	this.appointmentDetails.Visible = false;
	//
	// printDialog
	//
	this.printDialog.AllowSomePages = true;
	//
	// printPreviewDialog
	//
	this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
	this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
	this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
	this.printPreviewDialog.Enabled = true;
	this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
	this.printPreviewDialog.Name = "printPreviewDialog";
	this.lbHelpProvider.SetShowHelp(this.printPreviewDialog, false);
	this.printPreviewDialog.UseAntiAlias = true;
	this.printPreviewDialog.Visible = false;
	//
	// dragImage
	//
	this.dragImage.BackColor = System.Drawing.Color.Transparent;
	this.dragImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	this.dragImage.Location = new System.Drawing.Point(395, -9);
	this.dragImage.Name = "dragImage";
	this.lbHelpProvider.SetShowHelp(this.dragImage, false);
	this.dragImage.Size = new System.Drawing.Size(117, 27);
	this.dragImage.TabIndex = 0;
	this.dragImage.Visible = false;
	//
	// placesTimer
	//
	this.placesTimer.Interval = 1;
	this.placesTimer.Tick += new System.EventHandler(this.placesTimer_Tick);
	//
	// lbHelpProvider
	//
	this.lbHelpProvider.HelpNamespace = "LB Windows Help.chm";
	//
	// midnightTimer
	//
	this.midnightTimer.Tick += new System.EventHandler(this.midnightTimer_Tick);
	this.autoUpdateTimer.Interval = 1;
	this.autoUpdateTimer.Tick += new System.EventHandler(this.autoUpdateTimer_Tick);
	//
	// insertFileDialog
	//
	this.insertFileDialog.DefaultExt = "lbe";
	this.insertFileDialog.Filter = "Life Balance Exchange (*.lbe)|*.lbe| All files (*.*)|*.*";
	this.insertFileDialog.Title = "Insert";
	this.insertFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.insertFileDialog_FileOk);
	//
	// exportFileDialog
	//
	this.exportFileDialog.DefaultExt = "lbe";
	this.exportFileDialog.FileName = "Life Balance Exchange";
	this.exportFileDialog.Filter = "Life Balance Exchange (*.lbe)|*.lbe| All files (*.*)|*.*";
	this.exportFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.exportFileDialog_FileOk);
	//
	// autoSaveTimer
	//
	this.autoSaveTimer.Enabled = true;
	this.autoSaveTimer.Interval = 300000;
	this.autoSaveTimer.Tick += new System.EventHandler(this.autoSaveTimer_Tick);
	//
	// LBForm
	//
	this.AllowDrop = true;
	this.ClientSize = new System.Drawing.Size(806, 598);
	this.Controls.Add(this.dragImage);
	this.Controls.Add(this.rightPanel);
	this.Controls.Add(this.mainSplitter);
	this.Controls.Add(this.mainPanel);
	this.Font = new System.Drawing.Font("Tahoma", 8F);
	this.lbHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.TableOfContents);
	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	this.Menu = this.mainMenu1;
	this.Name = "LBForm";
	this.Padding = new System.Windows.Forms.Padding(9);
	this.lbHelpProvider.SetShowHelp(this, true);
	this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
	this.Text = "Life Balance";
	this.Load += new System.EventHandler(this.LBForm_Load);
	this.Closed += new System.EventHandler(this.LBForm_Closed);
	this.Resize += new System.EventHandler(this.LBForm_Resize);
	this.TabsControl.ResumeLayout(false);
	this.OutlineTab.ResumeLayout(false);
	this.outlinePanel.ResumeLayout(false);
	this.ToDoTab.ResumeLayout(false);
	this.toDoPanel.ResumeLayout(false);
	this.Places.ResumeLayout(false);
	this.Balance.ResumeLayout(false);
	this.accomplishmentsPanel.ResumeLayout(false);
	this.mainPanel.ResumeLayout(false);
	this.rightPanel.ResumeLayout(false);
	this.bottomRightPanel.ResumeLayout(false);
	this.calendarTabs.ResumeLayout(false);
	this.monthPage.ResumeLayout(false);
	this.weekPage.ResumeLayout(false);
	this.dayPage.ResumeLayout(false);
	this.dayPage.PerformLayout();
	this.panel1.ResumeLayout(false);
	this.topRightPanel.ResumeLayout(false);
	this.ResumeLayout(false);
	}
	}
}
