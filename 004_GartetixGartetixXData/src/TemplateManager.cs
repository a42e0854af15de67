using System;
using System.Collections.Generic;
using System.Linq;

namespace Gartetix.GartetixX.Data;

public static partial class TemplateManager
{
    /// <summary>
    /// Legacy Template Data
    /// </summary>
    public static LegacyTemplateData TemplateData;

    /// <summary>
    /// Default template for "Inhalt" header rows - participant list
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultContentHeaderTemplateTeilnehmerverteiler;
    
    /// <summary>
    /// Default template for "Inhalt" data rows - participant row
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultContentTemplateTeilnehmerverteiler;

    /// <summary>
    /// Default template for "Kopfvorlage"
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultHeaderTemplateTeilnehmerverteiler;
    /// <summary>
    /// Default data for "Kopfvorlage"
    /// </summary>
    public static BBLEih_Inhalt_Model DefaultHeaderTemplateInhaltTeilnehmerVerteiler;

    /// <summary>
    /// Default "Inhalt" header participant column templates
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultContentHeaderTemplateInhaltTeilnehmerverteiler;
    /// <summary>
    /// Default "Inhalt" data participant column templates
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultContentTemplateInhaltTeilnehmerverteiler;

    /// <summary>
    /// Default "Standardkapitelvorlage" :
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultTemplateKapitel;
    /// <summary>
    /// Default Kapitelvorlage columns
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultTemplateInhaltKapitel;

    /// <summary>
    /// Default header template data (required to overcome Exception caused by LEvw_i11 not existing in X or CooP.
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultHeaderTemplatePunkt;
    /// <summary>
    /// Default header template data (required to overcome Exception caused by LEvw_i11 not existing in X or CooP.
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultHeaderTemplatePunktEN;
    /// <summary>
    /// Default Content template
    /// </summary>
    public static BBLEvw_Verwaltung_Model DefaultContentTemplatePunkt;
    /// <summary>
    /// Default Header template inhalt column sizes
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultHeaderTemplateInhaltPunkt;
    /// <summary>
    /// Default Header template inhalt column sizes
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultHeaderTemplateInhaltPunktEN;
    /// <summary>
    /// Default Content template inhalt column sizes
    /// </summary>
    public static IEnumerable<BBLEih_Inhalt_Model> DefaultContentTemplateInhaltPunkt;
    public static Dictionary<int, List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>> GetAllParticipantTemplates()
    {
        Dictionary<int, List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>> lBackDictionary = new Dictionary<int, List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>>();

        List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> lGridTemplates = new List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>();

        //Get Data grid templates
        var lDataGridTemplateIds = TemplateData.Templates.Where(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 1 && s.LEvw_Zuo3 == 2 && s.LEvw_ID.HasValue).Select(s => s.LEvw_ID.Value).Distinct();
        foreach (var lTemplateId in lDataGridTemplateIds)
        {
            // The group contains the template itself plus every template whose LEvw_i11 points to
            // it. Entries with a blank LEvw_Code are left out.
            var templates = TemplateData.Templates.Where(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 1 && s.LEvw_Zuo3 == 2 && (s.LEvw_i11 == lTemplateId || s.LEvw_ID == lTemplateId) && !String.IsNullOrWhiteSpace(s.LEvw_Code));
            int lParentTemplateId = 0;
            foreach (var lTemplate in templates)
            {
                // A template with no LEvw_i11 (null or 0) is the parent. If the group has no
                // parent, lParentTemplateId stays 0 and the default header is used.
                if (lTemplate.LEvw_i11 == null || lTemplate.LEvw_i11 == 0) lParentTemplateId = lTemplate.LEvw_ID.Value;
                // This query is deferred, so its entries are read from TemplateData.TemplateInhalt
                // when the result is enumerated, not at this point.
                IEnumerable<BBLEih_Inhalt_Model> lTemplateInhalt = TemplateData.TemplateInhalt.Where(s => s.LEih_vw_ID == lTemplate.LEvw_ID);
                lGridTemplates.Add(new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(lTemplate, lTemplateInhalt));
            }

            //Get header template
            var lHeaderTemplate = TemplateData.Templates.FirstOrDefault(s => lParentTemplateId != 0 && s.LEvw_i12 == 5 && s.LEvw_i11 == lParentTemplateId);
            IEnumerable<BBLEih_Inhalt_Model> lHeaderTemplateInhalt = null;
            if(lHeaderTemplate == null)
            {
                lHeaderTemplate = TemplateManager.DefaultHeaderTemplateTeilnehmerverteiler;
                // The fallback header has a single column entry, the default "Kopfvorlage" data.
                lHeaderTemplateInhalt = new List<BBLEih_Inhalt_Model> { TemplateManager.DefaultHeaderTemplateInhaltTeilnehmerVerteiler };
            }
            else
            {
                lHeaderTemplateInhalt = TemplateData.TemplateInhalt.Where(s => s.LEih_vw_ID == lHeaderTemplate.LEvw_ID);
            }
            // Entries still holding the system colour code Int32.MinValue + 8 in LEih_d03 get 0,
            // writing into the shared TemplateData objects, so every later caller sees the
            // replaced value. Entries from the default template are changed the same way.
            lHeaderTemplateInhalt.Where(s => s.LEih_d03 == Int32.MinValue + 8)
                .ToList()
                .ForEach(s => s.LEih_d03 = 0);
            // Entries still holding the system colour code Int32.MinValue + 5 in LEih_d04 get
            // 0xFFFFFF (16777215). ToList is needed because LEih_d04 changes inside the Where
            // filter.
            lHeaderTemplateInhalt.Where(s => s.LEih_d04 == Int32.MinValue + 5)
                .ToList()
                .ForEach(s => s.LEih_d04 = 0xFFFFFF);
            // The header pair is always the last element of each group's list.
            lGridTemplates.Add(new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(lHeaderTemplate, lHeaderTemplateInhalt));

            //Add templates to dictionary 
            lBackDictionary.Add(lTemplateId, lGridTemplates);
            // A new list is needed for each key, because the dictionary keeps a reference to the
            // old one.
            lGridTemplates = new List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>();
        }
        return lBackDictionary;
    }
    public static IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> GetParticipantTemplate(int aTemplateId)
    {
        // An id of 0, or a template whose first entry has LEvw_i02 == -1, gives three pairs in the
        // order data grid, content header, header.
        bool lUseRMTVerteiller = false;
        IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> lBackList = null;
        if (aTemplateId == 0)
        {
            lUseRMTVerteiller = true;
        }
        else
        {
            // This rebuilds the full participant dictionary on every call and keeps only the group
            // whose key matches. That group is the data grid row templates followed by the header
            // template that was added last. An unknown aTemplateId gives null, as for chapters.
            lBackList = TemplateManager.GetAllParticipantTemplates()
            .FirstOrDefault(s => s.Key == aTemplateId).Value;

            if (lBackList != null)
            {
                // First() cannot fail, because every group holds at least its header template.
                if (lBackList.First().Item1.LEvw_i02 == -1) lUseRMTVerteiller = true;
            }
        }
        if (lUseRMTVerteiller)
        {
            Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>> lDataGridPair = new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(TemplateManager.DefaultContentTemplateTeilnehmerverteiler, TemplateManager.DefaultContentTemplateInhaltTeilnehmerverteiler);
            Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>> lContentHeaderPair = new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(TemplateManager.DefaultContentHeaderTemplateTeilnehmerverteiler, TemplateManager.DefaultContentHeaderTemplateInhaltTeilnehmerverteiler);
            Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>> lHeaderPair = new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(TemplateManager.DefaultHeaderTemplateTeilnehmerverteiler,new List<BBLEih_Inhalt_Model> { TemplateManager.DefaultHeaderTemplateInhaltTeilnehmerVerteiler});

            lBackList = new List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>{lDataGridPair, lContentHeaderPair, lHeaderPair};            
        }
        return lBackList;
    }
     
