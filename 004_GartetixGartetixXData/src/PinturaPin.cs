/*
 * Writes one coloured SVG pin file per preset into a temp cache folder. PinSvgColors maps a key to
 * a PinturaPin whose Color holds an "r, g, b" string. CopyPinsToTemp fills the template's two
 * placeholders with that colour and with ColorDark, which darkens it through
 * ConvertRgbStringToColor and ControlPaint.Dark. A file that already exists is skipped, so
 * changing a preset's colour does not refresh a pin that is already cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GartetixX.CoreDataHelper;
using System.Windows.Forms;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Represents a Pin with a specific color and metadata.
/// </summary>
public class PinturaPin
{
    /// <summary>
    /// Name of the custom pin
    /// </summary>
    public string Name;

    /// <summary>
    /// German name of the custom pin
    /// </summary>
    public string Name_DE;

    /// <summary>
    /// Pin-Color of the custom pin
    /// </summary>
    public string Color;

    /// <summary>
    /// Pin-Darker-Color of the custom pin
    /// </summary>
    public string ColorDark
    {
        get
        {
            // Color must hold at least three comma-separated integers, or the conversion throws
            // before any darkening happens.
            int color = ControlPaint.Dark(ConvertRgbStringToColor(Color), 0.1F).ToArgb();
            // ToArgb packs the colour as 0xAARRGGBB, so shifting by 16 and masking with 0xFF
            // isolates red, by 8 isolates green, and the low byte is blue. Alpha is dropped.
            int r = (color >> 16) & 0xFF;
            int g = (color >> 8) & 0xFF;
            int b = color & 0xFF;

            // Returns the same "r, g, b" form as Color, so the result can go straight into
            // rgb(...) in the SVG template.
            return r.ToString() + ", " + g + ", " + b;
        }
    }

    /// <summary>
    /// The pin image as SVG format
    /// </summary>
    public static string PinSvg = """
<?xml version="1.0" encoding="UTF-8" standalone="no"?>
            <!DOCTYPE svg PUBLIC "-//W3C//DTD SVG 1.1//EN" "http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd">
            <svg width="100%" height="100%" viewBox="0 0 512 512" version="1.1" xmlns="http://www.w3.org/2000/svg" xmlns:xlink="http://www.w3.org/1999/xlink" xml:space="preserve" xmlns:serif="http://www.serif.com/" style="fill-rule:evenodd;clip-rule:evenodd;stroke-linejoin:round;stroke-miterlimit:2;">
                <g transform="matrix(1.11421,0,0,1.09586,-29.238,-49.0827)">
                    <path d="M256,512L122.438,278.395L389.562,278.395L256,512Z" style="fill:rgb(%%COLOR1%%);"/>
                </g>
                <path d="M256,0C350.517,0 427.252,76.736 427.252,171.252C427.252,265.769 350.517,342.504 256,342.504C161.483,342.504 84.748,265.769 84.748,171.252C84.748,76.736 161.483,0 256,0ZM256,105.825C292.11,105.825 321.427,135.142 321.427,171.252C321.427,207.362 292.11,236.679 256,236.679C219.89,236.679 190.573,207.362 190.573,171.252C190.573,135.142 219.89,105.825 256,105.825Z" style="fill:rgb(%%COLOR1%%);"/>
                <path d="M256,64.11C315.133,64.11 363.142,112.119 363.142,171.252C363.142,230.386 315.133,278.395 256,278.395C196.867,278.395 148.858,230.386 148.858,171.252C148.858,112.119 196.867,64.11 256,64.11ZM256,105.825C292.11,105.825 321.427,135.142 321.427,171.252C321.427,207.362 292.11,236.679 256,236.679C219.89,236.679 190.573,207.362 190.573,171.252C190.573,135.142 219.89,105.825 256,105.825Z" style="fill:rgb(%%COLOR2%%);"/>
            </svg>
""";

    /// <summary>
    /// Defines preinstalled pin-colors
    /// </summary>
    public static readonly Dictionary<string, PinturaPin> PinSvgColors = new()
    {
        { "gartetix", new() { Name = "Gartetix-Blue", Name_DE = "Gartetix-Blau", Color = "0, 158, 227" } },
        { "red", new() { Name = "Red", Name_DE = "Rot", Color = "255, 0, 0" } },
        { "green", new() { Name = "Green", Name_DE = "Grün", Color = "0, 255, 0" } },
        { "blue", new() { Name = "Blue", Name_DE = "Blau", Color = "0, 0, 255" } },
        { "yellow", new() { Name = "Yellow", Name_DE = "Gelb", Color = "255, 255, 0" } },
        { "cyan", new() { Name = "Cyan", Name_DE = "Aqua", Color = "0, 255, 255" } },
        { "magenta", new() { Name = "Magenta", Name_DE = "Fuchsia", Color = "255, 0, 255" } },
        { "white", new() { Name = "White", Name_DE = "Weiß", Color = "255, 255, 255" } }
    };

    /// <summary>
    /// Converts rgb to color
    /// </summary>
    public Color ConvertRgbStringToColor(string aRgbColorString)
    {
        // int.Parse accepts the spaces around each part, so "0, 158, 227" yields {0, 158, 227}. A
        // non-numeric part throws FormatException.
        int[] lColors = aRgbColorString.Split(',')
            .Select(item => int.Parse(item))
            .ToArray();

        // Fewer than three parts throws IndexOutOfRangeException, and a value outside 0–255 makes
        // FromArgb throw. Alpha is set to fully opaque.
        return System.Drawing.Color.FromArgb(lColors[0], lColors[1], lColors[2]);
    }

    /// <summary>
    /// Copies all Pinvariants to the TempFolder
    /// </summary>
    public static void CopyPinsToTemp()
    {
        string lPathToFiles = Path.Combine(Path.GetTempPath(), "gartetixX", "CachedPins", "Pins");
        if ( ! (Directory.Exists(lPathToFiles)))
        {
            Directory.CreateDirectory(lPathToFiles);
        }

        // The file name comes from the dictionary key, so "red" becomes pin-red.svg.
        foreach (var lKvPair in PinSvgColors)
        {
            String lNameOfNewFile = Path.Combine(lPathToFiles, "pin-" + lKvPair.Key + ".svg");

            // An existing file is kept as is, even if its colour no longer matches the preset.
            if (File.Exists(lNameOfNewFile))
            {
                continue;
            }

            // Replace returns a new string, so the static template stays unchanged for the next
            // preset.
            string lPinContent = PinSvg;
            lPinContent = lPinContent.Replace("%%COLOR1%%", lKvPair.Value.Color);
            // COLOR2 fills the inner ring path of the template with the darker tone.
            lPinContent = lPinContent.Replace("%%COLOR2%%", lKvPair.Value.ColorDark);

            File.WriteAllText(lNameOfNewFile, lPinContent);
        }
    }
}
