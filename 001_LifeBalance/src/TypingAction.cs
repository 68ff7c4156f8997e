/*
 * Typing in a text box or combo box as an undoable action: the action keeps the text and the
 * selection of the box before the typing, and Undo and Redo swap them with the box's current
 * state. TypingActionFilter takes the typing actions of one control; when a typing action is
 * finished by an action that is not more typing in the same control, the control's parents are
 * asked, through IFinishable, to replace it with the edit it stands for.
 */
using System;
using System.Windows.Forms;
using RenreVo;
using Action = RenreVo.Action;

namespace Life_Balance
{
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

      // No action follows when the queue only finishes the typing.
      if (next == null)
        return false;

      // Check to see if the keeper and actions control are equal.
      return (mControl == next.mComboBox) || (mControl == next.mTextBox);
    }
  }
}
