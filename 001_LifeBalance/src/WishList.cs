/*
 * Lays out the wishes yielded by a WishCursor as rows of varying height. Each row's measured name
 * height is stacked into an ObjectLocator, so a vertical position maps to a wish and a wish maps
 * back to its vertical range. Painting, hit-testing, scrolling and printing all work from that one
 * layout. Measured heights are cached per wish ID and must be dropped whenever a name, a section
 * position or the control width changes. DrawWish and DrawWidget draw through the shared m_Graf,
 * so OnPaint, PrintPage and the Graphics overload of DrawWish each point it at a device first. A
 * single AutosizeTextBox sits over the selected row while its name is edited, and Context events
 * trigger the relayouts and repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using RenreVo;

namespace Life_Balance
{
    /// <summary>
    /// Summary description for WishList.
    /// </summary>
    public class WishList : System.Windows.Forms.UserControl, IFinishable
    {
        /// <summary>
        /// Widgets are drawn and hit-tested by looping from ColorBar up to Count, so this
        /// declaration order is the painting order, and in FindWidget the first widget whose
        /// rectangle contains the point wins. Count is only a loop bound. None is what FindWidget
        /// returns when the point is over a row but no widget.
        /// </summary>
        protected enum WidgetCode
        {
            None, ColorBar, Name, Bullet, CheckBox, DueDate, Caution, Note, CompletionDate, Count
        };
        /// <summary>
        /// Direction for SelectWish and WishToBeSelected; Prev and Next are passed on to the
        /// cursor's Prev and Next.
        /// </summary>
        public enum SelectDir { Prev, Next }
        /// <summary>
        /// Width of the outline drawn around the wish of the selected appointment.
        /// </summary>
        private const int kPenWidth = 2;
        /// <summary>
        /// Space reserved at the bottom of each printed page, together with one Font.Height, for
        /// the footer. ComputePageHeight and PrintPage both subtract the same amount, which keeps
        /// the page count and the printed pages in step.
        /// </summary>
        private const int kFooterMargin = 50;
        /// <summary>
        /// Pixel layout that GetWidgetBounds reads from left to right: the colour bar starts at the
        /// left edge, is 6 wide and is followed by a 3-pixel gap; the checkbox follows after a
        /// 1-pixel margin. The date margins apply to the right-hand columns.
        /// </summary>
        protected const ushort kColorBarLeftMargin = 0;
        protected const ushort kColorBarWidth = 6;
        protected const ushort kColorBarRightMargin = 3;
        protected const ushort kCheckBoxMargin = 1;
        protected const ushort kDueDateLeftMargin = 3;
        protected const ushort kDueDateRightMargin = 2;
        protected const ushort kCompletionDateLeftMargin = 3;
        protected const ushort kCompletionDateRightMargin = 2;
        /// <summary>
        /// Page size used in place of the printer's when its settings can't be read (for example,
        /// no printer installed).
        /// </summary>
        private const int kDefaultPageHeight = 900;
        private const int kDefaultPageWidth = 650;

        public delegate void NoteIconClickedHandler(object sender, System.EventArgs e);
        public event NoteIconClickedHandler NoteIconClicked;
        /// <summary>
        /// The clicked wish, not this control, is passed as the sender, so handlers take the wish
        /// from their sender argument.
        /// </summary>
        protected virtual void OnNoteIconClicked(Wish wish, System.EventArgs e)
        {
            if (NoteIconClicked != null)
            {
                NoteIconClicked(wish, e);
            }
        }

        public delegate void DueDateClickedHandler(object sender, System.EventArgs e);
        public event DueDateClickedHandler DueDateClicked;
        /// <summary>
        /// Like OnNoteIconClicked, this passes the clicked wish as the sender.
        /// </summary>
        protected virtual void OnDueDateClicked(Wish wish, System.EventArgs e)
        {
                if (DueDateClicked != null)
            {
                DueDateClicked(wish, e);
            }
        }

        private System.ComponentModel.IContainer components;
        private bool mInUpdateLocator = false;
        private bool mInDoPaint = false;
        /// <summary>
        /// Page about to be printed. ResetForPrinting starts it at FromPage, and PrintPage
        /// increments it after each page.
        /// </summary>
        private int mCurrentPageNumber;
        private PrintDocument mPrintDocument;
        /// <summary>
        /// Content Y, in mPrintLocator coordinates, at which the next printed page starts.
        /// SkipToPage seeds it, and each PrintPage replaces it with the value DoPaint returns.
        /// </summary>
        private int mPrintOffset;
        /// <summary>
        /// Separate layout built at the printable width by CountPages, so printing never overwrites
        /// the on-screen layout held in m_Locator.
        /// </summary>
        private ObjectLocator mPrintLocator;

        /// <summary>
        /// While false, MakeWishVisible returns at once, so changes of selection don't scroll the
        /// list.
        /// </summary>
        private bool mWishVisibleEnabled = true;

        /// <summary>
        /// Gap between the checkbox and the name text.
        /// </summary>
        protected int m_WidgetMargin = 3;

        /// <summary>
        /// Set from outside through the ScrollBar property. Its Value is the content Y shown at the
        /// top of the control. Layout, painting and hit-testing read it without null checks, so it
        /// must be assigned before the list is positioned or painted.
        /// </summary>
        protected VScrollBar mScrollBar;

        /// <summary>
        /// Shared by every instance and built once by the first constructor that runs: a
        /// typographic format with NoWrap added to its flags.
        /// </summary>
        private static StringFormat sDrawFormat = null;
        /// <summary>
        /// Measured height of each wish's name, keyed by wish ID. An entry is only valid for the
        /// width it was measured at, which is why Resize and CountPages clear the whole table.
        /// </summary>
        SortedDictionary<ulong, int> mHeightTable;
        /// <summary>
        /// Width at the last Resize; it lets Resize tell a width change, which invalidates cached
        /// heights, from a height-only change.
        /// </summary>
        int mOldWidth = 0;
        private PageSettings mPageSettings = null;

        /// <summary>
        /// One-shot timer that repaints the list when a due-date tint or label next changes.
        /// DoPaint sets its interval and starts it; the Tick handler stops it.
        /// </summary>
        protected System.Windows.Forms.Timer transitionTimer;
        /// <summary>
        /// The single in-place editor. It is hidden except while a name is edited, and is then
        /// positioned over the Name widget of the selected wish.
        /// </summary>
        protected AutosizeTextBox editBox;

        protected Context m_Context;
        protected WishCursor m_WishCursor;
        /// <summary>
        /// Set when a layout is owed, either because a new Context was assigned or because
        /// PositionWishes was called while the control was hidden. OnPaint runs the layout and
        /// clears the flag.
        /// </summary>
        protected bool m_NeedToPosition = true;

        /// <summary>
        /// Height of one line of text, taken from the edit box. It is also the minimum row height
        /// and the scroll bar's SmallChange.
        /// </summary>
        protected int m_SingleLineHeight;
        protected int m_CheckBoxWidth;
        protected int m_CheckBoxHeight;

        /// <summary>
        /// Due-date column metrics set by DisplayDueDates. A width of 0 means the column is hidden,
        /// and every due-date path checks for that.
        /// </summary>
        protected int m_DueDateTopMargin;
        protected int m_DueDateWidth;
        protected int m_DueDateHeight;
        protected Font m_DueDateFont;

        /// <summary>
        /// Completion-date column metrics set by DisplayCompletionDates; as with due dates, a width
        /// of 0 hides the column.
        /// </summary>
        protected int m_CompletionDateTopMargin;
        protected int m_CompletionDateWidth;
        protected int m_CompletionDateHeight;
        protected Font m_CompletionDateFont;

        /// <summary>
        /// Screen layout. UpdateLocator adds each wish at the Y of its bottom edge, counted from
        /// the top of the content. ObjectToLocation and LocationToWish then convert between a wish
        /// and its low/high content range.
        /// </summary>
        protected ObjectLocator m_Locator;
        /// <summary>
        /// The wish whose name is being edited. While it is non-null, OnPaint shows the edit box
        /// again after a scroll has hidden it, and DoPaint draws a frame around the name.
        /// </summary>
        protected Wish mTextWish;
        /// <summary>
        /// When true, the first paint after a deferred layout opens the editor on the selected
        /// wish.
        /// </summary>
        protected bool mSelectEdits = false;
        protected ImageList wishListImages;
        /// <summary>
        /// Device used by DrawWish, DrawWidget and the editor frame. It is reassigned before every
        /// paint, print page or off-screen draw.
        /// </summary>
        protected Graphics m_Graf;

        /// <summary>
        /// Images for postponed states; DrawWidget chooses an image by index from the wish's due
        /// flag.
        /// </summary>
        private ImageList postponeImages;
        /// <summary>
        /// Set by ChangedWishSectionExistence when a wish has just gone from Buffered to Exists.
        /// The next selection event consumes it by opening the editor on the new wish.
        /// </summary>
        private bool mCreatedWish = false;
        /// <summary>
        /// The paint styles make the control draw every pixel itself, double buffered, and let it
        /// take focus for keyboard navigation. Row metrics come from the edit box, so text measured
        /// for layout matches the box that replaces it during editing. The checkbox is square and
        /// two pixels shorter than a line.
        /// </summary>
        public WishList()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.Selectable, true);
            // Not a container of its edit box: under Mono a container hands its focus on to the
            // box it last held, even hidden, so the list could not take the keyboard back.
            // OnGotFocus passes the focus on to the box only while it is shown.
            this.SetStyle(ControlStyles.ContainerControl, false);

            m_DueDateFont = this.Font;
            m_CompletionDateFont = this.Font;
            m_SingleLineHeight = editBox.PreferredHeight;
            m_CheckBoxHeight = m_SingleLineHeight-2; // a guess, based on experimenting with Tahoma 10pt
            m_CheckBoxWidth = m_CheckBoxHeight;
            // The due-date column starts out shown, sized with the control's font.
            DisplayDueDates(true);

            // Only the first instance builds the shared format; later instances reuse it as it is.
            if (sDrawFormat == null)
            {
                int formatFlags = 0;

                sDrawFormat = StringFormat.GenericTypographic;
                formatFlags = (int)sDrawFormat.FormatFlags;
                // NoWrap is ORed into the existing flags, so the typographic flags are kept.
                formatFlags |= (int)(StringFormatFlags.NoWrap);
                sDrawFormat.FormatFlags = (StringFormatFlags)formatFlags;
            }

            mHeightTable = new SortedDictionary<ulong, int>();
        }

        /// <summary>
        /// Assigned through the properties rather than the fields, so their setters subscribe to
        /// events and lay out. Context comes first because the WishCursor setter immediately runs
        /// WishCursorChanged, which reads m_Context.
        /// </summary>
        public WishList(Context context, WishCursor cursor) : this()
        {
            Context = context;
            WishCursor = cursor;
        }

        public VScrollBar ScrollBar
        {
            get {return mScrollBar;}
            // Assigning a scroll bar hooks its Scroll event, so dragging the bar hides the edit
            // box and repaints the list.
            set {
                mScrollBar = value;
                if (mScrollBar != null)
                {
                    mScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
                }
            }
        }

        public PageSettings Settings
        {
            get { return mPageSettings; }
            set
            {
                mPageSettings = value;
            }
        }


        /// <summary>
        /// Called with the control whose pending action is being finished. For the edit box, it
        /// replaces the pending typing action with one rename action that carries the box's text,
        /// with Windows newlines converted to LifeBalance newlines. It does nothing when no wish is
        /// selected or when the control is not the edit box.
        /// </summary>
        public void FinishAction(ActionQueue queue, Control control, ActionFilter filter)
        {
            Wish filterWish = m_Context.SelectedWish;
            if (filterWish == null)
            {
                return;
            }
            if (control == editBox)
            {
                queue.ReplacePendingAction(
                    StrUtils.Localized("Change Task Name",""),
                    new SetWishNameAction(filterWish, WishList.ToLifeBalanceNewlines(editBox.Text)),
                    filter);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WishList));
            this.transitionTimer = new System.Windows.Forms.Timer(this.components);
            this.wishListImages = new System.Windows.Forms.ImageList(this.components);
            this.postponeImages = new System.Windows.Forms.ImageList(this.components);
            this.editBox = new Life_Balance.AutosizeTextBox();
            this.SuspendLayout();
            // 
            // transitionTimer
            // 
            this.transitionTimer.Tick += new System.EventHandler(this.transitionTimer_Tick);
            // 
            // wishListImages
            // 
            this.wishListImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("wishListImages.ImageStream")));
            this.wishListImages.TransparentColor = System.Drawing.Color.Transparent;
            this.wishListImages.Images.SetKeyName(0, "");
            this.wishListImages.Images.SetKeyName(1, "");
            // 
            // postponeImages
            // 
            this.postponeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("postponeImages.ImageStream")));
            this.postponeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.postponeImages.Images.SetKeyName(0, "skip.png");
            this.postponeImages.Images.SetKeyName(1, "catch-up.png");
            this.postponeImages.Images.SetKeyName(2, "postpone.png");
            // 
            // editBox
            // 
            this.editBox.AllowDrop = true;
            this.editBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editBox.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editBox.Location = new System.Drawing.Point(32, 112);
            this.editBox.Multiline = true;
            this.editBox.Name = "editBox";
            this.editBox.Size = new System.Drawing.Size(160, 23);
            this.editBox.TabIndex = 2;
            this.editBox.TabStop = false;
            this.editBox.Visible = false;
            this.editBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.editBox_KeyDown);
            this.editBox.OnIsInputKey += new Life_Balance.AutosizeTextBox.IsInputKeyDelegate(this.editBox_OnIsInputKey);
            this.editBox.VisibleChanged += new System.EventHandler(this.editBox_VisibleChanged);
            this.editBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.editBox_DragDrop);
            this.editBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.editBox_DragEnter);
            this.editBox.GotFocus += new System.EventHandler(this.editBox_GotFocus);
            this.editBox.OnHeightChanged += new Life_Balance.AutosizeTextBox.HeightChangedHandler(this.editBox_OnHeightChanged);
            this.editBox.LostFocus += new System.EventHandler(this.editBox_LostFocus);
            // 
            // WishList
            // 
            this.Controls.Add(this.editBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "WishList";
            this.Size = new System.Drawing.Size(248, 344);
            this.Resize += new System.EventHandler(this.WishList_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        // This is used to draw a Wish in a Rectangle on a Graphics device, that is,
        // not on the display.
        protected void DrawWish(Graphics graf, Wish wish, Rectangle bounds)
        {
            // Draws with no governor (so no due-date box), in drag-and-drop mode (so no colour
            // bar) and not for printing.
            m_Graf = graf;
            DrawWish(wish, bounds, null, DateTime.Now, true, false);
        }

        protected void DrawWish(Wish wish, Rectangle bounds, Wish governor, DateTime now, bool forDragAndDrop, bool isPrinting)
        {
            Rectangle wishBounds = bounds;
            // The selected wish is filled and outlined in its own colour. Other wishes get a white
            // fill and outline, which covers whatever was drawn there before.
            Brush bgBrush = (wish == m_Context.SelectedWish)
                ? new SolidBrush(LifeBalanceDocument.GetWishColor(wish))
                : Brushes.White;
            Pen outlinePen = (wish == m_Context.SelectedWish)
                ? new Pen(LifeBalanceDocument.GetWishColor(wish))
                : Pens.White;

            m_Graf.FillRectangle(bgBrush, bounds);
            m_Graf.DrawRectangle(outlinePen, bounds);

            // Widgets are painted in enum order, each in its own rectangle.
            for (WidgetCode widget = WidgetCode.ColorBar; widget < WidgetCode.Count; widget++)
            {
                if (widget == WidgetCode.ColorBar && forDragAndDrop)
                {
                    continue;
                }
                // While the name is being edited on screen, the edit box covers the Name widget,
                // so the widget is not drawn under it.
                if (!forDragAndDrop && wish == m_Context.SelectedWish && widget == WidgetCode.Name && !isPrinting && editBox.Visible)
                {
                    continue;
                }
                // A false result means the widget has no place in this row, for example no due
                // date or no annotations.
                if (GetWidgetBounds(wish, bounds, widget, out wishBounds))
                {
                    DrawWidget(widget, wishBounds, wish, governor, now, isPrinting);	
                }
            }

            // Drawn after the widgets so it stays on top. The two-pixel pen is kept inside the row
            // by shrinking the width and height by 2.
            if (m_Context.SelectedAppointment != null && wish == m_Context.SelectedAppointment.Wish)
            {
                m_Graf.DrawRectangle(
                    new Pen(LifeBalanceDocument.GetWishColor(wish), kPenWidth),
                    bounds.X, bounds.Y, bounds.Width-2, bounds.Height-2);
            }
        }

        // This is used to draw a checkbox on a device other than the display.
        // Unfortunately, Windows Forms' implementation doesn't let us draw on 
        // anything but the display.
        protected void DrawCheckBox(Graphics g, Rectangle bounds, bool isChecked)
        {
            // The smoothing mode is restored in the finally block, so the caller's Graphics is
            // left as it was even if drawing throws.
            System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = g.SmoothingMode;
            try
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The border is inset within the given bounds: shifted half a pixel right and 2.5
                // down, and 3 narrower and 5 shorter.
                RectangleF rect = new RectangleF(bounds.X+0.5F, bounds.Y+2.5F, bounds.Width-3, bounds.Height-5);
                Pen borderPen = new Pen(Color.FromArgb(76, 0x00, 0x00, 0x00),2);

                g.DrawRectangle(borderPen, rect.X, rect.Y, rect.Width, rect.Height);

                if (isChecked)
                {
                    RectangleF inner = rect;
                    inner.Height -= 1;
                    inner.X += 1;
                    inner.Width -= 1;

                    // The tick is built in sixteenths of the inner box. Two Bézier curves draw the
                    // short left stroke, ending at (6/16, 10/16). A straight line then runs to
                    // (21/16, -3/16), past the box's right and top edges, so the long stroke
                    // overshoots the border. CloseAllFigures joins the end back to the start so
                    // that FillPath fills a solid shape.
                    GraphicsPath path = new GraphicsPath();
                    path.AddBezier(inner.Width*7/16+inner.X, inner.Height*16/16+inner.Y,
                        inner.Width*7/16+inner.X, inner.Height*16/16+inner.Y,
                        inner.Width*0/16+inner.X, inner.Height*14/16+inner.Y,
                        inner.Width*0/16+inner.X, inner.Height*9/16+inner.Y);
                    path.AddBezier(inner.Width*0/16+inner.X, inner.Height*9/16+inner.Y,
                        inner.Width*0/16+inner.X, inner.Height*4/16+inner.Y,
                        inner.Width*6/16+inner.X, inner.Height*10/16+inner.Y,
                        inner.Width*6/16+inner.X, inner.Height*10/16+inner.Y);
                    path.AddLine(inner.Width*6/16+inner.X, inner.Height*10/16+inner.Y,
                        inner.Width*21/16+inner.X, inner.Height*-3/16+inner.Y);
                    path.CloseAllFigures();
                    g.FillPath(new SolidBrush(Color.FromArgb(204, 0x00, 0x00, 0x00)), path);
                }
            }
            finally
            {
                g.SmoothingMode = oldSmoothingMode;
            }
        }

        /// <summary>
        /// Paints one widget into a rectangle already computed by GetWidgetBounds, using m_Graf. A
        /// widget whose condition is not met (no annotations, no notes, not done, no governor)
        /// draws nothing in its space.
        /// </summary>
        protected virtual void DrawWidget(WidgetCode widget, Rectangle bounds, Wish w, Wish governor, DateTime now, bool isPrinting)
        {
            Graphics graf = m_Graf;
            Wish.DueFlag flag;
            switch (widget)
            {
                case WidgetCode.ColorBar:
                    graf.FillRectangle(
                        new SolidBrush(GetWishColor(w)),
                        bounds);
                    break;
                case WidgetCode.Caution:
                    if (w.HasAnnotations())
                    {
                        // When printing, the warning icon is drawn as a bitmap instead of through
                        // DrawIcon.
                        if (isPrinting)
                        {
                            graf.DrawImage(SystemIcons.Warning.ToBitmap(), bounds);
                        }
                        else
                        {
                            graf.DrawIcon(SystemIcons.Warning, bounds);
                        }
                    }
                    break;
                case WidgetCode.CheckBox:
                    flag = w.WishDueFlag;

                    // Done takes priority over the due flag, so a finished task that was postponed
                    // still shows a checked box.
                    if (w.WishIsDone)
                    {
                        flag = Wish.DueFlag.Done;
                    }
                    // Skipped, catching-up and postponed tasks show an image from postponeImages
                    // in place of the box; every other flag draws the box, ticked only if the task
                    // is done.
                    switch (flag)
                    {
                        case Wish.DueFlag.Skipped:
                            postponeImages.Draw(graf, bounds.Left, bounds.Top, 2);
                            break;
                        case Wish.DueFlag.CatchingUp:
                            postponeImages.Draw(graf, bounds.Left, bounds.Top, 0);
                            break;
                        case Wish.DueFlag.Postponed:
                            postponeImages.Draw(graf, bounds.Left, bounds.Top, 1);
                            break;
                        default:
                            DrawCheckBox(graf, bounds, w.WishIsDone);
                            break;
                    }
                    break;
                case WidgetCode.Name:
                    // Names are drawn with the edit box's own DrawText, so the text wraps the same
                    // way as in the box that replaces it during editing. Wishes whose Exists is
                    // false are drawn in gray.
                    editBox.DrawText(
                        graf,
                        w.Name,
                        bounds,
                        (w.Exists ? Color.Black : Color.Gray),
                        isPrinting);
                    break;
                case WidgetCode.DueDate:
                    // The tint and text come from the governor, the wish whose schedule governs w.
                    // DoPaint passes a governor only while the due column is shown. A scheduled
                    // time of MinValue draws nothing.
                    if (governor != null)
                    {
                        DateTime schedule = governor.WishScheduledTime;
                        TimeSpan lead = governor.WishLeadTime;
                        if (schedule != DateTime.MinValue)
                        {
                            Color bgColor = Color.FromArgb(255,255,255);
                            // Tiers by lead time. With a schedule of 17:00 and a lead of 1h: at
                            // 17:00 or later the overdue tint is used, from 16:00 the "now" tint,
                            // after 15:00 the "soon" tint, and before that white.
                            if (now >= schedule)
                            {
                                bgColor = Color.FromArgb(255,192,192);
                            }
                            else if (now >= schedule - lead)
                            {
                                bgColor = Color.FromArgb(255,255,128);
                            }
                            else if (now > schedule - lead - lead)
                            {
                                bgColor = Color.FromArgb(192,255,192);
                            }

                            // The format is cloned so that setting Alignment changes only this
                            // copy.
                            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
                            sf.Alignment = StringAlignment.Center;
                            graf.FillRectangle(
                                new SolidBrush(bgColor),
                                bounds);
                            graf.DrawString(
                                FormatDueDate(governor, now),
                                m_DueDateFont,
                                Brushes.Black,
                                bounds,
                                sf);
                        }
                    }
                    break;
                case WidgetCode.CompletionDate:
                    // Shown only when the completion column is enabled and the wish is currently
                    // done.
                    if (m_CompletionDateWidth > 0 && w.WishIsDone)
                    {
                        StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
                        sf.Alignment = StringAlignment.Center;
                        graf.DrawString(
                            FormatCompletionDate(w),
                            m_CompletionDateFont,
                            Brushes.Black,
                            bounds,
                            sf);
                    }
                    break;
                case WidgetCode.Note:
                    // The icon is drawn only when there are notes, but GetWidgetBounds reserves
                    // its space in every row.
                    if (w.Notes != "")
                        graf.DrawImage(wishListImages.Images[0], bounds);

                    break;
                case WidgetCode.Bullet:
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// While the selected wish is being edited, it is measured with the box's current text, so
        /// its row height follows the typing before the new name is committed.
        /// </summary>
        private string EffectiveName(Wish w)
        {
            // Use editbox name if we're editing w, else regular name.
            if (editBox.Visible && w == m_Context.SelectedWish)
            {
                return ToLifeBalanceNewlines(editBox.Text);
            }
            return w.Name;
        }

        protected void PositionWishes()
        {
            PositionWishes(null, false);
        }

        /// <summary>
        /// Rebuilds m_Locator at the control's width and fits the scroll bar to the new content
        /// height. A hidden control defers the work by setting m_NeedToPosition, and OnPaint picks
        /// it up.
        /// </summary>
        protected void PositionWishes(Graphics graphics, bool isPrinting)
        {
            if (!Visible)
            {
                m_NeedToPosition = true;
                return;
            }
            // The result is the total content height, which is the bottom of the last row.
            int height = UpdateLocator(graphics, m_Locator, Width, isPrinting);
            // Pulls the scroll position back when the content shrank or the view would run past
            // the end. For example, with content 500, Height 300 and Value 400, 100 < 300, so
            // Value becomes 200. With content 200, 200 - 300 is negative, so Value is clamped to
            // Minimum.
            if (height < mScrollBar.Maximum || height - mScrollBar.Value < Height)
            {
                int newScrollValue = mScrollBar.Value;
                if (height - mScrollBar.Value < Height)
                {
                    newScrollValue = height - Height;
                }
                if (newScrollValue < mScrollBar.Minimum)
                {
                    mScrollBar.Value = mScrollBar.Minimum;
                }
                else
                {
                    mScrollBar.Value = newScrollValue;
                }
            }
            // Maximum is the content height and LargeChange one control height, so paging scrolls
            // by a screenful.
            mScrollBar.Maximum = height;
            mScrollBar.LargeChange = Bounds.Height;
            mScrollBar.SmallChange = m_SingleLineHeight;
        }

        /// <summary>
        /// Walks the cursor from the first wish, stacking row heights, and records each wish at its
        /// cumulative bottom. Rows of 20, 35 and 20 are added at 20, 55 and 75, and the return
        /// value is 75. It shows the wait cursor on the top form while it runs, which assumes the
        /// top-level control is an LBForm.
        /// </summary>
        int UpdateLocator(Graphics graphics, ObjectLocator locator, int width, bool isPrinting)
        {
            try
            {
                mInUpdateLocator = true;
                ((LBForm)(TopLevelControl)).Cursor = Cursors.WaitCursor;
                locator.clear();
                m_WishCursor.GotoFirst();
                int height = 0;
                Rectangle bounds;
                // The height starts at Int16.MaxValue, so a name is limited only by the width when
                // it is measured.
                bounds = new Rectangle(0, 0, width, Int16.MaxValue);
                foreach (Wish wish in m_WishCursor)
                {
                    bounds.Y = height;
                    bounds.Height = Int16.MaxValue;
                    ComputeWishHeight(graphics, wish, ref bounds, isPrinting);
                    // A row is never shorter than one line, even when its name is empty or
                    // measures smaller.
                    height += Math.Max(m_SingleLineHeight, bounds.Height);
                    locator.Add(height, wish);
                }
                ((LBForm)(TopLevelControl)).Cursor = Cursors.Default;
                return height;
            }
            finally
            {
                mInUpdateLocator = false;
            }
        }

        /// <summary>
        /// Sets bounds.Height to the name's measured height, measuring only on a cache miss. Later
        /// calls return the cached value whatever width is passed, until the entry is removed.
        /// </summary>
        protected void ComputeWishHeight(Graphics graphics, Wish wish, ref Rectangle bounds, bool isPrinting)
        {
            if (!mHeightTable.ContainsKey(wish.ID))
            {
                Rectangle textRect;
                GetWidgetBounds(wish, bounds, WidgetCode.Name, out textRect);
                mHeightTable[wish.ID] = editBox.MeasureText(graphics, EffectiveName(wish), textRect.Size, isPrinting).Height;
            }

            bounds.Height = mHeightTable[wish.ID];
            // Callers use only the height; Y is reset to 0.
            bounds.Y = 0;
        }

        /// <summary>
        /// Places one widget inside a row. Left to right come the colour bar, the optional caution
        /// icon, the checkbox and the name; on the right, the note icon sits at the far edge with
        /// the due or completion date to its left. It returns false, with an empty rectangle, when
        /// the widget has no place in this row.
        /// </summary>
        protected virtual bool GetWidgetBounds(Wish w, Rectangle wishBounds, WidgetCode widget, out Rectangle widgetBounds)
        {
            int widthCautionIcon;
            int heightCautionIcon;
            // The caution column is reserved in every row whenever the context has any
            // annotations, so the checkboxes and names line up across rows.
            if (m_Context.HasWishAnnotations())
            {
                Size iconSize = SystemInformation.SmallIconSize;
                widthCautionIcon = iconSize.Width;
                heightCautionIcon = SystemInformation.SmallIconSize.Height;
            }
            else
            {
                widthCautionIcon = 0;
                heightCautionIcon = 0;
            }

            widgetBounds = wishBounds;
            switch (widget)
            {
                case WidgetCode.None:
                    widgetBounds.Height = widgetBounds.Width = widgetBounds.Y = widgetBounds.X = 0;
                    return false;
                case WidgetCode.ColorBar:
                    widgetBounds.X = widgetBounds.X;
                    widgetBounds.Width = kColorBarWidth;
                    return true;
                case WidgetCode.Caution:
                    if (m_Context.HasWishAnnotations())
                    {
                        widgetBounds.X += kColorBarLeftMargin + kColorBarWidth + kColorBarRightMargin;
                        // The icon is centred vertically on the first line of text, not on the
                        // whole row.
                        widgetBounds.Y+=(m_SingleLineHeight-heightCautionIcon)/2;
                        widgetBounds.Width = widthCautionIcon;
                        widgetBounds.Height = heightCautionIcon;
                        return true;
                    }
                    else
                    {
                        widgetBounds.Height = widgetBounds.Width = widgetBounds.Y = widgetBounds.X = 0;
                        return false;
                    }
                case WidgetCode.CheckBox:
                    widgetBounds.X += kColorBarLeftMargin + kColorBarWidth + kColorBarRightMargin + widthCautionIcon + kCheckBoxMargin;
                    widgetBounds.Width = m_CheckBoxWidth;
                    widgetBounds.Height = m_SingleLineHeight;
                    return true;
                case WidgetCode.Name:
                    // Example with no annotations and m_CheckBoxWidth 14: X moves by
                    // 0+6+3+0+1+14+3 = 27. The width loses the same amount plus the note icon's
                    // width, plus the date column if one is shown.
                    widgetBounds.X += kColorBarLeftMargin + kColorBarWidth + kColorBarRightMargin + widthCautionIcon + kCheckBoxMargin + m_CheckBoxWidth + m_WidgetMargin;
                    widgetBounds.Width -= kColorBarLeftMargin + kColorBarWidth + kColorBarRightMargin + widthCautionIcon + m_WidgetMargin+m_CheckBoxWidth + kCheckBoxMargin+wishListImages.Images[0].Width;
                    // Only one date column is subtracted. When due dates are shown, their width is
                    // used even if completion dates are also enabled.
                    if (m_DueDateWidth > 0)
                    {
                        //subtract the date, adjust for it's margins
                        widgetBounds.Width -= (m_DueDateWidth + kDueDateLeftMargin + kDueDateRightMargin);
                    }
                    else if (m_CompletionDateWidth > 0)
                    {
                        //subtract the completion date, just in case...but unlike due date, the rightness means nothing.
                        widgetBounds.Width -= (m_CompletionDateWidth + kCompletionDateLeftMargin + kCompletionDateRightMargin);
                    }
                    return true;
                case WidgetCode.DueDate:
                    if (m_DueDateWidth > 0)
                    {
                        DateTime schedule;
                        DateTime last;
                        schedule = last = DateTime.MinValue;
                        // The due-date box exists only when the wish has an effective due date.
                        // Without one, the name keeps the space, but clicks there find no widget.
                        w.GetEffectiveDueDate(ref schedule, ref last);
                        if (last != DateTime.MinValue)
                        {
                            // w has a due date
                            widgetBounds = wishBounds;
                            widgetBounds.Y += m_DueDateTopMargin;
                            widgetBounds.Height = m_DueDateHeight;
                            // Right-aligned, just left of the note icon.
                            widgetBounds.X = widgetBounds.Right - m_DueDateWidth - kDueDateRightMargin - wishListImages.Images[0].Width;
                            widgetBounds.Width = m_DueDateWidth;
                            return true;
                        }
                    }
                    widgetBounds.Height = widgetBounds.Width = widgetBounds.Y = widgetBounds.X = 0;
                    return false;
                case WidgetCode.CompletionDate:
                    if (m_CompletionDateWidth > 0)
                    {
                        DateTime completed = w.MostRecentCompletion;
                        if (completed != DateTime.MinValue)
                        {
                            // w was completed
                            widgetBounds = wishBounds;
                            widgetBounds.Y += m_CompletionDateTopMargin;
                            widgetBounds.Height = m_CompletionDateHeight;
                            widgetBounds.X = widgetBounds.Right - m_CompletionDateWidth - kCompletionDateRightMargin - wishListImages.Images[0].Width;
                            widgetBounds.Width = m_CompletionDateWidth;
                            return true;
                        }
                    }
                    widgetBounds.Height = widgetBounds.Width = widgetBounds.Y = widgetBounds.X = 0;
                    return false;
                case WidgetCode.Note:
                    // The note icon is the full image size, at the top right of the row.
                    widgetBounds.Height = wishListImages.Images[0].Height;
                    widgetBounds.X = widgetBounds.Right - wishListImages.Images[0].Width;
                    widgetBounds.Width = wishListImages.Images[0].Width;
                    return true;
                default:
                    widgetBounds.X = widgetBounds.Y = widgetBounds.Width = widgetBounds.Height = 0;
                    return false;
            }
        }

        //
        // Call this when the due-dates are displayed, if the user changes the font.
        // 
        public void DisplayDueDates(bool display)
        {
            // Measures a sample date in the control's font to size the due-date column. For
            // example, with a line height of 23 and a date height of 16, the top margin is 7/2 =
            // 3. Passing false sets the width to 0, which hides the column everywhere, and stops
            // the transition timer because no tint will change.
            if (display)
            {
                Graphics g = CreateGraphics();
                DateTime now = new DateTime(2000, 12, 28);	// what about locales that have different padding?
                SizeF dueDateSize = g.MeasureString(now.ToShortDateString(), Font);
                m_DueDateWidth = dueDateSize.ToSize().Width;
                m_DueDateHeight = dueDateSize.ToSize().Height;
                m_DueDateTopMargin = (m_SingleLineHeight-m_DueDateHeight)/2;
            }
            else
            {
                m_DueDateWidth = 0;
                transitionTimer.Stop();
            }
        }

        //
        // Call this to calculate the display rectangle for completion dates
        //
        public void DisplayCompletionDates(bool display)
        {
            if (display)
            {
                Graphics g = CreateGraphics();
                DateTime possibleCompletion = new DateTime(2000, 12, 28, 23, 59, 0);	// what about locales that have different padding?
                // The sample includes a time, because completion dates are printed as a short date
                // followed by a short time.
                SizeF completionDateSize = g.MeasureString(FormatCompletionDate(possibleCompletion), Font);
                m_CompletionDateWidth = completionDateSize.ToSize().Width;
                m_CompletionDateHeight = completionDateSize.ToSize().Height;
                m_CompletionDateTopMargin = (m_SingleLineHeight-m_CompletionDateHeight)/2;
            }
            else
            {
                // A width of 0 hides the completion column in both drawing and layout.
                m_CompletionDateWidth = 0;
                transitionTimer.Stop();
            }
        }

        //
        // returns a string because maybe we don't want today/tomorrow etc anymore.
        //
        protected string FormatDueDate(Wish governor, DateTime now)
        {
            string dueString = null;

            // A null or unrecognised schedule type leaves the result null.
            if (governor != null)
            {
                switch (governor.WishScheduleType)
                {
                    // Shows the time if the scheduled moment falls today, otherwise the short
                    // date.
                    case Wish.ScheduleType.DayCount:
                        DateTime schedule = governor.WishScheduledTime;
                        if (schedule.Date == now.Date)
                        {
                            dueString = schedule.ToString(Utils.ShortTimePattern);
                        }
                        else
                        {
                            dueString = schedule.ToShortDateString();
                        }
                        break;
                    // Shows a word instead of a date. With a lead of 1h and a due time of 17:00:
                    // "overdue" from 17:00, "now" from 16:00, "soon" from 15:00, and null before
                    // that.
                    case Wish.ScheduleType.CompletionTime:
                        DateTime completed = governor.WishScheduledTime;
                        TimeSpan lead = governor.WishLeadTime;
                        if (now >= completed)
                        {
                            dueString = StrUtils.Localized("overdue", "");
                        }
                        else if (now >= completed - lead)
                        {
                            dueString = StrUtils.Localized("now", "");
                        }
                        else if (now >= completed - lead - lead)
                        {
                            dueString = StrUtils.Localized("soon", "");
                        }
                        break;
                    case Wish.ScheduleType.Appointment:
                        Appointment governingAppt = null;
                        // Asks the context for the next occurrence after the last time the wish
                        // was done. The appointment it reports decides whether a time or "today"
                        // is shown.
                        DateTime nextOccurrence = m_Context.NextOccurrence(governor, governor.WishLastDone, ref governingAppt);
                        if (nextOccurrence.Date == now.Date)
                        {
                            if (governingAppt.IsSpecificTime)
                            {
                                dueString = nextOccurrence.ToString(Utils.ShortTimePattern);
                            }
                            else
                            {
                                dueString = StrUtils.Localized("today", "");
                            }
                        }
                        else
                        {
                            dueString = nextOccurrence.ToShortDateString();
                        }
                        break;
                }
            }
            return dueString;
        }

        //
        // returns a string because maybe we don't want today/tomorrow etc anymore.
        //
        protected string FormatCompletionDate(DateTime completed)
        {
            // MinValue means never completed, and gives an empty string.
            if (completed == DateTime.MinValue)
            {
                return "";
            }
            return completed.ToShortDateString()+" "+completed.ToString(Utils.ShortTimePattern);
        }

        protected string FormatCompletionDate(Wish wish)
        {
            // Null and not-done wishes give an empty string, even if they have an earlier
            // completion.
            if (wish != null && wish.WishIsDone)
            {
                return FormatCompletionDate(wish.MostRecentCompletion);
            }
            return "";
        }

        /// <summary>
        /// Finds the row under a point. It fills wishBounds with that row's rectangle, with Y
        /// relative to the scroll position, and returns null when the point is outside the control
        /// or no layout exists.
        /// </summary>
        protected Wish FindWish(Point where, ref Rectangle wishBounds)
        {
            Wish w = null;
            Rectangle outerBounds = Bounds;
            int scrollOffset;
            ObjectLocator.Range range;
            if (outerBounds.Contains(where))
            {
                scrollOffset = 0;
                range = new ObjectLocator.Range(scrollOffset, scrollOffset);
                if (m_Locator == null)
                {
                    return null;
                }
                // The point is converted to content Y by adding the scroll position. A click at Y
                // 30 with Value 100 looks up 130, and the locator fills range with the row's low
                // and high.
                w = m_Locator.LocationToWish(where.Y - Bounds.Top + mScrollBar.Value, range);
                if (w != null)
                {
                    wishBounds.X = Bounds.X;
                    wishBounds.Width = Bounds.Width;
                    wishBounds.Y = range.low - mScrollBar.Value;
                    wishBounds.Height = range.high - range.low;
                }
            }
            return w;
        }

        /// <summary>
        /// Returns the first widget, in enum order, whose rectangle contains the point. When the
        /// point is over a row but over none of its widgets, it returns None with wish still set,
        /// and OnMouseDown relies on that.
        /// </summary>
        protected WidgetCode FindWidget(Point where, out Wish wish, ref Rectangle widgetBounds)
        {
            Rectangle wishBounds = new Rectangle(0, 0, 0, 0);
            wish = FindWish(where, ref wishBounds);
            if (wish != null)
            {
                for (WidgetCode widget = WidgetCode.ColorBar; widget < WidgetCode.Count; widget++)
                {
                    if (GetWidgetBounds(wish, wishBounds, widget, out widgetBounds))
                    {
                        if (widgetBounds.Contains(where))
                        {
                            return widget;
                        }
                    }
                }
            }
            return WidgetCode.None;
        }

        /// <summary>
        /// The selected wish's colour bar uses the document's selected-colour variant. DrawWish
        /// fills the row with the ordinary colour, which keeps the bar visible.
        /// </summary>
        private Color GetWishColor(Wish wish)
        {
            return (wish == m_Context.SelectedWish)
                ? LifeBalanceDocument.GetSelectedWishColor(wish)
                : LifeBalanceDocument.GetWishColor(wish);
        }

        public virtual Context Context
        {
            get {return m_Context;}
            // Each assignment builds new screen and print locators for the context, subscribes to
            // its change events and schedules a layout for the next paint.
            set {
                m_Context = value;
                if (m_Context != null)
                {
                    m_Locator = new ObjectLocator(m_Context, 0);
                    mPrintLocator = new ObjectLocator(m_Context, 0);
                    m_Context.OnDeselectedWish += new DeselectedWishHandler(m_Context_DeselectedWish);
                    m_Context.OnSelectedWish += new SelectedWishHandler(m_Context_SelectedWish);
                    m_Context.OnChangedWishDone += new ChangedWishDoneHandler (m_Context_ChangedWishDone);
                    m_Context.OnChangedWishName += new ChangedWishNameHandler (m_Context_ChangedWishName);
                    m_Context.OnChangedWishSchedule += new ChangedWishScheduleHandler(m_Context_ChangedWishSchedule);
                    m_Context.OnChangedWishSectionExistence += new ChangedWishSectionExistenceHandler(ChangedWishSectionExistence);
                    m_Context.OnMovedWishSection += new MovedWishSectionHandler (MovedWishSection);
                    m_Context.OnSelectedAppointment += new SelectedAppointmentHandler(SelectedAppointment);
                    m_Context.OnDeselectedAppointment += new DeselectedAppointmentHandler(DeselectedAppointment);

                    m_NeedToPosition = true;
                }
            }
        }

        /// <summary>
        /// Converts the wish's content range to the screen. For range 120..155 with Value 100, Y is
        /// 20 and Height is 35. X and Width come from Bounds.
        /// </summary>
        protected Rectangle GetWishBounds(Wish wish)
        {
            ObjectLocator.Range range = m_Locator.ObjectToLocation(wish);
            Rectangle wishBounds = Bounds;
            wishBounds.Y = range.low - mScrollBar.Value;
            wishBounds.Height = range.high - range.low;
            return wishBounds;
        }

        /// <summary>
        /// Names use bare \n. The multiline edit box needs \r\n, and ToLifeBalanceNewlines undoes
        /// this when the text is read back.
        /// </summary>
        static public string ToWindowsNewlines(string s)
        {
            return s.Replace("\n", "\r\n");
        }

        static public string ToLifeBalanceNewlines(string s)
        {
            return s.Replace("\r\n", "\n");
        }

        /// <summary>
        /// Opens the editor over the wish's name. mTextWish records the wish being edited.
        /// </summary>
        protected void ShowEditBox(Wish wish, Point where)
        {
            mTextWish = wish;
            editBox.Text = ToWindowsNewlines(wish.Name);
            PositionEditBox(wish);
            if (!editBox.Visible)
            {
                editBox.Visible = true;
            }
            editBox.Focus();
            // An empty point (keyboard or new task) selects the whole name. A click point,
            // relative to the row, places the caret at the clicked character.
            if (where.IsEmpty)
            {
                editBox.SelectAll();
            }
            else
            {
                editBox.SelectionStart = editBox.GetSelectionIndexFromPosition(where);
            }
            InvalidateWish(wish);
        }

        /// <summary>
        /// While editing, the area is enlarged by 2 above and 1 below. DoPaint frames the name from
        /// Y-2 with Height+2, and this covers that frame so it is erased correctly.
        /// </summary>
        private void InvalidateWish(Wish wish)
        {
            if (editBox.Visible)
            {
                Rectangle invalRect = GetWishBounds(wish);
                invalRect.Y -= 2;
                invalRect.Height += 3;
                Invalidate(invalRect);
            }
            else
            {
                Invalidate(GetWishBounds(wish));
            }
        }

        /// <summary>
        /// Moves the edit box onto the wish's Name rectangle, using the current layout and scroll
        /// position.
        /// </summary>
        private void PositionEditBox(Wish wish)
        {
            Rectangle textRect;
            GetWidgetBounds(wish, GetWishBounds(wish), WidgetCode.Name, out textRect);
            editBox.Bounds = textRect;
        }

        protected void HideEditBox()
        {
            HideEditBox(true);
        }

        /// <summary>
        /// The row is invalidated before the box is hidden so the name is redrawn in its place.
        /// Passing focus as false leaves keyboard focus where it is, as the deselection handler
        /// needs.
        /// </summary>
        protected void HideEditBox(bool focus)
        {
            if (editBox.Visible)
            {
                if (m_Context.SelectedWish != null)
                {
                    InvalidateWish(m_Context.SelectedWish);
                }
                else
                {
                    this.Invalidate(editBox.Bounds);
                }
            }
            mTextWish = null;
            editBox.Visible = false;
            if (focus)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Scrolls so the wish's row is on screen and repaints. Rows that don't fit fully are
        /// aligned to their top edge.
        /// </summary>
        public virtual void MakeWishVisible(Wish wish)
        {
            if (!mWishVisibleEnabled)
            {
                return;
            }

            Rectangle wishBounds = GetWishBounds(wish);
            // A zero-size rectangle means the wish has no place in the current layout.
            if (wishBounds.Height == 0 || wishBounds.Width == 0) 
            {
                // when you're doing an undelete, inside undelta...we just show the point since we don't know...(too expensive)
                // but can be proven wrong & that could be a bug.
                return;
            }
            Rectangle wishList = Bounds; 
            if (!wishList.Contains(wishBounds))
            {
                // A row that fits and sticks out at the bottom is scrolled up by the overhang. For
                // example, with a bottom at 300, a row at 280..320 and Value 100, the new value is
                // 120. Any other case aligns the row's top with the top of the list.
                if (wishBounds.Height <= Bounds.Height && wishBounds.Bottom > Bounds.Bottom)
                {
                    SetScrollOffset(mScrollBar.Value + wishBounds.Bottom - Bounds.Bottom);
                }
                else
                {
                    SetScrollOffset(mScrollBar.Value - (Bounds.Top - wishBounds.Top));
                }
                Invalidate();
            }
        }

        protected bool WishVisibleEnabled
        {
            get { return mWishVisibleEnabled; }
            set { mWishVisibleEnabled = value; }
        }

        /// <summary>
        /// Clamps the offset into the scroll bar's range and does nothing if the position would not
        /// change.
        /// </summary>
        protected void SetScrollOffset(int scrollOffset)
        {
            if (scrollOffset < mScrollBar.Minimum)
            {
                scrollOffset = mScrollBar.Minimum;
            }
            else if (scrollOffset > mScrollBar.Maximum)
            {
                scrollOffset = mScrollBar.Maximum;
            }
            if (scrollOffset != mScrollBar.Value)
            {
                // The edit box is hidden and moved by the scroll change; OnPaint shows it again if
                // mTextWish is still set.
                editBox.Visible = false;
                editBox.Top += (scrollOffset - mScrollBar.Value);
                mScrollBar.Value = scrollOffset;
                Invalidate();
            }
        }

        /// <summary>
        /// The editor is closed without taking focus, because focus may be moving elsewhere.
        /// </summary>
        private void m_Context_DeselectedWish(Wish wish)
        {
            InvalidateWish(wish);
            HideEditBox(false);
        }

        /// <summary>
        /// The newly selected wish is scrolled into view. If this selection follows the creation of
        /// a wish, the editor opens on it with the name selected so it can be typed straight away.
        /// </summary>
        private void m_Context_SelectedWish(Wish wish)
        {
            InvalidateWish(wish);
            MakeWishVisible(m_Context.SelectedWish);

            if (mCreatedWish && Visible)
            {
                ShowEditBox(m_Context.SelectedWish, Point.Empty);
                mCreatedWish = false;
            }
        }

        /// <summary>
        /// With the due column hidden, nothing visible depends on the schedule, so no repaint is
        /// needed.
        /// </summary>
        private void m_Context_ChangedWishSchedule(Wish wish)
        {
            if (m_DueDateWidth > 0)
            {
                // In the scheduled case, the Wish doesn't need to change color.
                // But it might need to change attention-level.
                Invalidate();
            }
        }

        /// <summary>
        /// Only the checkbox area changes, so only it is repainted.
        /// </summary>
        private void m_Context_ChangedWishDone(Wish wish)
        {
            InvalidateWidget(wish, WidgetCode.CheckBox);
        }

        /// <summary>
        /// The edit box is updated only when its text differs, so a rename that came from the box
        /// itself does not reassign its text.
        /// </summary>
        private void m_Context_ChangedWishName(Wish wish)
        {
            string newName = ToWindowsNewlines(wish.Name);
            if (wish == m_Context.SelectedWish && editBox.Text != newName)
            {
                editBox.Text = newName;
            }
            // The cached height is stale for the new name, so it is dropped before relayout.
            mHeightTable.Remove(wish.ID);
            PositionWishes();
            Invalidate();
        }

        /// <summary>
        /// Drops the cached heights of the wishes from the moved wish up to the start of the next
        /// section, then lays out again.
        /// </summary>
        private void MovedWishSection(Wish wish)
        {
            Wish sectionEnd = wish.NextSection;
            for (Wish w = wish; w != sectionEnd; w = w.Next)
            {
                mHeightTable.Remove(w.ID);
            }
            PositionWishes();
        }

        /// <summary>
        /// Repaints only one widget's rectangle within the wish's row.
        /// </summary>
        private void InvalidateWidget(Wish wish, WidgetCode widget)
        {
            Rectangle inval;
            GetWidgetBounds(wish, GetWishBounds(wish), widget, out inval); 
            Invalidate(inval);
        }

        public virtual WishCursor WishCursor
        {
            get {return m_WishCursor;}
            // Hooks the cursor's change event and runs the change handler once, so assigning a
            // cursor lays the list out at once.
            set {
                m_WishCursor = value;
                
                if (m_WishCursor != null)
                {
                    m_WishCursor.OnCursorChanged += new CursorChangedHandler(WishCursorChanged);
                    WishCursorChanged();
                }
            }
        }

        /// <summary>
        /// Called when the cursor's contents change. The editor is closed if its wish has left the
        /// cursor, the layout is rebuilt, and a selection still present is scrolled into view with
        /// the editor moved to match.
        /// </summary>
        private void WishCursorChanged()
        {
            if (editBox.Visible)
            {
                // If the cursor changes, verify that the editbox belongs in the new contents, else hide it.
                if ((m_Context.SelectedWish == null) || !m_WishCursor.Contains(m_Context.SelectedWish))
                {
                    HideEditBox();
                }
            }
            PositionWishes();
            if (m_Context.SelectedWish != null && m_WishCursor.Contains(m_Context.SelectedWish))
            {
                MakeWishVisible(m_Context.SelectedWish);
                PositionEditBox(m_Context.SelectedWish);
            }
            Invalidate();
        }

        /// <summary>
        /// The edit box is hidden and moved by the coming change in position; OnPaint shows it
        /// again.
        /// </summary>
        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
            editBox.Visible = false;
            editBox.Top += (mScrollBar.Value - e.NewValue);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // m_Graf is set before anything else because the drawing methods read it.
            m_Graf = e.Graphics;
            if (m_WishCursor == null)
            {
                return;
            }
            // A layout deferred while the control was hidden, or after a new Context, is done
            // here, on the first paint.
            if (m_NeedToPosition)
            { 
                m_NeedToPosition = false;
                PositionWishes();
                if (m_Context.SelectedWish != null && mSelectEdits)
                {
                    ShowEditBox(m_Context.SelectedWish, Point.Empty);
                }
            }
            Rectangle drawingBounds = new Rectangle(0, Bounds.Y, Width, Height);
            DoPaint(e.Graphics, drawingBounds, e.ClipRectangle, mScrollBar.Value, m_Locator, false);
            // A scroll hid the box while editing; it is shown again and refreshed so it draws over
            // the row just painted.
            if (mTextWish != null && !editBox.Visible) 
            {
                editBox.Visible = true;
                editBox.Refresh();
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Paints the rows that fall inside the clip rectangle, in cursor order, for both screen
        /// and printer. It also works out when the next due-date tint or label changes. When
        /// printing, it returns the content offset at which the next page must start.
        /// </summary>
        private int DoPaint(Graphics graf, Rectangle drawingBounds, Rectangle clipRectangle, int scrollValue, ObjectLocator locator, bool isPrinting)
        {
            mInDoPaint = true;
            Rectangle wishBounds = drawingBounds;

            DateTime now = DateTime.Now;
            DateTime tomorrow = now.Date + TimeSpan.FromDays(1);
            foreach (Wish w in m_WishCursor)
            {
                ObjectLocator.Range range = locator.ObjectToLocation(w);
                // Content Y is converted to device Y by subtracting the scroll or print offset and
                // adding the drawing area's top.
                wishBounds.Y = range.low - scrollValue + drawingBounds.Top;
                wishBounds.Height = range.high - range.low;
                // On paper, a row that doesn't fit entirely ends the page and is left for the next
                // one. On screen, drawing stops only once a row begins below the clip.
                if (isPrinting)
                {
                    if (wishBounds.Bottom > clipRectangle.Bottom)
                    {
                        break;
                    }
                }
                else if (wishBounds.Top > clipRectangle.Bottom)
                {
                    break;
                }
                if (wishBounds.Bottom > clipRectangle.Top)
                {
                    Wish governor = null;
                    // The governor is looked up only while the due column is shown. Otherwise no
                    // due box is drawn and no timer is set.
                    if (m_DueDateWidth > 0)
                    {
                        governor = w.GetWishGoverningSchedule();
                        // Remember the earliest upcoming transition (overdue, now, soon)
                        // for any due wish.
                        if (governor != null)
                        {
                            DateTime schedule = governor.WishScheduledTime;
                            if (!Utils.IsNever(schedule))
                            {
                                // The deadline, deadline minus one lead and minus two leads are
                                // the moments the tier changes. For example, at 14:00 with a
                                // deadline of 17:00 and a lead of 1h, the candidates are 17:00,
                                // 16:00 and 15:00, so the next wake-up becomes 15:00. Only moments
                                // after now and before the next midnight are kept.
                                if (schedule > now && schedule < tomorrow)
                                {
                                    tomorrow = schedule;	// Overdue
                                }
                                schedule -= governor.WishLeadTime;
                                if (schedule > now && schedule < tomorrow)
                                {
                                    tomorrow = schedule;	// Now
                                }
                                schedule -= governor.WishLeadTime;
                                if (schedule > now && schedule < tomorrow)
                                {
                                    tomorrow = schedule;	// Soon
                                }
                            }
                        }
                    }
                    DrawWish(w, wishBounds, governor, now, false, isPrinting);
                }
            }
            // Draws a frame around the name being edited, just outside the edit box.
            if (!isPrinting && mTextWish != null)
            {
                wishBounds = GetWishBounds(m_Context.SelectedWish);
                Rectangle textBounds;
                GetWidgetBounds(m_Context.SelectedWish, wishBounds, WidgetCode.Name, out textBounds);
                m_Graf.DrawRectangle(
                    Pens.Black,
                    textBounds.X-1, textBounds.Y-2,
                    textBounds.Width+1, textBounds.Height+2);
            }

            // Set up the timer that repaints when the next due-date transition happens.
            if (!isPrinting && m_DueDateWidth > 0)
            {
                // The wake-up is at most the next midnight, under 86,400,000 ms, so it fits the
                // int Interval. If the moment has already passed, a one-second retry is used.
                TimeSpan nextWakeUp = tomorrow - DateTime.Now;
                if (nextWakeUp > TimeSpan.Zero)
                {
                    transitionTimer.Interval = (int)nextWakeUp.TotalMilliseconds;
                }
                else
                {
                    transitionTimer.Interval = 1000;
                }
                transitionTimer.Start();
            }
            mInDoPaint = false;
            // When printing, this is the Top of the first row that did not fit, in content Y. With
            // an offset of 0, a page top of 100 and that row's Top at 1050, it returns 950. On
            // screen, it returns the bottom of the last row reached.
            return (isPrinting ? wishBounds.Top : wishBounds.Bottom) + scrollValue - drawingBounds.Top; // count the last wish
        }

        // Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button selects, edits or toggles; other buttons go to the base
            // handler.
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            Wish clickedWish;
            Rectangle virtualWishBounds = new Rectangle(0, 0, 0, 0);
            WidgetCode clickedWidget = FindWidget(new Point(e.X, e.Y),out clickedWish, ref virtualWishBounds);
            switch (clickedWidget)
            {
                // The wish is selected through the form, then the editor opens with the caret at
                // the click, taken relative to the row.
                case WidgetCode.Name:
                    ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                    ShowEditBox(clickedWish, new Point(
                        e.X - virtualWishBounds.Left,
                        e.Y - virtualWishBounds.Top));
                    break;
                // The toggle goes through Perform, so it is recorded as an undoable action.
                case WidgetCode.CheckBox:
                    Wish.DueFlag flag = clickedWish.WishDueFlag;
                    if (clickedWish.WishIsDone)
                    {
                        flag = Wish.DueFlag.Done;
                    }
                    switch (flag)
                    {
                        case Wish.DueFlag.Skipped:
                        case Wish.DueFlag.CatchingUp:
                        case Wish.DueFlag.Postponed:
                            break; // cannot check off a postponed task without selecting it first
                        default:
                            m_Context.Perform(
                                StrUtils.Localized("Check Box", "Check Box"),
                                new CheckBoxAction(m_Context, clickedWish));
                            break;
                    }
                    break;
                // The caution icon opens reconciliation only when the wish itself has annotations;
                // otherwise the click just selects the wish.
                case WidgetCode.Caution:
                    if (clickedWish.HasAnnotations())
                    {
                        Reconcile(clickedWish);
                    }
                    else
                    {
                        HideEditBox();
                        ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                        Focus();
                    }
                    break;
                case WidgetCode.DueDate:
                    // Listeners are told before the wish is selected.
                    this.OnDueDateClicked(clickedWish, System.EventArgs.Empty); 
                    HideEditBox();
                    ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                    Focus();
                    break;
                case WidgetCode.Note:
                    if(clickedWish.Notes != "")  // Don't accept this event if there ain't no notes.
                        this.OnNoteIconClicked(clickedWish, System.EventArgs.Empty);
                    // The wish is selected whether or not it has notes.
                    HideEditBox();
                    ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                    Focus();
                    break;
                case WidgetCode.None:
                    // The click was on a row but on none of its widgets.
                    if (clickedWish != null)
                    {
                        HideEditBox();
                        ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                        Focus();
                    }
                    break;
                default:
                    // Covers ColorBar, CompletionDate and Bullet. A widget was found, so
                    // clickedWish is not null here.
                    HideEditBox();
                    ((LBForm)(TopLevelControl)).SelectWish(clickedWish);
                    Focus();
                    break;
            }
            
        }

        /// <summary>
        /// Sets the cursor to match what a click would do at that point: a text cursor over names,
        /// a hand over note icons that have notes.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Wish clickedWish;
            Rectangle virtualWishBounds = new Rectangle(0, 0, 0, 0);
            WidgetCode clickedWidget = FindWidget(new Point(e.X, e.Y),out clickedWish, ref virtualWishBounds);

            switch (clickedWidget)
            {
                case WidgetCode.Name:
                    Cursor = Cursors.IBeam;
                    break;
                case WidgetCode.Note:
                    Cursor = (clickedWish.Notes != "") ? Cursors.Hand : Cursors.Default;
                    break;
                default:
                    Cursor = Cursors.Default;
                    break;
            }
        }

        /// <summary>
        /// Shows the conflicting copies of the wish and applies the user's choice. Choosing another
        /// context's copy copies its data into this wish and remaps colours. Choosing this
        /// context's own copy only updates the modification stamp. Either way, the wish leaves the
        /// annotation index, so the caution icon disappears.
        /// </summary>
        private void Reconcile(Wish wish)
        {
            LBForm topForm = (LBForm)TopLevelControl;
            DialogResult result = topForm.ShowReconciliationDialog(wish.Name, StrUtils.Localized("Task", ""), m_Context.FindAnnotations(wish));
            if (result == DialogResult.OK)
            {
                ulong reconciliationID = topForm.ReconciliationID;
                if (reconciliationID != m_Context.ContextID)
                {
                    Wish theAnnotation = m_Context.FindAnnotation(wish, reconciliationID);
                    wish.CopyDataFrom(theAnnotation);
                    ((DesktopContext)m_Context).RemapToplevelColors();
                }
                else
                {
                    wish.UpdateModificationStamp();
                }
                m_Context.RemoveFromAnnotationIndex(wish);
                // The change is made directly rather than through Perform, and CantUndo is then
                // called on the action queue.
                m_Context.ActionQueue.CantUndo();
                if (wish == m_Context.SelectedWish)
                {
                    PositionEditBox(wish);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The timer is stopped first so that it fires once; the repaint in DoPaint sets it up
        /// again for the next change.
        /// </summary>
        private void transitionTimer_Tick(object sender, System.EventArgs e)
        {
            transitionTimer.Stop();
            Invalidate();
        }

        /// <summary>
        /// Runs while the box resizes during typing. If the box no longer matches the row, the
        /// cached height is dropped and the list laid out again. A selected wish is required here.
        /// </summary>
        private void editBox_OnHeightChanged(object textBox, EventArgs e)
        {
            Rectangle bounds = GetWishBounds(m_Context.SelectedWish);
            if (editBox.Height != bounds.Height)
            {
                mHeightTable.Remove(m_Context.SelectedWish.ID);
                PositionWishes();
            }
            // When the box grows past the bottom of the list, the row is scrolled into view.
            if (bounds.Top + editBox.Height > Bounds.Bottom)
            {
                MakeWishVisible(m_Context.SelectedWish);
            }
            PositionEditBox(m_Context.SelectedWish);
            Invalidate();
        }

        private void editBox_GotFocus(object sender, EventArgs e)
        {
            LBForm topForm = (LBForm)TopLevelControl;
            topForm.TextGainedFocus(editBox);
        }

        /// <summary>
        /// Losing focus finishes the pending typing action, which commits the edited name.
        /// </summary>
        private void editBox_LostFocus(object sender, EventArgs e)
        {
            LBForm topForm = (LBForm)TopLevelControl;

            topForm.TextLostFocus(editBox);
            topForm.Context.ActionQueue.FinishPendingAction();
        }

        private void editBox_VisibleChanged(object sender, EventArgs e)
        {
        }

        // Make this static
        private void editBox_OnIsInputKey(object sender, AutosizeTextBox.IsInputKeyEventArgs args)
        {
            // These keys are delivered to the box's KeyDown instead of being handled as dialog
            // keys. Keys.Back|Keys.Space has the same value as Keys.Down, so the last entry is
            // Ctrl+Down.
            if (args.keyData == Keys.Escape ||
                args.keyData == Keys.Enter ||
                args.keyData == (Keys.Enter|Keys.Shift) ||
                args.keyData == (Keys.Enter|Keys.Control) ||
                args.keyData == (Keys.Up|Keys.Control) ||
                args.keyData == (Keys.Back|Keys.Space|Keys.Control))
            {
                args.isInputKey = true;
            }
        }

        private void editBox_KeyDown(object sender, KeyEventArgs e)
        {
            LBForm topForm = (LBForm)TopLevelControl;
            switch (e.KeyData)
            {
                case Keys.Escape:
                {
                    // The pending typing action is removed before the box is hidden, so the focus
                    // change that follows has nothing to commit and the edit is thrown away.
                    m_Context.ActionQueue.RemovePendingAction((ActionFilter)(new TypingActionFilter(editBox)));
                    HideEditBox();
                    Focus();
                    e.Handled = true;
                    return;
                }
                case Keys.Enter:
                {
                    // Moving focus back to the list makes the box lose focus, which finishes the
                    // pending action and commits the name.
                    HideEditBox();
                    Focus();
                    e.SuppressKeyPress = true;
                    return;
                }
                case Keys.Enter | Keys.Shift:
                {
                    ((LBForm)TopLevelControl).NewTask();
                    ShowEditBox(m_Context.SelectedWish, Point.Empty);
                    e.SuppressKeyPress = true;
                    return;
                }
                case Keys.Enter|Keys.Control:
                {
                    topForm.StartTyping();
                    e.Handled = true;
                    return;
                }
                case Keys.Up|Keys.Control:
                {
                    HideEditBox();
                    // Ctrl+Up and Ctrl+Down (the next case) close the editor and move the
                    // selection.
                    SelectWish(m_Context.SelectedWish, SelectDir.Prev);
                    e.Handled = true;
                    return;
                }
                case Keys.Space|Keys.Control|Keys.Back:
                {
                    HideEditBox();
                    SelectWish(m_Context.SelectedWish, SelectDir.Next);
                    e.Handled = true;
                    return;
                }
            }
            // Any other key pressed without Ctrl is reported to the form through StartTyping.
            if (!e.Control)
            {
                topForm.StartTyping();
            }
        }

        /// <summary>
        /// Usable height per page. For example, bounds 1100, margins 100 and 100, and a font height
        /// of 16 give 1100 - 200 - 66 = 834.
        /// </summary>
        private int ComputePageHeight(PageSettings settings)
        {
            return PageBody(settings).Height
                - (kFooterMargin + Font.Height);
        }

        /// <summary>
        /// The page inside the margins, which PrintPage gets as e.MarginBounds: the paper,
        /// turned for landscape, less the margins. On Windows that is Bounds less the margins;
        /// Mono's Bounds already leaves the margins out (and turns them with the page), so the
        /// paper size is read instead.
        /// </summary>
        private static Rectangle PageBody(PageSettings settings)
        {
            PaperSize paper = settings.PaperSize;
            Size page = settings.Landscape ? new Size(paper.Height, paper.Width) : new Size(paper.Width, paper.Height);
            return new Rectangle(settings.Margins.Left, settings.Margins.Top,
                page.Width - settings.Margins.Left - settings.Margins.Right,
                page.Height - settings.Margins.Top - settings.Margins.Bottom);
        }

        /// <summary>
        /// Lays the list out at the printable width and counts pages the way PrintPage will fill
        /// them. Any failure reading printer settings falls back to 650 by 900. An empty list still
        /// counts as one page.
        /// </summary>
        public int CountPages(PrintDocument printDocument)
        {
            PageSettings defaultSettings = printDocument.DefaultPageSettings;
            PrinterSettings printerSettings = printDocument.PrinterSettings;
            PageSettings printerPageSettings = printerSettings.DefaultPageSettings;
            int height;
            int width;
            try
            {
                PaperSize pSize = defaultSettings.PaperSize;
                Rectangle bSize = defaultSettings.Bounds;
                height = ComputePageHeight(defaultSettings);
                width = PageBody(defaultSettings).Width;
            }
            catch (System.Drawing.Printing.InvalidPrinterException)
            {
                height = kDefaultPageHeight;
                width = kDefaultPageWidth;
            }
            catch (Exception)
            {
                height = kDefaultPageHeight;
                width = kDefaultPageWidth;
            }

            // The cached heights belong to the screen width, so they are cleared before measuring
            // at the print width.
            mHeightTable.Clear();
            Graphics graf = CreateGraphics();
            UpdateLocator(graf, mPrintLocator, width, true);

            // PositionWishes can be expensive for big trees; clear cache so we don't use traffic.
            // I couldn't figure out which call is computing them again.
            mHeightTable.Clear();

            // Initialize scroll-bar and such. Required to initialize mScrollBar.
            PositionWishes(graf, true);

            int pageNumber = 0;
            int pageStart = 0;
            ObjectLocator.Range range = new ObjectLocator.Range(0 ,0);
            // Each page starts at pageStart and ends height further down. The row at that boundary
            // decides where the next page starts: at the row's bottom if it ends at or above the
            // boundary, otherwise at its top, so a row never straddles two pages. For example,
            // with height 800 and a row from 780 to 850, page 2 starts at 780.
            while (true)
            {
                Wish w = mPrintLocator.LocationToWish(pageStart);
                if (w == null)
                {
                    break;
                }
                pageNumber++;
                pageStart += height;
                w = mPrintLocator.LocationToWish(pageStart, range);
                if (w == null)
                {
                    break;
                }
                if (range.high <= pageStart)
                {
                    pageStart = range.high;
                }
                else
                {
                    pageStart = range.low;
                }
            }
            // Zero pages only happens when nothing is laid out, and that is reported as one page.
            return (pageNumber < 1) ? 1 : pageNumber;
        }

        /// <summary>
        /// The return value may take the title into account.
        /// </summary>
        public int SkipToPage(PageSettings settings, int pageNumber)
        {
            // Replays the page stepping of CountPages to find where page pageNumber starts. Page 1
            // always starts at 0. The two loops must stay identical or printed pages won't match
            // the count.
            int height;
            try
            {
                height = ComputePageHeight(settings);
            }
            catch (System.Drawing.Printing.InvalidPrinterException)
            {
                height = kDefaultPageHeight;
            }
            int page = 0;
            int pageStart = 0;
            ObjectLocator.Range range = new ObjectLocator.Range(0 ,0);
            while (++page < pageNumber)
            {
                pageStart += height;
                Wish w = mPrintLocator.LocationToWish(pageStart, range);
                if (w == null)
                {
                    break;
                }
                if (range.high <= pageStart)
                {
                    pageStart = range.high;
                }
                else
                {
                    pageStart = range.low;
                }
            }
            return pageStart;
        }

        private void ResetForPrinting(PrintDocument printDocument)
        {
            PrinterSettings printerSettings = printDocument.PrinterSettings;

            // For "all pages", the range is widened to the printer's minimum and maximum pages.
            if (printerSettings.PrintRange == PrintRange.AllPages)
            {
                printerSettings.FromPage = printerSettings.MinimumPage;
                printerSettings.ToPage = printerSettings.MaximumPage;
            }
            mCurrentPageNumber = printDocument.PrinterSettings.FromPage;

            mPrintDocument = printDocument;
            // The first page to print may not be page 1, so the offset is advanced to that page's
            // start.
            mPrintOffset = SkipToPage(printDocument.DefaultPageSettings, mCurrentPageNumber);
        }

        /// <summary>
        /// The page handler is attached only for this print and removed in finally, even if
        /// printing throws.
        /// </summary>
        public void Print(PrintDocument printDocument)
        {
            ResetForPrinting(printDocument);
            PrintPageEventHandler dlgt = new PrintPageEventHandler(PrintPage);
            try
            {
                printDocument.PrintPage += dlgt;
                printDocument.Print();
            }
            finally
            {
                printDocument.PrintPage -= dlgt;
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            m_Graf = e.Graphics;
            Rectangle bounds = e.MarginBounds;
            // The same footer space is reserved as in ComputePageHeight.
            bounds.Height -= kFooterMargin + Font.Height;

            // Only page 1 has a header; the rows start below however much height PrintHeader
            // reports.
            if (mCurrentPageNumber == 1)
            {
                // allow for the header at the top of the first page. And don't use a header for other pages.
                bounds.Y += ((LBForm)(TopLevelControl)).PrintHeader(this, e);
            }

            // Clip and drawing area are both the page body, so a row that would cross its bottom
            // goes to the next page. The returned offset is where that page starts.
            mPrintOffset = DoPaint(e.Graphics, bounds, bounds, mPrintOffset, mPrintLocator, true);
            LBForm.PrintFooter(e, mPrintDocument.DocumentName, mCurrentPageNumber, Font);

            // The comparison uses the page number before it is incremented. After the last page,
            // the state is reset so that the preview can render the document again from the start.
            e.HasMorePages = mCurrentPageNumber++ < mPrintDocument.PrinterSettings.ToPage;
            if (!e.HasMorePages)
            {
                ResetForPrinting(mPrintDocument);
            }
        }

        /// <summary>
        /// Shows the preview with this control supplying the pages. A missing printer shows a
        /// message instead of failing.
        /// </summary>
        public void PrintPreview(PrintPreviewDialog dialog)
        {
            PrintDocument printDocument = dialog.Document;
            ResetForPrinting(printDocument);
            PrintPageEventHandler dlgt = new PrintPageEventHandler(this.PrintPage);
            try
            {
                printDocument.PrintPage += dlgt;
                try
                {
                    dialog.ShowDialog(TopLevelControl);
                }
                catch (System.Drawing.Printing.InvalidPrinterException)
                {
                    MessageBox.Show(
                        StrUtils.Localized("Before you can print, you need to install a printer.\nTo do this, click Start, point to Settings, click Printers, and then double-click Add Printer.", ""),
                        "Life Balance",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                }

            }
            finally
            {
                printDocument.PrintPage -= dlgt;
            }
        }

        /// <summary>
        /// Arrow keys and Delete, with or without Ctrl, go to OnKeyDown instead of moving focus.
        /// Given the Keys values, the combined entries are Ctrl+Down, Ctrl+Up, Ctrl+Left,
        /// Ctrl+Right and Ctrl+Delete.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return 
                keyData == Keys.Down ||
                keyData == Keys.Up ||
                keyData == Keys.Left ||
                keyData == Keys.Right ||
                keyData == Keys.Delete ||
                keyData == (Keys.Back|Keys.Space|Keys.Control) ||
                keyData == (Keys.Space|Keys.Control|Keys.MButton|Keys.RButton) ||
                keyData == (Keys.Space|Keys.Control|Keys.MButton|Keys.LButton) ||
                keyData == (Keys.Space|Keys.Control|Keys.MButton|Keys.LButton|Keys.RButton) ||
                keyData == (Keys.Back|Keys.Space|Keys.Control|Keys.MButton|Keys.RButton) ||
                base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // List keys do nothing while no wish is selected.
                if (m_Context.SelectedWish != null)
                {
                    switch (e.KeyData)
                    {
                        case Keys.Return:
                        case Keys.F2:
                            ShowEditBox(m_Context.SelectedWish, Point.Empty);
                            e.Handled = true;
                            break;
                        // Keys.Back|Keys.Space|Keys.Control is Ctrl+Down.
                        case Keys.Back|Keys.Space|Keys.Control:
                        case Keys.Down:
                            SelectWish(m_Context.SelectedWish, SelectDir.Next);
                            e.Handled = true;
                            break;
                        // This combination is Ctrl+Up.
                        case Keys.Space|Keys.Control|Keys.MButton|Keys.RButton:
                        case Keys.Up:
                            SelectWish(m_Context.SelectedWish, SelectDir.Prev);
                            e.Handled = true;
                            break;
                        case Keys.Space:
                            m_Context.Perform(StrUtils.Localized("Check Box","Check Box"), new CheckBoxAction(m_Context, m_Context.SelectedWish));
                            e.Handled = true;
                            break;
                        // Ctrl+Left is left unhandled and goes to the base handler.
                        case Keys.Space|Keys.Control|Keys.MButton|Keys.LButton|Keys.RButton:
                            break;
                        // This combination is Shift+Enter: a new task is created and its editor
                        // opened.
                        case (Keys.Back|Keys.Shift|Keys.MButton|Keys.LButton):
                            ((LBForm)(TopLevelControl)).NewTask();
                            ShowEditBox(m_Context.SelectedWish, Point.Empty);
                            e.Handled = true;
                            break;
                        // Ctrl+Delete and Delete both archive through an undoable action.
                        case Keys.Back|Keys.Space|Keys.Control|Keys.MButton|Keys.RButton:
                        case Keys.Delete:
                            m_Context.Perform(StrUtils.Localized("Delete Task","Delete Task"), new ArchiveWishSectionAction(m_Context));
                            e.Handled = true;
                            break;
                    }
                }
            }
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Moves the selection one row through the form; at either end, where there is no
        /// neighbour, nothing changes.
        /// </summary>
        public void SelectWish(Wish wish, SelectDir dir)
        {
            Wish toBeSelected = WishToBeSelected(wish, dir);
            if (toBeSelected != null)
            {
                ((LBForm)(TopLevelControl)).SelectWish(toBeSelected);
            }
        }

        /// <summary>
        /// Returns the wish before or after the given one in cursor order. This moves the shared
        /// cursor's position to the given wish as a side effect.
        /// </summary>
        public Wish WishToBeSelected(Wish wish, SelectDir dir)
        {
            ObjectLocator.Range range = m_Locator.ObjectToLocation(wish);
            // An empty range means the wish has no row in the current layout, so there is no
            // sensible neighbour.
            if (range.low == range.high)
            {
                // The wish is completely occluded. There is no reasonable destination.
                return null;
            }
            m_WishCursor.Goto(wish);
            Wish targetWish = null;
            switch (dir)
            {
                case SelectDir.Next:
                    targetWish = m_WishCursor.Next();
                    break;
                case SelectDir.Prev:
                    targetWish = m_WishCursor.Prev();
                    break;
            }
            return targetWish;
        }

        /// <summary>
        /// Entering the list with nothing selected selects the first wish, through an undoable
        /// action.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (m_Context.SelectedWish == null)
            {
                m_Context.Perform(StrUtils.Localized("Select Task", "Select Task"), new SelectWishAction(m_Context, m_WishCursor.GotoFirst()));
            }
        }

        /// <summary>
        /// While a name is being edited, focus given to the list goes on to the edit box.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (editBox.Visible)
            {
                editBox.Focus();
            }
        }
        
        /// <summary>
        /// Reassigned on every existence change, so only a change from Buffered to Exists leaves
        /// the flag set for the next selection.
        /// </summary>
        private void ChangedWishSectionExistence(Wish wish, RecordExistence oldExistence, RecordExistence newExistence)
        {
            mCreatedWish = (oldExistence == RecordExistence.Buffered) && (newExistence == RecordExistence.Exists);
        }

        private void textBox_TextChanged(object sender, System.EventArgs e)
        {

        }

        #region Drag and drop
        /// <summary>
        /// Only text can be dropped, and only as a copy.
        /// </summary>
        private void editBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void editBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                // The typing action is created before the dropped text replaces the selection,
                // then performed, so the drop is recorded as one action.
                TypingAction action = new TypingAction(editBox);
                String droppedText = e.Data.GetData(DataFormats.Text).ToString();
                editBox.SelectedText = droppedText;
                m_Context.Perform(StrUtils.Localized("Drop",""), action);
            }
        }
        #endregion

        /// <summary>
        /// Focuses the editor if it is open. Otherwise the list takes focus only when the selected
        /// wish is one of this cursor's wishes.
        /// </summary>
        public void SetFocus()
        {
            if (editBox.Visible)
            {
                editBox.Focus();
            }
            else if (m_WishCursor != null && m_Context != null && m_Context.SelectedWish != null && m_WishCursor.Contains(m_Context.SelectedWish))
            {
                Focus();
            }
        }

        public bool ContainsFocus
        {
            // True when either the list or its edit box has keyboard focus.
            get {
                return Focused || editBox.Focused;
            }
        }

        /// <summary>
        /// The whole list is repainted as well as the appointment's row.
        /// </summary>
        private void SelectedAppointment(Appointment appt, DateTime apptTime, bool isReplica)
        {
            InvalidateWish(appt.Wish);
            Invalidate(); // why does InvalidateWish() trash the DueDate? Maybe it's the UpdateStamp? I gave up.
        }

        private void DeselectedAppointment(Appointment appt, DateTime apptTime)
        {
            InvalidateWish(appt.Wish);
            Invalidate(); // why does InvalidateWish() trash the DueDate? Maybe it's the UpdateStamp? I gave up.
        }

        /// <summary>
        /// Lets other controls pass wheel events on to this list.
        /// </summary>
        public void OnMouseWheelPassThru(MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One wheel notch (Delta 120) scrolls the system's lines-per-notch times the font
            // height. For example, 3 lines at height 16 moves 48 pixels, and a positive Delta
            // scrolls up.
            int lineHeight = SystemInformation.MouseWheelScrollLines * Font.Height;
            int offset = e.Delta * lineHeight / 120;
            if (offset != 0)
            {
                int value = mScrollBar.Value - offset;
                if (value < mScrollBar.Minimum)
                {
                    value = mScrollBar.Minimum;
                }
                // The largest value a scroll bar reaches by user input is Maximum - LargeChange +
                // 1. With Maximum 1000 and LargeChange 300, the position stops at 701, so the last
                // screen is not overshot.
                if (value > mScrollBar.Maximum - mScrollBar.LargeChange + 1)
                {
                    value = mScrollBar.Maximum - mScrollBar.LargeChange + 1;
                }
                // As with the scroll bar, the edit box is hidden and moved; OnPaint shows it
                // again.
                editBox.Visible = false;
                editBox.Top += (mScrollBar.Value - value);
                mScrollBar.Value = value;
                Invalidate();
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Skipped while the form is being disposed. Otherwise it lays the list out again and keeps
        /// the selection and its editor in view.
        /// </summary>
        private void WishList_Resize(object sender, System.EventArgs e)
        {
            if (TopLevelControl is LBForm && !((LBForm)TopLevelControl).IsBeingDisposed)
            {
                if (m_WishCursor != null)
                {
                    if (mOldWidth != Width)
                    {
                        // Because we only remember the height, not the width.
                        mHeightTable.Clear();
                    }
                    PositionWishes();
                }
                if (m_Context != null && m_Context.SelectedWish != null)
                {
                    MakeWishVisible(m_Context.SelectedWish);
                    PositionEditBox(m_Context.SelectedWish);
                }
                mOldWidth = Width;
            }
        }
    }

}