    public static Dictionary<int, Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> GetAllChapterTemplates()
    {
        Dictionary<int, Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> lBackDictionary = new Dictionary<int, Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>();

        //Get Data grid templates
        var lDataGridTemplateIds = TemplateData.Templates.Where(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 2 && s.LEvw_Zuo3 == 1 && s.LEvw_ID.HasValue).Select(s => s.LEvw_ID.Value).Distinct();
        foreach (var lTemplateId in lDataGridTemplateIds)
        {
            // With duplicate IDs only the first matching record is used. Its column entries must
            // also match Zuo1/2/3 = 2/2/1.
            var lTemplate = TemplateData.Templates.FirstOrDefault(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 2 && s.LEvw_Zuo3 == 1 && s.LEvw_ID == lTemplateId);
            IEnumerable<BBLEih_Inhalt_Model> lTemplateInhalt = TemplateData.TemplateInhalt.Where(s => s.LEih_vw_ID == lTemplateId &&
                                                                                                      s.LEih_Zuo1 == 2 &&
                                                                                                      s.LEih_Zuo2 == 2 &&
                                                                                                      s.LEih_Zuo3 == 1
            );

            // Entries holding Int32.MinValue + 8 in LEih_d03 are set to 0 in the shared
            // TemplateData entries, so a second call finds nothing left to replace.
            lTemplateInhalt.Where(s => s.LEih_d03 == Int32.MinValue + 8)
                .ToList()
                .ForEach(s => s.LEih_d03 = 0);
            lTemplateInhalt.Where(s => s.LEih_d04 == Int32.MinValue + 5)
                .ToList()
                .ForEach(s => s.LEih_d04 = 0xFFFFFF);

            lBackDictionary.Add(lTemplateId, new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(lTemplate, lTemplateInhalt));
        }
        return lBackDictionary;
    }

    public static Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>> GetChapterTemplate(int aTemplateId)
    {
        bool lUseRMTKapitel = false;
        Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>> lBackPair = null;
        if (aTemplateId == 0)
        {
            lUseRMTKapitel = true;
        }
        else
        {
            // FirstOrDefault on a dictionary with no match gives a default KeyValuePair, whose
            // Value is null. An unknown id therefore returns null, not the default chapter
            // template.
            lBackPair = TemplateManager.GetAllChapterTemplates().FirstOrDefault(s => s.Key == aTemplateId).Value;
            if (lBackPair != null)
            {
                // LEvw_i02 == -1 marks a template that should be replaced by the built-in default
                // chapter template.
                if (lBackPair.Item1.LEvw_i02 == -1) lUseRMTKapitel = true;
            }
        }
        if (lUseRMTKapitel)
        {
            lBackPair = new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(TemplateManager.DefaultTemplateKapitel, TemplateManager.DefaultTemplateInhaltKapitel);            
        }
        return lBackPair;
    }
}
