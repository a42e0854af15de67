// Stands in for DevExpress.XtraEditors (XtraUserControl, look-up columns, repository items, popup forms), which
// NuGet does not serve. Plain classes that hold what the code sets. Only the members that the code base calls are here.
namespace DevExpress.XtraEditors
{
    public class XtraUserControl : System.Windows.Forms.UserControl
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    using System.ComponentModel;

    public class LookUpColumnInfo
    {
        /// <summary>The bar item's box shows the editor's DisplayMember, not columns: field and caption are not kept.</summary>
        public LookUpColumnInfo(string fieldName, string caption)
        {
        }
    }

    public class LookUpColumnInfoCollection : System.Collections.ObjectModel.Collection<LookUpColumnInfo>
    {
    }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItem : Component
    {
        int _updating;

        public event ChangingEventHandler EditValueChanging;

        /// <summary>Raised when the data source or its members change outside BeginUpdate/EndUpdate, and at EndUpdate.</summary>
        internal event System.EventHandler PropertiesChanged;

        public void BeginUpdate() { _updating++; }

        public void EndUpdate()
        {
            if (--_updating == 0)
                OnPropertiesChanged();
        }

        protected void OnPropertiesChanged()
        {
            if (_updating == 0)
                PropertiesChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>Asks the EditValueChanging handlers; false when one of them cancels.</summary>
        internal bool RaiseEditValueChanging(object newValue)
        {
            var args = new ChangingEventArgs(newValue);
            EditValueChanging?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>The (value, display text) pairs an editor offers; none for a plain item.</summary>
        internal virtual IEnumerable<KeyValuePair<object, string>> GetItems() { yield break; }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItem
    {
        object _dataSource;

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; OnPropertiesChanged(); }
        }

        string _valueMember, _displayMember;

        public string ValueMember
        {
            get { return _valueMember; }
            set { _valueMember = value; OnPropertiesChanged(); }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
            set { _displayMember = value; OnPropertiesChanged(); }
        }

        /// <summary>Reads ValueMember and DisplayMember (the value when no display member is set) of every row by reflection.</summary>
        internal override IEnumerable<KeyValuePair<object, string>> GetItems()
        {
            if (DataSource is IEnumerable rows)
            {
                foreach (object row in rows)
                {
                    object value = string.IsNullOrEmpty(ValueMember) ? row : row.GetType().GetProperty(ValueMember)?.GetValue(row);
                    object display = string.IsNullOrEmpty(DisplayMember) ? value : row.GetType().GetProperty(DisplayMember)?.GetValue(row);
                    yield return new KeyValuePair<object, string>(value, display?.ToString());
                }
            }
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public string KeyMember { get; set; }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
    }
}

namespace DevExpress.XtraEditors.Popup
{
    using System.Windows.Forms;

    // The drop-down forms of the editors; the code only tests for these types among the open forms.
    public class PopupLookUpEditForm : Form { }
    public class PopupGridLookUpEditForm : Form { }
    public class PopupDateEditForm : Form { }
    public class VistaPopupDateEditForm : PopupDateEditForm { }
    public class ComboBoxPopupListBoxForm : Form { }
    public class PopupColorPickEditForm : Form { }
    public class PopupImageComboBoxEditListBoxForm : Form { }
}
