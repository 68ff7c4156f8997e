/*
 * Main planner window: it holds the task outline, to-do and accomplishment lists, places, balance
 * pie charts, calendars, print dialogs and timers, all of them created by InitializeComponent. The
 * constructor wires the scroll bars, the help file and the appointment-change event onto those
 * controls. The focus callbacks record which text box or combo box is being edited and move the
 * Delete menu shortcut off the plain Delete key while it is. StartTyping uses the same record to
 * open a single undoable typing action in the document's action queue, and it keeps that one
 * action while it is still pending.
 */
namespace Life_Balance
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.IO;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	
	
	using RenreVo;
	using Microsoft.Win32;
	
	using L = Life_Balance.Controls;

	/// <summary>
	/// The LBForm class creates an Form in which a user can use the Life Balance application.
	/// </summary>

	public partial class LBForm : System.Windows.Forms.Form, RenreVo.IStorableObject 
	{
		/// <summary>
		/// Public spacing constant in pixels that other classes can use for layout.
		/// </summary>
		public const int kDefaultMargin = 8;

		/// <summary>
		/// Index into imageList1 named for the warning icon. The constructor adds the system
		/// warning icon to the end of that list, so this index only points at it if the designer
		/// put exactly seven images in first.
		/// </summary>
		private const int kWarningIconIndex = 7;
		/// <summary>
		/// Public so that print code outside this form can show the same message when no printer is
		/// installed.
		/// </summary>
		public const string kNoPrinterMessage 
			= "Before you can print, you need to install a printer.\n"
			+ "To do this, click Start, point to Settings, click Printers, and then double-click Add Printer.";
		private const string kSaveChangesMessage 
			= "Do you want to save the changes you have made";

		public const string kShortDayDateFormat = "ddd, MMM d, yyyy";	// like "Tue, Mar 1, 2002"

		/// <summary>
		/// Starting outer size of the window in pixels. mNormalWidth and mNormalHeight take these
		/// values as their defaults.
		/// </summary>
		private const int   kDefaultWidth       = 800;
		private const int   kDefaultHeight      = 620;

		/// <summary>
		/// Starting width of the main panel and height of the right-hand area. mNormalMainWidth and
		/// mNormalRightHeight take these values as their defaults.
		/// </summary>
		private const int   kDefaultMainWidth   = 350;
		private const int   kDefaultRightHeight = 280;

		/// <summary>
		/// Pixel margins named for placing the calendar pickers.
		/// </summary>
		private const int kCalPickerTopMargin    = 9;
		private const int kCalPickerRightMargin  = 16;

		/// <summary>
		/// Standard file-dialog filter string made of description|pattern pairs. With the exchange
		/// entry the dialog offers two file types, so FilterIndex 1 means .lbd and 2 means .lbe;
		/// without it only .lbd can be chosen.
		/// </summary>
		private const string kSaveFilterWithExchange = "Life Balance Desktop (*.lbd)|*.lbd| Life Balance Exchange (*.lbe)|*.lbe";
		private const string kSaveFilterWithoutExchange = "Life Balance Desktop (*.lbd)|*.lbd";

		/// <summary>
		/// Names which operation is pending on the places list. The operation is paired with
		/// mPlacesObject, which holds the item it applies to.
		/// </summary>
		private enum PlacesOp
		{
			 /// <summary>
			 /// Default value of the enum, meaning no places operation is pending.
			 /// </summary>
			 NoPlacesOp
			,Rename
			,Reorder
		}
		/// <summary>
		/// Pending places operation; it starts as NoPlacesOp because that is the enum's default.
		/// </summary>
		private LBForm.PlacesOp		mPlacesOp;
		/// <summary>
		/// Item that the pending places operation applies to; it is only meaningful together with
		/// mPlacesOp.
		/// </summary>
		private object				mPlacesObject;

		/// <summary>
		/// Starts at -1, which is outside every valid zero-based slice index.
		/// </summary>
		private int					mSelectedSlice                    = -1;
		private RenreVo.WishVisibility mVisibility = null;
		private bool				mUnlocked                         = false;
		/// <summary>
		/// These two dialogs are created together with the form and reused. The preferences, purge,
		/// find and sync dialogs below start as null.
		/// </summary>
		private PlaceDeletionDialog	mPlaceDeletionDialog			  = new PlaceDeletionDialog();
		private ReconciliationDialog mReconciliationDialog			  = new ReconciliationDialog();
		private PreferencesDialog	mPreferencesDialog				  = null;
		private PurgeDialog			mPurgeDialog					  = null;
		private FindDialog			mFindDialog						  = null;
		private HotSyncActionDialog mHotSyncDialog					  = null;
		private string				mSyncFilename					  = null;
		private bool				mIsModified						  = false;
		private bool				mIsInitializing					  = false;
		/// <summary>
		/// ID of the place that the place popup refers to; it starts at 0.
		/// </summary>
		private ulong				mPlacePopupPlaceID				  = 0;

		/// <summary>
		/// Left and top start at -1, while width and height start at the default window size.
		/// </summary>
		private int					mNormalLeft						  = -1;
		private int					mNormalTop						  = -1;
		private int					mNormalWidth					  = kDefaultWidth;
		private int					mNormalHeight					  = kDefaultHeight;

		private int					mNormalMainWidth				  = kDefaultMainWidth;
		private int					mNormalRightHeight				  = kDefaultRightHeight;

		/// <summary>
		/// Dialog instance created once with the form and reused.
		/// </summary>
		private AppointmentModDialog mAppointmentModDialog            = new AppointmentModDialog();
		private bool				mCheckingForModification          = false;

		private bool				mIsSelectingWish                  = false;
		private bool                mPrintPreviewInitialized          = false;
		private RenreVo.OpenDocumentInfo mOpenDocumentInfo           = null;
		private int					mLastAutoSaveSerialNumber		  = 0;
		private int					mUntitledNum					  = 0;
		
/*---------------------------------------------------------------------------*
 *		LBForm.LBForm
 *---------------------------------------------------------------------------*/
		public LBForm() 
		{
			// Must come first, because every statement after it uses controls that
			// InitializeComponent creates.
			InitializeComponent();
			// Paints the whole form during WM_PAINT and skips a separate background erase, which
			// reduces flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Makes Windows Forms pass every window message to OnNotifyMessage.
			SetStyle(ControlStyles.EnableNotifyMessage, true);
			// Storage helper wrapping this form, which LBForm needs because it implements
			// IStorableObject.
			mStorableObject = new RenreVo.StorableObject(this);
			// Each list control is given its own external scroll bar, so these assignments must
			// run after the controls exist.
			Outline.ScrollBar = outlineScrollBar;
			ToDoList.ScrollBar = toDoScrollBar;
			Accomplishments.ScrollBar = accomplishmentsScrollBar;
			// Appends the icon; its position therefore depends on how many images the designer
			// already added.
			imageList1.Images.Add(SystemIcons.Warning);
			// Routes appointment edits from the details pane to ModifiedAppointment.
			appointmentDetails.AppointmentModified += new AppointmentDetails.ModifiedAppointmentHandler(ModifiedAppointment);
			printPreviewDialog.WindowState = FormWindowState.Maximized;
			// Help file expected in the same folder as the executable. GetDirectoryName returns no
			// trailing backslash, so one is added before the file name.
			lbHelpProvider.HelpNamespace = Path.GetDirectoryName(Application.ExecutablePath) + "\\Life Balance Help.chm";

			// Menu text comes from the localized string table under the key "BUY_LABEL".
			buyNowItem.Text = RenreVo.StrUtils.Localized("BUY_LABEL", "");
		}

		/// <summary>
		/// Rebinding the Delete menu item to Ctrl+Delete while a combo box has focus lets a plain
		/// Delete key edit the text instead of running the menu's delete command.
		/// </summary>
		public void ComboGainedFocus(ComboBox comboBox)
		{
			this.mCurrentComboBox = comboBox;
			this.deleteItem.Shortcut = (Shortcut)(Keys.Control | Keys.Delete);	
		}
		/// <summary>
		/// Clears the recorded combo box and gives plain Delete back to the menu item.
		/// </summary>
		public void ComboLostFocus(ComboBox comboBox)
		{
			this.mCurrentComboBox = null;
			this.deleteItem.Shortcut = Shortcut.Del;	
		}

		/// <summary>
		/// Same shortcut swap as ComboGainedFocus, done for text boxes. It also records the text
		/// box so that StartTyping can wrap it.
		/// </summary>
		public void TextGainedFocus(TextBoxBase textBox)
		{
			this.mCurrentTextBox = textBox;
			this.deleteItem.Shortcut = (Shortcut)(Keys.Control | Keys.Delete);	
		}
		/// <summary>
		/// Clears only the text-box record; a recorded combo box is cleared by ComboLostFocus
		/// instead.
		/// </summary>
		public void TextLostFocus(TextBoxBase textBox)
		{
			this.mCurrentTextBox = null;
			this.deleteItem.Shortcut = Shortcut.Del;	
		}

		/// <summary>
		/// Called as the user types. A new TypingAction is queued only when the pending action is
		/// not already a typing action, so a run of keystrokes becomes one undo step. Example:
		/// typing "abc" creates the action on "a" and sees it still pending on "b" and "c".
		/// </summary>
		public void StartTyping()
		{
			if (!IsCurrentTypingAction())
			{	
				TypingAction	action;
				// If a text box is recorded it wins; otherwise the action wraps the recorded combo
				// box.
				if (this.mCurrentTextBox != null) {action = new TypingAction(this.mCurrentTextBox);}
				else {action = new TypingAction(this.mCurrentComboBox);}
				// The action is labeled with the localized "Typing" string, presumably the name
				// shown for it in the undo and redo menu items.
				mDocument.ActionQueue.Perform(StrUtils.Localized("Typing", ""), action);
			}
		}
		/// <summary>
		/// Checks the exact runtime type with GetType, so an action whose class derives from
		/// TypingAction does not count as current typing.
		/// </summary>
		private bool IsCurrentTypingAction()
		{
			return mDocument.ActionQueue.PendingAction != null
				&& mDocument.ActionQueue.PendingAction.GetType() == typeof(TypingAction);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose call, not when the
			// object is finalized.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		

		#endregion
		
/*---------------------------------------------------------------------------*
 * 	LBForm variables
 *---------------------------------------------------------------------------*/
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
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem CollapseAll;
		private System.Windows.Forms.MenuItem ExpandAll;

		/// <summary>
		/// mFilename holds the current document's path.
		/// </summary>
		private string mFilename;
		private string mTargetFilename;
		private bool mUnsavedChanges;
		private System.Windows.Forms.TabPage OutlineTab;
		private System.Windows.Forms.TabControl TabsControl;
		private System.Windows.Forms.TabPage Balance;
		private System.Windows.Forms.TabPage Places;
		private System.Windows.Forms.MenuItem undoMenuItem;
		private System.Windows.Forms.MenuItem editMenu;
		private System.Windows.Forms.MenuItem redoMenuItem;
		private System.Windows.Forms.MenuItem collapseItem;

		private System.Windows.Forms.MenuItem expandItem;

		private System.Windows.Forms.MenuItem taskMenu;
		/// <summary>
		/// Document whose ActionQueue holds the undoable actions, including the typing actions
		/// created by StartTyping.
		/// </summary>
		private LifeBalanceDocument mDocument;
		private Outline Outline;
		private System.Windows.Forms.MenuItem duplicateItem;
		private System.Windows.Forms.MenuItem fileMenu;
		private System.Windows.Forms.MenuItem newItem;
		private System.Windows.Forms.MenuItem openItem;
		private System.Windows.Forms.MenuItem exitItem;
		private System.Windows.Forms.MenuItem cutItem;
		private System.Windows.Forms.MenuItem copyItem;
		private System.Windows.Forms.MenuItem pasteItem;
		private System.Windows.Forms.MenuItem clearItem;
		private System.Windows.Forms.MenuItem allItem;
		/// <summary>
		/// Its Shortcut switches between Del and Ctrl+Delete under the focus callbacks above.
		/// </summary>
		private System.Windows.Forms.MenuItem deleteItem;
		private System.Windows.Forms.MenuItem taskItem;
		private System.Windows.Forms.MenuItem subtaskItem;
		private System.Windows.Forms.MenuItem preferencesItem;
		private System.Windows.Forms.MenuItem purgeItem;

		private System.Windows.Forms.MenuItem resetItem;
		private System.Windows.Forms.MenuItem windowMenu;
		private System.Windows.Forms.MenuItem helpMenu;
		private WishList Accomplishments;
		private RenreVo.PriorityList mPriorityList;
		private System.Windows.Forms.Button updateBtn;
		private System.Windows.Forms.Button subtaskBtn;
		private System.Windows.Forms.Button taskBtn;
		private System.Windows.Forms.Button newPlaceBtn;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem meadowItem;
		private System.Windows.Forms.MenuItem userForumsItem;
		private System.Windows.Forms.MenuItem saveAsItem;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		/// <summary>
		/// Text box or combo box currently being edited. Each is set by its gained-focus callback
		/// and set back to null by its lost-focus callback.
		/// </summary>
		private TextBoxBase mCurrentTextBox;
		private ComboBox mCurrentComboBox;
		private System.Windows.Forms.MenuItem saveItem;
		private System.Windows.Forms.MenuItem cascadeItem;
		private System.Windows.Forms.MenuItem helpItem;
		private System.Windows.Forms.MenuItem licenseItem;
		private System.Windows.Forms.MenuItem aboutItem;
		private DesiredPieChart desiredPieChart;
		private ActualPieChart actualPieChart;
		private System.Windows.Forms.Label sliceLabel;
		private PlacePopup placePopup;
		private System.Windows.Forms.CheckBox closedPlacesCheck;
		private System.Windows.Forms.Label actualLabel;
		private System.Windows.Forms.Label desiredLabel;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Splitter mainSplitter;
		private System.Windows.Forms.TabControl calendarTabs;
		private System.Windows.Forms.TabPage monthPage;
		private System.Windows.Forms.HScrollBar monthYearPicker;
		private System.Windows.Forms.Label monthYearLabel;
		private MonthView monthView;
		private System.Windows.Forms.TabPage weekPage;
		private System.Windows.Forms.Label weekLabel;
		private System.Windows.Forms.HScrollBar weekPicker;
		private WeekView weekView;
		private System.Windows.Forms.TabPage dayPage;
		private System.Windows.Forms.HScrollBar dayPicker;
		private System.Windows.Forms.Label dayLabel;
		private System.Windows.Forms.Panel topRightPanel;
		private Life_Balance.Controls.TaskDetails taskDetails;
		private Life_Balance.Controls.PlaceDetails placeDetails;
		private System.Windows.Forms.Panel bottomRightPanel;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.Splitter rightSplitter;
		private AppointmentList dayAppointmentList;
		private AppointmentDetails appointmentDetails;

		private DateTime mStartDate;
		private System.Windows.Forms.PrintDialog printDialog;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.TabPage ToDoTab;
		private WishList ToDoList;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;

		private RenreVo.AppointmentModification mAppointmentModificationFlag;
		/// <summary>
		/// Created in the constructor around this form.
		/// </summary>
		RenreVo.StorableObject mStorableObject;

		private System.Windows.Forms.Button dayTodayBtn;
		private System.Windows.Forms.Button monthTodayBtn;
		private System.Windows.Forms.Button weekTodayBtn;
		private System.Windows.Forms.MenuItem sampleDataItem;
		private LBForm.DragImage dragImage;
		private System.Windows.Forms.Label placeLabel;

		private System.Windows.Forms.MenuItem restoreItem;

		/// <summary>
		/// Public events that outside code can subscribe to for note-icon and due-date clicks.
		/// </summary>
		public event NoteIconClickedHandler NoteIconClicked;
		public event DueDateClickedHandler DueDateClicked;

		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem insertExchangeItem;
		private System.Windows.Forms.OpenFileDialog insertFileDialog;
		private System.Windows.Forms.MenuItem exportItem;
		private System.Windows.Forms.SaveFileDialog exportFileDialog;
		private RenreVo.ExchangeParser mParser;
		private System.Windows.Forms.MenuItem findAgainItem;
		private System.Windows.Forms.MenuItem findItem;
		private System.Windows.Forms.MenuItem menuItem4;
		/// <summary>
		/// Timers declared here are created in InitializeComponent together with the other
		/// controls.
		/// </summary>
		private System.Windows.Forms.Timer autoSaveTimer;
		/// <summary>
		/// Static, so every LBForm instance shares this single value.
		/// </summary>
		private static DateTime sPrintTime;
		private System.Windows.Forms.MenuItem printItem;
		private System.Windows.Forms.MenuItem printOutlineItem;
		private System.Windows.Forms.MenuItem printToDoListItem;
		private System.Windows.Forms.MenuItem printAccomplishmentsItem;
		private System.Windows.Forms.MenuItem printMonthItem;
		private System.Windows.Forms.MenuItem printWeekItem;
		private System.Windows.Forms.MenuItem printDayItem;
		private System.Windows.Forms.MenuItem printPreviewItem;
		private System.Windows.Forms.MenuItem pageSetupItem;
		private System.Windows.Forms.MenuItem outlineSetupItem;
		private System.Windows.Forms.MenuItem todoSetupItem;
		private System.Windows.Forms.MenuItem accomplishmentsSetupItem;
		private System.Windows.Forms.MenuItem monthSetupItem;
		private System.Windows.Forms.MenuItem weekSetupItem;
		private System.Windows.Forms.MenuItem daySetupItem;
		private System.Windows.Forms.MenuItem outlinePreviewItem;
		private System.Windows.Forms.MenuItem toDoListPreviewItem;
		private System.Windows.Forms.MenuItem accomplishmentsPreviewItem;
		private System.Windows.Forms.MenuItem monthPreviewItem;
		private System.Windows.Forms.MenuItem weekPreviewItem;
		private System.Windows.Forms.MenuItem dayPreviewItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem hotSyncMenu;
		private System.Windows.Forms.MenuItem selectPreviousItem;
		private System.Windows.Forms.MenuItem selectNextItem;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem buyNowItem;
		private System.Windows.Forms.Timer midnightTimer;
		private System.Windows.Forms.Timer autoUpdateTimer;
		private System.Windows.Forms.Panel outlinePanel;
		private System.Windows.Forms.Panel toDoPanel;
		private System.Windows.Forms.Panel accomplishmentsPanel;
		private System.Windows.Forms.MenuItem closeItem;
		private System.Windows.Forms.ListView placesView;
		private System.Windows.Forms.VScrollBar outlineScrollBar;
		private System.Windows.Forms.VScrollBar toDoScrollBar;
		private System.Windows.Forms.VScrollBar accomplishmentsScrollBar;
		private System.Windows.Forms.ColumnHeader dummyHeader;
		private System.Windows.Forms.HelpProvider lbHelpProvider;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox lockCheck;
		private System.Windows.Forms.ToolTip toolTips;

		private System.Windows.Forms.Timer placesTimer;
	}
}
