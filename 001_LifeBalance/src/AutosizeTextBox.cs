namespace Life_Balance
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.CompilerServices;

	// AttutoSizeTextBox is a RichTextBox that resizes itself vertically to fit
	// its content, keeping its width (and anchored left/right) the same.
	public class AutosizeTextBox : System.Windows.Forms.RichTextBox
	{
		// arguments passed to and from our event handlers
		public delegate void HeightChangedHandler (Object textBox, EventArgs e);
		private HeightChangedHandler d;

		private System.ComponentModel.Container components = null;
		private ArrayList displayStringsList = new ArrayList();	// One entry for each line.
		private int lineCount = 1;
		private bool suspendTextChanged = false;

		public AutosizeTextBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.ScrollBars = RichTextBoxScrollBars.None;
		}
		#endregion

		// Handle both Text and Align changes
		protected override void OnTextChanged ( EventArgs e )
		{
			// Guard clause:  We don't want to do any of this while we mess around with the RTF stuff
			if (suspendTextChanged)
				return;

			// Assume that we don't keep the view scrolled and the caret can stay at the same
			// place all the time.  Otherwise, you'd need to restore them both.
			suspendTextChanged = true;
			int savedStart = SelectionStart;

			// the initial line count takes care of being empty: then it's still 1 line so the text box
			// is the appropriate height
			lineCount = this.GetLineFromCharIndex (TextLength - 1) + 1;

			// if the last character is a linefeed, we really have one more line
			if (TextLength > 0 && this.Text[TextLength - 1] == '\n')
				++lineCount;

			// how long we'd like to be
			int desiredHeight = lineCount * PreferredHeight;

			// now see if we can jibe
			if (desiredHeight != Height)
			{
				// we change the height through the layout logic to avoid some hiccups
				SuspendLayout ();

				int oldHeight = Height;
				Height = desiredHeight;

				// if we're bigger now, then we need to scroll everything down
				if (desiredHeight > oldHeight)
				{
					// If we don't do the SelectionStart = 0, then this scrolls
					// to the cursor-- so it actually does nothing if the cursor is
					// where the text scrolled too.
					savedStart = SelectionStart;	// Not 0
					SelectionStart = 0;	// Causes the bottom of the text to become visible
					ScrollToCaret ();	// Causes the cursor to become visible
					SelectionStart = savedStart;	// So we act like nothing happened
				}
				ResumeLayout ();

				// tell our listeners
				if (d != null)
					d ( this, new EventArgs () );
			}

			// so, update our stuff, too
			displayStringsList.Clear ();	// remove all the old entries

			// return to normal
			suspendTextChanged = false;

			base.OnTextChanged (e);
		}

		// we use this to tell the parent (most likely, a WishBox) that we've changed heights
		public event HeightChangedHandler OnHeightChanged
		{
			[ MethodImpl ( MethodImplOptions.Synchronized ) ]
			add
			{
				d += value;
			}
			[ MethodImpl ( MethodImplOptions.Synchronized ) ]
			remove
			{
				d -= value;
			}
		}

		public ArrayList displayStrings
		{
			get
			{
				if (displayStringsList.Count == 0)
				{
					// This gets windows to tell us when the lines break.  We can't do it ourselves
					// because ofthe wide variety of fonts and sizes of rich text boxes.
						
					int prevCharIndex = 0;	// the index of the previous end of line (0)
					int curCharIndex = 0;	// the index of the current end of line (0)

					// The first line is one tall, etc.
					for (int thisLine = 1; thisLine <= lineCount; thisLine++)
					{
						// This gets windows to tell us where the lines break.  We can't do it ourselves
						// because of the wide variety of fonts and sizes of rich text boxes.
						curCharIndex = GetCharIndexFromPosition (new Point (1, thisLine * PreferredHeight + PreferredHeight / 2));

						// This tells us that we're on the last line, like '\n'-delimited list with no trailing '\n'
						if (curCharIndex <= prevCharIndex)
							curCharIndex = Text.Length;

						// The text of this one is the little substring we've found.  For example, suppose the
						// one newline we have counts as the first index, and then we hear that the '\n' is at
						// index 15.  Then (15 - 0) is the length of the substring we want (because the text 
						// goes from [0 - 15)), thus .Substring (prev, cur - prev).
						displayStringsList.Add (Text.Substring (prevCharIndex, curCharIndex - prevCharIndex));

						// prepare for next iteration
						prevCharIndex = curCharIndex;
					}
				}
				return displayStringsList;
			}
		}

		protected override void OnGotFocus ( EventArgs e )
		{
			// don't let the box go invisible
			Visible = true;

			base.OnGotFocus(e);
		}

		protected override void OnMouseWheel ( MouseEventArgs e )
		{
			// cool nifty, chain mouse wheel events to WishLists who are our parents
			((WishList) Parent).OnMouseWheelPassThru (e);
		}

		// lets the owner claim keys, such as Ctrl+arrows, that would otherwise be dialog keys
		public delegate void IsInputKeyDelegate (object sender, IsInputKeyEventArgs args);

		// keyData is the key asked about; isInputKey starts as the box's own answer and is what
		// the box returns after the handlers have run
		public class IsInputKeyEventArgs : EventArgs
		{
			public Keys keyData;
			public bool isInputKey;

			public IsInputKeyEventArgs (Keys keyData, bool isInputKey)
			{
				this.keyData = keyData;
				this.isInputKey = isInputKey;
			}
		}

		public event IsInputKeyDelegate OnIsInputKey;

		protected override bool IsInputKey ( Keys keyData )
		{
			IsInputKeyEventArgs args = new IsInputKeyEventArgs (keyData, base.IsInputKey (keyData));
			if (OnIsInputKey != null)
				OnIsInputKey (this, args);
			return args.isInputKey;
		}

		// draws text as the box shows it, wrapped to the width of bounds, in the box's font, so a
		// name drawn in a list breaks its lines where the box that edits it does
		public void DrawText (Graphics graphics, string text, Rectangle bounds, Color color, bool isPrinting)
		{
			using (Brush brush = new SolidBrush (color))
				graphics.DrawString (text, Font, brush, bounds);
		}

		// the size text takes when wrapped to the width of size, in the box's font; an empty text
		// still takes one line. Without a graphics (not printing), the box's own screen is used.
		public Size MeasureText (Graphics graphics, string text, Size size, bool isPrinting)
		{
			if (graphics == null)
			{
				using (Graphics screen = CreateGraphics ())
					return MeasureText (screen, text, size, isPrinting);
			}
			SizeF measured = graphics.MeasureString (text.Length == 0 ? " " : text, Font, size.Width);
			return new Size ((int) Math.Ceiling (measured.Width), (int) Math.Ceiling (measured.Height));
		}

		// the index of the character at a point in the box, for placing the caret where the user
		// clicked
		public int GetSelectionIndexFromPosition (Point where)
		{
			return GetCharIndexFromPosition (where);
		}
	}
}
