using System;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using RenreVo;
using Action = RenreVo.Action;


namespace Life_Balance
{
  public class StrUtils
  {
    public StrUtils ()
    {
    }

  /*
   * Looks up a localized string.  An optional CustomResources.dll next to the
   * program is searched first, then the program's own "strings" resources.
   * If neither has a translation, the English text is returned.
   */
    public static String Localized (String english, String comment)
    {
      String result = null;

      if (sCustomResources == null)
      {
        try
        {
          sCustomResources = new ResourceManager (
            "CustomResources.strings", 
            Assembly.LoadFile (Application.StartupPath + @"\CustomResources.dll")
          );
        }
        catch
        {
        }
      }

      if (sResources == null)
      {
        try
        {
          sResources = new ResourceManager ("Life_Balance.strings", Assembly.GetEntryAssembly ());
        }
        catch
        {
        }
      }

      if (sCustomResources != null) 
        result = sCustomResources.GetString (english);
      if (result == null && sResources != null) result = sResources.GetString (english);
      if (result == null) return english;
      return result;
    }


    /*
     * Localized repeat strings.
     */
    public static string LocalizedRepeatDayOfWeek (Appointment.DaysOfWeek dayOfWeek)
    {
      DayOfWeek dow;

      switch (dayOfWeek)
      {
      case Appointment.DaysOfWeek.Sunday:
        dow = DayOfWeek.Sunday;
        break;

      case Appointment.DaysOfWeek.Monday:
        dow = DayOfWeek.Monday;
        break;
        
      case Appointment.DaysOfWeek.Tuesday:
        dow = DayOfWeek.Tuesday;
        break;
        
      case Appointment.DaysOfWeek.Wednesday:
        dow = DayOfWeek.Wednesday;
        break;
        
      case Appointment.DaysOfWeek.Thursday:
        dow = DayOfWeek.Thursday;
        break;
        
      case Appointment.DaysOfWeek.Friday:
        dow = DayOfWeek.Friday;
        break;
        
      case Appointment.DaysOfWeek.Saturday:
        dow = DayOfWeek.Saturday;
        break;
        
      default:
        return "";
      }

      return DateTimeFormatInfo.CurrentInfo.GetDayName (dow);

    }
    static ResourceManager sResources = null;
    static ResourceManager sCustomResources = null;

  }

public class TypingAction : Action
{
    internal TextBoxBase mTextBox;
    internal ComboBox mComboBox;

    string mText;
    int mSelStart;
    int mSelLength;

    /*
     * Text boxes and rich text boxes.  The 'State' is the text, the selection start, and the selection length.
     */
    public TypingAction (TextBoxBase textBox)
    {
      SetActionState (textBox);
    }

    public TypingAction (ComboBox comboBox)
    {
      SetActionState (comboBox);
    }

    public override void Do ()
    {
    }

    public override void Redo ()
    {
      SwapTextState ();
    }

    public override void Undo ()
    {
      SwapTextState ();
    }

    /*
     * TextBoxes/ComboBoxes are responsible for organizing their actions.  Unlike controls that do not use a filter,
     * text boxes/comboBoxes are FILTERS that QUEUE text actions.  If a text action does not disappear at its finish,
     * the parents are notified.  Thus the text actions wind up propagating to a central QUEUE.
     */
    public override void Finish (ActionQueue queue, Action newAction)
    {
      TypingActionFilter filter;

      if (mTextBox != null)
      {
        filter = new TypingActionFilter (mTextBox);
      }
      else
      {
        filter = new TypingActionFilter (mComboBox);
      }

      /*
       * Try to remove, else notify parents.
       */
      if (!filter.RemoveAction (newAction))
      {
        for (Control c = filter.mControl.Parent; c != null; c = c.Parent)
        {
          IFinishable parent;

          try
          {
            parent = (IFinishable) c;
          }
          catch (InvalidCastException)
          {
            continue;
          }
            
          parent.FinishAction (queue, filter.mControl, filter);
        }
      }
    }

