// Does the host's part: shows the image box on a form with the image named on the command line.
using System;
using System.Windows.Forms;
using PMBB30ToolBox;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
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
