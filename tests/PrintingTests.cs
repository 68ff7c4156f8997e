/*
 * Page setup, print preview and print of the six views (J13-J15), driven through the File menu
 * of a running window. The dialogs are modal: each test chooses the menu item, then answers the
 * dialog that opens on the window's thread, and counts the pages the shared print document draws.
 * Printing needs a printer: .ci/run installs a CUPS PDF queue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Life_Balance;
using Xunit;

public class PrintingTests
{
    /// <summary>A window of its own on a new document of sample data.</summary>
    static LBForm Window()
    {
        ProgramDriver.Start();
        LBForm window = ProgramDriver.Open(null);
        AppointmentList day = ProgramDriver.Field<AppointmentList>(window, "dayAppointmentList");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => day.Document == window.Context));
        ProgramDriver.OnWindow(window, () => window.Context.CreateInitialData());
        return window;
    }

    /// <summary>Closes the window without saving.</summary>
    static void Close(LBForm window)
    {
        window.BeginInvoke((MethodInvoker)delegate { window.Close(); });
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window) || AsksToSave());
        if (AsksToSave())
        {
            ProgramDriver.Answer("?", DialogResult.No);
        }
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
    }

    static bool AsksToSave()
    {
        Form box = OpenForm(null);
        return box != null && ((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)).Contains("?");
    }

    /// <summary>Counts the pages of each run of the window's print document.</summary>
    class PageCounter : IDisposable
    {
        readonly PrintDocument mDocument;
        public int Pages, Runs;
        public List<PrintPageEventArgs> First = new List<PrintPageEventArgs>();

        public PageCounter(LBForm window)
        {
            mDocument = ProgramDriver.Field<PrintDocument>(window, "printDocument");
            mDocument.BeginPrint += Begin;
            mDocument.PrintPage += Page;
            mDocument.EndPrint += End;
        }

        void Begin(object sender, PrintEventArgs e) { Pages = 0; }
        void Page(object sender, PrintPageEventArgs e) { if (Pages++ == 0) First.Add(e); }
        void End(object sender, PrintEventArgs e) { Runs++; }

        public void Dispose()
        {
            mDocument.BeginPrint -= Begin;
            mDocument.PrintPage -= Page;
            mDocument.EndPrint -= End;
        }
    }

    static Form Dialog(string title)
    {
        Form found = null;
        ProgramDriver.WaitFor(() => (found = OpenForm(title)) != null);
        return found;
    }

    /// <summary>The open dialog of that title, or any message box when title is null.</summary>
    static Form OpenForm(string title)
    {
        try
        {
            foreach (Form form in Application.OpenForms)
            {
                if ((title == null ? form.GetType().Name.Contains("MessageBox") : form.Text == title) && form.Visible) return form;
            }
        }
        catch (InvalidOperationException)
        {
            // The list changed while it was read; the caller asks again.
        }
        return null;
    }

    static IEnumerable<Control> All(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control grandchild in All(child)) yield return grandchild;
        }
    }

    /// <summary>Sets the dialog's controls on its thread, then presses its OK button.</summary>
    static void AnswerOK(Form dialog, Action<Control> set)
    {
        ProgramDriver.OnWindow(dialog, () => { foreach (Control c in All(dialog)) set(c); });
        dialog.BeginInvoke((MethodInvoker)delegate
        {
            foreach (Control c in All(dialog)) if (c is Button && c.Text == "OK") ((Button)c).PerformClick();
        });
        WaitClosed(dialog);
    }

    /// <summary>Waits until the dialog's modal loop has ended (its window is destroyed then).</summary>
    static void WaitClosed(Form dialog)
    {
        ProgramDriver.WaitFor(() => !dialog.IsHandleCreated);
    }

    /// <summary>Opens the preview through item and returns the pages it drew; closes it.</summary>
    static int Preview(LBForm window, string item, PageCounter counter)
    {
        PrintPreviewDialog preview = ProgramDriver.Field<PrintPreviewDialog>(window, "printPreviewDialog");
        int runs = counter.Runs;
        ProgramDriver.Choose(window, item);
        ProgramDriver.WaitFor(() => counter.Runs > runs && preview.Visible);
        Assert.Equal(Rectangle.Inflate(SystemInformation.WorkingArea, -60, -50).Size, ProgramDriver.OnWindow(window, () => preview.Size));
        ProgramDriver.OnWindow(window, () => preview.Close());
        WaitClosed(preview);
        return counter.Pages;
    }

    [Fact]
    public void PageSetupKeepsTheViewsOwnSettingsAndTurnsItsPreview()
    {
        LBForm window = Window();
        WishList todo = ProgramDriver.Field<WishList>(window, "ToDoList");
        WishList outline = ProgramDriver.Field<WishList>(window, "Outline");
        try
        {
            using (PageCounter counter = new PageCounter(window))
            {
                ProgramDriver.Choose(window, "todoSetupItem");
                // The dialog shows margins in millimetres: 50 mm is about 197 hundredths of an inch.
                AnswerOK(Dialog("Page Setup"), c =>
                {
                    if (c is RadioButton && c.Text.Contains("andscape")) ((RadioButton)c).Checked = true;
                    if (c.Name == "textbox_left") c.Text = "50";
                });
                Margins margins = todo.Settings.Margins;
                Assert.True(todo.Settings.Landscape);
                Assert.InRange(margins.Left, 195, 198);
                Assert.True(outline.Settings == null || !outline.Settings.Landscape);
                Assert.True(ProgramDriver.OnWindow(window, () => window.IsModified));

                Preview(window, "toDoListPreviewItem", counter);
                PrintPageEventArgs page = counter.First[counter.First.Count - 1];
                Assert.True(page.PageBounds.Width > page.PageBounds.Height);
                Assert.Equal(new Rectangle(margins.Left, margins.Top, page.PageBounds.Width - margins.Left - margins.Right,
                    page.PageBounds.Height - margins.Top - margins.Bottom), page.MarginBounds);
            }
        }
        finally
        {
            Close(window);
        }
    }

    [Fact]
    public void PrintPreviewOfEachViewShowsItsPages()
    {
        LBForm window = Window();
        PrintDocument document = ProgramDriver.Field<PrintDocument>(window, "printDocument");
        try
        {
            using (PageCounter counter = new PageCounter(window))
            {
                foreach (string view in new[] { "outline", "toDoList", "accomplishments", "month", "week", "day" })
                {
                    int pages = Preview(window, view + "PreviewItem", counter);
                    Assert.True(pages >= 1, view);
                    Assert.Equal(document.PrinterSettings.ToPage, pages);
                }
            }
        }
        finally
        {
            Close(window);
        }
    }

    [Fact]
    public void PrintPrintsThePagesThePreviewShows()
    {
        LBForm window = Window();
        WishList outline = ProgramDriver.Field<WishList>(window, "Outline");
        PrintDocument document = ProgramDriver.Field<PrintDocument>(window, "printDocument");
        string file = Path.Combine(ProgramDriver.Home, "outline.ps");
        try
        {
            ProgramDriver.OnWindow(window, () =>
            {
                // A page 100 high inside its margins holds about two rows above the footer space.
                outline.Settings = new PageSettings(document.PrinterSettings);
                outline.Settings.Margins = new Margins(100, 100, 100, outline.Settings.PaperSize.Height - 200);
            });
            using (PageCounter counter = new PageCounter(window))
            {
                int pages = Preview(window, "outlinePreviewItem", counter);
                Assert.True(pages > 1);

                // OK in the print dialog prints on the default printer (the CUPS PDF queue).
                int runs = counter.Runs;
                ProgramDriver.Choose(window, "printOutlineItem");
                AnswerOK(Dialog("Print"), c => { });
                ProgramDriver.WaitFor(() => counter.Runs > runs);
                Assert.Equal(pages, counter.Pages);

                // The same job printed to a file: Mono writes the PostScript it sends to CUPS.
                ProgramDriver.OnWindow(window, () =>
                {
                    document.PrinterSettings.PrintToFile = true;
                    document.PrinterSettings.PrintFileName = file;
                    outline.Print(document);
                });
                Assert.Equal(pages.ToString(), Regex.Match(File.ReadAllText(file), @"%%Pages: (\d+)").Groups[1].Value);
            }
        }
        finally
        {
            Close(window);
        }
    }

    [Fact]
    public void WithoutAPrinterSetupPreviewAndPrintWarnToInstallOne()
    {
        LBForm window = Window();
        PrinterSettings printer = ProgramDriver.Field<PrintDocument>(window, "printDocument").PrinterSettings;
        try
        {
            ProgramDriver.OnWindow(window, () =>
            {
                // Mono fails to read a queue that does not exist, but keeps the name.
                try { printer.PrinterName = "NoSuchPrinter"; } catch (NullReferenceException) { }
            });
            foreach (string item in new[] { "monthSetupItem", "weekPreviewItem", "printOutlineItem" })
            {
                ProgramDriver.Choose(window, item);
                Assert.Contains("install a printer", ProgramDriver.Answer("install a printer", DialogResult.OK));
                ProgramDriver.WaitFor(() => OpenForm(null) == null);
            }
        }
        finally
        {
            Close(window);
        }
    }

    [Fact]
    public void HeaderNamesThePlaceFilterForToDoAndTheSliceForAccomplishmentsOnly()
    {
        LBForm window = Window();
        try
        {
            using (Bitmap sheet = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(sheet))
            {
                PrintPageEventArgs page = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
                Label slice = ProgramDriver.Field<Label>(window, "sliceLabel");
                Func<string, int> header = list => ProgramDriver.OnWindow(window, () => window.PrintHeader(ProgramDriver.Field<WishList>(window, list), page));
                int line = window.Font.Height + 16;
                Assert.Equal(line, header("ToDoList"));
                Assert.Equal(0, header("Outline"));
                ProgramDriver.OnWindow(window, () => slice.Text = "");
                Assert.Equal(0, header("Accomplishments"));
                ProgramDriver.OnWindow(window, () => slice.Text = "Health");
                Assert.Equal(line, header("Accomplishments"));
            }
        }
        finally
        {
            Close(window);
        }
    }
}
