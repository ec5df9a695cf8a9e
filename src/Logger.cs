using System;
using System.Windows.Forms;

/// <summary>
/// Writes the program's log (standard error) and tells the user what they must know.
/// </summary>
internal static class Logger
{
    public static void vq(string message)
    {
        Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
    }

    public static void vw(Exception error)
    {
        vq(error.ToString());
    }

    public static void vr(string message)
    {
        vq(message);
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static void ShowWarning(string message)
    {
        vq(message);
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