    /*
     * Helpers to restore the state of the control.
     */
    void SwapTextState ()
    {
      String temp1 = mText;
      int temp2 = mSelStart;
      int temp3 = mSelLength;

      if (mTextBox != null)
      {
        SetActionState (mTextBox);
        SetObjectState (mTextBox, temp1, temp2, temp3);
      }
      else
      {
        SetActionState (mComboBox);
        SetObjectState (mComboBox, temp1, temp2, temp3);
      }
    }

    void SetActionState (TextBoxBase textBox)
    {
      mTextBox = textBox;
      mText = textBox.Text;
      mSelStart = textBox.SelectionStart;
      mSelLength = textBox.SelectionLength;
    }

    void SetObjectState (TextBoxBase textBox, String text, int selStart, int selLength)
    {
      textBox.Text = text;
      textBox.SelectionStart = selStart;
      textBox.SelectionLength = selLength;
    }

    void SetActionState (ComboBox comboBox)
    {
      mComboBox = comboBox;
      mText = comboBox.Text;
      mSelStart = comboBox.SelectionStart;
      mSelLength = comboBox.SelectionLength;
    }

    void SetObjectState (ComboBox comboBox, String text, int selStart, int selLength)
    {
      comboBox.Text = text;
      comboBox.SelectionStart = selStart;
      comboBox.SelectionLength = selLength;
    }
}


public class TypingActionFilter : ActionFilter
{
    internal Control mControl;

    public TypingActionFilter (Control control)
    {
      mControl = control;
    }
    
    /*   
     * if the action is a typing action and ours, we remove it.  Otherwise it just gets finished
     * further up the parent tree eventually reaching the main control.
     */
    public override bool RemoveAction (Action action)
    {
      TypingAction next;

      // Check to see if action is a typing action.
      try
      {
        next = (TypingAction) action;
      }
      catch (InvalidCastException)
      {
        return false;
      }

      // Check to see if the keeper and actions control are equal.
      return (mControl == next.mComboBox) || (mControl == next.mTextBox);
    }
  }

  public interface IFinishable
  {
    void FinishAction (ActionQueue queue, Control control, ActionFilter filter);
  }

  /*
   * Drag and drop.
   */
  public interface IDragFeedback {
    void GiveDragFeedback (DragEventArgs drgevent, AppointmentList target);
  }

  public class Utils
  {
    private static String sShortTimePattern = DateTimeFormatInfo.CurrentInfo.LongTimePattern.Replace (":ss", null);
    private static String sHoursPickerPattern = DateTimeFormatInfo.CurrentInfo.LongTimePattern.Replace (":mm:ss", null);
    private static bool sUseAMPM = -1 != DateTimeFormatInfo.CurrentInfo.LongTimePattern.IndexOf ("tt");

    private static String sTime24NoMin = "%H";
    private static String sTime12NoMin = "ht";
    private static String sTime24 = "H:mm";
    private static String sTime12 = "h:mmt";

    /*
     * Miscellaneous utility functions.
     */
    public Utils ()
    {
    }

    // There is no AMDesignator or PMDesignator in the .NET short time pattern, so we use the
    // LongTimePattern and strip out the seconds.
    public static String ShortTimePattern 
    {
      get { return sShortTimePattern; }
    }

    public static String HoursPickerPattern
    {
      get 
      {
        if (sHoursPickerPattern.Length < 2) sHoursPickerPattern =  "%" + sHoursPickerPattern;
        return sHoursPickerPattern; 
      } 
    }

    // It looks like a coincidence at 1/1/1 12:00:00am, value==0, but it means never!  Used only as a placeholder.
    public static bool IsNever (DateTime dateTime)
    {
      return dateTime == DateTime.MinValue;
    }

