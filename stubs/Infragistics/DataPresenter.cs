// Stand-in for the Infragistics.Windows.DataPresenter grid the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    public enum GroupByAreaLocation { AboveDataArea, None }
    public enum SummaryUIType { SingleSelectForNumericsOnly }
    [Flags] public enum SummaryDisplayAreas { None = 0, TopFixed = 1, DataRecordsOnly = 2 }
    public enum DataRecordSizingMode { Default, SizedToContentAndIndividuallySizable }

    /// <summary>A data grid over a DataSource; its records wrap the source items and its fields the source columns.</summary>
    public class XamDataGrid : DataGrid
    {
        private IEnumerable dataSource;
        private FieldSettings fieldSettings;
        private readonly Dictionary<object, DataRecord> records = new Dictionary<object, DataRecord>();

        public XamDataGrid()
        {
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            FieldLayouts = new FieldLayoutCollection();
            FieldSettings = new FieldSettings();
            FieldLayoutSettings = new FieldLayoutSettings();
        }

        public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized;
        public event EventHandler<InitializeRecordEventArgs> InitializeRecord;
        public event EventHandler<RecordUpdatedEventArgs> RecordUpdated;

        public FieldLayoutCollection FieldLayouts { get; private set; }
        public FieldSettings FieldSettings
        {
            get { return fieldSettings; }
            set
            {
                if (fieldSettings != null) fieldSettings.Changed -= ApplyFields;
                fieldSettings = value;
                fieldSettings.Changed += ApplyFields;
                ApplyFields();
            }
        }
        public FieldLayoutSettings FieldLayoutSettings { get; set; }
        /// <summary>
        /// Stored only: this grid shows no group-by area and its Records hold no GroupByRecord,
        /// unlike the Infragistics grid, which can group records under a group-by area.
        /// </summary>
        public GroupByAreaLocation GroupByAreaLocation { get; set; }

        /// <summary>True: the columns share the grid's width; otherwise each takes its own.</summary>
        public bool? AutoFit
        {
            get { return ColumnWidth.IsStar; }
            set { ColumnWidth = value == true ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto; }
        }
        /// <summary>
        /// Stored only: no theme is applied, unlike the Infragistics grid, which restyles itself by
        /// theme name.
        /// </summary>
        public string Theme { get; set; }

        /// <summary>Setting the source shows its items and, on first use, builds the field layout from its columns.</summary>
        public IEnumerable DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                records.Clear();
                DataView view = value as DataView;
                // Fields are built only from a DataView and only while no layout exists, so a
                // later source keeps the first fields; the Infragistics grid builds layouts for
                // other item types too.
                if (view != null && FieldLayouts.Count == 0)
                {
                    FieldLayout layout = new FieldLayout(this);
                    foreach (DataColumn c in view.Table.Columns) layout.Fields.Add(new Field(c.ColumnName));
                    FieldLayouts.Add(layout);
                    FieldLayoutInitialized?.Invoke(this, new FieldLayoutInitializedEventArgs(layout));
                }
                ItemsSource = value;
                SyncRecords();
            }
        }

        /// <summary>One data record per item of the source, in source order.</summary>
        public RecordCollection Records
        {
            get { return SyncRecords(); }
        }

        private RecordCollection SyncRecords()
        {
            RecordCollection list = new RecordCollection();
            if (dataSource == null) return list;
            foreach (object item in dataSource)
            {
                DataRecord r;
                if (!records.TryGetValue(item, out r))
                {
                    r = new DataRecord(item);
                    records[item] = r;
                    InitializeRecord?.Invoke(this, new InitializeRecordEventArgs(r));
                }
                list.Add(r);
            }
            return list;
        }

        public Record ActiveRecord
        {
            get { return SelectedItem == null ? null : Records.FirstOrDefault(r => ((DataRecord)r).DataItem == SelectedItem); }
            set { SelectedItem = value is DataRecord ? ((DataRecord)value).DataItem : null; }
        }

        public new SelectedItemsHolder SelectedItems
        {
            get
            {
                IList selected = base.SelectedItems;
                SelectedItemsHolder holder = new SelectedItemsHolder();
                foreach (DataRecord r in Records) if (selected.Contains(r.DataItem)) holder.Records.Add(r);
                return holder;
            }
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            Field f = FieldLayouts.Count > 0 ? FieldLayouts[0].Fields.FirstOrDefault(x => x.Name == e.PropertyName) : null;
            if (f != null)
            {
                DataGridTextColumn text = e.Column as DataGridTextColumn;
                if (text != null) e.Column = new FieldColumn(f) { Binding = text.Binding, Header = text.Header };
                f.Column = e.Column;
                f.Apply();
            }
        }

        protected override void OnAutoGeneratedColumns(EventArgs e)
        {
            base.OnAutoGeneratedColumns(e);
            ApplyFields();
        }

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            DataRecord r;
            if (e.EditAction == DataGridEditAction.Commit && !e.Cancel && records.TryGetValue(e.Row.Item, out r))
                Dispatcher.BeginInvoke(new Action(() => RecordUpdated?.Invoke(this, new RecordUpdatedEventArgs(r))));
        }

        private void ApplyFields()
        {
            foreach (FieldLayout l in FieldLayouts) foreach (Field f in l.Fields) f.Apply();
        }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
    }

    public class FieldLayout
    {
        internal FieldLayout(XamDataGrid grid)
        {
            Fields = new FieldCollection(grid);
        }

        public FieldCollection Fields { get; private set; }
        /// <summary>
        /// Stored only: this grid computes and shows no totals, unlike the Infragistics grid.
        /// </summary>
        public Collection<SummaryDefinition> SummaryDefinitions { get; } = new Collection<SummaryDefinition>();
    }

    /// <summary>A total the grid shows for a field.</summary>
    public class SummaryDefinition
    {
        public string SourceFieldName { get; set; }
        public SummaryCalculator Calculator { get; set; }
    }

    public class SummaryCalculator
    {
        public static readonly SummaryCalculator Sum = new SummaryCalculator();
    }

    public class FieldCollection : Collection<Field>
    {
        private readonly XamDataGrid grid;

        internal FieldCollection(XamDataGrid grid)
        {
            this.grid = grid;
        }

        public Field this[string name]
        {
            get { return this.First(f => f.Name == name); }
        }

        protected override void InsertItem(int index, Field item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A column of the grid; its label, visibility and settings go to the shown column.</summary>
    public class Field
    {
        private string label;
        private Visibility visibility = Visibility.Visible;
        private FieldLength width;
        private FieldSettings settings;
        private FieldPosition position;

        internal Field(string name)
        {
            Name = name;
            Settings = new FieldSettings();
        }

        internal XamDataGrid Grid { get; set; }
        internal DataGridColumn Column { get; set; }

        public string Name { get; private set; }

        public FieldSettings Settings
        {
            get { return settings; }
            set
            {
                if (settings != null) settings.Changed -= Apply;
                settings = value;
                settings.Changed += Apply;
                Apply();
            }
        }

        public FieldPosition ActualPosition
        {
            get { return position; }
            set { position = value; Apply(); }
        }

        public object Label
        {
            get { return label ?? Name; }
            // Kept as text, so a label that is not text shows its ToString, whereas the
            // Infragistics field shows any object as label content.
            set { label = Convert.ToString(value); Apply(); }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            set { visibility = value; Apply(); }
        }

        public FieldLength Width
        {
            get { return width; }
            set { width = value; Apply(); }
        }

        internal void Apply()
        {
            if (Column == null) return;
            Column.Header = Label;
            Column.Visibility = visibility;
            FieldLength w = Settings.Width ?? width;
            if (w.Value > 0) Column.Width = w.Value;
            if (Settings.CellMinWidth > 0) Column.MinWidth = Settings.CellMinWidth;
            if (Settings.CellMaxWidth > 0) Column.MaxWidth = Settings.CellMaxWidth;
            bool? edit = Settings.AllowEdit ?? (Grid == null ? null : Grid.FieldSettings.AllowEdit);
            Column.IsReadOnly = edit == false;
            Setter format = Settings.EditorStyle == null ? null : Settings.EditorStyle.Setters.OfType<Setter>().FirstOrDefault(x => x.Property == XamNumericEditor.FormatProperty);
            DataGridBoundColumn bound = Column as DataGridBoundColumn;
            // Only the XamNumericEditor Format setter of an editor style is used, as a string
            // format on a new binding; other setters have no effect, unlike the Infragistics grid,
            // which hosts the styled editor in the cell.
            if (format != null && bound != null) bound.Binding = new Binding(Name) { StringFormat = "{0:" + format.Value + "}" };
            if (position != null && Grid.Columns.Contains(Column) && position.Column < Grid.Columns.Count)
                Column.DisplayIndex = position.Column;
        }
    }

    public class FieldSettings
    {
        private bool? allowEdit;
        private FieldLength? width;
        private Style editorStyle;

        internal event Action Changed;

        public bool? AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; Changed?.Invoke(); }
        }

        public FieldLength? Width
        {
            get { return width; }
            set { width = value; Changed?.Invoke(); }
        }

        /// <summary>
        /// Of these settings the grid reads only CellMinWidth and CellMaxWidth; the label, height
        /// and summary settings are stored with no effect, unlike the Infragistics grid.
        /// </summary>
        public TextWrapping? LabelTextWrapping { get; set; }
        public Style LabelPresenterStyle { get; set; }
        public Style EditorStyle
        {
            get { return editorStyle; }
            set { editorStyle = value; Changed?.Invoke(); }
        }
        public double CellHeight { get; set; }
        public double CellMinWidth { get; set; }
        public double CellMaxWidth { get; set; }
        public double LabelMinWidth { get; set; }
        public double LabelMaxWidth { get; set; }
        public bool? AllowSummaries { get; set; }
        public SummaryUIType SummaryUIType { get; set; }
        public SummaryDisplayAreas SummaryDisplayArea { get; set; }
    }

    public class FieldLayoutSettings
    {
        /// <summary>
        /// Never read: the constructor always turns off adding and deleting rows, unlike the
        /// Infragistics grid, where AllowAddNew and AllowDelete enable them.
        /// </summary>
        public bool? AutoGenerateFields { get; set; }
        public bool? AllowAddNew { get; set; }
        public bool? AllowDelete { get; set; }
        public DataRecordSizingMode DataRecordSizingMode { get; set; }
    }

    public class FieldPosition
    {
        /// <summary>Only the column is kept: the grid shows one row per record.</summary>
        public FieldPosition(int column, int row, int columnSpan, int rowSpan)
        {
            Column = column;
        }

        public int Column { get; private set; }
    }

    public struct FieldLength
    {
        public FieldLength(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    public class Record
    {
        public string Description { get; set; }
    }

    public class DataRecord : Record
    {
        public DataRecord(object dataItem)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; private set; }
    }

    public class GroupByRecord : Record
    {
        public object Value { get; set; }
    }

    public class RecordCollection : List<Record>
    {
    }

    public class SelectedItemsHolder
    {
        public SelectedRecordCollection Records { get; } = new SelectedRecordCollection();
    }

    public class SelectedRecordCollection : List<Record>
    {
    }

    /// <summary>A text column whose cells are CellValuePresenters of its field.</summary>
    internal class FieldColumn : DataGridTextColumn
    {
        private readonly Field field;

        internal FieldColumn(Field field)
        {
            this.field = field;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return new CellValuePresenter(field, dataItem) { Content = base.GenerateElement(cell, dataItem) };
        }
    }

    /// <summary>The element that shows the value of one field of one record.</summary>
    public class CellValuePresenter : ContentControl
    {
        private readonly object dataItem;

        internal CellValuePresenter(Field field, object dataItem)
        {
            Field = field;
            this.dataItem = dataItem;
        }

        public Field Field { get; private set; }

        public object Value
        {
            // Only DataRowView items give a value and any other item gives null, unlike the
            // Infragistics presenter, which gives the field value of every record.
            get { DataRowView r = dataItem as DataRowView; return r == null ? null : r[Field.Name]; }
        }
    }

    /// <summary>Presents a field's label; LabelHighlight is the brush shown under it.</summary>
    public class LabelPresenter : ContentControl
    {
        public static readonly DependencyProperty LabelHighlightProperty = DependencyProperty.Register("LabelHighlight", typeof(Brush), typeof(LabelPresenter));
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class FieldLayoutInitializedEventArgs : EventArgs
    {
        public FieldLayoutInitializedEventArgs(FieldLayout fieldLayout) { FieldLayout = fieldLayout; }
        public FieldLayout FieldLayout { get; private set; }
    }

    public class InitializeRecordEventArgs : EventArgs
    {
        public InitializeRecordEventArgs(Record record) { Record = record; }
        public Record Record { get; private set; }
    }

    public class RecordUpdatedEventArgs : EventArgs
    {
        public RecordUpdatedEventArgs(Record record) { Record = record; }
        public Record Record { get; private set; }
    }
}

namespace Infragistics.Windows.Themes
{
    /// <summary>The default styles of a data presenter theme named by its locator.</summary>
    public static class DataPresenterResourceSet<T>
    {
        /// <summary>
        /// One empty style whatever the locator, whereas an Infragistics resource set gives its
        /// theme's label presenter style.
        /// </summary>
        public static readonly Style LabelPresenter = new Style(typeof(Infragistics.Windows.DataPresenter.LabelPresenter));
    }

    public static class DataPresenterOffice2k7Blue
    {
        public class Locator { }
    }
}
