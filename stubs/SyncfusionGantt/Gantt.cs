// Stand-in for the Syncfusion.Windows.Controls.Gantt control the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Syncfusion.Windows.Controls.Grid;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.Gantt")]

namespace Syncfusion.Windows.Controls.Gantt
{
    public enum TimeUnit { Days, Weeks, Months, Quarters, Years }

    public interface IGanttTask
    {
        int TaskId { get; set; }
        string TaskName { get; set; }
        DateTime StartDate { get; set; }
        DateTime FinishDate { get; set; }
        ObservableCollection<IGanttTask> Child { get; set; }
    }

    public class Predecessor
    {
    }

    public class Resource
    {
    }

    public class GanttScheduleRowInfo
    {
        public TimeUnit TimeUnit { get; set; }
        public double CellsPerUnit { get; set; }
        public double PixelsPerUnit { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
    }

    /// <summary>Shows its tasks in a tree grid over the StartTime..EndTime span.</summary>
    public class GanttControl : ContentControl
    {
        public GanttControl()
        {
            GanttGrid = new GridTreeControl();
            Content = GanttGrid;
        }

        public GridTreeControl GanttGrid { get; private set; }
        /// <summary>
        /// StartTime and EndTime are only stored in this stub and no chart is drawn. Syncfusion's
        /// GanttControl draws its schedule chart across this span beside the grid.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public IEnumerable ItemsSource
        {
            get { return GanttGrid.ItemsSource; }
            set { GanttGrid.ItemsSource = value; }
        }
    }
}

namespace Syncfusion.Windows.Controls.Gantt.Schedule
{
    public class ScheduleCell
    {
        public DateTime CellDate { get; set; }
        public TimeUnit CellTimeUnit { get; set; }
        public object Content { get; set; }
        public object CellToolTip { get; set; }
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
    }

    public class ScheduleCellCreatedEventArgs : EventArgs
    {
        public ScheduleCell CurrentCell { get; set; }
    }
}

namespace Syncfusion.Windows.Controls.Grid
{
    /// <summary>A list with one column per GridTreeColumn, bound to the column's MappingName.</summary>
    public class GridTreeControl : ListView
    {
        /// <summary>
        /// This stub shows items as a flat ListView. Syncfusion's tree grid also lets each node
        /// expand to show its children.
        /// </summary>
        public GridTreeControl()
        {
            Columns = new ObservableCollection<GridTreeColumn>();
            InternalGrid = new GridTreeInternalGrid(this);
            SelectionMode = SelectionMode.Extended;
        }

        public ObservableCollection<GridTreeColumn> Columns { get; private set; }
        public GridTreeInternalGrid InternalGrid { get; private set; }

        /// <summary>
        /// This is stored but never applied to the list in this stub. Syncfusion's grid refuses
        /// cell edits while it is set.
        /// </summary>
        public bool ReadOnly { get; set; }

        public GridSelectedTreeNodes SelectedNodes
        {
            get { return new GridSelectedTreeNodes(this); }
        }
    }

    public class GridTreeInternalGrid
    {
        private readonly GridTreeControl owner;

        internal GridTreeInternalGrid(GridTreeControl owner)
        {
            this.owner = owner;
        }

        /// <summary>Rebuilds the shown columns from the owner's Columns.</summary>
        public void PopulateGridNodes(bool reset)
        {
            GridView view = new GridView();
            foreach (GridTreeColumn c in owner.Columns)
                view.Columns.Add(new GridViewColumn { Header = c.HeaderText, DisplayMemberBinding = new System.Windows.Data.Binding(c.MappingName), Width = c.Width });
            owner.View = view;
        }

        public void InvalidateCells()
        {
            owner.Items.Refresh();
        }
    }

    public class GridTreeColumn
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public double Width { get; set; } = double.NaN;
    }

    public class GridTreeNode
    {
        internal GridTreeNode(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }

    /// <summary>The selected rows of a tree grid; clearing it clears the selection.</summary>
    public class GridSelectedTreeNodes
    {
        private readonly GridTreeControl owner;

        internal GridSelectedTreeNodes(GridTreeControl owner)
        {
            this.owner = owner;
        }

        public int Count { get { return owner.SelectedItems.Count; } }

        public GridTreeNode this[int index] { get { return new GridTreeNode(owner.SelectedItems[index]); } }

        public void Clear()
        {
            owner.SelectedItems.Clear();
        }
    }
}
