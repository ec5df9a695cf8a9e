using System;
using System.Windows.Forms;

/// <summary>
/// Writes the program's log (standard error) and tells the user what they must know.
/// </summary>
internal static class Logger
{
    public static void Write(string message)
    {
        Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
    }

    public static void WriteError(Exception error)
    {
        Write(error.ToString());
    }

    public static void ShowMessage(string message)
    {
        Write(message);
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static void ShowWarning(string message)
    {
        Write(message);
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
