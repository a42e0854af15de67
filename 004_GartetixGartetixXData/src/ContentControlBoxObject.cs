using Newtonsoft.Json;
using GartetixX.CoreDataHelper;
using System.Drawing;
using System.Windows.Forms;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Contains information about the property contentbox.
/// </summary>
public class ContentControlBoxObject
{
    /// <summary>
    /// Rectangle of the clickable Button.
    /// </summary>
    public Rectangle ItemRectangle { get; set; }

    /// <summary>
    /// Defines the unique id of the instance that will hold THIS object.
    /// </summary>
    public int IdOfItem { get; set; }

    /// <summary>
    /// Defines the unique type of the instance that will hold THIS object.
    /// </summary>
    public FoldPanelControlType ControlType { get; set; }

    /// <summary>
    ///  Displays the stored state of the object.
    /// </summary>
    public bool ButtonState { get; set; }
}
