// Stand-in for the Telerik.Windows.Controls scheduler types the client uses, so the client compiles; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.Scheduler;

namespace Telerik.Windows.Controls
{
    public enum SchedulerViewMode { Day, Week, Month, Timeline }

    public static class RadSchedulerCommands
    {
        public static readonly RoutedUICommand CreateAppointment = new RoutedUICommand("CreateAppointment", "CreateAppointment", typeof(RadSchedulerCommands));
        public static readonly RoutedUICommand EditAppointment = new RoutedUICommand("EditAppointment", "EditAppointment", typeof(RadSchedulerCommands));
        public static readonly RoutedUICommand DeleteAppointment = new RoutedUICommand("DeleteAppointment", "DeleteAppointment", typeof(RadSchedulerCommands));
    }

    /// <summary>
    /// Lists the appointments of AppointmentsSource. The create, edit and delete commands raise the
    /// client's events in order and apply the change to the source unless a handler cancels it.
    /// </summary>
    public class RadScheduler : ListBox
    {
        public RadScheduler()
        {
            CommandBindings.Add(new CommandBinding(RadSchedulerCommands.CreateAppointment, (s, e) => Create()));
            CommandBindings.Add(new CommandBinding(RadSchedulerCommands.EditAppointment, (s, e) => Edit(e.Parameter is Occurrence ? ((Occurrence)e.Parameter).Appointment : e.Parameter as IAppointment)));
            CommandBindings.Add(new CommandBinding(RadSchedulerCommands.DeleteAppointment, (s, e) => Delete(e.Parameter as IAppointment)));
        }

        public event EventHandler<AppointmentCreatingEventArgs> AppointmentCreating;
        public event EventHandler<AppointmentCreatedEventArgs> AppointmentCreated;
        public event EventHandler<AppointmentSavingEventArgs> AppointmentSaving;
        public event EventHandler<AppointmentAddedEventArgs> AppointmentAdded;
        public event EventHandler<AppointmentEditingEventArgs> AppointmentEditing;
        public event EventHandler<AppointmentEditedEventArgs> AppointmentEdited;
        public event EventHandler<AppointmentDeletingEventArgs> AppointmentDeleting;

        public ObservableCollection<Category> Categories { get; } = new ObservableCollection<Category>();
        public ObservableCollection<ResourceType> ResourceTypes { get; } = new ObservableCollection<ResourceType>();
        /// <summary>
        /// In this stub, ViewMode, GroupBy, Categories and ResourceTypes are only stored, and
        /// appointments appear as lines of a plain list box. Telerik's scheduler draws them in day,
        /// week, month or timeline views, grouped by resource.
        /// </summary>
        public SchedulerViewMode ViewMode { get; set; } = SchedulerViewMode.Week;
        public string GroupBy { get; set; }
        public TimeSlot SelectedTimeSlot { get; set; }

        public IEnumerable AppointmentsSource
        {
            get { return ItemsSource; }
            set { ItemsSource = value; }
        }

        public IAppointment SelectedAppointment
        {
            get { return SelectedItem as IAppointment; }
            set { SelectedItem = value; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AppointmentItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            IAppointment app = item as IAppointment;
            // This stub gives each item one occurrence at its own Start and End, so a recurring
            // appointment shows only once. Telerik's scheduler shows every occurrence that falls
            // in the visible range.
            if (app != null) ((AppointmentItem)element).AppointmentSlot = new AppointmentSlot(new Occurrence(app, app.Start, app.End));
        }

        /// <summary>
        /// This stub shows no appointment dialog: the new appointment takes its times from
        /// SelectedTimeSlot and is saved at once. Nothing here sets that slot from a click, so
        /// unless client code sets it, the times are 9:00 to 10:00 today. Telerik's scheduler lets
        /// the user edit the appointment in its dialog before saving.
        /// </summary>
        private void Create()
        {
            AppointmentCreatingEventArgs creating = new AppointmentCreatingEventArgs();
            AppointmentCreating?.Invoke(this, creating);
            if (creating.Cancel) return;
            IAppointment app = creating.NewAppointment ?? (AppointmentsSource as IAppointmentFactory)?.CreateNewAppointment();
            if (app == null) return;
            TimeSlot slot = SelectedTimeSlot ?? new TimeSlot(DateTime.Today.AddHours(9), DateTime.Today.AddHours(10));
            app.Start = slot.Start;
            app.End = slot.End;
            AppointmentCreated?.Invoke(this, new AppointmentCreatedEventArgs(app));
            if (!Save(app)) return;
            IList list = AppointmentsSource as IList;
            if (list != null && !list.Contains(app)) list.Add(app);
            AppointmentAdded?.Invoke(this, new AppointmentAddedEventArgs(app));
        }

        /// <summary>
        /// As with creating, this stub opens no dialog. AppointmentSaving follows
        /// AppointmentEditing at once, with the appointment unchanged. Telerik's scheduler raises
        /// saving only after the user confirms its edit dialog.
        /// </summary>
        private void Edit(IAppointment app)
        {
            if (app == null) return;
            AppointmentEditingEventArgs editing = new AppointmentEditingEventArgs(app);
            AppointmentEditing?.Invoke(this, editing);
            if (editing.Cancel || !Save(app)) return;
            AppointmentEdited?.Invoke(this, new AppointmentEditedEventArgs(app));
        }

        private bool Save(IAppointment app)
        {
            AppointmentSavingEventArgs saving = new AppointmentSavingEventArgs(app);
            AppointmentSaving?.Invoke(this, saving);
            return !saving.Cancel;
        }

        private void Delete(IAppointment app)
        {
            if (app == null) return;
            AppointmentDeletingEventArgs deleting = new AppointmentDeletingEventArgs(app);
            AppointmentDeleting?.Invoke(this, deleting);
            IList list = AppointmentsSource as IList;
            if (!deleting.Cancel && list != null) list.Remove(app);
        }
    }

