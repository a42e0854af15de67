// Stand-in for Microsoft Outlook's automation object (ProgId "Outlook.Application"), a host program that
// can't be had here. Only the members the tool box calls late-bound. Mono's Interaction.CreateObject finds
// this class by its ProgId in the DLLs beside the caller. Each saved or displayed mail is written as a text
// file to the folder named by the environment variable OUTLOOK_STANDIN_DIR (default: <temp>/Outlook).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Outlook
{
    [ProgId("Outlook.Application")]
    public class Application
    {
        /// <summary>The tool box asks only for 0 (olMailItem).</summary>
        public MailItem CreateItem(int ItemType)
        {
            return new MailItem();
        }
    }

    public class MailItem
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public Attachments Attachments { get; } = new Attachments();

        /// <summary>Saves the mail to the drafts.</summary>
        public void Save() => Write("Draft");

        public void Display(object Modal) => Write(Modal is bool modal && modal ? "Displayed modal" : "Displayed");

        private void Write(string state)
        {
            string folder = Environment.GetEnvironmentVariable("OUTLOOK_STANDIN_DIR");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "Outlook");
            Directory.CreateDirectory(folder);
            var text = new StringBuilder();
            text.Append("State: ").Append(state).Append('\n');
            text.Append("To: ").Append(To).Append('\n');
            text.Append("Subject: ").Append(Subject).Append('\n');
            foreach (string file in Attachments.Files) text.Append("Attachment: ").Append(file).Append('\n');
            text.Append('\n').Append(Body);
            File.WriteAllText(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".txt"), text.ToString(), Encoding.UTF8);
        }
    }

    public class Attachments
    {
        internal readonly List<string> Files = new List<string>();

        /// <summary>Like Outlook, a file that does not exist can't be attached.</summary>
        public void Add(object Source)
        {
            string file = Convert.ToString(Source);
            if (!File.Exists(file)) throw new FileNotFoundException("Attachment not found.", file);
            Files.Add(Path.GetFullPath(file));
        }
    }
}
