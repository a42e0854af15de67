// Does the host's part: loads the interface languages, shows the rich text editor on a form with the RTF file named
// on the command line and prints the text the editor hands back.
using System;
using System.IO;
using System.Windows.Forms;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.Data;

class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: ControlsExample.exe file.rtf");
            return 1;
        }
        SettingsManager.LoadLocalisedLanguageDictionary();

        var form = new Form { Text = Path.GetFileName(args[0]), Width = 900, Height = 600 };
        var editor = new RichTextEditorRibbon { Dock = DockStyle.Fill };
        form.Controls.Add(editor);
        form.Show();
        editor.InitializeRichText(File.ReadAllText(args[0]));

        Console.WriteLine("Text: " + editor.Text.Trim());
        Application.DoEvents();
        form.Close();
        return 0;
    }
}