    /// <summary>The element that shows one appointment in the scheduler.</summary>
    public class AppointmentItem : ListBoxItem
    {
        public AppointmentSlot AppointmentSlot { get; internal set; }
    }

    public class AppointmentSlot
    {
        public AppointmentSlot(Occurrence occurrence) { Occurrence = occurrence; }
        public Occurrence Occurrence { get; private set; }
    }

    public class AppointmentCreatingEventArgs : CancelEventArgs
    {
        public IAppointment NewAppointment { get; set; }
    }

    public class AppointmentCreatedEventArgs : EventArgs
    {
        public AppointmentCreatedEventArgs(IAppointment app) { CreatedAppointment = app; }
        public IAppointment CreatedAppointment { get; private set; }
    }

    public class AppointmentSavingEventArgs : CancelEventArgs
    {
        public AppointmentSavingEventArgs(IAppointment app) { Appointment = app; }
        public IAppointment Appointment { get; private set; }
    }

    public class AppointmentAddedEventArgs : EventArgs
    {
        public AppointmentAddedEventArgs(IAppointment app) { Appointment = app; }
        public IAppointment Appointment { get; private set; }
    }

    public class AppointmentEditingEventArgs : CancelEventArgs
    {
        public AppointmentEditingEventArgs(IAppointment app) { Appointment = app; }
        public IAppointment Appointment { get; private set; }
    }

    public class AppointmentEditedEventArgs : EventArgs
    {
        public AppointmentEditedEventArgs(IAppointment app) { Appointment = app; }
        public IAppointment Appointment { get; private set; }
    }

    public class AppointmentDeletingEventArgs : CancelEventArgs
    {
        public AppointmentDeletingEventArgs(IAppointment app) { Appointment = app; }
        public IAppointment Appointment { get; private set; }
    }

    public interface IResource
    {
        string ResourceName { get; set; }
        string ResourceType { get; set; }
    }

    public class Category
    {
        public string CategoryName { get; set; }
        public string DisplayName { get; set; }
        public Brush CategoryBrush { get; set; }
    }

    public class ResourceType
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool AllowMultipleSelection { get; set; }
        public ObservableCollection<Resource> Resources { get; } = new ObservableCollection<Resource>();
    }

    public class Resource : IResource
    {
        public Resource() { }
        public Resource(string resourceName, string resourceType) { ResourceName = resourceName; ResourceType = resourceType; }
        public string ResourceName { get; set; }
        public string ResourceType { get; set; }
        public string DisplayName { get; set; }
    }

    public class TimeMarker
    {
        public TimeMarker(string name) { TimeMarkerName = name; }
        public string TimeMarkerName { get; private set; }
    }

    public static class TimeMarkers
    {
        public static readonly TimeMarker Free = new TimeMarker("Free");
        public static readonly TimeMarker Busy = new TimeMarker("Busy");
        public static readonly TimeMarker OutOfOffice = new TimeMarker("OutOfOffice");
        public static readonly TimeMarker Tentative = new TimeMarker("Tentative");
    }

