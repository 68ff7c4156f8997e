/*
 * Page setup, print preview and print of the six views, driven through the File menu
 * of one running window shared by the tests. The dialogs are modal: each test chooses the menu
 * item, then answers the dialog that opens on the window's thread, and counts the pages the
 * shared print document draws. Printing needs a printer: .ci/run installs a CUPS PDF queue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Life_Balance;
using Xunit;

/// <summary>
/// The program's first window, shared by the tests (libgdiplus draws safely on one window's thread
/// at a time): a new one, of sample data, once the program's windows are closed, and then closed
/// after the tests.
/// </summary>
public class PrintingWindow : IDisposable
{
    public readonly LBForm Window;
    readonly bool mOpened, mModified;

    public PrintingWindow()
    {
        LBForm first = ProgramDriver.Start();
        mOpened = first == null;
        Window = first ?? ProgramDriver.Open(null);
        AppointmentList day = ProgramDriver.Field<AppointmentList>(Window, "dayAppointmentList");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(Window, () => day.Document == Window.Context));
        mModified = ProgramDriver.OnWindow(Window, () => Window.IsModified);
        ProgramDriver.OnWindow(Window, () =>
        {
            if ((object)((LifeBalanceDocument)Window.Context).FirstExistingWish == null) Window.Context.CreateInitialData();
        });
    }

    /// <summary>The window is left as changed as it was: the tests' page setups and sample data ask no save.</summary>
    public void Dispose()
    {
        ProgramDriver.OnWindow(Window, () => { Window.IsModified = mModified; });
        if (mOpened)
        {
            Window.BeginInvoke((MethodInvoker)delegate { Window.Close(); });
            ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(Window));
        }
    }
}

public class PrintingTests : IClassFixture<PrintingWindow>
{
    readonly LBForm window;
    readonly PrintDocument document;

    public PrintingTests(PrintingWindow fixture)
    {
        window = fixture.Window;
        document = ProgramDriver.Field<PrintDocument>(window, "printDocument");
    }

    /// <summary>Fails at once, before any dialog opens, where no printer is installed.</summary>
    static void NeedsPrinter()
    {
        Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "no printer installed (.ci/run installs a CUPS PDF queue)");
    }

    /// <summary>Counts the pages of each run of the window's print document.</summary>
    class PageCounter : IDisposable
    {
        readonly PrintDocument mDocument;
        public int Pages, Runs;
        public PrintPageEventArgs First;

        public PageCounter(PrintDocument document)
        {
            mDocument = document;
            mDocument.BeginPrint += Begin;
            mDocument.PrintPage += Page;
            mDocument.EndPrint += End;
        }

        void Begin(object sender, PrintEventArgs e) { Pages = 0; }
        void Page(object sender, PrintPageEventArgs e) { if (Pages++ == 0) First = e; }
        void End(object sender, PrintEventArgs e) { Runs++; }

        public void Dispose()
        {
            mDocument.BeginPrint -= Begin;
            mDocument.PrintPage -= Page;
            mDocument.EndPrint -= End;
        }
    }

    /// <summary>The open form that matches, or null.</summary>
    static Form Shown(Func<Form, bool> match)
    {
        try
        {
            foreach (Form form in Application.OpenForms) if (form.Visible && match(form)) return form;
        }
        catch (InvalidOperationException)
        {
            // The list changed while it was read; the caller asks again.
        }
        return null;
    }

    static Form Dialog(string title)
    {
        Form found = null;
        ProgramDriver.WaitFor(() => (found = Shown(form => form.Text == title)) != null);
        return found;
    }

    static IEnumerable<Control> All(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control grandchild in All(child)) yield return grandchild;
        }
    }

    /// <summary>Sets the dialog's controls on its thread, then presses its button and waits until its modal loop has ended.</summary>
    static void Answer(Form dialog, string button, Action<Control> set)
    {
        ProgramDriver.OnWindow(dialog, () =>
        {
            foreach (Control c in All(dialog)) set(c);
            foreach (Control c in All(dialog)) if (c is Button && c.Text.Replace("&", "") == button) ((Button)c).PerformClick();
        });
        ProgramDriver.WaitFor(() => !dialog.IsHandleCreated);
    }

    /// <summary>Opens the preview through item and returns the pages it drew; closes it.</summary>
    int Preview(string item, PageCounter counter)
    {
        PrintPreviewDialog preview = ProgramDriver.Field<PrintPreviewDialog>(window, "printPreviewDialog");
        int runs = counter.Runs;
        ProgramDriver.Choose(window, item);
        ProgramDriver.WaitFor(() => counter.Runs > runs && preview.Visible);
        Assert.Equal(Rectangle.Inflate(SystemInformation.WorkingArea, -60, -50).Size, ProgramDriver.OnWindow(window, () => preview.Size));
        ProgramDriver.OnWindow(window, () => preview.Close());
        ProgramDriver.WaitFor(() => !preview.IsHandleCreated);
        return counter.Pages;
    }

    [Fact]
    public void PageSetupKeepsTheViewsOwnSettingsAndTurnsItsPreview()
    {
        NeedsPrinter();
        WishList todo = ProgramDriver.Field<WishList>(window, "ToDoList");
        WishList outline = ProgramDriver.Field<WishList>(window, "Outline");
        using (PageCounter counter = new PageCounter(document))
        {
            ProgramDriver.Choose(window, "todoSetupItem");
            // The dialog shows margins in millimetres: 50 mm is about 197 hundredths of an inch.
            Answer(Dialog("Page Setup"), "OK", c =>
            {
                if (c is RadioButton && c.Text.Contains("andscape")) ((RadioButton)c).Checked = true;
                if (c.Name == "textbox_left") c.Text = "50";
            });
            Margins margins = todo.Settings.Margins;
            Assert.True(todo.Settings.Landscape);
            Assert.InRange(margins.Left, 195, 198);
            Assert.True(outline.Settings == null || !outline.Settings.Landscape);
            Assert.True(ProgramDriver.OnWindow(window, () => window.IsModified));

            Preview("toDoListPreviewItem", counter);
            PrintPageEventArgs page = counter.First;
            Assert.True(page.PageBounds.Width > page.PageBounds.Height);
            Assert.Equal(new Rectangle(margins.Left, margins.Top, page.PageBounds.Width - margins.Left - margins.Right,
                page.PageBounds.Height - margins.Top - margins.Bottom), page.MarginBounds);
        }
    }

    [Fact]
    public void PrintPreviewOfEachViewShowsItsPages()
    {
        NeedsPrinter();
        using (PageCounter counter = new PageCounter(document))
        {
            foreach (string view in new[] { "outline", "toDoList", "accomplishments", "month", "week", "day" })
            {
                int pages = Preview(view + "PreviewItem", counter);
                Assert.True(pages >= 1, view);
                Assert.Equal(document.PrinterSettings.ToPage, pages);
            }
        }
    }

    [Fact]
    public void PrintPrintsThePagesThePreviewShowsToAFile()
    {
        NeedsPrinter();
        WishList outline = ProgramDriver.Field<WishList>(window, "Outline");
        string file = Path.Combine(ProgramDriver.Home, "outline.ps");
        ProgramDriver.OnWindow(window, () =>
        {
            // A page 100 high inside its margins holds about two rows above the footer space.
            outline.Settings = new PageSettings(document.PrinterSettings);
            outline.Settings.Margins = new Margins(100, 100, 100, outline.Settings.PaperSize.Height - 200);
        });
        using (PageCounter counter = new PageCounter(document))
        {
            int pages = Preview("outlinePreviewItem", counter);
            Assert.True(pages > 1);

            // "Print to file" in the print dialog: Mono asks for the file and keeps there the
            // PostScript job it hands to CUPS.
            ProgramDriver.Choose(window, "printOutlineItem");
            Answer(Dialog("Print"), "OK", c => { if (c is CheckBox && c.Text.Contains("fil")) ((CheckBox)c).Checked = true; });
            Answer(Dialog("Save As"), "Save", c => { if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = file; });
            ProgramDriver.WaitFor(() => File.Exists(file) && File.ReadAllText(file).Contains("%%EOF"));
            Assert.Equal(pages.ToString(), Regex.Match(File.ReadAllText(file), @"%%Pages: (\d+)").Groups[1].Value);
        }
    }

    [Fact]
    public void WithoutAPrinterSetupPreviewAndPrintWarnToInstallOne()
    {
        PrinterSettings printer = document.PrinterSettings;
        string name = printer.PrinterName;
        MonthView month = ProgramDriver.Field<MonthView>(window, "monthView");
        PageSettings kept = month.Settings;
        // A printer that is not installed, as on a machine with none. Mono fails to read its
        // settings, but keeps the name.
        ProgramDriver.OnWindow(window, () => { try { printer.PrinterName = "NoSuchPrinter"; } catch (NullReferenceException) { } });
        try
        {
            foreach (string item in new[] { "monthSetupItem", "weekPreviewItem", "printOutlineItem" })
            {
                ProgramDriver.Choose(window, item);
                Assert.Contains("install a printer", ProgramDriver.Answer("install a printer", DialogResult.OK));
                ProgramDriver.WaitFor(() => Shown(form => form.GetType().Name.Contains("MessageBox")) == null);
            }
        }
        finally
        {
            // The month's page settings made from the missing printer are dropped with it.
            ProgramDriver.OnWindow(window, () =>
            {
                month.Settings = kept;
                try { printer.PrinterName = name; } catch (NullReferenceException) { }
            });
        }
    }

    [Fact]
    public void HeaderNamesThePlaceFilterForToDoAndTheSliceForAccomplishmentsOnly()
    {
        Label slice = ProgramDriver.Field<Label>(window, "sliceLabel");
        Func<string, string, int> header = (list, sliceText) => ProgramDriver.OnWindow(window, () =>
        {
            slice.Text = sliceText;
            using (Bitmap sheet = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(sheet))
            {
                PrintPageEventArgs page = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
                return window.PrintHeader(ProgramDriver.Field<WishList>(window, list), page);
            }
        });
        string shown = slice.Text;
        int line = ProgramDriver.OnWindow(window, () => window.Font.Height + 16);
        Assert.Equal(line, header("ToDoList", ""));
        Assert.Equal(0, header("Outline", "Health"));
        Assert.Equal(0, header("Accomplishments", ""));
        Assert.Equal(line, header("Accomplishments", "Health"));
        ProgramDriver.OnWindow(window, () => slice.Text = shown);
    }
}
