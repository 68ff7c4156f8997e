/*
 * Shows the wish list as an indented outline whose bullets expand or collapse sections and can be
 * dragged to move a wish, with its section, to a new place and level. One WishVisibility and a
 * VisibleWishCursor built on it hold the collapse state. The Context and Visibility setters
 * replace both together, and every change to them ends in CompleteRefresh, which lays the rows out
 * again. A left press on a bullet arms a drag in the m-prefixed drag fields. OnMouseMove turns it
 * into a DoDragDrop, OnDragOver and OnPaint draw the drop marker, and OnDragDrop performs the
 * move. DragDone resets those fields. Collapse-all, expand-all and duplicate run as actions
 * through m_Context.Perform, and each snapshots the visibility and scroll offset when it is built
 * so Undo can restore them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Resources;

using RenreVo;

namespace Life_Balance
{
	/// <summary>
	/// Outline view of the wish list, with collapsible sections and drag-to-move.
	/// </summary>
	public class Outline : WishList
	{
        // Constants
        private const short kAutoScrollMargin = 6; // Pixels near top/bottom of widget triggering automatic scroll while dragging.
        // Alpha matrix, used by copy images.
        private static float[][] sMatrixItems = {new float[]{1, 0, 0, 0, 0}, new float[]{0, 1, 0, 0, 0}, new float[]{0, 0, 1, 0, 0}, new float[]{0, 0, 0, 0.5F, 0}, new float[]{0, 0, 0, 0, 1}};
        /// <summary>
        /// Identity matrix except an alpha scale of 0.5, so bitmaps drawn with these attributes
        /// keep their colours at half opacity; a pixel with alpha 200 is drawn with alpha 100.
        /// </summary>
        private static ColorMatrix sAlphaMatrix = new ColorMatrix(sMatrixItems);
        /// <summary>
        /// Attributes for copy image.
        /// </summary>
        private static ImageAttributes sImageAttributes = new ImageAttributes();

        /// <summary>
        /// Runs once, before the class is first used, and binds the half-alpha matrix to the shared
        /// attributes for bitmap drawing only.
        /// </summary>
        static Outline()
        {
            sImageAttributes.SetColorMatrix(sAlphaMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        }


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public Outline()
		{
			InitializeComponent();
            // Replaces the field's initial 14 with bullet width, margin and half the space by
            // which the checkbox is wider than the bullet; with a margin of 2 and a checkbox width
            // of 14 that gives 10 + 2 + 2 = 14, using integer division.
            mIndentPerLevel = (short)(m_BulletSize + m_WidgetMargin + (m_CheckBoxWidth - m_BulletSize)/2);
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Outline));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mouseTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // editBox
            // 
            this.editBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.editBox_KeyDown);
            // 
            // wishListImages
            // 
            this.wishListImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("wishListImages.ImageStream")));
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mouseTimer
            // 
            this.mouseTimer.Tick += new System.EventHandler(this.mouseTimer_Tick);
            // 
            // Outline
            // 
            this.AllowDrop = true;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.textBox,
            this.editBox});
            this.Name = "Outline";
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// WishCursor specialized for outline.
        /// </summary>
        public VisibleWishCursor WishCursor
        {
            // The Context and Visibility setters here store a VisibleWishCursor; any other cursor
            // type in m_WishCursor would make this cast throw InvalidCastException.
            get {return (VisibleWishCursor)m_WishCursor;}
            set {base.WishCursor = value;}
        }


        /// <summary>
        /// Custom setter, creates the visibility state and cursor for the new context.
        /// </summary>
        public override Context Context
        {
            set
            {
                // The base setter runs first so m_Context already holds the new context when the
                // visibility and cursor are built from it.
                base.Context = value;
                if (m_Context!= null)
                {
                    mVisibility = new WishVisibility(m_Context);
                    WishCursor = new VisibleWishCursor(m_Context, 8, mVisibility);
                    // Passing false runs the collapse directly instead of through
                    // m_Context.Perform, so a newly set context starts collapsed without adding an
                    // undoable step.
                    CollapseAll(false);
                    // Each call with a non-null context adds this handler to that context.
                    m_Context.OnChangedWishName += new ChangedWishNameHandler(m_Context_ChangedWishName);
                }
            }
        }

        /// <summary>
        /// Collapse/expand state of the outline.
        /// </summary>
        public WishVisibility Visibility
        {
            get {return mVisibility;}
            set
            {
                // A null value is ignored and keeps the current collapse state and cursor.
                if (value != null)
                {
                    mVisibility = value;
                    // The cursor is constructed from the visibility object, so it is rebuilt to
                    // follow the new one.
                    WishCursor = new VisibleWishCursor(m_Context, 8, mVisibility);
                }
            }
        }

        /// <summary>
        /// Drag image.
        /// </summary>
        public Image DragImage
        {
            get {return mDragImage;}
        }

        /// <summary>
        /// Drag offset.
        /// </summary>
        public Point DragOffset
        {
            get {return mDragOffset;}
        }

        /// <summary>
        /// Update tree when wish name is changed.
        /// </summary>
        /// <param name="wish"></param>
        public void m_Context_ChangedWishName(Wish wish)
        {
            // Any name change repositions and repaints the whole outline rather than just the
            // renamed row.
            CompleteRefresh();
        }

		#region Overridden paint methods
        /// <summary>
        /// Client-coordinate position of the drop marker; Point.Empty means no marker, and OnPaint
        /// then draws nothing.
        /// </summary>
        private Point mDragPoint = new Point();
        /// <summary>
        /// Kept so OnDragOver can invalidate the marker's old rectangle as well as its new one.
        /// </summary>
        private Point mPrevDragPoint = new Point();
        private Point mDragOffset = new Point();
        /// <summary>
        /// Set on a bullet press and by StartDrag; OnDragEnter and OnDragOver accept a drag only
        /// while it is non-null.
        /// </summary>
        private Wish mDraggedWish = null;
        /// <summary>
        /// True only between StartDrag and DragDone, so OnMouseUp can tell a bullet click (toggle)
        /// from the end of a drag.
        /// </summary>
        private bool mDragStarted = false;
        private Image mDragImage = null;
        /// <summary>
        /// Bullet rectangle that was pressed; the drag begins only once the pointer leaves it.
        /// </summary>
        private Rectangle mBulletBounds = new Rectangle();
        /// <summary>
        /// Time of the bullet press; DateTime.MinValue means no press is armed.
        /// </summary>
        private DateTime mDragTime = new DateTime();
        private Timer mouseTimer;
        private int m_BulletSize = 10;
        private short mIndentPerLevel = 14;

        /// <summary>
        /// Read from the system once per control; the layout reserves this width only when the
        /// context has annotations.
        /// </summary>
        private int mIconWidth = SystemInformation.SmallIconSize.Width;
        private int mIconHeight = SystemInformation.SmallIconSize.Height;

        private ImageList imageList1;

        // Layout
        private WishVisibility mVisibility = null;


		/// <summary>
		/// Compute a Rectangle based on the given wish and widget name.
		/// </summary>
		/// <param name="w"> The given wish.</param> 
		/// <param name="wishBounds"> The given rectangle, region where the given wish is to be drawn.</param>
		/// <param name="widget"> The widget.</param>
		/// <param name="widgetBounds"> The widget rectangle (output).</param>
		/// <returns> False if the widget cannot be found.</returns>
		protected override bool GetWidgetBounds(Wish w,
                                                Rectangle wishBounds,
                                                WidgetCode widget,
                                                out Rectangle widgetBounds)
		{
            // Adjust icon sizes for DPI of the device.
            int icon_width, icon_height;
            // With no annotations the icon size is zero, so the bullet, checkbox and name
            // positions all shift left by the icon width.
            if (m_Context.HasWishAnnotations())
            {
                icon_width = mIconWidth;
                icon_height = mIconHeight;
            }
            else icon_width = icon_height = 0;

			widgetBounds = wishBounds;

            switch (widget)
            {
                case WidgetCode.None:
                    // Returns an all-zero rectangle with false, the same result as for any widget
                    // this class does not place.
                    widgetBounds.X = widgetBounds.Y = widgetBounds.Width = widgetBounds.Height = 0;
                    return false;

                case WidgetCode.ColorBar:
                    // The colour bar keeps the base layout unchanged.
                    base.GetWidgetBounds( w, wishBounds, widget, out widgetBounds);
                    return true;

                case WidgetCode.Caution:
                    if (m_Context.HasWishAnnotations())
                    {
                        // The caution icon sits 9 pixels in and is centred vertically in one line:
                        // with a line height of 20 and an icon height of 16 it moves down 2.
                        widgetBounds.X += 9;
                        widgetBounds.Y += (m_SingleLineHeight - icon_height)/2;
                        widgetBounds.Width = icon_width;
                        widgetBounds.Height = icon_height;
                        return true;
                    }
                    widgetBounds.X = widgetBounds.Y = widgetBounds.Width = widgetBounds.Height = 0;
                    return false;

                case WidgetCode.Bullet:
                    widgetBounds = wishBounds;
                    // Centred in the first line: with a line height of 20 and the 10-pixel bullet,
                    // Y moves down 5.
                    widgetBounds.Y += (m_SingleLineHeight - m_BulletSize)/2;
                    // Indents one mIndentPerLevel per level below 1: with a 16-pixel icon and an
                    // indent of 14, a level-3 bullet starts at 9 + 16 + 28 = 53.
                    widgetBounds.X += 9 + icon_width + mIndentPerLevel*(w.Level-1);
                    widgetBounds.Width = m_BulletSize;
                    widgetBounds.Height = m_BulletSize;
                    return true;

                case WidgetCode.CheckBox:
                    // Placed directly right of the bullet plus one margin, at the same indent.
                    widgetBounds.X += 9 + icon_width + mIndentPerLevel*(w.Level-1)
                    		       + m_BulletSize + m_WidgetMargin;
                    widgetBounds.Width = m_CheckBoxWidth;
                    widgetBounds.Height = m_SingleLineHeight;
                    return true;

                case WidgetCode.Name:
                    {
                        // In two steps.
                        int rightBefore = widgetBounds.Right;
                        // First off the right
                        widgetBounds.X += 9 + icon_width + mIndentPerLevel*(w.Level-1)
                        		       +  m_BulletSize + m_WidgetMargin+m_CheckBoxWidth+m_WidgetMargin;
                        // Moving X keeps the width, so Right moved by the same amount; subtracting
                        // that shift plus the note image width ends the name at the old right edge
                        // minus the note icon. With X 0, width 300, a shift of 80 and a 16-pixel
                        // image: width 204, Right 284.
                        widgetBounds.Width -= (widgetBounds.Right-rightBefore) + wishListImages.Images[0].Width;
                        // Then off the left.
                        if (m_DueDateWidth > 0)
                        {   // Okay, we have an expand-contract area; stop at due date.
                            // Also leaves room for the due-date column and a 5-pixel gap.
                            widgetBounds.Width -= m_DueDateWidth+3+2;
                        }
                        return true;
                    }

                case WidgetCode.DueDate:
                    {
                    	// A due date is placed only when the column has a width and the wish has
                    	// an effective deadline.
                    	if (m_DueDateWidth > 0)
                        {
                            // Compute the deadline into effect at the end of the slot.
                            DateTime start=DateTime.MinValue, deadline=DateTime.MinValue;
                            // Fills start and deadline through ref; a deadline still equal to
                            // DateTime.MinValue means there is none.
                            w.GetEffectiveDueDate(ref start, ref deadline);
                            if (deadline != DateTime.MinValue)
                            {
                                widgetBounds = wishBounds;
                                widgetBounds.Y += m_DueDateTopMargin;
                                widgetBounds.Height = m_DueDateHeight;
                                // Right-aligned, 2 pixels left of the note icon at the row's right
                                // edge.
                                widgetBounds.X = widgetBounds.Right - m_DueDateWidth - 2 - wishListImages.Images[0].Width;
                                widgetBounds.Width = m_DueDateWidth;
                                return true;
                            }
                        }
                    }
                    // Fall through to not found case otherwise.

                    widgetBounds.X = widgetBounds.Y = widgetBounds.Width = widgetBounds.Height = 0;
                    // Reached when there is no due-date column or no deadline.
                    return false;

                // A square the size of the list's first image at the top-right corner of the wish
                // bounds.
                case WidgetCode.Note:
                    // In two steps.
                    widgetBounds.Height = wishListImages.Images[0].Height;
                    widgetBounds.X = widgetBounds.Right - wishListImages.Images[0].Width;
                    widgetBounds.Width = wishListImages.Images[0].Width;
                    return true;
                default:
                    widgetBounds.X = widgetBounds.Y = widgetBounds.Width = widgetBounds.Height = 0;
                    return false;
            }
		}

		/// <summary>
		/// Draw the given widget.
		/// </summary>
		/// <param name="widget"> The widget to draw.</param> 
		/// <param name="widgetBounds"> The widget rectangle.</param>
		/// <param name="wish"> The given wish for the widget.</param>
		/// <param name="governor"> The deadline-governing wish for the widget.</param>
		/// <param name="now">Standard time for the user.</param>
		/// <param name="isPrinting">Use same colors for all wishes, if set.</param>
		protected override void DrawWidget(  WidgetCode widget,
                                  Rectangle widgetBounds,
                                  Wish wish,
                                  Wish governor,
                                  DateTime now,
                                  bool isPrinting)
		{
            Rectangle boundingRect;

            switch (widget)
            {
                // The bullet image is drawn at 16 by 16 from the bullet's top-left corner,
                // whatever m_BulletSize is.
                case WidgetCode.Bullet:
                    boundingRect = widgetBounds;
                    boundingRect.Width = 16;
                    boundingRect.Height = 16;
                {
                    VisibleWishCursor c = (VisibleWishCursor)m_WishCursor;
                    int image_index;
                    // Index 0 for no visible children, 2 for collapsed and 4 for expanded; a
                    // selected wish adds 1, so imageList1 needs at least six images.
                    if (c.HasVisibleChildren(wish))
                    {
                        if (c.DisplayCollapsed(wish))
                        {
                            image_index = 2;
                        }
                        else
                        {
                            image_index = 4;
                        }
                    }
                    else
                    {
                        image_index = 0;
                    }
                    if (wish == m_Context.SelectedWish)
                        image_index++;
                    // m_Graf is the drawing surface the base class provides for the row being
                    // drawn.
                    m_Graf.DrawImage(imageList1.Images[image_index], boundingRect);
                }
                    break;

                default:
                    // Use base class to draw the rest.
                    base.DrawWidget(widget, widgetBounds, wish, governor, now, isPrinting);
                    break;
            }
		}
		#endregion // Overridden paint methods

		#region Overridden Mouse events

		protected override void OnMouseDown(MouseEventArgs e)
		{
            // Only the left button takes part in bullet clicks and drags; other buttons keep the
            // base behaviour.
            if (e.Button != MouseButtons.Left)
            {
			    base.OnMouseDown(e);
                return;
            }

            Wish wish;
            Rectangle bounds= new Rectangle(0,0,0,0);
            // FindWidget hit-tests the point and returns the widget, its wish and its bounds.
            WidgetCode widget = FindWidget(new Point(e.X, e.Y), out wish, ref bounds);

            switch (widget)
            {
                // A bullet press arms a possible drag instead of calling the base, so the base's
                // own click handling does not run for bullets.
                case WidgetCode.Bullet:
                    Focus();
                    mouseTimer.Start();
                    mDraggedWish = wish;
                    mBulletBounds = bounds;
                    mDragTime = DateTime.Now;
                    HideEditBox();
                    // Only wishes without existing children are selected on press; a parent is
                    // selected when its drag actually starts in OnMouseMove.
                    if (!wish.HasExistingChildren())
                        ((LBForm)TopLevelControl).SelectWish( wish );
                    break;

                default:
                    // Any other widget clears the drag fields so a later move cannot start a drag
                    // from a stale press.
                    Cursor = Cursors.Default;
                    mDraggedWish = null;
                    mBulletBounds = Rectangle.Empty;
                    mDragTime = DateTime.MinValue;
                    base.OnMouseDown(e);
                    break;
            }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
            // Left-button moves never reach the base handler; only other moves do.
            if (e.Button != MouseButtons.Left)
            {
                Cursor = Cursors.Default;
                base.OnMouseMove(e);
                return;
            }

            // A drag needs an armed press, the pointer outside the pressed bullet, and more than
            // 200 ms since the press; leaving the bullet after 150 ms starts nothing until a later
            // move event comes after 200 ms.
            if (mBulletBounds != Rectangle.Empty
                && !mBulletBounds.Contains(e.X,e.Y)
                && mDragTime!=DateTime.MinValue)
            {
                if ((DateTime.Now-mDragTime).TotalMilliseconds > 200)
                {
                    try
                    {
                        ((LBForm)TopLevelControl).SelectWish(mDraggedWish);
                        // Handles pending messages, such as the repaint for the new selection,
                        // before DoDragDrop enters its own blocking loop.
                        Application.DoEvents();
                        StartDrag(mDraggedWish);
                    }
                    catch (System.Exception ex)
                    {
                        // Exceptions are shown in a message box instead of leaving the mouse
                        // event.
                        Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnMouseMove: {0}\nStack trace: {1}", ex);
                    }
                }
            }
		}

		public void StartDrag(Wish wish)
		{
			if (wish == null)
			{
                // Do nothing if there is no wish to drag.
		        return;
			}
            else
            {
                // Set before the drag so the mouse-up that ends it is not taken as a bullet click.
                mDragStarted = true;
                mDraggedWish = wish;
                HideEditBox();

                // Set the drag image
                mDragImage = MakeDragImage( mDraggedWish, out mDragOffset );

                // Start the drag.
                DoDragDrop(mDraggedWish,DragDropEffects.Move);

                // DoDragDrop returns only after a drop or cancel; DragDone then disposes the image
                // and clears state, even though OnDragDrop or OnQueryContinueDrag may have done so
                // already.
                DragDone();

                Cursor = Cursors.Default;
            }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
            mouseTimer.Stop();
            Cursor = Cursors.Default;
			// A left release over an armed bullet with no drag started is a click, which toggles
			// that wish's section.
			if (e.Button == MouseButtons.Left && mDraggedWish != null && !mDragStarted)
			{
				// MakeWishVisible returns at once while this is false, so no call made during the
				// refresh can expand the section again.
				WishVisibleEnabled = false; // To start, disable auto-expander.
				// CompleteRefresh runs only when CollapseExpand returns true.
				if (mVisibility.CollapseExpand( mDraggedWish ))
				{
					CompleteRefresh();
				}
				WishVisibleEnabled = true;
			}
            // Clears the drag fields after every release, click or not.
            DragDone();
			base.OnMouseUp (e);
		}

		#endregion // Overridden Mouse events

		#region Overridden Keyboard events
 
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ( m_Context.SelectedWish != null )
			{
				switch (e.KeyCode)
				{
					// Plus only expands and minus only collapses, because ToggleTriangle flips the
					// state and is called only when the wish is in the opposite state.
					case Keys.Add:
					case Keys.Oemplus:
						if ( WishCursor.DisplayCollapsed( m_Context.SelectedWish ) )
							ToggleTriangle();
						break;
                    case Keys.Subtract:
                    case Keys.OemMinus:
                        if ( !WishCursor.DisplayCollapsed( m_Context.SelectedWish ) )
                            ToggleTriangle();
                        break;
                    default:
                        base.OnKeyDown(e);
                        break;
                }
			}
			else
			{
				// With no selection every key, plus and minus included, goes to the base handler.
				base.OnKeyDown(e);
			}
		}

		#endregion // Overridden Keyboard events

		#region Visibility functions

		public override void MakeWishVisible(Wish wish)
		{
			// While disabled, neither the expansion below nor the base scrolling happens.
			if (!WishVisibleEnabled)
			{
				return;
			}

            // Ensure that the layout for the wish exists
            Rectangle bounds = GetWishBounds(wish);
            // A zero-size row is taken to mean the wish is hidden inside a collapsed ancestor.
            if (bounds.Height == 0 || bounds.Width == 0)
            {
                VisibleWishCursor c = (VisibleWishCursor)m_WishCursor;
                // Walks every ancestor up to the root and opens each one shown collapsed; one
                // refresh then lays out the result before the base call scrolls to the wish.
                for (Wish v = wish.Parent; v != null; v = v.Parent)
				{
                    if (c.DisplayCollapsed(v))
                    {
                        mVisibility.CollapseExpand( v );
                    }
				}
                CompleteRefresh();
            }
            base.MakeWishVisible(wish);
        }

		private void CompleteRefresh()
		{
			// PositionWishes recomputes every row's bounds before the edit box is placed and the
			// control repaints.
			PositionWishes();
			Wish w = m_Context.SelectedWish;
			if (w == null)
			{
				editBox.Visible = false;
			}
			else
			{
                // With a selection, the edit box is shown again only when mSelectEdits is set.
                if (mSelectEdits)
				    ShowEditBox(w, Point.Empty);
			}
			Invalidate();
		}

		public void ToggleTriangle()
		{
			// Refreshes only when the selected wish's state actually changed.
			if (mVisibility.CollapseExpand( m_Context.SelectedWish ))
			{
				CompleteRefresh();
			}
		}

        public void CollapseAll(bool queueAction)
        {
            // Kept false for the whole collapse so MakeWishVisible cannot re-expand the selected
            // wish's ancestors.
            WishVisibleEnabled = false; // To start, disable auto-expander.
            // The action's constructor snapshots the current visibility and scroll offset, so it
            // must be built before the collapse.
            CollapseAllAction action = new CollapseAllAction(this);
            // True goes through m_Context.Perform with a localized label; false runs the collapse
            // at once without that step.
            if (queueAction)
                m_Context.Perform(StrUtils.Localized("Collapse All", "menu item Collapse all"), action);
            else
                action.Do();
			WishVisibleEnabled = true;
        }

        public void CollapseAll()
        {
            // The parameterless form always uses the queued, undoable path.
            CollapseAll(true);
        }

		private class CollapseAllAction : RenreVo.Action
		{
			private Outline mOutline;
			private WishVisibility mVisibility;
			private int mScrollOffset;
            
			public CollapseAllAction(Outline outline)
			{
				mOutline = outline;
                mVisibility = new WishVisibility(outline.m_Context);
                mVisibility.CopyFrom(outline.mVisibility);
				// The scroll value is saved with the visibility so Undo returns the view to the
				// same rows.
				mScrollOffset = outline.ScrollBar.Value;
			}

			public override void Do()
			{
				Redo();
			}

			public override void Redo()
			{
            	// Collapses the live visibility; the snapshot stays untouched for Undo.
            	mOutline.mVisibility.CollapseAll();
            	mOutline.CompleteRefresh();
			}

			public override void Undo()
			{
				// Copies the whole snapshot back, so each section returns to exactly its earlier
				// collapsed or expanded state.
				mOutline.mVisibility.CopyFrom(mVisibility);
                // The scroll offset is restored before the refresh, so the layout is rebuilt at
                // the old position.
                mOutline.SetScrollOffset(mScrollOffset);
                mOutline.CompleteRefresh();
			}
		}
        
		public void ExpandAll()
		{
            // The wait cursor is shown while the whole tree expands and lays out synchronously
            // inside Perform.
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            m_Context.Perform(StrUtils.Localized("Expand All", "menu item Expand all"), new ExpandAllAction(this));
            Cursor = Cursors.Default;
		}

		private class ExpandAllAction : RenreVo.Action
		{
			private Outline mOutline;
            private WishVisibility mVisibility;
            private int mScrollOffset;
			
			public ExpandAllAction(Outline outline)
			{
				mOutline = outline;
                mVisibility = new WishVisibility(outline.m_Context);
                mVisibility.CopyFrom(outline.mVisibility);
				// Same snapshot as the collapse action: a visibility copy and the scroll value,
				// taken at construction.
				mScrollOffset = outline.ScrollBar.Value;
			}

			public override void Do()
			{
				Redo();
			}

			public override void Redo()
			{
				// Opens every section, then rebuilds the layout.
				mOutline.mVisibility.ExpandAll();
			    mOutline.CompleteRefresh();
			}

			public override void Undo()
			{
                // Restores the exact earlier mix of states, not just a collapse of everything.
                mOutline.mVisibility.CopyFrom(mVisibility);
                mOutline.SetScrollOffset(mScrollOffset);
                mOutline.CompleteRefresh();
            }
		}

        /// <summary>
        /// Fully expand a wish.
        /// </summary>
		private class MakeWishVisibleAction : RenreVo.Action
		{
            private Outline mOutline;
            private Wish mWish;
            private WishVisibility mWishVisibility;
            private int mScrollOffset;

            /// <summary>
            /// The snapshot is taken here, so this must be built before the wish is made visible.
            /// </summary>
            public MakeWishVisibleAction(Outline outline, Wish wish)
            {
                mOutline = outline;
                mWish = wish;
                mWishVisibility = new WishVisibility(outline.m_Context);
                mWishVisibility.CopyFrom(outline.mVisibility);
                mScrollOffset = outline.ScrollBar.Value;
            }

            public override void Do()
            {
                Redo();
            }
            public override void Undo()
            {
                // Restores the snapshot and scroll offset.
                mOutline.mVisibility.CopyFrom(mWishVisibility);
                mOutline.SetScrollOffset(mScrollOffset);
            }
            public override void Redo()
            {
                // Opens collapsed ancestors only if the wish has no visible row and
                // WishVisibleEnabled is true.
                mOutline.MakeWishVisible(mWish);
            }
        }

		public void Duplicate()
		{
			// Duplicates the selected section and reveals the copy as one undoable step.
			m_Context.Perform(StrUtils.Localized("Duplicate Task", "Duplicate Task action"), new DuplicateAction(m_Context, this));
            ((DesktopContext)m_Context).RemapToplevelColors();
		}

		/// <summary>
		/// Wraps a duplicate and a reveal so Perform treats them as one step; forwarding order puts
		/// the duplicate first in each method.
		/// </summary>
		private class DuplicateAction : RenreVo.Action
		{
			private DuplicateWishSectionAction mDuplicateAction;
			private MakeWishVisibleAction mMakeVisibleAction;
            private Outline mOutline;

			public DuplicateAction(Context context, Outline outline)
			{
				mDuplicateAction = new DuplicateWishSectionAction(context);
                mOutline = outline;
			}

            /// <summary>
            /// The reveal action can only be built after the duplicate has run, because it needs
            /// NewWish; Redo, Undo, Commit and Rollback therefore assume Do ran first.
            /// </summary>
            public override void Do()
            {
                mDuplicateAction.Do();
                mMakeVisibleAction = new MakeWishVisibleAction(mOutline, mDuplicateAction.NewWish);
                mMakeVisibleAction.Do();
            }
            public override void Redo()
            {
                mDuplicateAction.Redo();
                mMakeVisibleAction.Redo();
            }
            public override void Undo()
            {
                mDuplicateAction.Undo();
                mMakeVisibleAction.Undo();
            }
            public override void Commit()
            {
                mDuplicateAction.Commit();
                mMakeVisibleAction.Commit();
            }
            public override void Rollback()
            {
                mDuplicateAction.Rollback();
                mMakeVisibleAction.Rollback();
            }
		}

		#endregion // Visibility functions

		#region Overriden event handlers

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			try
			{
				// Only drags started by this outline's StartDrag are accepted; drags from other
				// sources get no effect.
				if (mDraggedWish != null)
				{
					drgevent.Effect = DragDropEffects.Move;
				} 
				else
				{
					drgevent.Effect = DragDropEffects.None;	 // drag could be from some other widget, not acceptable
				}
			}
			catch (System.Exception ex)
			{
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragEnter: {0}\nStack trace: {1}", ex);
			}
		}

		protected override void OnDragLeave(EventArgs e)
		{
			try
			{
				base.OnDragLeave(e);
				// Clearing the marker point stops OnPaint from drawing the drop image after the
				// pointer leaves.
				mDragPoint = Point.Empty;
				Invalidate();
			}
			catch (System.Exception ex)
			{
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragLeave: {0}\nStack trace: {1}", ex);
			}
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			try
			{
			    base.OnDragOver(drgevent);
			    if (mDraggedWish==null)
			    {
				    drgevent.Effect = DragDropEffects.None;	 // drag could be from some other widget, not acceptable
				    return;
			    }
                // Auto scroll if near the margin
                mPrevDragPoint = mDragPoint;
                // Snaps the marker to the row and level where a drop would land, not to the raw
                // pointer.
                mDragPoint = GetNearestDropLocation(drgevent);
			    Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
			    // Within 6 pixels of the top, scrolls up one line, not below 0: with a line height
			    // of 20, 30 becomes 10 and 10 becomes 0.
			    if (pt.Y <= kAutoScrollMargin && mScrollBar.Value > 0)
			    {
					SetScrollOffset(Math.Max(0,mScrollBar.Value-m_SingleLineHeight));
			    }
				else if (pt.Y >= ClientSize.Height-kAutoScrollMargin && mScrollBar.Value+mScrollBar.Height < mScrollBar.Maximum)
			    {
					// Near the bottom, scrolls down one line, not past Maximum.
					SetScrollOffset(Math.Min(mScrollBar.Maximum,mScrollBar.Value+m_SingleLineHeight));
			    }
                // Both the old and new marker rectangles are invalidated and painted at once by
                // Update, so the image follows the pointer without trails.
                this.Invalidate(new Rectangle(mPrevDragPoint,mDragImage.Size));
                this.Invalidate(new Rectangle(mDragPoint,mDragImage.Size));
                this.Update();
			}
			catch (System.Exception ex)
			{
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragOver: {0}\nStack trace: {1}", ex);
			}
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			try
			{
				base.OnGiveFeedback(gfbevent);
			}
			catch (System.Exception ex)
			{
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnGiveFeedback: {0}\nStack trace: {1}", ex);
			}
		}

		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			try
			{
				if (qcdevent.EscapePressed)
				{
			        // Escape cancels the drag and clears the drag state right away, so no marker
			        // remains while DoDragDrop unwinds.
			        qcdevent.Action = DragAction.Cancel;
                    DragDone();
				}
			    base.OnQueryContinueDrag(qcdevent);
			}
			catch(System.Exception ex)
			{
                Utils.ExceptionMessageBox("Exception thrown by {2} in : {0}\nStack trace: {1}", ex);
			}
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
            try
            {
                Wish prevWish;
                int newLevel;
                // A null prevWish means the drop goes before the first wish.
                GetNearestDropPosition(e, out prevWish, out newLevel);
                if ( prevWish != null )
                {
                    VisibleWishCursor c = (VisibleWishCursor)m_WishCursor;
                    // Dropping after a collapsed wish inserts after the last wish of its section,
                    // so the moved wish does not land inside a hidden subtree.
                    if ( c.DisplayCollapsed( prevWish ) )
                        prevWish = prevWish.LastWishInSection;
                    // CorrectDropPosition adjusts the insertion point for the dragged wish and the
                    // chosen level.
                    prevWish = prevWish.CorrectDropPosition( mDraggedWish, newLevel );
                }
                // The move runs as an undoable action; the drag fields are cleared only after it
                // is queued.
                m_Context.Perform(StrUtils.Localized("Drag Task", "Drag Task"), new MoveTaskAction(m_Context, mDraggedWish, prevWish, newLevel));
                DragDone();
                e.Effect = DragDropEffects.Move;
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragDrop: {0}\nStack trace: {1}", ex);
            }
		}

        private void GetNearestDropPosition(DragEventArgs drgevent, out Wish prevWish, out int newLevel)
        {
            Rectangle bounds = Bounds;
            Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
            // Hit-tests the row under the pointer in client coordinates.
            prevWish = FindWish( pt, ref bounds);
            // Below the last row, the drop goes after the last wish; above the top (negative Y),
            // prevWish stays null and the level stays 1.
            if (pt.Y >= 0 && prevWish == null)
            {
            	// Set to last wish in outline.
            	m_WishCursor.GotoLast();
            	prevWish = m_WishCursor.CurrentWish;
            }
            newLevel = 1;
            if (prevWish!=null)
            {
                int icon_width = m_Context.HasWishAnnotations() ? SystemInformation.SmallIconSize.Width : 0;

                // Exclude the wish itself, selecting the prior sibling as governor.
                if (prevWish.IsInSection( mDraggedWish ))
                {
                    m_WishCursor.Goto( mDraggedWish );
                    // Goto and Next move the shared m_WishCursor, so its position is not kept
                    // across this method.
                    prevWish = m_WishCursor.Prev();
                }
                if (prevWish!=null)
                {
                    // Rounds the pointer X to the nearest indent step: with an indent of 14 and a
                    // 16-pixel icon, X 60 gives (60 + 7 - 25) / 14 + 1 = 4.
                    newLevel = (pt.X + mIndentPerLevel/2 - (9+icon_width)) / mIndentPerLevel + 1;
                    // No deeper than one level below the wish above.
                    newLevel = Math.Min(newLevel, prevWish.Level+1);
                    m_WishCursor.Goto( prevWish );
                    Wish nextWish = m_WishCursor.Next();
                
                    // Skip over the wish being dragged.
                    if ( nextWish == mDraggedWish )
                    {
                        // Skips past the dragged section, then over following sections whose
                        // wishes do not exist locally, to find the real next wish.
                        nextWish = nextWish.LastWishInSection.Next;
                        // Skip over collapsed, non-existent, sections.
                        while ( nextWish != null && !nextWish.ExistsLocally() )
                        {
                            nextWish = nextWish.NextSection;
                        }
                    }
                    // The level is at least the next wish's level, and at least 1 at the end of
                    // the list.
                    if ( nextWish != null )
                        newLevel = Math.Max(newLevel,nextWish.Level);
                    else
                        newLevel = Math.Max(newLevel,1);
                    int s = mDraggedWish.LevelsInSection();
                    // Caps newLevel at 9 - s, where s is LevelsInSection of the dragged wish: with
                    // s = 3, a computed level of 8 becomes 6.
                    if (newLevel + s > 8)
                    {
                        newLevel = 8 - s + 1;
                    }
                }
            }
        }

        private Point GetNearestDropLocation(DragEventArgs drgevent)
        {
            Wish prevWish;
            int newLevel;
            int icon_width = m_Context.HasWishAnnotations() ? SystemInformation.SmallIconSize.Width : 0;
            GetNearestDropPosition( drgevent, out prevWish, out newLevel );
            Point point = Point.Empty;
            if ( prevWish != null )
            {
                Rectangle wishBounds = GetWishBounds( prevWish );
                Rectangle bulletBounds;
                GetWidgetBounds( prevWish, wishBounds, WidgetCode.Bullet, out bulletBounds );
                // X matches where a bullet at the chosen level would start: level 2 with no icon
                // and an indent of 14 gives 23.
                point.X = 9 + icon_width + (newLevel-1)*mIndentPerLevel;
                // The marker sits on the bottom edge of the row it follows.
                point.Y = wishBounds.Bottom - m_BulletSize;
            }
            else
            {
                point.X = 9 + icon_width;
                // With no preceding wish the marker is placed just above the top edge.
                point.Y = -m_BulletSize;
            }
            return point;
        }

        /// <summary>
        /// May run several times for one drag; it tolerates a null image and already cleared
        /// fields.
        /// </summary>
        private void DragDone()
        {
            mDragStarted = false;
            mDraggedWish = null;
            mDragPoint = Point.Empty;
            mBulletBounds = Rectangle.Empty;
            mDragTime = DateTime.MinValue;
            if (mDragImage != null)
            {
                // The drag image is disposed here, so nothing may draw it after DragDone.
                mDragImage.Dispose();
                mDragImage = null;
            }
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The marker is painted over the base drawing only while a drag is active and a drop
			// point is set.
			if (mDraggedWish != null && mDragPoint != Point.Empty)
			{
                e.Graphics.DrawImage(mDragImage,mDragPoint.X,mDragPoint.Y);
			}
		}
		#endregion

        private void mouseTimer_Tick(object sender, System.EventArgs e)
        {
            // Fires once after a bullet press: the timer stops itself, and OnMouseUp also stops it
            // and restores the default cursor.
            Cursor = Cursors.Cross;
            mouseTimer.Stop();
        }

        private void editBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Ctrl-+ - Handle expander.
                case Keys.Add:
                case Keys.Oemplus:
                    // Only Ctrl combinations are taken; a plain plus stays with the edit box as
                    // typed text.
                    if ( e.Control )
                    {
             			if ( WishCursor.DisplayCollapsed( m_Context.SelectedWish ) )
                             ToggleTriangle();
                        // Marked handled so the edit box does not process the Ctrl combination as
                        // well.
                        e.Handled = true;
                    }
                    break;

				// Ctrl-- - Handle collapse.
                case Keys.Subtract:
                case Keys.OemMinus:
                    if ( e.Control )
                    {
             			// Collapses only when the selected wish is shown expanded, so Ctrl+minus
             			// never expands.
             			if ( !WishCursor.DisplayCollapsed( m_Context.SelectedWish ) )
                             ToggleTriangle();
                        e.Handled = true;
                    }
                    break;
            }
        }
    }
}
