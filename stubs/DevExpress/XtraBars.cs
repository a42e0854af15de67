// Stands in for DevExpress.XtraBars and DevExpress.XtraBars.Ribbon (bar items, popup container, ribbon), which NuGet
// does not serve. Plain controls that hold what the code sets; the ribbon shows the items of its visible pages and
// groups on a ToolStrip. Only the members that the code base calls are here.
namespace DevExpress.XtraBars
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Repository;

    /// <summary>
    /// This class carries no properties here. DevExpress's ItemClickEventArgs gives the clicked
    /// Item and Link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        string _caption, _name;
        bool _enabled = true;
        ToolStripItem _toolItem;

        public event ItemClickEventHandler ItemClick;

        public string Name
        {
            get { return _name; }
            set { _name = value; UpdateToolItem(); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; UpdateToolItem(); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; UpdateToolItem(); }
        }

        public void PerformClick()
        {
            if (Enabled)
                OnClick();
        }

        protected virtual void OnClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }

        /// <summary>The item as the ribbon shows it.</summary>
        internal ToolStripItem ToolItem
        {
            get
            {
                if (_toolItem == null)
                {
                    _toolItem = CreateToolItem();
                    UpdateToolItem();
                }
                return _toolItem;
            }
        }

        /// <summary>The shown item, or null while the ribbon has not asked for it.</summary>
        protected ToolStripItem CreatedToolItem { get { return _toolItem; } }

        protected virtual ToolStripItem CreateToolItem()
        {
            var button = new ToolStripButton();
            button.Click += (s, e) => PerformClick();
            return button;
        }

        protected virtual void UpdateToolItem()
        {
            if (_toolItem == null)
                return;
            _toolItem.Name = Name;
            _toolItem.Text = Caption;
            _toolItem.Enabled = Enabled;
        }
    }

    public class BarButtonItem : BarItem
    {
        /// <summary>Shown under the item when it is clicked.</summary>
        public PopupControlContainer DropDownControl { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (DropDownControl != null && ToolItem.Owner != null)
                DropDownControl.ShowPopup(ToolItem.Owner.PointToScreen(new Point(ToolItem.Bounds.Left, ToolItem.Bounds.Bottom)));
        }
    }

    public class BarCheckItem : BarItem
    {
        bool _checked;

        public event ItemClickEventHandler CheckedChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                UpdateToolItem();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs());
            }
        }

        protected override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }

        protected override void UpdateToolItem()
        {
            base.UpdateToolItem();
            if (CreatedToolItem is ToolStripButton button)
                button.Checked = Checked;
        }
    }

    /// <summary>
    /// Here the shown item is always a drop-down list of the Edit's items, whatever the repository
    /// item. DevExpress shows the editor that the RepositoryItem defines, such as a text box.
    /// </summary>
    public class BarEditItem : BarItem
    {
        object _editValue;
        RepositoryItem _edit;
        bool _filling;

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return _editValue; }
            set
            {
                if (Equals(_editValue, value))
                    return;
                _editValue = value;
                UpdateToolItem();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public RepositoryItem Edit
        {
            get { return _edit; }
            set
            {
                if (_edit != null)
                    _edit.PropertiesChanged -= Edit_PropertiesChanged;
                _edit = value;
                if (_edit != null)
                    _edit.PropertiesChanged += Edit_PropertiesChanged;
                UpdateToolItem();
            }
        }

        void Edit_PropertiesChanged(object sender, EventArgs e)
        {
            UpdateToolItem();
        }

        /// <summary>A choice of the user: the editor's EditValueChanging handlers may cancel it.</summary>
        void ChangeEditValueByUser(object value)
        {
            if (Edit == null || Edit.RaiseEditValueChanging(value))
                EditValue = value;
            else
                UpdateToolItem();
        }

        class Choice
        {
            public object Value;
            public string Display;
            public override string ToString() { return Display; }
        }

        protected override ToolStripItem CreateToolItem()
        {
            var box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            box.SelectedIndexChanged += (s, e) =>
            {
                if (!_filling && box.SelectedItem is Choice choice)
                    ChangeEditValueByUser(choice.Value);
            };
            return box;
        }

        protected override void UpdateToolItem()
        {
            base.UpdateToolItem();
            if (!(CreatedToolItem is ToolStripComboBox box))
                return;
            _filling = true;
            box.Items.Clear();
            var choices = Edit == null ? Enumerable.Empty<Choice>() : Edit.GetItems().Select(i => new Choice { Value = i.Key, Display = i.Value });
            box.Items.AddRange(choices.ToArray());
            if (Edit == null && EditValue != null)
                box.Items.Add(new Choice { Value = EditValue, Display = EditValue.ToString() });
            box.SelectedItem = box.Items.Cast<Choice>().FirstOrDefault(c => Equals(c.Value, EditValue));
            _filling = false;
        }
    }

    /// <summary>
    /// This collection holds the BarItems themselves, and Add returns nothing. In DevExpress,
    /// ItemLinks holds BarItemLink objects and Add returns the new link. Only insertion raises
    /// Changed here, so removing an item does not lay the ribbon out again.
    /// </summary>
    public class BarItemLinkCollection : System.Collections.ObjectModel.Collection<BarItem>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A panel that a drop-down button shows over its parent.</summary>
    public class PopupControlContainer : Panel
    {
        public PopupControlContainer()
        {
            Visible = false;
            BorderStyle = BorderStyle.FixedSingle;
        }

        public event EventHandler Popup;
        public event EventHandler CloseUp;

        /// <summary>
        /// The panel is moved and shown inside its own parent, and it keeps its old location when
        /// it has no parent. DevExpress shows the container in a separate popup window at the
        /// screen point.
        /// </summary>
        public void ShowPopup(Point screenPoint)
        {
            if (Parent != null)
                Location = Parent.PointToClient(screenPoint);
            Visible = true;
            BringToFront();
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void HidePopup()
        {
            if (!Visible)
                return;
            Visible = false;
            CloseUp?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RibbonPageGroup : Component
    {
        bool _visible = true;

        public RibbonPageGroup()
        {
            ItemLinks.Changed += (s, e) => Page?.Ribbon?.LayoutItems();
        }

        public string Text { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        internal RibbonPage Page { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Page?.Ribbon?.LayoutItems(); }
        }
    }

    public class RibbonPage : Component
    {
        bool _visible = true;

        public RibbonPage()
        {
            Groups = new RibbonPageGroupCollection(this);
        }

        public string Text { get; set; }
        public RibbonPageGroupCollection Groups { get; }
        internal RibbonControl Ribbon { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Ribbon?.LayoutItems(); }
        }
    }

    public class RibbonPageGroupCollection : System.Collections.ObjectModel.Collection<RibbonPageGroup>
    {
        readonly RibbonPage _page;
        internal RibbonPageGroupCollection(RibbonPage page) { _page = page; }

        protected override void InsertItem(int index, RibbonPageGroup item)
        {
            base.InsertItem(index, item);
            item.Page = _page;
            _page.Ribbon?.LayoutItems();
        }
    }

    public class RibbonPageCollection : System.Collections.ObjectModel.Collection<RibbonPage>
    {
        readonly RibbonControl _ribbon;
        internal RibbonPageCollection(RibbonControl ribbon) { _ribbon = ribbon; }

        protected override void InsertItem(int index, RibbonPage item)
        {
            base.InsertItem(index, item);
            item.Ribbon = _ribbon;
            _ribbon.LayoutItems();
        }
    }

    /// <summary>Shows the items of the visible groups of the visible pages in a row; minimized, only the page names.</summary>
    public class RibbonControl : Control
    {
        readonly ToolStrip _strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };
        bool _minimized;

        public RibbonControl()
        {
            Pages = new RibbonPageCollection(this);
            Dock = DockStyle.Top;
            Height = _strip.Height;
            Controls.Add(_strip);
        }

        public RibbonPageCollection Pages { get; }

        public bool Minimized
        {
            get { return _minimized; }
            set { _minimized = value; LayoutItems(); }
        }

        /// <summary>
        /// Every change rebuilds one flat ToolStrip row, with separators between groups. DevExpress
        /// shows a tab per page and the selected page's groups.
        /// </summary>
        internal void LayoutItems()
        {
            _strip.Items.Clear();
            foreach (RibbonPage page in Pages)
            {
                if (!page.Visible)
                    continue;
                if (Minimized)
                {
                    _strip.Items.Add(new ToolStripLabel(page.Text));
                    continue;
                }
                foreach (RibbonPageGroup group in page.Groups)
                {
                    if (!group.Visible)
                        continue;
                    if (_strip.Items.Count > 0)
                        _strip.Items.Add(new ToolStripSeparator());
                    foreach (BarItem item in group.ItemLinks)
                        _strip.Items.Add(item.ToolItem);
                }
            }
        }
    }
}
