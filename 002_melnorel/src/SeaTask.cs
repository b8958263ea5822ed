/*
 * Holds one task for a Syncfusion Gantt control. It implements IGanttTask so the chart can read
 * and write schedule, cost, progress and hierarchy values. It also adds eight free-form strings, a
 * DataRow and a milestone flag. Every member is a plain auto-property with no checks or derived
 * values, so the code that fills the object must keep dates, duration and costs consistent.
 */
using System;
using System.ComponentModel;
using System.Data;
using Syncfusion.Windows.Controls.Gantt;
using System.Collections.ObjectModel;

namespace melnorel
{
    public class SeaTask : IGanttTask, INotifyPropertyChanged
    {
        #region parameters
        public double ActualCost
        {
            get;
            set;
        }

        public double Baseline
        {
            get;
            set;
        }

        public double BaselineCost
        {
            get;
            set;
        }

        public System.DateTime BaselineFinish
        {
            get;
            set;
        }

        public System.DateTime BaselineStart
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as null, as do Predecessor and Resources, so a collection must be assigned before
        /// items can be added.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Syncfusion.Windows.Controls.Gantt.IGanttTask> Child
        {
            get;
            set;
        }


        public double Cost
        {
            get;
            set;
        }

        /// <summary>
        /// Stored apart from StartDate and FinishDate. A task running from day 1 to day 4 keeps
        /// whatever Duration was assigned, not three days, unless that is set explicitly.
        /// </summary>
        public System.TimeSpan Duration
        {
            get;
            set;
        }

        public System.DateTime FinishDate
        {
            get;
            set;
        }

        public double FixedCost
        {
            get;
            set;
        }

        public bool IsActive
        {
            get;
            set;
        }

        public bool IsSummaryRow
        {
            get;
            set;
        }

        /// <summary>
        /// This class does not keep it in step with Child, so a parent and its Child list must be
        /// set separately.
        /// </summary>
        public Syncfusion.Windows.Controls.Gantt.IGanttTask ParentNode
        {
            get;
            set;
        }

        public System.Collections.ObjectModel.ObservableCollection<Syncfusion.Windows.Controls.Gantt.Predecessor> Predecessor
        {
            get;
            set;
        }

        public double Progress
        {
            get;
            set;
        }

        public double RemainingCost
        {
            get;
            set;
        }
        public System.Collections.ObjectModel.ObservableCollection<Syncfusion.Windows.Controls.Gantt.Resource> Resources
        {
            get;
            set;
        }

        public System.DateTime StartDate
        {
            get;
            set;
        }

        public int TaskId
        {
            get;
            set;
        }

        public string TaskName
        {
            get;
            set;
        }

        public double TotalCost
        {
            get;
            set;
        }

        public double Variance
        {
            get;
            set;
        }

        /// <summary>
        /// These eight strings are outside IGanttTask and stay null until set.
        /// </summary>
        public string Fase { get; set; }
        public string Act { get; set;}
        public string Output { get; set; }
        public string Cons { get; set; }
        public string Forn { get; set; }
        public string Red { get; set; }
        public string Val { get; set; }
        public string Ver { get; set; }

        /// <summary>
        /// Holds a DataRow beside the task, and nothing here copies values between the row and the
        /// properties.
        /// </summary>
        public DataRow Row { get; set; }

        public bool IsMileStone { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