    public enum Importance { None, High, Low }
}

namespace Telerik.Windows.Controls.Scheduler
{
    public interface IAppointment
    {
        DateTime Start { get; set; }
        DateTime End { get; set; }
        string Subject { get; set; }
        bool IsAllDayEvent { get; set; }
        RecurrenceRule RecurrenceRule { get; set; }
        ResourceCollection Resources { get; }
        IAppointment Copy();
        void CopyFrom(IAppointment other);
        IList<Occurrence> GetOccurrences(DateTime from, DateTime to);
    }

    public interface IAppointmentFactory
    {
        IAppointment CreateNewAppointment();
    }

    public class ResourceCollection : ObservableCollection<IResource>
    {
        public IResource GetResourceByType(string type)
        {
            return this.FirstOrDefault(r => r.ResourceType == type);
        }
    }

    /// <summary>An appointment whose properties notify their changes.</summary>
    public abstract class AppointmentBase : IAppointment, INotifyPropertyChanged
    {
        private DateTime start, end;
        private string subject;
        private bool isAllDayEvent;
        private RecurrenceRule recurrenceRule;
        private Category category;
        private Importance importance;
        private TimeMarker timeMarker;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime Start { get { return start; } set { start = value; OnPropertyChanged("Start"); } }
        public DateTime End { get { return end; } set { end = value; OnPropertyChanged("End"); } }
        public string Subject { get { return subject; } set { subject = value; OnPropertyChanged("Subject"); } }
        public bool IsAllDayEvent { get { return isAllDayEvent; } set { isAllDayEvent = value; OnPropertyChanged("IsAllDayEvent"); } }
        public RecurrenceRule RecurrenceRule { get { return recurrenceRule; } set { recurrenceRule = value; OnPropertyChanged("RecurrenceRule"); } }
        public Category Category { get { return category; } set { category = value; OnPropertyChanged("Category"); } }
        public Importance Importance { get { return importance; } set { importance = value; OnPropertyChanged("Importance"); } }
        public TimeMarker TimeMarker { get { return timeMarker; } set { timeMarker = value; OnPropertyChanged("TimeMarker"); } }
        public ResourceCollection Resources { get; } = new ResourceCollection();

        public abstract IAppointment Copy();

        public virtual void CopyFrom(IAppointment other)
        {
            Start = other.Start;
            End = other.End;
            Subject = other.Subject;
            IsAllDayEvent = other.IsAllDayEvent;
            RecurrenceRule = other.RecurrenceRule;
            Resources.Clear();
            foreach (IResource r in other.Resources) Resources.Add(r);
            AppointmentBase b = other as AppointmentBase;
            if (b != null)
            {
                Category = b.Category;
                Importance = b.Importance;
                TimeMarker = b.TimeMarker;
            }
        }

        /// <summary>The occurrences that start in [from, to]: the appointment itself, or each repetition of its pattern.</summary>
        public IList<Occurrence> GetOccurrences(DateTime from, DateTime to)
        {
            List<Occurrence> list = new List<Occurrence>();
            TimeSpan length = End - Start;
            IEnumerable<DateTime> starts = RecurrenceRule == null ? new[] { Start } : RecurrenceRule.Pattern.GetStarts(Start);
            foreach (DateTime s in starts)
            {
                if (s > to) break;
                if (s >= from) list.Add(new Occurrence(this, s, s + length));
            }
            return list;
        }

        public override string ToString()
        {
            return Start.ToString("g") + " - " + End.ToString("g") + "  " + Subject;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class Appointment : AppointmentBase
    {
        public override IAppointment Copy()
        {
            Appointment a = new Appointment();
            a.CopyFrom(this);
            return a;
        }
    }

    public class Occurrence
    {
        public Occurrence(IAppointment appointment, DateTime start, DateTime end) { Appointment = appointment; Start = start; End = end; }
        public IAppointment Appointment { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
    }

    public class BaseAppointmentCollection<T> : ObservableCollection<T>, IAppointmentFactory where T : IAppointment
    {
        public BaseAppointmentCollection() { }
        public BaseAppointmentCollection(List<T> items) : base(items) { }

        public virtual IAppointment CreateNewAppointment()
        {
            return null;
        }
    }

    public class TimeSlot
    {
        public TimeSlot(DateTime start, DateTime end) { Start = start; End = end; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public SchedulerView ParentView { get; internal set; }
    }

    public class SchedulerView
    {
        public RadScheduler Scheduler { get; internal set; }
    }
}
