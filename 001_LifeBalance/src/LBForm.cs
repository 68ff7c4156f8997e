/*
 * Declares the planner main window's controls, dialogs, timers and the state for layout, focus,
 * autosave and printing, and wires them together in the constructor after InitializeComponent.
 * Each new window adds itself to a static list shared by every instance. The focus-tracking
 * methods record which text box or combo box has focus and switch the Delete menu shortcut.
 * StartTyping reads that record to queue a single typing action on the document's action queue.
 * Dispose raises a flag that TextLostFocus checks while the window is torn down.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using static ConduitMonitor;

namespace Life_Balance
{
	public partial class LBForm : Form, RenreVo.IStorableObject
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem menuItem27;
		private System.Windows.Forms.MenuItem menuItem29;
		private System.Windows.Forms.MenuItem menuItem32;
		private System.Windows.Forms.MenuItem menuItem38;
		private System.Windows.Forms.MenuItem menuItem43;
		private System.Windows.Forms.MenuItem menuItem47;
		private System.Windows.Forms.MenuItem menuItem50;
		private System.Windows.Forms.ImageList imageList1;
		public const int kDefaultMargin = 8;
		/// <summary>
		/// Public so other code can show the same text when printing cannot start.
		/// </summary>
		public const string kNoPrinterMessage = "Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.";
		private const string kSaveChangesMessage = "Do you want to save the changes you have made";
		/// <summary>
		/// These four defaults equal the starting values of mNormalWidth, mNormalHeight,
		/// mNormalMainWidth and mNormalRightHeight below.
		/// </summary>
		private const int kDefaultWidth = 800;
		private const int kDefaultHeight = 620;
		private const int kDefaultMainWidth = 350;
		private const int kDefaultRightHeight = 280;
		private const int kCalPickerTopMargin = 9;
		private const int kCalPickerRightMargin = 16;
		/// <summary>
		/// Dialog filters come in description|pattern pairs, so this string offers two file types
		/// and the one below offers only the desktop type.
		/// </summary>
		private const string kSaveFilterWithExchange = "Life Balance Desktop (*.lbd)|*.lbd| Life Balance Exchange (*.lbe)|*.lbe";
		private const string kSaveFilterWithoutExchange = "Life Balance Desktop (*.lbd)|*.lbd";

		private System.ComponentModel.IContainer components;
		
		private const int kWarningIconIndex = 7;
		private MenuItem CollapseAll;
		private MenuItem ExpandAll;
		private TabPage OutlineTab;
		private TabControl TabsControl;
		private TabPage Balance;
		private TabPage Places;
		private MenuItem undoMenuItem;
		private MenuItem editMenu;
		private MenuItem redoMenuItem;
		private MenuItem collapseItem;
		private MenuItem expandItem;
		private MenuItem taskMenu;
		private Outline Outline;
		private MenuItem duplicateItem;
		private MenuItem fileMenu;
		private MenuItem newItem;
		private MenuItem openItem;
		private MenuItem exitItem;
		private MenuItem cutItem;
		private MenuItem copyItem;
		private MenuItem pasteItem;
		private MenuItem clearItem;
		private MenuItem allItem;
		private MenuItem deleteItem;
		private MenuItem taskItem;
		private MenuItem subtaskItem;
		private MenuItem preferencesItem;
		private MenuItem purgeItem;
		private MenuItem resetItem;
		private MenuItem windowMenu;
		private MenuItem helpMenu;
		private bool mIsBeingDisposed;
		/// <summary>
		/// Read-only view of mIsBeingDisposed, which Dispose sets before the controls are released.
		/// </summary>
		public bool IsBeingDisposed
		{
			get
			{
				return mIsBeingDisposed;
			}
		}
		private LifeBalanceDocument mDocument;
		private string mFilename;
        private string mTargetFilename;
		private bool mUnsavedChanges;
		private WishList Accomplishments;
		private RenreVo.PriorityList mPriorityList;
		private RenreVo.WishVisibility mVisibility;
		private Button updateBtn;
		private Button subtaskBtn;
		private Button taskBtn;
		private Button newPlaceBtn;
		private OpenFileDialog openFileDialog;
		private MenuItem meadowItem;
		private MenuItem userForumsItem;
		private MenuItem saveAsItem;
		private SaveFileDialog saveFileDialog;
		private TextBoxBase mCurrentTextBox;
		private ComboBox mCurrentComboBox;
		private MenuItem saveItem;
		private MenuItem cascadeItem;
		private MenuItem helpItem;
		private MenuItem licenseItem;
		private MenuItem aboutItem;
		/// <summary>
		/// Starts at -1, a value no zero-based slice index can equal.
		/// </summary>
		private int mSelectedSlice = -1;
		private DesiredPieChart desiredPieChart;
		private ActualPieChart actualPieChart;
		private Label sliceLabel;
		private PlacePopup placePopup;
		private CheckBox closedPlacesCheck;
		private bool mUnlocked;
		private PreferencesDialog mPreferencesDialog;
		private PurgeDialog mPurgeDialog;
		private FindDialog mFindDialog;
		private HotSyncActionDialog mHotSyncDialog;
		/// <summary>
		/// Created with the form itself, while the preferences, purge, find and sync dialogs above
		/// stay null until assigned.
		/// </summary>
		private PlaceDeletionDialog mPlaceDeletionDialog = new PlaceDeletionDialog();
		private ReconciliationDialog mReconciliationDialog = new ReconciliationDialog();
		private Label actualLabel;
		private Label desiredLabel;

		// Main Panel
		private Panel mainPanel;
		private Splitter mainSplitter;

		// Left Panel
		private TabControl calendarTabs;
		private TabPage monthPage;
		private HScrollBar monthYearPicker;
		private Label monthYearLabel;
		private MonthView monthView;
		private Button monthTodayBtn;
		private TabPage weekPage;
		private Label weekLabel;
		private HScrollBar weekPicker;
		private WeekView weekView;
		private Button weekTodayBtn;

		private TabPage dayPage;
		private HScrollBar dayPicker;
		private Label dayLabel;
		private Button dayTodayBtn;

		// Right Panel
		private Panel topRightPanel;
        private Life_Balance.Controls.TaskDetails taskDetails;
        private Life_Balance.Controls.PlaceDetails placeDetails;
		private Panel bottomRightPanel;
		private Panel rightPanel;
		private Splitter rightSplitter;
		private AppointmentList dayAppointmentList;
		private AppointmentDetails appointmentDetails;

		/// <summary>
		/// Left and top start at -1; width and height start at the kDefault sizes above.
		/// </summary>
		private int mNormalLeft = -1;
		private int mNormalTop = -1;
		private int mNormalWidth = 800;
		private int mNormalHeight = 620;
		private int mNormalMainWidth = 350;
		private int mNormalRightHeight = 280;
		private bool mIsModified;
		private bool mIsInitializing;
		private System.DateTime mStartDate;
		/// <summary>
		/// Gives an abbreviated weekday, an abbreviated month, the day without a leading zero and a
		/// four-digit year.
		/// </summary>
		public const string kShortDayDateFormat = "ddd, MMM d, yyyy";
		private PrintDialog printDialog;
		private PageSetupDialog pageSetupDialog;
		private System.Drawing.Printing.PrintDocument printDocument;
		private TabPage ToDoTab;
		private WishList ToDoList;
		private PrintPreviewDialog printPreviewDialog;
		private bool mPrintPreviewInitialized;
		/// <summary>
		/// Built with the form, like the place-deletion and reconciliation dialogs.
		/// </summary>
		private AppointmentModDialog mAppointmentModDialog = new AppointmentModDialog();
		private ulong mPlacePopupPlaceID;
		/// <summary>
		/// Out of range until the document's window layout slot is read, so a document without
		/// that slot opens with the mNormal layout.
		/// </summary>
		private uint mSavedLeft = uint.MaxValue;
		private uint mSavedTop = uint.MaxValue;
		private uint mSavedWidth = uint.MaxValue;
		private uint mSavedHeight = uint.MaxValue;
		private uint mSavedMainPanelWidth = uint.MaxValue;
		private uint mSavedTopRightPanelHeight = uint.MaxValue;
		private System.Windows.Forms.FormWindowState mSavedWindowState;

		private MenuItem sampleDataItem;
		private MenuItem menuItem1;
		private MenuItem insertExchangeItem;
		private OpenFileDialog insertFileDialog;
		private MenuItem exportItem;
		private SaveFileDialog exportFileDialog;
		private MenuItem findAgainItem;
		private MenuItem findItem;
		private MenuItem menuItem4;
		private MenuItem menuItem2;
		private MenuItem hotSyncMenu;

		#region RenreVo.IStorableObject

		private RenreVo.StorableObject mStorableObject;
		private bool mCheckingForModification;
		private bool mIsSelectingWish;

		#endregion RenreVo.IStorableObject

		#region Places Submenu

		private PlacesOp mPlacesOp;
		private object mPlacesObject;

		/// <summary>
		/// Static, so every open window shares one list, and each constructor adds its own form to
		/// it.
		/// </summary>
		public static System.Collections.ArrayList AllLBForms
		{
			get
			{
				return sAllLBForms;
			}
		}
		
		#endregion Places Submenu


		public event NoteIconClickedHandler NoteIconClicked;
		public event DueDateClickedHandler DueDateClicked;

		#region Constructors and Destructors
		
		/// <summary>
		/// InitializeComponent must run first, because every later step uses controls it creates.
		/// </summary>
		public LBForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Tells the control to skip background erasing and do all painting in WM_PAINT, which
			// reduces flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Makes Windows Forms call OnNotifyMessage for each message the form receives.
			SetStyle(ControlStyles.EnableNotifyMessage, true);
			mStorableObject = new RenreVo.StorableObject(this);

			// Each list is handed an external vertical scroll bar from the designer instead of
			// using one of its own.
			Outline.ScrollBar = outlineScrollBar;
			ToDoList.ScrollBar = toDoScrollBar;
			Accomplishments.ScrollBar = accomplishmentsScrollBar;

			// The accomplishments list shows completion dates instead of due dates.
			Accomplishments.DisplayDueDates(false);
			Accomplishments.DisplayCompletionDates(true);

			imageList1.Images.Add(SystemIcons.Warning);

			// Detail edits come back to the form through ModifiedAppointment.
			appointmentDetails.AppointmentModified += new AppointmentDetails.ModifiedAppointmentHandler(ModifiedAppointment);
			printPreviewDialog.WindowState = FormWindowState.Maximized;
			
			// The help file is looked up beside the executable, whatever the current directory is.
			lbHelpProvider.HelpNamespace = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + "\\Life Balance Help.chm";

			buyNowItem.Text = StrUtils.Localized("BUY_LABEL");
			// When the localized company string equals this value, the two community links are
			// hidden from the menu.
			if (StrUtils.Localized("REG_COMPANY") == "Palm")
			{
				meadowItem.Visible = false;
				userForumsItem.Visible = false;
			}

			// The debug menu is built by the designer but removed here, so it is never reachable
			// from the main menu.
			mainMenu1.MenuItems.Remove(debugMenu);

			sAllLBForms.Add(this);
		}

		#region Focus Tracking
		
		/// <summary>
		/// While a combo box or text box has focus, Delete is moved to Ctrl+Del, so a plain Del key
		/// reaches the control and is not taken by the menu.
		/// </summary>
		public void ComboGainedFocus(ComboBox comboBox)
		{
			mCurrentComboBox = comboBox;
			deleteItem.Shortcut = Shortcut.CtrlDel;
		}

		/// <summary>
		/// Clears the combo box record and gives plain Del back to the Delete menu item.
		/// </summary>
		public void ComboLostFocus(ComboBox comboBox)
		{
			mCurrentComboBox = null;
			deleteItem.Shortcut = Shortcut.Del;
		}

		public void TextGainedFocus(TextBoxBase textBox)
		{
			mCurrentTextBox = textBox;
			deleteItem.Shortcut = Shortcut.CtrlDel;
		}

		/// <summary>
		/// This handler can run during teardown, so the menu shortcut is left alone once disposal
		/// has started.
		/// </summary>
		public void TextLostFocus(TextBoxBase textBox)
		{
			mCurrentTextBox = null;
			if (!IsBeingDisposed)
			{
				deleteItem.Shortcut = Shortcut.Del;
			}
		}
		
		#endregion Focus Tracking

		#region Typing Actions

		/// <summary>
		/// A new TypingAction is queued only when the pending action is not already one, so a run
		/// of keystrokes becomes a single undoable step. The focused text box wins over the focused
		/// combo box.
		/// </summary>
		public void StartTyping()
		{
			if (!IsCurrentTypingAction())
			{
				TypingAction typingAction;
				
				if (mCurrentTextBox != null)
				{
					typingAction = new TypingAction(mCurrentTextBox);
				}
				else
				{
					typingAction = new TypingAction(mCurrentComboBox);
				}
				mDocument.ActionQueue.Perform(StrUtils.Localized("Typing"), typingAction);
			}
		}

		private bool IsCurrentTypingAction()
		{
			// The null test comes first so GetType is never called on a missing action, and the
			// exact type match means a subclass of TypingAction does not count.
			return mDocument.ActionQueue.PendingAction != null
				&& mDocument.ActionQueue.PendingAction.GetType() == typeof(TypingAction);
		}
		
		#endregion Typing Actions
		
		protected override void Dispose( bool disposing )
		{
			// Set before the components are released, so handlers that fire during teardown can
			// see that disposal is under way.
			mIsBeingDisposed = true;
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		#endregion Constructors and Destructors

		#region Drag and Drop Support

		/// <summary>
		/// Image shown while an item is dragged.
		/// </summary>
		private DragImage dragImage;
		
		#endregion Drag and Drop Support

		#region LBForm Updating

		/// <summary>
		/// Static, so all windows share one print time.
		/// </summary>
		private static DateTime sPrintTime;
		private MenuItem printItem;
		private MenuItem printOutlineItem;
		private MenuItem printToDoListItem;
		private MenuItem printAccomplishmentsItem;
		private MenuItem printMonthItem;
		private MenuItem printWeekItem;
		private MenuItem printDayItem;
		private MenuItem printPreviewItem;
		private MenuItem pageSetupItem;
		private MenuItem outlineSetupItem;
		private MenuItem todoSetupItem;
		private MenuItem accomplishmentsSetupItem;
		private MenuItem monthSetupItem;
		private MenuItem weekSetupItem;
		private MenuItem daySetupItem;
		private MenuItem outlinePreviewItem;
		private MenuItem toDoListPreviewItem;
		private MenuItem accomplishmentsPreviewItem;
		private MenuItem monthPreviewItem;
		private MenuItem weekPreviewItem;
		private MenuItem dayPreviewItem;

		#endregion LBForm Updating

		#region Task Menu

		private MenuItem selectPreviousItem;
		private MenuItem selectNextItem;
		private MenuItem menuItem6;
		private MenuItem buyNowItem;
		/// <summary>
		/// Timer that is separate from the autosave, auto-update and places timers declared further
		/// down.
		/// </summary>
		private Timer midnightTimer;

		
		#endregion Task Menu

		#region Calendar Calendar Selection and Drag and Drop

		private Timer autoUpdateTimer;
		private Panel outlinePanel;
		private Panel toDoPanel;

		#endregion

		#region MoveSplitter

		private Panel accomplishmentsPanel;
		
		private MenuItem closeItem;
		private ListView placesView;

		#endregion MoveSplitter

		#region Autosave

		private string mSyncFilename;
		/// <summary>
		/// Both fields are in the autosave region, next to the sync file name and the serial number
		/// of the last autosave.
		/// </summary>
		private RenreVo.OpenDocumentInfo mOpenDocumentInfo;
		private int mLastAutoSaveSerialNumber;
		private Timer autoSaveTimer;
		/// <summary>
		/// Number used together with the untitled-document state.
		/// </summary>
		private int mUntitledNum;

		#endregion Autosave

		#region Instance Fields

		/// <summary>
		/// Flag value of the engine's AppointmentModification type, kept per window.
		/// </summary>
		private RenreVo.AppointmentModification mAppointmentModificationFlag;

		#endregion Instance Fields

		private VScrollBar outlineScrollBar;
		private VScrollBar toDoScrollBar;
		private VScrollBar accomplishmentsScrollBar;
		private ColumnHeader dummyHeader;
		/// <summary>
		/// Its HelpNamespace is set in the constructor to the compiled help file next to the
		/// executable.
		/// </summary>
		private HelpProvider lbHelpProvider;
		private Panel panel1;
		private CheckBox lockCheck;
		private ToolTip toolTips;

		private Label placeLabel;
		private MenuItem restoreItem;
		private MenuItem testConduit;
		/// <summary>
		/// Detached from mainMenu1 in the constructor, so neither this menu nor testConduit can be
		/// reached from the menu bar.
		/// </summary>
		private MenuItem debugMenu;
		private MenuItem installPalmSoftwareMenuItem;
		private MenuItem menuItem5;
		private MenuItem skipMenuItem;
		/// <summary>
		/// Task menu items for skipping, postponing, completing, catching up and moving the
		/// selected entry.
		/// </summary>
		private MenuItem postponeMenuItem;
		private MenuItem menuItem9;
		private MenuItem completeMenuItem;
		private MenuItem catchUpMenuItem;
		private MenuItem moveUpMenuItem;
		private MenuItem moveDownMenuItem;
		private MenuItem moveLeftMenuItem;
		private MenuItem moveRightMenuItem;
		private MenuItem menuItem13;
		private MenuItem iPhoneSyncSettingsItem;
		/// <summary>
		/// Timer that belongs to the places view.
		/// </summary>
		private Timer placesTimer;
	}
}
