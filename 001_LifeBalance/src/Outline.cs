/*
 * Draws and drives an outline of wishes (tasks), laying out each row's widgets from the wish's
 * level and drawing a bullet that is a dot for leaves or a triangle for parents. A left press on a
 * bullet arms a possible drag. Moving away from the bullet after 200 ms starts an OLE drag, and a
 * release without a drag toggles collapse or expand instead. Drag state lives in a shared set of
 * fields that DragDone resets, and OnPaint draws a half-transparent image of the dragged wish at
 * the computed drop point. Expand and collapse state is a WishVisibility that the cursor reads,
 * and the undoable actions snapshot and restore it together with the scroll offset.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RenreVo;


using Device = System.Drawing.Graphics;

namespace Life_Balance
{
    /// <summary>
    /// The upper part of the two-pane main window
    /// </summary>
    public class Outline : WishList
    {
        #region AlphaBlending
        //Some matrices for alpha blending
        private static float[][] sMatrixItems = {
            new float[] {1, 0, 0, 0, 0},
            new float[] {0, 1, 0, 0, 0},
            new float[] {0, 0, 1, 0, 0},
            new float[] {0, 0, 0, 0.5F, 0},
            new float[] {0, 0, 0, 0, 1}
            };
        /// <summary>
        /// The 0.5 in the fourth row scales each pixel's alpha by half, so a bitmap drawn through
        /// this matrix comes out half transparent while its colours are unchanged.
        /// </summary>
        private static ColorMatrix sAlphaMatrix = new ColorMatrix(sMatrixItems);
        /// <summary>
        /// Shared by every instance and used only when the drag image is copied, so that image is
        /// semi-transparent.
        /// </summary>
        private static ImageAttributes sImageAttributes = new ImageAttributes();


        /// <summary>
        /// Runs once before any Outline exists, attaching the alpha matrix to bitmap drawing so
        /// sImageAttributes is ready when MakeDragImage first uses it.
        /// </summary>
        static Outline()
        {
            // Create image attributes and set the alpha for the drag image

            sImageAttributes.SetColorMatrix(
               sAlphaMatrix,
               ColorMatrixFlag.Default,
               ColorAdjustType.Bitmap);
        }

        #endregion
        /// <summary>
        /// Distance in pixels from the top or bottom edge within which a drag-over scrolls the
        /// outline by one line.
        /// </summary>
        private const short kAutoScrollMargin = 6;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Holds which wishes are collapsed; the VisibleWishCursor built in the Context and
        /// Visibility setters reads it, and the actions below snapshot and restore it.
        /// </summary>
        private WishVisibility mVisibility;
        /// <summary>
        /// Set as soon as the left button goes down on a bullet, before any drag exists, so
        /// OnMouseUp can tell a click on a triangle from other clicks; DragDone clears it.
        /// </summary>
        private Wish mDraggedWish;
        /// <summary>
        /// True only while StartDrag is running the drag, which keeps OnMouseUp from treating the
        /// release as a triangle click.
        /// </summary>
        private bool mDragStarted;
        /// <summary>
        /// Bullet rectangle under the mouse-down point; the drag starts only once the pointer
        /// leaves it. Rectangle.Empty means no bullet is armed.
        /// </summary>
        private Rectangle mBulletBounds;
        /// <summary>
        /// Top-left of the drag image in client coordinates; Point.Empty means there is nothing to
        /// paint.
        /// </summary>
        private Point mDragPoint;
        /// <summary>
        /// Previous drag point, kept so the area the image used to cover can be invalidated.
        /// </summary>
        private Point mPrevDragPoint;
        /// <summary>
        /// Owned here and disposed by DragDone; MakeDragImage creates it and it is exposed through
        /// DragImage.
        /// </summary>
        private Image mDragImage;
        /// <summary>
        /// Offset of the bullet's middle within the drag image, set by MakeDragImage and exposed
        /// through DragOffset.
        /// </summary>
        private Point mDragOffset;
        private System.Windows.Forms.Timer mouseTimer;
        /// <summary>
        /// Time of the bullet mouse-down; DateTime.MinValue means no drag is armed.
        /// </summary>
        private DateTime mDragTime;

        /// <summary>
        /// Width and height in pixels of the bullet or triangle.
        /// </summary>
        private int m_BulletSize = 10;
        /// <summary>
        /// Overwritten in the constructor; the initial value is never used for layout.
        /// </summary>
        private short mIndentPerLevel = 14;
        /// <summary>
        /// The annotation icon column takes the system small-icon size, but only when the context
        /// has annotations.
        /// </summary>
        private int mIconWidth = SystemInformation.SmallIconSize.Width;
        private int mIconHeight = SystemInformation.SmallIconSize.Height;


        #region Virtual methods overridden

        protected override bool GetWidgetBounds(
            Wish w, Rectangle wishBounds,
            WidgetCode widget, out Rectangle widgetBounds)
        {
            // Without annotations the icon column shrinks to zero width, so every widget to its
            // right moves left by the icon width.
            int iconWidth, iconHeight;
            if (m_Context.HasWishAnnotations())
            {
                iconWidth = mIconWidth;
                iconHeight = mIconHeight;
            }
            else
            {
                iconWidth = iconHeight = 0;
            }

            // Starts from the whole wish rectangle; each case below shifts or resizes this copy.
            widgetBounds = wishBounds;
            int wishRight;

            switch (widget)
            {
                case WidgetCode.None:
                    // Empty bounds together with false tell callers that the widget is not drawn
                    // for this wish.
                    widgetBounds.X = widgetBounds.Y =
                        widgetBounds.Width = widgetBounds.Height = 0;
                    return false;
                case WidgetCode.ColorBar:
                    base.GetWidgetBounds(w, wishBounds, widget, out widgetBounds);
                    return true;
                case WidgetCode.Caution:
                    if (m_Context.HasWishAnnotations())
                    {
                        // The caution icon sits just right of the colour bar and is centred
                        // vertically in the first line of the wish, not in the whole wrapped
                        // height.
                        widgetBounds.X += kColorBarWidth + m_WidgetMargin;
                        widgetBounds.Y += (m_SingleLineHeight - iconHeight) / 2;
                        widgetBounds.Width = iconWidth;
                        widgetBounds.Height = iconHeight;
                        return true;
                    }
                    else
                    {
                        widgetBounds.X = widgetBounds.Y =
                            widgetBounds.Width = widgetBounds.Height = 0;
                        return false;
                    }
                case WidgetCode.Bullet:
                    // Centres the bullet in the first line: with a line height of 20, (20 - 10) /
                    // 2 puts it 5 pixels below the top.
                    widgetBounds.Y += (m_SingleLineHeight - m_BulletSize) / 2;
                    // Level 1 has no indent, and each deeper level moves the bullet right by
                    // mIndentPerLevel; with an indent of 14, a level-3 bullet sits 28 pixels right
                    // of a level-1 bullet.
                    widgetBounds.X += kColorBarWidth + m_WidgetMargin + iconWidth + mIndentPerLevel * (w.Level - 1);
                    widgetBounds.Width = m_BulletSize;
                    widgetBounds.Height = m_BulletSize;
                    return true;
                case WidgetCode.CheckBox:
                    // The checkbox follows the bullet and one margin, so it moves with the indent
                    // as well.
                    widgetBounds.X +=
                        kColorBarWidth + m_WidgetMargin + iconWidth +
                        mIndentPerLevel * (w.Level - 1) +
                        m_BulletSize + m_WidgetMargin;
                    widgetBounds.Width = m_CheckBoxWidth;
                    widgetBounds.Height = m_SingleLineHeight;
                    return true;
                case WidgetCode.Name:
                    // Remember the wish's right edge before X moves, because moving X also moves
                    // Right.
                    wishRight = widgetBounds.Right;
                    widgetBounds.X +=
                        kColorBarWidth + m_WidgetMargin + iconWidth +
                        mIndentPerLevel * (w.Level - 1) +
                        m_BulletSize + m_WidgetMargin +
                        m_CheckBoxWidth + m_WidgetMargin;
                    // After X moves right by d, Right has grown by d too, so Right minus wishRight
                    // equals d. Subtracting it restores the original right edge, and subtracting
                    // the first image's width leaves room for the note icon at the far right.
                    widgetBounds.Width -=
                        widgetBounds.Right - wishRight + wishListImages.Images[0].Width;
                    // When a due-date column is shown, the name also gives up that width plus a
                    // few pixels of gap, so text does not run under the date.
                    if (m_DueDateWidth > 0)
                    {
                        widgetBounds.Width -= m_DueDateWidth + 3 + 2;
                    }
                    return true;
                case WidgetCode.DueDate:
                    if (m_DueDateWidth > 0)
                    {
                        DateTime dueTime = DateTime.MinValue, endTime = DateTime.MinValue;
                        // Only the end time decides whether a date is shown; if it stays at
                        // DateTime.MinValue there is nothing to draw and the widget reports no
                        // bounds.
                        w.GetEffectiveDueDate(ref dueTime, ref endTime);
                        if (endTime != DateTime.MinValue)
                        {
                            // Starts again from the wish rectangle, because the due date is
                            // right-aligned and does not depend on the indent.
                            widgetBounds = wishBounds;
                            widgetBounds.Y += m_DueDateTopMargin;
                            widgetBounds.Height = m_DueDateHeight;
                            // Right-aligned just left of the note icon column, with a 2-pixel gap.
                            widgetBounds.X = widgetBounds.Right - m_DueDateWidth - 2 -
                                wishListImages.Images[0].Width;
                            widgetBounds.Width = m_DueDateWidth;
                            return true;
                        }
                    }
                    widgetBounds.X = widgetBounds.Y =
                        widgetBounds.Width = widgetBounds.Height = 0;
                    return false;
                case WidgetCode.Note:
                    // The note icon is flush with the right edge and top of the wish, sized to the
                    // first image in wishListImages.
                    widgetBounds.Height = wishListImages.Images[0].Height;
                    widgetBounds.X = widgetBounds.Right - wishListImages.Images[0].Width;
                    widgetBounds.Width = wishListImages.Images[0].Width;
                    return true;
                default:
                    widgetBounds.X = widgetBounds.Y =
                        widgetBounds.Width = widgetBounds.Height = 0;
                    return false;
            }
        }

        /// <summary>
        /// Parents get a triangle that points right when collapsed and down when expanded; leaves
        /// get a filled circle. The selected wish uses the selection colour so its bullet stands
        /// out.
        /// </summary>
        protected void DrawBullet(Wish wish, Rectangle bulletBounds) {
            VisibleWishCursor outlineViewWishCursor = (VisibleWishCursor)m_WishCursor;
            Color bulletColor = (wish == m_Context.SelectedWish) ? LifeBalanceDocument.GetSelectedWishColor(wish) : LifeBalanceDocument.GetWishBulletColor(wish);
            Brush bulletBrush = new SolidBrush(bulletColor);
            // The smoothing mode is saved and restored in finally because m_Graf is the shared
            // graphics that the other widgets draw with; otherwise they would inherit
            // antialiasing.
            SmoothingMode priorMode = m_Graf.SmoothingMode;
            try {
                m_Graf.SmoothingMode = SmoothingMode.AntiAlias;
                if (wish.HasExistingChildren())
                {
                    PointF[] polypoints = new PointF[3];
                    // The collapsed triangle has its point at the middle of the right edge.
                    if (outlineViewWishCursor.DisplayCollapsed(wish))
                    {
                        polypoints[0].X = bulletBounds.Left;
                        polypoints[0].Y = bulletBounds.Top;
                        polypoints[1].X = bulletBounds.Right;
                        polypoints[1].Y = (bulletBounds.Top + bulletBounds.Bottom) / 2F;
                        polypoints[2].X = bulletBounds.Left;
                        polypoints[2].Y = bulletBounds.Bottom;
                    }
                    else //expanded triangle
                    {
                        // The expanded triangle has a flat top edge and its point at the bottom
                        // centre.
                        polypoints[0].X = bulletBounds.Left;
                        polypoints[0].Y = bulletBounds.Top;
                        polypoints[1].X = bulletBounds.Right;
                        polypoints[1].Y = bulletBounds.Top;
                        polypoints[2].X = (bulletBounds.Left + bulletBounds.Right) / 2F;
                        polypoints[2].Y = bulletBounds.Bottom;
                    }
                    m_Graf.FillPolygon(bulletBrush, polypoints);
                }
                else //no children
                {
                    m_Graf.FillEllipse(bulletBrush, bulletBounds);
                }
            } finally {
                m_Graf.SmoothingMode = priorMode;
                bulletBrush.Dispose();
            }
        }

        /// <summary>
        /// Only the bullet is drawn here; every other widget falls through to the base drawing.
        /// </summary>
        protected override void DrawWidget(
            WidgetCode widget, Rectangle widgetBounds,
            Wish wish, Wish governor, DateTime now,
            bool isPrinting)
        {
            switch (widget)
            {
                case WidgetCode.Bullet:
                    Rectangle bulletBounds = widgetBounds;
                    DrawBullet(wish, bulletBounds);
                    break;
                default:
                    base.DrawWidget(widget, widgetBounds, wish, governor, now, isPrinting);
                    break;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// C-tor for the Outline window
        /// </summary>
        public Outline()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // With this indent a child's bullet centre lines up under the parent's checkbox
            // centre. The child's centre is indent + bullet/2 = bullet + margin + checkbox/2,
            // which is where the parent's checkbox centre lies. This runs after
            // InitializeComponent, so the base fields it reads are already set.
            mIndentPerLevel = (short)(this.m_BulletSize + m_WidgetMargin + (m_CheckBoxWidth - m_BulletSize) / 2);
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Event Handlers

        //Handle mouse events - Triangle collapse/expand, Wish dragNdrop

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Right and middle presses go straight to the base class and never arm a drag.
            if (e.Button != MouseButtons.Left) {
                base.OnMouseDown(e);
                return;
            }
            Wish w; Rectangle widgetBounds = new Rectangle(0, 0, 0, 0);
            // Hit-tests the point; w receives the wish under it and widgetBounds receives the
            // bounds of the widget that was hit.
            WidgetCode widget = FindWidget(new Point(e.X, e.Y), out w, ref widgetBounds);
            switch (widget)
            {
                case WidgetCode.Bullet:
                    // Focus goes to the outline so the keyboard commands apply here while a drag
                    // or toggle is pending.
                    this.Focus();
                    // The timer switches the cursor to a cross after its interval, as a sign that
                    // the wish can now be dragged; OnMouseUp stops it.
                    mouseTimer.Start();
                    mDraggedWish = w;
                    mBulletBounds = widgetBounds;
                    mDragTime = DateTime.Now;
                    // The in-place editor is hidden so it is not left over the row that is about
                    // to move or collapse.
                    HideEditBox();
                    // A leaf is selected at once; a parent is selected only when a drag actually
                    // starts, so a plain click on its triangle toggles it without changing the
                    // selection.
                    if (!w.HasExistingChildren())
                        ((LBForm)TopLevelControl).SelectWish(w);
                    break;
                default:
                    // Clears any armed drag, so a later mouse move cannot start dragging from a
                    // press that was not on a bullet.
                    this.Cursor = Cursors.Default;
                    mDraggedWish = null;
                    mBulletBounds = Rectangle.Empty;
                    mDragTime = DateTime.MinValue;
                    base.OnMouseDown(e);
                    break;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only the left button drags (a user can get confused when
            //    context menu and Drag mode both occur simultaneously).
            if (e.Button != MouseButtons.Left) {
                base.OnMouseMove(e);
                return;
            }

            //To start dragging, the mouse should be away from the triangle
            // and should not be within the double-click time
            if (!mBulletBounds.Equals(Rectangle.Empty)
                && !mBulletBounds.Contains(e.X, e.Y)
                && !mDragTime.Equals(DateTime.MinValue))
            {
                // Ignores moves within 200 ms of the press, so a quick click or double-click that
                // slips off the bullet still counts as a click.
                if (((TimeSpan)(DateTime.Now - mDragTime)).TotalMilliseconds > 200)
                {
                    try
                    {
                        ((LBForm)TopLevelControl).SelectWish(mDraggedWish);
                        // Processes pending messages so the new selection paints before DoDragDrop
                        // blocks the message loop.
                        Application.DoEvents();
                        StartDrag(mDraggedWish);
                    }
                    catch (Exception err)
                    {
                        // We allow pass thru for a non-debugging end-user who gets a data-file error.
                        Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnMouseMove: {0}\nStack trace: {1}", err);
                    }
                }
            }
        }

        /// <summary>
        /// Do the OLE drag-drop for the dragged wish once it is long-enough as decided by the parent form.
        /// </summary>
        /// <param name="wish"></param>
        public void StartDrag(Wish wish)
        {
            // A null wish starts no drag and leaves the drag fields as they were.
            if (wish == null)
                return;
            // Marks the drag before DoDragDrop, so the mouse-up that ends the drag is not taken as
            // a triangle click.
            mDragStarted = true;
            mDraggedWish = wish;

            HideEditBox();

            mDragImage = MakeDragImage(mDraggedWish, out mDragOffset);
            // Blocks until the button is released or the drag cancelled (under Mono the drop may
            // arrive later). Meanwhile the drag events below run on this same control, and
            // OnDragEnter accepts the drag because mDraggedWish is set.
            DoDragDrop(mDraggedWish, DragDropEffects.Move);
            // Clears the drag fields and frees the image whether the drag dropped or was
            // cancelled; if OnDragDrop already cleared them, this call finds nothing left to
            // dispose.
            DragDone();
            //Set cursor back to normal
            this.Cursor = Cursors.Default;
        }

        private Image MakeDragImage(Wish draggedWish,
            out Point offset)
        {
            Rectangle draggedWishBounds = GetWishBounds(draggedWish);

            // A wish hidden under a collapsed parent has zero height in the layout, so its height
            // is computed here so that a bitmap can still be drawn.
            if (draggedWishBounds.Height == 0)
                ComputeWishHeight(null, draggedWish, ref draggedWishBounds, false);

            Rectangle bulletBounds;
            // Both widget rectangles are measured before the wish bounds move to the origin, so
            // their X values keep the layout offsets.
            GetWidgetBounds(mDraggedWish,
                draggedWishBounds, WidgetCode.Bullet,
                out bulletBounds);

            Rectangle titleBounds;
            GetWidgetBounds(mDraggedWish,
                draggedWishBounds, WidgetCode.Name,
                out titleBounds);

            draggedWishBounds.X = draggedWishBounds.Y = 0;

            //Create bitmaps
            Bitmap dragImage = new Bitmap(draggedWishBounds.Width, draggedWishBounds.Height);
            // Only the part from the bullet to the end of the name is kept: its width is
            // titleRight - bulletX. For a bullet at 40 and a name from 70 that is 200 wide, the
            // image is 230 wide.
            Bitmap newDragImage = new Bitmap(
                 titleBounds.X - bulletBounds.X + titleBounds.Width,
                draggedWishBounds.Height);

            //Create graphics objects
            Graphics graf = Graphics.FromImage(dragImage);
            Graphics newGraf = Graphics.FromImage(newDragImage);

            // Renders the whole wish into the full-size bitmap, which then serves as the source
            // for the cropped copy.
            DrawWish(graf, mDraggedWish, draggedWishBounds);

            // Points at the vertical middle of the bullet, which is the left edge of the cropped
            // image.
            offset = new Point(-1, m_BulletSize / 2);
            // Copies the cropped strip, starting at the bullet's X, through the half-alpha
            // attributes, so the returned image is semi-transparent.
            newGraf.DrawImage(dragImage,
                new Rectangle(0, 0, newDragImage.Width, newDragImage.Height),
                bulletBounds.X, 0,
                newDragImage.Width, newDragImage.Height,
                GraphicsUnit.Pixel,
                sImageAttributes);

            newGraf.Dispose();
            graf.Dispose();
            dragImage.Dispose();

            return newDragImage;
        }

        /// <summary>
        /// On Mouse Up, expand if this was a click on a triangle
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Stops the timer so the cross cursor does not appear after the button is up.
            mouseTimer.Stop();
            this.Cursor = Cursors.Default;
            // True only for a press that began on a bullet and never became a drag, i.e. a click
            // on a triangle or a dot.
            if (e.Button == MouseButtons.Left && mDraggedWish != null && !mDragStarted)
            {
                // Turning MakeWishVisible off while the collapse state changes keeps any selection
                // handling triggered by the refresh from re-expanding or scrolling.
                WishVisibleEnabled = false;
                // CompleteRefresh runs only when CollapseExpand reports a change.
                if (mVisibility.CollapseExpand(mDraggedWish))
                    CompleteRefresh();
                WishVisibleEnabled = true;
            }
            DragDone();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// On KeyDown, expand/collapse if +/- is pressed, move the task on ctrl+alt+arrow
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // A key already handled elsewhere is passed on to the base class untouched.
            if (!e.Handled)
            {
                if (m_Context.SelectedWish != null)
                {
                    switch(e.KeyData)
                    {
                        // Plus expands only when the wish is collapsed, because ToggleTriangle
                        // flips the state and would otherwise collapse an expanded wish.
                        case Keys.Add                                 : // plus
                        case Keys.Add | Keys.Control                  : // ctrl+plus
                        case Keys.Oemplus                             : // Equal key on Mac. We then need to interpret it as a Plus key.
                        case Keys.Oemplus | Keys.Control              : // ctrl+Oemplus
                            if (WishCursor.DisplayCollapsed(m_Context.SelectedWish))
                            {
                                ToggleTriangle();
                            }
                            e.Handled = true;
                            break;
                        // Minus collapses only when the wish is expanded, for the same reason.
                        case Keys.Subtract                            : // minus
                        case Keys.Subtract | Keys.Control             : // ctrl+minus
                        case Keys.OemMinus                            : // OemMinus
                        case Keys.OemMinus | Keys.Control             : // ctrl+OemMinus
                            if (!WishCursor.DisplayCollapsed(m_Context.SelectedWish))
                            {
                                ToggleTriangle();
                            }
                            e.Handled = true;
                            break;
                        // Each move runs through Perform, so it can be undone, only if the
                        // action's CanDo allows it; afterwards the wish is revealed and scrolled
                        // into view. The key counts as handled even when the move is refused, so
                        // the base class never sees it.
                        case Keys.Up | Keys.Control | Keys.Alt:
                            if (MoveTaskUpAction.CanDo(m_Context.SelectedWish))
                            {
                                m_Context.Perform("Move Task Up", new MoveTaskUpAction(m_Context.SelectedWish));
                                MakeWishVisible(m_Context.SelectedWish);
                            }
                            e.Handled = true;
                            break;
                        case Keys.Down | Keys.Control | Keys.Alt:
                            if (MoveTaskDownAction.CanDo(m_Context.SelectedWish))
                            {
                                m_Context.Perform("Move Task Down", new MoveTaskDownAction(m_Context.SelectedWish));
                                MakeWishVisible(m_Context.SelectedWish);
                            }
                            e.Handled = true;
                            break;
                        case Keys.Left | Keys.Control | Keys.Alt:
                            if (MoveTaskLeftAction.CanDo(m_Context.SelectedWish))
                            {
                                m_Context.Perform("Move Task Left", new MoveTaskLeftAction(m_Context.SelectedWish));
                                MakeWishVisible(m_Context.SelectedWish);
                            }
                            e.Handled = true;
                            break;
                        case Keys.Right | Keys.Control | Keys.Alt:
                            if (MoveTaskRightAction.CanDo(m_Context.SelectedWish))
                            {
                                m_Context.Perform("Move Task Right", new MoveTaskRightAction(m_Context.SelectedWish));
                                MakeWishVisible(m_Context.SelectedWish);
                            }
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

        public override void MakeWishVisible(Wish wish)
        {
            // Returns without doing anything while a collapse or expand is in progress.
            if (!WishVisibleEnabled)
                return;

            //Get the wish's bounds - we need to know whether it's visible.
                // If it is not visible, bounds height should be 0.
            Rectangle bounds = GetWishBounds(wish);
            // A wish hidden under a collapsed ancestor has zero height or width in the layout.
            if (bounds.Height == 0 || bounds.Width == 0)
            {
                //Expand all the wish's ancestors so that the wish is visible.
                VisibleWishCursor cursor = (VisibleWishCursor)WishCursor;
                // Walks every ancestor up to the root and expands each collapsed one, so the whole
                // chain is open afterwards.
                for (Wish p = wish.Parent; p != null; p = p.Parent)
                {
                    if (cursor.DisplayCollapsed(p))
                    {
                        mVisibility.CollapseExpand(p);
                    }
                }
                // The layout is recomputed before the base method runs, so it scrolls using the
                // wish's new bounds rather than zero ones.
                CompleteRefresh();
            }

            //Call the base class method to handle scrolling
            base.MakeWishVisible(wish);
        }

        /// <summary>
        /// Recompute the bounds for all wishes and the scroll bar. Invalidate the window
        /// and reposition the EditBox and checkboxes.
        /// </summary>
        private void CompleteRefresh()
        {
            // Wish positions and the scroll bar must be recomputed before the edit box is placed,
            // or it would be drawn at the old position of the selected wish.
            PositionWishes();
            Wish selectedWish = m_Context.SelectedWish;
            if (selectedWish == null)
                editBox.Visible = false;
            else if (mSelectEdits)
                ShowEditBox(selectedWish, Point.Empty);
            Invalidate();
        }

        /// <summary>
        /// Cause the currently selected wish to be expanded/collapsed depending on
        /// its current state.
        /// </summary>
        public void ToggleTriangle()
        {
            // Refreshes only when CollapseExpand reports a change.
            if (mVisibility.CollapseExpand(m_Context.SelectedWish))
                CompleteRefresh();
        }

        #endregion

        #region Storage

        /// <summary>
        /// Returns the base cursor cast to VisibleWishCursor; the Context and Visibility setters
        /// always install one of that type.
        /// </summary>
        public VisibleWishCursor WishCursor
        {
            get
            {
                return (VisibleWishCursor)m_WishCursor;
            }
            set
            {
                base.WishCursor = value;
            }
        }

        public override Context Context
        {
            set
            {
                // The base setter runs first, so m_Context is the new context before the
                // visibility and cursor are built on it.
                base.Context = value;
                if (m_Context != null)
                {
                    mVisibility = new WishVisibility(m_Context);
                    WishCursor = new VisibleWishCursor(m_Context, 8, mVisibility);
                    // A new context opens fully collapsed, and because the action is not queued it
                    // leaves no undo entry.
                    CollapseAll(false);
                    m_Context.OnChangedWishName += new ChangedWishNameHandler(m_Context_ChangedWishName);
                }
            }
        }

        public WishVisibility Visibility
        {
            get { return mVisibility; }
            set
            {
                // Null is ignored, so the current visibility and cursor stay in place.
                if (value != null)
                {
                    mVisibility = value;
                    // A new cursor is built over the new visibility, because the old cursor still
                    // reads the previous object.
                    WishCursor = new VisibleWishCursor(m_Context, 8, mVisibility);
                }
            }
        }

        public Image DragImage
        {
            get { return mDragImage; }
        }

        public Point DragOffset
        {
            get { return mDragOffset; }
        }

        #endregion

        #region DB-based methods

        /// <summary>
        /// Handle changes to the Name of a Wish by updating the window
        /// </summary>
        /// <param name="wish"></param>
        public void m_Context_ChangedWishName(Wish wish)
        {
            CompleteRefresh();
        }

        /// <summary>
        /// Collapse all wishes in the view
        /// </summary>
        public void CollapseAll(bool queueAction)
        {
            // Disables MakeWishVisible while collapsing, so nothing re-expands a wish during the
            // refresh. When queueAction is false the action runs directly with no undo entry,
            // which the Context setter uses.
            WishVisibleEnabled = false;
            CollapseAllAction action = new CollapseAllAction(this);
            if (queueAction)
                m_Context.Perform(StrUtils.Localized("Collapse All", "menu item Collapse all"), action);
            else
                action.Do();
            WishVisibleEnabled = true;
        }

        /// <summary>
        /// Collapse all wishes in the view
        /// </summary>
        public void CollapseAll()
        {
            CollapseAll(true);
        }

        /// <summary>
        /// Expand all wishes in the view
        /// </summary>
        public void ExpandAll()
        {
            // Expanding everything can take a while on a large outline, so a wait cursor is shown
            // while the action runs.
            this.Cursor = Cursors.WaitCursor;
            m_Context.Perform(StrUtils.Localized("Expand All", "menu item Expand all"), new ExpandAllAction(this));
            this.Cursor = Cursors.Default;
        }

        public void Duplicate()
        {
            // Duplication runs as one undoable action that also reveals the copy.
            m_Context.Perform(StrUtils.Localized("Duplicate Task", "Duplicate Task action"),
                new DuplicateAction(m_Context, this));
            ((DesktopContext)m_Context).RemapToplevelColors();
        }

        #endregion

        #region VisibilityActions

        /// <summary>
        /// The constructor takes a copy of the visibility and the scroll offset before Do collapses
        /// anything; Undo puts both back. Do and Redo collapse the live visibility again.
        /// </summary>
        class CollapseAllAction : RenreVo.Action
        {
            Outline mOutline;
            WishVisibility mVisibility;
            int mScrollOffset;

            public CollapseAllAction(Outline outline)
            {
                mOutline = outline;
                // A separate WishVisibility is copied into, because holding the live object would
                // capture the collapsed state, not the earlier one.
                mVisibility = new WishVisibility(outline.m_Context);
                mVisibility.CopyFrom(outline.mVisibility);
                mScrollOffset = outline.ScrollBar.Value;
            }

            public override void Do()
            {
                Redo();
            }

            public override void Redo()
            {
                mOutline.mVisibility.CollapseAll();
                mOutline.CompleteRefresh();
            }

            public override void Undo()
            {
                mOutline.mVisibility.CopyFrom(mVisibility);
                mOutline.SetScrollOffset(mScrollOffset);
                mOutline.CompleteRefresh();
            }
        }

        /// <summary>
        /// Mirrors CollapseAllAction: the visibility and scroll offset are snapshotted when the
        /// action is built, and Undo restores them.
        /// </summary>
        class ExpandAllAction : RenreVo.Action
        {
            Outline mOutline;
            WishVisibility mVisibility;
            int mScrollOffset;

            public ExpandAllAction(Outline outline)
            {
                mOutline = outline;
                mVisibility = new WishVisibility(outline.m_Context);
                mVisibility.CopyFrom(outline.mVisibility);
                mScrollOffset = outline.ScrollBar.Value;
            }

            public override void Do()
            {
                Redo();
            }

            public override void Redo()
            {
                mOutline.mVisibility.ExpandAll();
                mOutline.CompleteRefresh();
            }

            public override void Undo()
            {
                mOutline.mVisibility.CopyFrom(mVisibility);
                mOutline.SetScrollOffset(mScrollOffset);
                mOutline.CompleteRefresh();
            }
        }

        /// <summary>
        /// Snapshots the visibility and scroll offset when built; Redo expands the wish's ancestors
        /// through MakeWishVisible, and Undo copies the snapshot back and restores the scroll
        /// position.
        /// </summary>
        class MakeWishVisibleAction : RenreVo.Action
        {
            Outline mOutline;
            Wish mWish;
            WishVisibility mWishVisibility;
            int mScrollOffset;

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
                mOutline.mVisibility.CopyFrom(mWishVisibility);
                mOutline.SetScrollOffset(mScrollOffset);
                mOutline.CompleteRefresh();
            }

            public override void Redo()
            {
                mOutline.MakeWishVisible(mWish);
            }
        }

        /// <summary>
        /// Combines the duplicate with revealing the new copy, so a single undo removes the copy
        /// and restores the earlier expand state and scroll position.
        /// </summary>
        class DuplicateAction : RenreVo.Action
        {
            DuplicateWishSectionAction mDuplicateAction;
            MakeWishVisibleAction mMakeVisibleAction;
            Outline mOutline;

            public DuplicateAction(Context context, Outline outline)
            {
                mDuplicateAction = new DuplicateWishSectionAction(context);
                mOutline = outline;
            }

            public override void Do()
            {
                mDuplicateAction.Do();
                // The reveal action can only be built after the duplicate runs, because NewWish
                // exists only then; its snapshot therefore already includes the copy.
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
                // Undoes the duplicate first and then restores the visibility snapshot, the
                // reverse of the order used in Do.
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
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Life_Balance.Outline));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mouseTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // editBox
            // 
            this.editBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.editBox_KeyDown);
            this.editBox.OnIsInputKey += new AutosizeTextBox.IsInputKeyDelegate(this.editBox_OnIsInputKey);
            // 
            // wishListImages
            // 
            this.wishListImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("wishListImages.ImageStream")));
            this.wishListImages.Images.SetKeyName(0, "");
            this.wishListImages.Images.SetKeyName(1, "");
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
            // 
            // mouseTimer
            // 
            this.mouseTimer.Tick += new System.EventHandler(this.mouseTimer_Tick);
            // 
            // Outline
            // 
            this.AllowDrop = true;
            this.Name = "Outline";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Drag and Drop Handling

        protected override  void OnDragEnter(DragEventArgs drgevent)
        {
            try
            {
                //Only accept a wish dragged from this outline
                if (mDraggedWish != null)
                {
                    // Only a drag that StartDrag began on this control has mDraggedWish set, so
                    // data dragged in from elsewhere is refused.
                    drgevent.Effect = DragDropEffects.Move;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                }
            }
            catch (Exception e)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragEnter: {0}\nStack trace: {1}", e);
            }
        }

        /// <summary>
        /// Called when the mouse leaves the bounds of the window while dragging
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragLeave(EventArgs e)
        {
            try
            {
                base.OnDragLeave(e);
                // Clearing the drag point stops OnPaint from drawing the image once the pointer is
                // outside.
                mDragPoint = Point.Empty;
                Invalidate();
            }
            catch (Exception err)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragLeave: {0}\nStack trace: {1}", err);
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            try
            {
                base.OnDragOver(drgevent);
                if (mDraggedWish == null)
                {
                    drgevent.Effect = DragDropEffects.None;
                }
                else
                {
                    // The old point is kept so the area the image used to cover can be repainted
                    // without it.
                    mPrevDragPoint = mDragPoint;
                    mDragPoint = GetNearestDropLocation(drgevent);
                    //If the mouse is near the top or bottom of the outline, scroll
                    Point ptInOutline = PointToClient(new Point(drgevent.X, drgevent.Y));
                    // Within 6 pixels of the top the view scrolls up one line, never below 0; near
                    // the bottom it scrolls down one line while the scroll bar has room left.
                    if (ptInOutline.Y <= kAutoScrollMargin && mScrollBar.Value > 0)
                        SetScrollOffset(Math.Max(0, mScrollBar.Value - m_SingleLineHeight));
                    else if (ptInOutline.Y >= ClientSize.Height - kAutoScrollMargin
                        && mScrollBar.Value + mScrollBar.Height < mScrollBar.Maximum)
                        SetScrollOffset(Math.Min(mScrollBar.Maximum, mScrollBar.Value + m_SingleLineHeight));
                    // Invalidates both the old and the new image rectangles, and Update paints
                    // them at once, so the image follows the pointer without leaving a trail.
                    Invalidate(new Rectangle(mPrevDragPoint, mDragImage.Size));
                    Invalidate(new Rectangle(mDragPoint, mDragImage.Size));
                    Update();
                }
            }
            catch (Exception err)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragOver: {0}\nStack trace: {1}", err);
            }
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            try
            {
                base.OnGiveFeedback(gfbevent);
            }
            catch (Exception e)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnGiveFeedback: {0}\nStack trace: {1}", e);
            }
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            try
            {
                // Escape cancels the drag and clears the drag state right away, so the image
                // disappears before DoDragDrop returns.
                if (qcdevent.EscapePressed)
                {
                    qcdevent.Action = DragAction.Cancel;
                    DragDone();
                }
                base.OnQueryContinueDrag(qcdevent);
            }
            catch (Exception e)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnQueryContinueDrag: {0}\nStack trace: {1}", e);
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            try
            {
                // Under Mono the drop can arrive after DoDragDrop has returned and StartDrag has
                // cleared the drag fields, so the dragged wish is taken from the drag's data.
                mDraggedWish = (Wish)e.Data.GetData(typeof(Wish));
                Wish prevWish;
                int newLevel;
                // Uses the same rule as the drag-over feedback, so the drop lands where the image
                // was last drawn.
                GetNearestDropPosition(e, out prevWish, out newLevel);

                //Fix the drop position based on previous sections
                if (prevWish != null)
                {
                    VisibleWishCursor c = (VisibleWishCursor)m_WishCursor;
                    // Dropping below a collapsed wish must place the task after its hidden
                    // descendants, so the anchor becomes the last wish in that section.
                    if (c.DisplayCollapsed(prevWish))
                        prevWish = prevWish.LastWishInSection;
                    // The wish model then adjusts the anchor for the dragged wish and the target
                    // level.
                    prevWish = prevWish.CorrectDropPosition(mDraggedWish, newLevel);
                }

                //Perform the drag-drop as an action
                m_Context.Perform(StrUtils.Localized("Drag Task", "Drag Task"),
                    new MoveTaskAction(m_Context, mDraggedWish, prevWish, newLevel));
                // Clears the drag fields once the move is performed; the later call in StartDrag
                // then finds nothing left to do.
                DragDone();
                e.Effect = DragDropEffects.Move;
            }
            catch (Exception err)
            {
                // We allow pass thru for a non-debugging end-user who gets a data-file error.
                Utils.ExceptionMessageBox("Exception thrown by {2} in Outline.OnDragDrop: {0}\nStack trace: {1}", err);
            }
        }

        /// <summary>
        /// Gets the previous wish and the new level based on the wish boundaries
        /// </summary>
        /// <param name="drgevent"></param>
        /// <param name="prevWish"></param>
        /// <param name="newLevel"></param>
        private void GetNearestDropPosition(DragEventArgs drgevent, out Wish prevWish, out int newLevel)
        {
            //Get the visible wish closest to this position
            Rectangle viewableArea = this.Bounds;
            Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
            // FindWish returns the visible wish at the point, or null when the point is above the
            // first wish or below the last one.
            prevWish = this.FindWish(pt, ref viewableArea);

            //If below lowest wish, use the lowest wish
            if (pt.Y >= 0 && prevWish == null)
            {
                m_WishCursor.GotoLast();
                prevWish = m_WishCursor.CurrentWish;
            }

            newLevel = 1;
            //If position is near some wish then determine level
            if (prevWish != null)
            {
                //If dragging over a child of this wish, use the previously visible wish
                if (prevWish.IsInSection(mDraggedWish))
                {
                    m_WishCursor.Goto(mDraggedWish);
                    prevWish = m_WishCursor.Prev();
                }

                //If near this wish then drop as a child of this wish
                if (prevWish != null)
                {
                    int iconWidth =
                        m_Context.HasWishAnnotations() ? SystemInformation.SmallIconSize.Width : 0;
                    
                    // The level comes from the pointer's X, rounded to the nearest indent step
                    // after a fixed 9-pixel offset plus the icon column. With an indent of 14 and
                    // no annotations, X = 40 gives (40 + 7 - 9) / 14 + 1 = 3.
                    newLevel = (pt.X + (mIndentPerLevel / 2)
                        - (9 + iconWidth)) / mIndentPerLevel + 1;
                    // A drop can be at most one level deeper than the wish above it, i.e. its
                    // first child.
                    newLevel = Math.Min(newLevel, prevWish.Level + 1);

                    //Clamp the level between the wish preceding the drop and the next wish
                    m_WishCursor.Goto(prevWish);
                    Wish nextWish = m_WishCursor.Next();
                    // When the next wish is the dragged one, its section is skipped and the search
                    // moves on to the first following section that exists locally.
                    if (nextWish == mDraggedWish)
                    {
                        nextWish = nextWish.LastWishInSection.Next;
                        while (nextWish != null && !nextWish.ExistsLocally())
                        {
                            nextWish = nextWish.NextSection;
                        }
                    }
                    // The level is at least the next wish's level, so that wish cannot end up as a
                    // child of the dropped section; with no next wish, level 1 is the floor.
                    if (nextWish != null)
                        newLevel = Math.Max(newLevel, nextWish.Level);
                    else
                        newLevel = Math.Max(newLevel, 1);

                    //If the wish now has too deep a hierarchy, clamp it
                    int draggedHierarchyDepth = mDraggedWish.LevelsInSection();
                    // Limits how deep the dragged section's subtree can go: a section three levels
                    // deep dropped at level 7 gives 7 + 3 > 8, so it moves to level 9 - 3 = 6.
                    if (newLevel + draggedHierarchyDepth > 8)
                        newLevel = (8 - draggedHierarchyDepth) + 1;
                }
            }
        }

        /// <summary>
        /// Turns the drop position into the point where the drag image is painted, using the same
        /// offset and indent as the level rule, so the image shows the level the drop will use.
        /// </summary>
        private Point GetNearestDropLocation(DragEventArgs drgevent)
        {
            Wish prevWish;
            int newLevel;
            int iconWidth =
                m_Context.HasWishAnnotations() ? SystemInformation.SmallIconSize.Width : 0;
            GetNearestDropPosition(drgevent, out prevWish, out newLevel);

   
            Point pos = Point.Empty;
            if (prevWish != null)
            {
                Rectangle wishBounds = GetWishBounds(prevWish);
                Rectangle bulletBounds;
                GetWidgetBounds(prevWish, wishBounds, WidgetCode.Bullet, out bulletBounds);
                pos.X = 9 + iconWidth + (newLevel - 1) * mIndentPerLevel;
                // Places the image so its bottom edge, which is one bullet tall, lines up with the
                // bottom of the wish above the drop.
                pos.Y = wishBounds.Bottom - m_BulletSize;
            }
            else
            {
                pos.X = 9 + iconWidth;
                // With no anchor the image sits just above the top edge, marking a drop before the
                // first wish.
                pos.Y = 0 - m_BulletSize;
            }

            return pos;
        }

        /// <summary>
        /// Call when we're finished with a drag/drop - cleans up drag data
        /// </summary>
        private void DragDone()
        {
            // Resets every drag field to its idle value; the mouse, key and paint handlers test
            // exactly these values.
            mDragStarted = false;
            mDraggedWish = null;
            mDragPoint = Point.Empty;
            mBulletBounds = Rectangle.Empty;
            mDragTime = DateTime.MinValue;

            if (mDragImage != null)
            {
                mDragImage.Dispose();
                mDragImage = null;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Painted after the base outline so the image sits on top, and only while a drag point
            // is set.
            if (mDraggedWish != null && !mDragPoint.Equals(Point.Empty))
            {
                e.Graphics.DrawImage(mDragImage, mDragPoint.X, mDragPoint.Y);
            }
        }
        private void mouseTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: the cursor becomes a cross once and the timer stops itself, so the tick
            // does not repeat.
            this.Cursor = Cursors.Cross;
            mouseTimer.Stop();
        }

        #endregion

        #region Input keys (arrow keys and tab keys)

        /// <summary>
        /// Without this, Windows Forms treats arrow keys as navigation keys and OnKeyDown never
        /// sees Ctrl+Alt+arrows.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // This method takes a Keys data structure indicating which keys the user pressed down
            //      at the time the event was created.
            switch(keyData)
            {
                case (Keys.Control | Keys.Alt | Keys.Up)   :
                case (Keys.Control | Keys.Alt | Keys.Down) :
                case (Keys.Control | Keys.Alt | Keys.Left) :
                case (Keys.Control | Keys.Alt | Keys.Right):
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// Does the same for the edit box, so the move keys reach editBox_KeyDown while a name is
        /// being edited.
        /// </summary>
        private void editBox_OnIsInputKey(object sender,
            AutosizeTextBox.IsInputKeyEventArgs args)
        {
            switch(args.keyData)
            {
                case (Keys.Control | Keys.Alt | Keys.Up)   :
                case (Keys.Control | Keys.Alt | Keys.Down) :
                case (Keys.Control | Keys.Alt | Keys.Left) :
                case (Keys.Control | Keys.Alt | Keys.Right):
                    args.isInputKey = true;
                    break;
            }
        }

        /// <summary>
        /// Repeats the outline's key commands for the edit box, but only the Ctrl forms of plus and
        /// minus, so typing plus or minus in the name still inserts the character.
        /// </summary>
        private void editBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Add | Keys.Control:
                case Keys.Oemplus | Keys.Control:
                    if (WishCursor.DisplayCollapsed(m_Context.SelectedWish))
                    {
                        ToggleTriangle();
                    }
                    e.Handled = true;
                    break;
                case Keys.Subtract | Keys.Control:
                case Keys.OemMinus | Keys.Control:                          // ctrl+OemMinus
                    if (!WishCursor.DisplayCollapsed(m_Context.SelectedWish))
                    {
                        ToggleTriangle();
                    }
                    e.Handled = true;
                    break;
                case Keys.Up | Keys.Control | Keys.Alt:
                    if (MoveTaskUpAction.CanDo(m_Context.SelectedWish))
                    {
                        m_Context.Perform("Move Task Up", new MoveTaskUpAction(m_Context.SelectedWish));
                        MakeWishVisible(m_Context.SelectedWish);
                    }
                    e.Handled = true;
                    break;
                case Keys.Down | Keys.Control | Keys.Alt:
                    if (MoveTaskDownAction.CanDo(m_Context.SelectedWish))
                    {
                        m_Context.Perform("Move Task Down", new MoveTaskDownAction(m_Context.SelectedWish));
                        MakeWishVisible(m_Context.SelectedWish);
                    }
                    e.Handled = true;
                    break;
                case Keys.Left | Keys.Control | Keys.Alt:
                    if (MoveTaskLeftAction.CanDo(m_Context.SelectedWish))
                    {
                        m_Context.Perform("Move Task Left", new MoveTaskLeftAction(m_Context.SelectedWish));
                        MakeWishVisible(m_Context.SelectedWish);
                    }
                    e.Handled = true;
                    break;
                case Keys.Right | Keys.Control | Keys.Alt:
                    if (MoveTaskRightAction.CanDo(m_Context.SelectedWish))
                    {
                        m_Context.Perform("Move Task Right", new MoveTaskRightAction(m_Context.SelectedWish));
                        MakeWishVisible(m_Context.SelectedWish);
                    }
                    e.Handled = true;
                    break;
            }
        }
        #endregion
    }
}
