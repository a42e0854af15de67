// Does the host's part: creates the tool box, shows the image box on a form with the image named on the command line.
using System;
using System.Windows.Forms;
using PMBB30ToolBox;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var toolBox = new PMIBB30ToolBox();
        Console.WriteLine("ISO week 1/2021 starts " + toolBox.FirstDateOfWeekISO8601(2021, 1).ToString("yyyy-MM-dd"));
        Console.WriteLine("Padded: " + toolBox.StingPadLeft(7, 4, "0"));
        Console.WriteLine("Temp folder: " + toolBox.GetUserSystemTemp("PMBB30"));

        var form = new Form { Text = "PMIToolBox_PictureBox", Width = 400, Height = 300 };
        var imageBox = new PMIToolBox_PictureBox { Dock = DockStyle.Fill };
        form.Controls.Add(imageBox);
        form.Show();
        if (args.Length > 0)
        {
            Console.WriteLine("Loaded: " + imageBox.LoadImage(args[0]));
            Console.WriteLine("Size in twips: " + imageBox.GetImageWidth() + " x " + imageBox.GetImageHeight());
        }
        Application.DoEvents();
        form.Close();
    }
}
