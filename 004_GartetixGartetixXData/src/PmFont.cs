using DevExpress.Drawing;
using Gartetix.GartetixX.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Linq;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Class for defining a font in gartetix
/// </summary>
public class PmFont
{
    /// <summary>
    /// The used fontname
    /// </summary>
    public string FontName { get; set; }

    /// <summary>
    /// The used fontsize
    /// </summary>
    public float Size { get; set; }

    /// <summary>
    /// If font is bold
    /// </summary>
    public bool Bold { get; set; }

    /// <summary>
    /// If font is italic
    /// </summary>
    public bool Italic { get; set; }

    /// <summary>
    /// If font is underlined
    /// </summary>
    public bool Underline { get; set; }

    /// <summary>
    /// If font is striked out
    /// </summary>
    public bool Strikeout { get; set; }

    /// <summary>
    /// Gets or sets the foreground-Color by argb
    /// </summary>
    public int ForeColorArgb
    {
        // ForeColor is NotMapped, so this int is the form the colour is stored in. For example,
        // opaque black is -16777216 and white is -1.
        get => this.ForeColor.ToArgb();
        set => this.ForeColor = Color.FromArgb(value);
    }

    /// <summary>
    /// Function to create a dx font with all atributes
    /// </summary>
    public DXFont CreateDXFont
    {
        get
        {
            // The style flags are combined. With all flags false, the font stays Regular.
            DXFontStyle lDXFontStyle = DXFontStyle.Regular;

            if (this.Bold)
            {
                lDXFontStyle |= DXFontStyle.Bold;
            }
            
            if (this.Italic)
            {
                lDXFontStyle |= DXFontStyle.Italic;
            }
            
            if (this.Underline)
            {
                lDXFontStyle |= DXFontStyle.Underline;
            }
            
            if (this.Strikeout)
            {
                lDXFontStyle |= DXFontStyle.Strikeout;
            }
            
            return new(this.FontName, this.Size, lDXFontStyle);
        }
    }

    /// <summary>
    /// Gets or sets the foreground-Color
    /// </summary>
    [NotMapped]
    public Color ForeColor { get; set; }

    /// <summary>
    /// Gets or sets the background-Color by argb.
    /// </summary>
    public int BackColorArgb
    {
        get => this.BackColor.ToArgb();
        set => this.BackColor = Color.FromArgb(value);
    }

    /// <summary>
    /// Gets or sets the background-Color
    /// </summary>
    [NotMapped]
    public Color BackColor { get; set; }

    /// <summary>
    /// Function for cloning the pmfont object
    /// </summary>
    public PmFont Clone()
    {
        // Color is a struct, so the clone holds copies of both colours, not shared references.
        return new PmFont()
        {
            FontName = this.FontName,
            Size = this.Size,
            Bold = this.Bold,
            Italic = this.Italic,
            Underline = this.Underline,
            Strikeout = this.Strikeout,
            ForeColor = this.ForeColor,
            BackColor = this.BackColor,
        };
    }

    /// <summary>
    /// Function for converting Pm-Font to string
    /// </summary>
    public static string ConvertModelsToString(PmFont[] aPmFonts)
    {
        // A null or empty array yields the empty string. Otherwise, each font becomes eight
        // '|'-joined fields and fonts are joined by '§', e.g. "Arial|10|1|0|0|0|-16777216|-1". A
        // font name containing '|' or '§' would break the split on reading.
        if (aPmFonts != null && aPmFonts.Any())
        {
            List<string> lStringParts = new();

            foreach (PmFont lFont in aPmFonts)
            {
                List<string> lStringPartList = new();

                lStringPartList.Add(lFont.FontName);
                lStringPartList.Add(lFont.Size.ToString());
                lStringPartList.Add(lFont.Bold ? "1" : "0");
                lStringPartList.Add(lFont.Italic ? "1" : "0");
                lStringPartList.Add(lFont.Underline ? "1" : "0");
                lStringPartList.Add(lFont.Strikeout ? "1" : "0");
                lStringPartList.Add(lFont.ForeColorArgb.ToString());
                lStringPartList.Add(lFont.BackColorArgb.ToString());

                lStringParts.Add(string.Join("|", lStringPartList));
            }

            return string.Join("§", lStringParts).ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Converts string to models
    /// </summary>
    public static PmFont[] ConvertStringToModels(string aString)
    {
        // Null or whitespace input returns null, not an empty array. Each '§' segment needs at
        // least eight '|' parts, or indexing throws.
        if ( ! String.IsNullOrWhiteSpace(aString))
        {
            List<PmFont> lFontelements = new();

            foreach (string lCurrentString in aString.Split("§"))
            {
                string[] lStringParts = lCurrentString.Split("|");

                PmFont lCurrentMode = new();
                lCurrentMode.FontName = lStringParts[0];

                // Failed parses leave 0. Size becomes 0, and an ARGB of 0 is fully transparent
                // black.
                float.TryParse(lStringParts[1], out float lValue);
                lCurrentMode.Size = lValue;
                // Any value other than "0" counts as true.
                lCurrentMode.Bold = lStringParts[2] == "0" ? false : true;
                lCurrentMode.Italic = lStringParts[3] == "0" ? false : true;
                lCurrentMode.Underline = lStringParts[4] == "0" ? false : true;
                lCurrentMode.Strikeout = lStringParts[5] == "0" ? false : true;

                int.TryParse(lStringParts[6], out int lArgbColor);
                lCurrentMode.ForeColorArgb = lArgbColor;
                int.TryParse(lStringParts[7], out int lArgbColor2);
                lCurrentMode.BackColorArgb = lArgbColor2;

                lFontelements.Add(lCurrentMode);
            }

            return lFontelements.ToArray();
        }

        return null;
    }
};
