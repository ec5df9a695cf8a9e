/*
 * Runs one of three command-line modes and returns the process exit code. Arguments that match no
 * mode print the usage to standard error and return 2 before any window is created. The validate
 * mode builds the validation table and shows it in a preview form with no editor behind it. The
 * review and columns modes load data into the editor first, then open the review panel or column
 * trees once the editor is shown.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

internal static class Program
{
    private const string Usage = "Usage:\n  XbrlReview.exe review <instance.xml>\n  XbrlReview.exe validate <instance.xml> <from yyyy-MM-dd> <to yyyy-MM-dd>\n  XbrlReview.exe columns <page> <root page> <report id> <language> <alternate language> <project key>";

    [STAThread]
    private static int Main(string[] args)
    {
        DateTime from = DateTime.MinValue, to = DateTime.MinValue;
        int reportId = 0;
        bool review = args.Length == 2 && args[0] == "review";
        // Both dates must match yyyy-MM-dd exactly, so a month or day written without its leading
        // zero falls through to the usage message.
        bool validate = args.Length == 4 && args[0] == "validate" && IsDate(args[2], out from) && IsDate(args[3], out to);
        // args[3] is the report id, so text that is not a whole number falls through to the usage
        // message.
        bool columns = args.Length == 7 && args[0] == "columns" && int.TryParse(args[3], out reportId);
        if (!review && !validate && !columns)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        if (validate)
        {
            DataTable results = new XbrlReportValidator(args[1], string.Empty, from, to, ConfigurationOptions.Validate).BuildValidationTable();
            Application.Run(new ExportPreviewForm(results, false, null, ConfigurationOptions.Validate));
            return 0;
        }
        ExportController editor = new ExportController(review ? ConfigurationOptions.Review : ConfigurationOptions.Columns);
        if (review)
        {
            DataTable facts = editor.LoadInstance(args[1]);
            // The panel opens on Shown because it is shown with the editor as its owner, and the
            // editor only becomes visible inside Application.Run.
            editor.Shown += delegate(object sender, EventArgs e)
            {
                editor.OpenReview(facts);
            };
        }
        else
        {
            editor.LoadReport(reportId);
            editor.Shown += delegate(object sender, EventArgs e)
            {
                // args[3] is skipped here because it was already read as the report id.
                editor.OpenColumns(args[1], args[2], args[4], args[5], args[6]);
            };
        }
        Application.Run(editor);
        return 0;
    }

    private static bool IsDate(string text, out DateTime date)
    {
        return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }
}
