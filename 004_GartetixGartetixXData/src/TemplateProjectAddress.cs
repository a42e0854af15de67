/*
 * Wraps a project, or the lack of one, together with a filter string for address-book templates.
 * The filter is stored as given, with null turned into an empty string.
 */
using System.Text;
using Gartetix.GartetixX.Localization;

namespace Gartetix.GartetixX.Data
{
    public class TemplateProjectAddress
    {
        private Project _project;
        private string _filter = string.Empty;

        public TemplateProjectAddress(Project aProject, string aFilter)
        {
            _project = aProject;
            _filter = (aFilter == null) ? string.Empty : aFilter;
        }

        public TemplateProjectAddress(string aFilter)
        {
            // This placeholder project has empty short and long names, so _project is never null
            // here and Addressbook reports the project address book. Only a null aProject passed
            // to the other constructor gives the central one.
            _project = new Project() { ProjectShort = string.Empty, ProjectLong = string.Empty };
            _filter = (aFilter == null) ? string.Empty : aFilter;
        }

        public string Addressbook
        {
            get
            {
                // The label depends only on whether a project is held. Example: new
                // TemplateProjectAddress(null, "x") gives the "CentralAddressbook" resource.
                string strResultAddressbook = (_project == null) ? ProLocalization.resMan.GetString("CentralAddressbook") : ProLocalization.resMan.GetString("ProjectAddressBook");
                return strResultAddressbook;
            }
        }
        public string ProjectShort
        {
            get
            {
                string strResultProjectShort = (_project == null) ? string.Empty : _project.ProjectShort;
                return strResultProjectShort;
            }
        }

        public string ProjectLong
        {
            get
            {
                string strResultProjectLong = (_project == null) ? string.Empty : _project.ProjectLong;
                return strResultProjectLong;
            }
        }
        
        public string ProjectComplete
        {
            get
            {
                string strResultProjectComplete = (_project == null) ? string.Empty: _project.ProjectComplete;
                return strResultProjectComplete;
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
        }



    }
}
