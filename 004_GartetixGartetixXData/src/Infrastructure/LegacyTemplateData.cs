using System.Collections.Generic;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// The templates of the legacy template database as the export tool writes them to JSON:
    /// the template headers (table LEvw_Verwaltung) and their columns (table LEih_Inhalt). The
    /// property names are the JSON names.
    /// </summary>
    public class LegacyTemplateData
    {
        public List<BBLEvw_Verwaltung_Model> Templates { get; set; } = new List<BBLEvw_Verwaltung_Model>();

        public List<BBLEih_Inhalt_Model> TemplateInhalt { get; set; } = new List<BBLEih_Inhalt_Model>();
    }

    /// <summary>
    /// A template header of the legacy template database (LEvw_Verwaltung). The columns keep
    /// the legacy names: Zuo1 to Zuo3 assign the template to its use, i11 is the parent template,
    /// i02 = -1 marks a template to be replaced by the built-in one, i12 is the template's part.
    /// </summary>
    public class BBLEvw_Verwaltung_Model
    {
        public int? LEvw_ID { get; set; }
        public string LEvw_Code { get; set; }
        public int? LEvw_Zuo1 { get; set; }
        public int? LEvw_Zuo2 { get; set; }
        public int? LEvw_Zuo3 { get; set; }
        public int? LEvw_i02 { get; set; }
        public int? LEvw_i11 { get; set; }
        public int? LEvw_i12 { get; set; }
        public int? LEvw_i13 { get; set; }
    }

    /// <summary>
    /// A column of a legacy template (LEih_Inhalt), belonging to the template LEih_vw_ID. The
    /// font is LEih_Schriftart in size LEih_d01 (millimetres); i01, i02, i03 = -1 set bold,
    /// italic and underline.
    /// </summary>
    public class BBLEih_Inhalt_Model
    {
        public int LEih_ID { get; set; }
        public int? LEih_vw_ID { get; set; }
        public int? LEih_Zuo1 { get; set; }
        public int? LEih_Zuo2 { get; set; }
        public int? LEih_Zuo3 { get; set; }
        public double? LEih_d01 { get; set; }
        public double? LEih_d03 { get; set; }
        public double? LEih_d04 { get; set; }
        public int? LEih_i01 { get; set; }
        public int? LEih_i02 { get; set; }
        public int? LEih_i03 { get; set; }
        public string LEih_Schriftart { get; set; }
    }

    /// <summary>
    /// A core-data field of the legacy template database (DBiDf_Felder): font DBiDf_x30_03 in
    /// size DBiDf_s02 (millimetres); i05, i06, i08 = -1 set bold, italic and underline.
    /// </summary>
    public class BBDBiDf_Felder
    {
        public int DBiDf_ID { get; set; }
        public string DBiDf_x30_03 { get; set; }
        public float? DBiDf_s02 { get; set; }
        public int? DBiDf_i05 { get; set; }
        public int? DBiDf_i06 { get; set; }
        public int? DBiDf_i08 { get; set; }
    }
}