    /*
     * Enter a drop point.
     */
    public static void DragEnter (DragEventArgs e)
    {
      if (e.Data.GetDataPresent (DataFormats.Text))
      {
        e.Effect = DragDropEffects.Copy;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    /*
     * Do the Drag and Drop.
     */
    public static void DragDrop (DragEventArgs e, RichTextBox box, Context context)
    {
      if (e.Data.GetDataPresent (DataFormats.Text))
      {
        TypingAction action = new TypingAction (box);

        box.SelectedText = e.Data.GetData (DataFormats.Text).ToString ();
        context.Perform (StrUtils.Localized ("Drop", ""), action);
      }
    }

    /*
     * Byte swapping.
     */
    public static ushort SwapBytes (ushort data)
    {
      return (ushort)((data << 8) | (data >> 8));
    }

    public static short SwapBytes (short data)
    {
      return (short)SwapBytes ((ushort)data);
    }

    public static uint SwapBytes (uint data)
    {
      return (data << 24) | ((data << 8) & 0x00ff0000) | ((data >> 8) & 0x0000ff00) | (data >> 24);
    }

    public static int SwapBytes (int data)
    {
      return (int)SwapBytes ((uint)data);
    }

    public static ulong SwapBytes (ulong data)
    {
      return (data << 56 | 
        (data << 40) & 0x00ff000000000000 | 
        (data << 24) & 0x0000ff0000000000 | 
        (data <<  8) & 0x000000ff00000000 | 
        (data >>  8) & 0x00000000ff000000 | 
        (data >> 24) & 0x0000000000ff0000 | 
        (data >> 40) & 0x000000000000ff00 | 
        data >> 56);
    }

    /*
     * Data checking.
     */
    public static bool TrySwap16IfNeeded (ref ushort data, ushort range)
    {
      if (data > range)
      {
        data = SwapBytes (data);
        if (data > range) return false;
      }
      return true;
    }

    /*
     * Data checking.
     */
    public static bool TrySwap32IfNeeded (ref uint data, uint range)
    {
      if (data > range)
      {
        data = SwapBytes (data);
        if (data > range) return false;
      }
      return true;
    }

    public static String VeryShortTimeString (DateTime time)
    {
      String shortStr;

      if (time.Minute == 0)
      {
        if (sUseAMPM)
          shortStr = sTime12NoMin;
        else
          shortStr = sTime24NoMin;
      }
      else if (sUseAMPM)
      {
        shortStr = sTime12;
      }
      else
      {
        shortStr = sTime24;
      }

      return time.ToString (shortStr).ToLower ();
    }

    public static void WriteDataObject (DataOutputStream stream, uint code, PageSettings settings)
    {
      if (settings == null) return;

      SlotWriter slot = new SlotWriter (stream, code);

      stream.WriteData (settings.Color);
      stream.WriteData (settings.Landscape);
      Margins margins = settings.Margins;
      stream.WriteData (margins.Left);
      stream.WriteData (margins.Right);
      stream.WriteData (margins.Top);
      stream.WriteData (margins.Bottom);

      slot.Close ();
    }

    public static PageSettings ReadDataObject (DataInputStream stream, PageSettings settings)
    {
      settings.Color = stream.ReadBoolean ();
      settings.Landscape = stream.ReadBoolean ();
      Margins margins = new Margins (stream.ReadInt32 (), stream.ReadInt32 (), stream.ReadInt32 (), stream.ReadInt32 ());
      settings.Margins = margins;
      return settings;
    }

    public static void ExceptionMessageBox (String format, Exception e)
    {
      MessageBox.Show (
        String.Format (format, e.Message, e.StackTrace, e.TargetSite), 
        "Exception Caught", 
        MessageBoxButtons.OK, 
        MessageBoxIcon.Warning
        );
    }
  }

/*
 * Interface allowing printing ops.
 */
public interface IPrintable
{
  void PrintPreview (PrintPreviewDialog dialog);
  void Print (System.Drawing.Printing.PrintDocument printDocument);
  PageSettings Settings { set; get; }
}
}
