// Stand-in for DevExpress.Utils (DevExpress utility library, not served by NuGet): only the members the GartetixX code calls.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>Shows tool tips for the controls it serves while it is active.</summary>
    public class ToolTipController
    {
        public bool Active { get; set; } = true;
    }

    /// <summary>Appearance settings of a control; tells its owner when they change.</summary>
    public class AppearanceObject
    {
        private Font _font;

        public event EventHandler Changed;

        public Font Font
        {
            get { return _font; }
            set
            {
                _font = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
