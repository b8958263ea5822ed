/*
 * Shows the agenda in a Telerik RadScheduler and writes user changes back through Utils. On first
 * load it sets the Italian culture and the menu labels, then updateData builds users and jobs as
 * resource types, schedule types as categories, and appointments built by createAppointment from
 * the dictionaries in Utils.schedule. The group combo box limits which users become resources and
 * which appointments are shown, and it switches between week and timeline views. Context menu
 * items and scheduler events drive creation, editing and deletion. saveApp flattens an appointment
 * into a dictionary for Utils.saveSchedule, and the saving handler splits multi-day appointments
 * that do not repeat into one record per day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Scheduler;
using Telerik.Windows.Controls.Scheduler.ICalendar;
// The agenda appointment is ContactAppointment: same user, main user, body and id details.
using AgendaAppointment = melnorel.ContactAppointment;

namespace melnorel
{
    /// <summary>
    /// Interaction logic for adminscheduler.xaml
    /// </summary>
    public partial class adminScheduler : UserControl
    {
        public adminScheduler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the full-day menu item and read by scheduler_AppointmentCreating, which clears it
        /// again, so it affects only the next appointment created.
        /// </summary>
        bool isAllDay = false;
        /// <summary>
        /// Same pattern as isAllDay, for the recurring-appointment menu item; cleared once the
        /// creating event has used it.
        /// </summary>
        bool isRecurring = false;
        /// <summary>
        /// Set to true when the scheduler starts creating an appointment and back to false when an
        /// edit finishes.
        /// </summary>
        bool isNew = false;
        /// <summary>
        /// Localization is applied on every Loaded event, but labels and data load only while
        /// UtilsSession reports the "cpSchedule" pane as not yet loaded. Marking the pane loaded
        /// afterwards keeps later Loaded events from reloading everything.
        /// </summary>
        private void radScheduler1_Loaded(object sender, RoutedEventArgs e)
        {
            LocalizationManager.Manager = new CustomLocalizationManager();
            LocalizationManager.DefaultCulture = new System.Globalization.CultureInfo("it-IT");
            LocalizationManager.Manager.Culture = new System.Globalization.CultureInfo("it-IT");
    
            if (!UtilsSession.existPaneLoaded("cpSchedule"))
            {
                // The thread culture is set before updateData, so conversions that use the current
                // culture, such as Convert.ToDateTime on string values, parse with Italian rules.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("it-IT");                           
                setLabel();
                updateData();
                UtilsSession.cpLoaded["cpSchedule"] = true;
            }
        }
        /// <summary>
        /// Menu headers come from Utils.phrases by index, except the job grouping header, which is
        /// a fixed string.
        /// </summary>
        public void setLabel()
        {
            itemGrpSite.Header = "Vista per commessa";
            itemGrpUser.Header = Utils.phrases[303];
            itemGrpNormal.Header = Utils.phrases[305];

            itemDayView.Header = Utils.phrases[219];
            itemGoToToday.Header = Utils.phrases[179];
            itemMonthView.Header = Utils.phrases[261];
            itemNewApp.Header = Utils.phrases[306];
            itemNewAppFull.Header = Utils.phrases[307];
            itemTimeView.Header = Utils.phrases[294];
            itemWeekView.Header = Utils.phrases[299];
            itemChangeView.Header = Utils.phrases[309];


        }
        /// <summary>
        /// Full reload. The date pickers are reset to a window from seven days before today to
        /// sixty days after, and the group combo returns to its first row. Then users, jobs,
        /// categories and appointments are rebuilt from Utils.
        /// </summary>
        public void updateData()
        {

            timefrom.SelectedDate = DateTime.Today.AddDays(-7);
            timeto.SelectedDate = DateTime.Today.AddDays(60);

            
            // Runs before loadResourceUsers and setView, because both read cmbGroup.SelectedIndex,
            // which loadGroups sets back to 0.
            loadGroups();
           
            Utils.getScheduleCategory();
            Utils.getUsers();
            // The load methods only add entries, so both collections are cleared first to avoid
            // duplicates.
            scheduler.Categories.Clear();
            scheduler.ResourceTypes.Clear();
            loadResourceUsers();
            loadResourceJob();
            loadCategory();
            // Must follow loadCategory, because createAppointment finds each appointment's
            // category by searching scheduler.Categories; if they were loaded in the other order,
            // every Category would be null.
            loadAppointment();
            setView();
        }
        /// <summary>
        /// Rebuilds resources, categories and appointments while keeping the current date pickers
        /// and group selection. Unlike updateData it does not reload Utils.users or the group list.
        /// </summary>
        public void updateFilteredData()
        {
            try
            {
                Utils.getScheduleCategory();
                scheduler.Categories.Clear();
                scheduler.ResourceTypes.Clear();
                loadResourceUsers();
                loadResourceJob();
                loadCategory();
                loadAppointment();
                setView();
            }
            catch(Exception ex)
            {

            }
        }
        /// <summary>
        /// Index 0 is the placeholder row that loadGroups inserts. Any real group shows a timeline
        /// grouped by the "User" resource type; the placeholder shows an ungrouped week view.
        /// </summary>
        private void setView()
        {

            try
            {
                if (cmbGroup.SelectedIndex > 0)
                {
                    scheduler.ViewMode = SchedulerViewMode.Timeline;
                    scheduler.GroupBy = "User";
                }
                else
                {
                    scheduler.ViewMode = SchedulerViewMode.Week;
                    scheduler.GroupBy = null;
                }

            }
            catch (Exception ex) { }

        }


        /// <summary>
        /// A row with group_id -1 is inserted at position 0 to mean no group filter, and the other
        /// methods test SelectedIndex &gt; 0 rather than that value. ItemsSource is set to null
        /// before Items.Clear because WPF does not allow Items to be changed while ItemsSource is
        /// in use.
        /// </summary>
        private void loadGroups()
        {
            DataTable dt = Utils.getGroups();
            DataRow dr1 = dt.NewRow();
            dr1["group_id"] = -1;
            dr1["group_name"] = "Tutti gli utenti";
            dt.Rows.InsertAt(dr1, 0);
            cmbGroup.ItemsSource = null;
            cmbGroup.Items.Clear();
            // The DataTable's IListSource list gives the combo rows whose columns
            // DisplayMemberPath and SelectedValuePath can name.
            cmbGroup.ItemsSource = ((System.ComponentModel.IListSource)dt).GetList();
            cmbGroup.DisplayMemberPath = "group_name";
            cmbGroup.SelectedValuePath = "group_id";           
            cmbGroup.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds one Category for each row of Utils.scheduleCategory. CategoryName holds agtype_id
        /// as text; getAppCategory matches it against ag_type, and saveApp writes it back as
        /// ag_type. agtype_color must be a string that ColorConverter accepts, such as "#FF0000" or
        /// a named color, or ConvertFromString throws.
        /// </summary>
        public void loadCategory()
        {
            for (int i = 0; i < Utils.scheduleCategory.Rows.Count; i++)
            {
                DataRow rec = Utils.scheduleCategory.Rows[i];
                Color bgcolor = (Color)ColorConverter.ConvertFromString(Convert.ToString(rec["agtype_color"]));

                Brush brush = new SolidColorBrush(bgcolor);
                Category cat = new Category();
                cat.DisplayName = Convert.ToString(rec["agtype_name"]);
                cat.CategoryName = Convert.ToString(rec["agtype_id"]);
                cat.CategoryBrush = brush;
                scheduler.Categories.Add(cat);
            }
        }
        /// <summary>
        /// Builds the "Job" resource type from Utils.getJob. Each ResourceName holds job_id as
        /// text, which matches the agjob_job values that createAppointment reads and saveApp
        /// writes. AllowMultipleSelection lets one appointment carry several jobs.
        /// </summary>
        public void loadResourceJob()
        {
            ResourceType job = new ResourceType();
            job.DisplayName = Utils.phrases[40];
            job.Name = "Job";
            job.AllowMultipleSelection = true ;
            Dictionary<string,object> param = new Dictionary<string,object> () ;
            param["usr_id"] = Utils.user.Id;
            param["only_active"] = false;
            param["ignore_user"] = false;
            DataTable dt = Utils.getJob(param);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow rec = dt.Rows[i];
                Resource res = new Resource();
                res.DisplayName = Convert.ToString(rec["job_label"]);
                res.ResourceName = Convert.ToString(rec["job_id"]);
                job.Resources.Add(res);
            }
            scheduler.ResourceTypes.Add(job);
        }
        /// <summary>
        /// Builds the "User" resource type from Utils.users. With a group selected, only users
        /// whose usr_id is in that group's "users" list are added. For example, with group users
        /// [3, 7] and rows 1, 3 and 7, only users 3 and 7 become resources. The group is looked up
        /// again for every user row.
        /// </summary>
        public void loadResourceUsers()
        {
            ResourceType user = new ResourceType();
            user.DisplayName = Utils.phrases[24];
            user.Name = "User";
            user.AllowMultipleSelection = true;

            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                DataRow rec = Utils.users.Rows[i];

                if (cmbGroup.SelectedIndex > 0)
                {
                    
                    Dictionary<string, object> group = Utils.getGroupById(Convert.ToInt32(cmbGroup.SelectedValue));
                    ArrayList users = (ArrayList)group["users"];

                    for (int j = 0; j < users.Count; j++)
                    {

                        // The break stops at the first match, so a user listed twice in the group
                        // is added only once.
                        if (Convert.ToInt32(rec["usr_id"]) == Convert.ToInt32(users[j]))
                        {
                            Resource res = new Resource();

                            res.DisplayName = Convert.ToString(rec["usr_name"]) + " " + Convert.ToString(rec["usr_surname"]);
                            res.ResourceName = Convert.ToString(rec["usr_id"]);
                            user.Resources.Add(res);

                            break;
                        }
                    }
                }
                else
                {
                    Resource res = new Resource();

                    res.DisplayName = Convert.ToString(rec["usr_name"]) + " " + Convert.ToString(rec["usr_surname"]);
                    res.ResourceName = Convert.ToString(rec["usr_id"]);
                    user.Resources.Add(res);
                }
            }
            scheduler.ResourceTypes.Add(user);
        }

        /// <summary>
        /// Linear search of Utils.users that returns "name surname". An id that is not found
        /// returns "", which adds an empty name to the lists built by its callers.
        /// </summary>
        public string GetUserName(int user_id)
        {
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                if (user_id == Convert.ToInt32(Utils.users.Rows[i]["usr_id"]))
                {
                    return Utils.users.Rows[i]["usr_name"] + " " + Utils.users.Rows[i]["usr_surname"];
                }
            }
            return "";
        }

        /// <summary>
        /// With no group selected, every user is allowed. Otherwise the user id must appear in the
        /// selected group's "users" list.
        /// </summary>
        public bool isAppointmentAllowed(int user_id)
        {

            if (cmbGroup.SelectedIndex > 0)
            {

                Dictionary<string, object> group = Utils.getGroupById(Convert.ToInt32(cmbGroup.SelectedValue));
                ArrayList users = (ArrayList)group["users"];

                for (int j = 0; j < users.Count; j++)
                {

                    if (user_id == Convert.ToInt32(users[j]))
                    {
                        return true;
                    }
                }
                return false;

            }
            return true;
        }

        /// <summary>
        /// Loads records for the date-picker range and the current user id, then keeps an
        /// appointment only if every user in its agenda_user list passes isAppointmentAllowed. For
        /// example, with group {3, 7}, an appointment for users 3 and 9 is dropped. An appointment
        /// with no users is kept, because allUsersInGroup starts as true.
        /// </summary>
        public void loadAppointment()
        {
            try 
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["date_from"] = timefrom.SelectedDate;
                param["date_to"] = timeto.SelectedDate;
                param["user_id"] = Utils.user.Id;

                Utils.getSchedule(param);

                AgendaAppointmentCollection appointments = new AgendaAppointmentCollection() ;
                for (int i = 0; i < Utils.schedule.Count; i++)
                {
                    Dictionary<string, object> rec = (Dictionary<string, object>)Utils.schedule[i];
                    AgendaAppointment app = createAppointment(rec);
                    ArrayList users = (ArrayList)rec["agenda_user"];
                    string username = "";
                    bool allUsersInGroup = true;
                    for (int j = 0; j < users.Count; j++)
                    {
                        Dictionary<string, object> user = (Dictionary<string, object>)users[j];
                        // Builds the comma-separated list of names, for example "Anna Rossi, Luca
                        // Bianchi", that is stored in app.User.
                        if (username != "")
                        {
                            username += ", ";
                        }
                        username += GetUserName(Convert.ToInt32(user["agusr_user"]));
                        if (!isAppointmentAllowed(Convert.ToInt32(user["agusr_user"])))
                        {
                            allUsersInGroup = false;
                        }
                    }
                    if (allUsersInGroup)
                    {
                        app.Mainuser = Convert.ToString(rec["ag_user_dummy"]);
                        app.User = username;
                        appointments.Add(app);
                    }
                    
                }

            // A new collection replaces the scheduler's whole source, so appointments outside the
            // range or the group disappear from the view.
            scheduler.AppointmentsSource = appointments;
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// A value of -1 stands for no type. When no category name matches, null is returned and
        /// the appointment is left without a category.
        /// </summary>
        public Category getAppCategory(int category_id)
        {

            if (category_id != -1)
            {



                for (int i = 0; i < scheduler.Categories.Count; i++)
                {
                    Category cat = scheduler.Categories[i];

                    if (cat.CategoryName == Convert.ToString(category_id))
                    {
                        return cat;
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Maps a stored name onto one of the four built-in markers by TimeMarkerName, the same
        /// property that saveApp stores. An empty or unknown name gives null, meaning no marker.
        /// </summary>
        public TimeMarker getTimeMarker(string marker)
        {

            if (TimeMarkers.Free.TimeMarkerName == marker) {
                return TimeMarkers.Free;
            }
            if (TimeMarkers.Busy.TimeMarkerName == marker) {
                return TimeMarkers.Busy;
            }
            if (TimeMarkers.OutOfOffice.TimeMarkerName == marker) {
                return TimeMarkers.OutOfOffice;
            }
            if (TimeMarkers.Tentative.TimeMarkerName == marker) {
                return TimeMarkers.Tentative;
            }

            return null;

        }

        /// <summary>
        /// Converts one record dictionary into an appointment. Null title and notes become "". A
        /// null ag_type becomes -1 and so no category, and a null ag_isallday means the appointment
        /// is not all-day.
        /// </summary>
        public AgendaAppointment createAppointment(Dictionary<string, object> rec)
        {
            AgendaAppointment app = new AgendaAppointment();
            app.UniqueId = Convert.ToString(rec["ag_id"]);
            app.Subject = rec["ag_title"] == null ? "" : Convert.ToString((rec["ag_title"]));
            app.Start = Convert.ToDateTime(rec["ag_timefrom"]);
            app.End = Convert.ToDateTime(rec["ag_timeto"]);
            app.Body = rec["ag_notes"] == null ? "" : Convert.ToString((rec["ag_notes"]));
            app.Category = getAppCategory(rec["ag_type"] == null ? -1 : Convert.ToInt32((rec["ag_type"])));
            app.IsAllDayEvent = rec["ag_isallday"] != null && Convert.ToBoolean((rec["ag_isallday"]));
          

            // Only the exact strings "High", "Low" and "None" are matched; these are the enum
            // names that saveApp writes with ToString. Any other value leaves the default
            // importance.
            string importance = Convert.ToString(rec["ag_importance"]);
            if (importance == "High")
            {
                app.Importance = Importance.High;
            }
            if (importance == "Low")
            {
                app.Importance = Importance.Low;
            }
            if (importance == "None")
            {
                app.Importance = Importance.None;
            }

            app.TimeMarker = getTimeMarker(rec["ag_marker"] == null ? "" : Convert.ToString((rec["ag_marker"])));


            // The text is parsed with the same RecurrencePatternHelper that saveApp uses to write
            // it, so the pattern makes the round trip. If parsing fails, the appointment has no
            // recurrence rule.
            if (rec["ag_recurrence"] != null)
            {
                RecurrencePattern pattern = new RecurrencePattern() ;               
                bool success = RecurrencePatternHelper.TryParseRecurrencePattern(Convert.ToString(rec["ag_recurrence"]), out pattern);
                if (success)
                {
                    RecurrenceRule rrule = new RecurrenceRule(pattern);
                    app.RecurrenceRule = rrule;
                }
            }
            

            // Each linked user becomes a "User" resource whose ResourceName is the user id. This
            // matches the resource names built in loadResourceUsers, so grouping by user places
            // the appointment in the right row.
            if (rec["agenda_user"] != null)
            {
                ArrayList recs = (ArrayList)rec["agenda_user"];
                for (int i = 0; i < recs.Count; i++)
                {
                    Dictionary<string, object> recu = (Dictionary<string, object>)recs[i];
                    IResource usr = new Resource();
                    usr.ResourceType = "User";
                    usr.ResourceName = Convert.ToString(recu["agusr_user"]);
                    app.Resources.Add(usr);
                }
            }
            // Linked jobs are added the same way, as "Job" resources named by their job id.
            if (rec["agenda_job"] != null)
            {
                ArrayList recs = (ArrayList)rec["agenda_job"];
                for (int i = 0; i < recs.Count; i++)
                {
                    Dictionary<string, object> recj = (Dictionary<string, object>)recs[i];
                    IResource job = new Resource();
                    job.ResourceType = "Job";
                    job.ResourceName = Convert.ToString(recj["agjob_job"]);
                    app.Resources.Add(job);
                }
            }

            return app;

        }


        /// <summary>
        /// Opens the scheduler's create dialog. isAllDay and isRecurring keep whatever values the
        /// menu last set.
        /// </summary>
        public void addItem()
        {
            RadSchedulerCommands.CreateAppointment.Execute(null, this.scheduler);
        }
        /// <summary>
        /// When the click lands on an appointment, that appointment is selected first, so Open and
        /// Delete act on the one under the pointer. The case is chosen by the menu item's Name.
        /// </summary>
        private void RadContextMenu_ItemClick(object sender, RadRoutedEventArgs e)
        {
            RadMenuItem item = e.OriginalSource as RadMenuItem;

            AppointmentItem element = (sender as RadContextMenu).GetClickedElement<AppointmentItem>();
            if (element != null)
            {
                scheduler.SelectedAppointment = element.AppointmentSlot.Occurrence.Appointment;
            }
            string tag = item.Name;
            Occurrence clickedAppointment;
            switch (tag)
            {
                case "itemOpen":
                    // Opens the first occurrence within the appointment's own Start–End span,
                    // which for a plain appointment is the appointment itself.
                    clickedAppointment = scheduler.SelectedAppointment.GetOccurrences(scheduler.SelectedAppointment.Start, scheduler.SelectedAppointment.End)[0];
                    RadSchedulerCommands.EditAppointment.Execute(clickedAppointment, this.scheduler);
                    break;

                case "itemDelete":
                    RadSchedulerCommands.DeleteAppointment.Execute(scheduler.SelectedAppointment, this.scheduler);
                    break;

                case "itemNewApp":
                    RadSchedulerCommands.CreateAppointment.Execute(null, this.scheduler);
                    break;
                case "itemNewAppFull":
                    // The flag is set before the command runs, because the command raises
                    // AppointmentCreating, which reads it.
                    isAllDay = true;
                    RadSchedulerCommands.CreateAppointment.Execute(null, this.scheduler);
                    break;
                case "itemNewAppRec":
                    isRecurring = true;
                    RadSchedulerCommands.CreateAppointment.Execute(null, this.scheduler);
                    break;
                case "itemDayView":
                    scheduler.ViewMode = SchedulerViewMode.Day;
                    break;
                case "itemWeekView":
                    scheduler.ViewMode = SchedulerViewMode.Week;
                    break;
                case "itemMonthView":
                    scheduler.ViewMode = SchedulerViewMode.Month;
                    break;
                case "itemTimeView":
                    scheduler.ViewMode = SchedulerViewMode.Timeline;
                    break;
                case "itemGoToToday":
                    // Selects the whole of today, and the Day view then shows that slot.
                    scheduler.SelectedTimeSlot = new TimeSlot(DateTime.Today, DateTime.Today.AddDays(1));
                    scheduler.ViewMode = SchedulerViewMode.Day;
                    break;
                // The GroupBy values are the Name strings given to the resource types in
                // loadResourceJob and loadResourceUsers.
                case "itemGrpSite":
                    scheduler.GroupBy = "Job";
                    break;
                case "itemGrpUser":
                    scheduler.GroupBy = "User";
                    break;
                case "itemGrpNormal":
                    scheduler.GroupBy = null;
                    break;

            }
            
        }

        /// <summary>
        /// Supplies the object the scheduler will fill in. Each flag is cleared in its branch, so a
        /// menu choice applies to a single creation. Resources are cleared so the new appointment
        /// starts with no user or job.
        /// </summary>
        private void scheduler_AppointmentCreating(object sender, AppointmentCreatingEventArgs e)
        {
            isNew = true;
            if (isAllDay)
            {
                AgendaAppointment app = new AgendaAppointment();
                isAllDay = false;
                app.IsAllDayEvent = true;
                app.Resources.Clear();
                e.NewAppointment = app;
            }
            else if (isRecurring)
            {
                // Default pattern: weekly, every week, on weekdays, ending after five occurrences.
                // Starting on a Monday, that gives the five weekdays of that week.
                SessionAppointment app = new SessionAppointment();
                RecurrencePattern pattern = new RecurrencePattern();
                pattern.Frequency = RecurrenceFrequency.Weekly;
                pattern.Interval = 1;
                pattern.MaxOccurrences = 5;
                pattern.DaysOfWeekMask = RecurrenceDays.WeekDays;      

                app.RecurrenceRule = new RecurrenceRule(pattern);
                app.Resources.Clear();
                isRecurring = false;
                e.NewAppointment = app;
            }
            else
            {
                AgendaAppointment app = new AgendaAppointment();
                app.Resources.Clear();
                e.NewAppointment = app;

            }
        }
       

        /// <summary>
        /// In Timeline and Month views a slot is a whole day, so the new appointment is moved to
        /// 09:00 on its start day and lasts 8 hours, ending at 17:00. Here the resources the
        /// scheduler assigned are kept; in other views they are removed.
        /// </summary>
        private void scheduler_AppointmentCreated(object sender, AppointmentCreatedEventArgs e)
        {
            if (scheduler.ViewMode == SchedulerViewMode.Timeline || scheduler.ViewMode == SchedulerViewMode.Month)
            {
                DateTime start = e.CreatedAppointment.Start;               
                DateTime newdate = new DateTime(start.Year, e.CreatedAppointment.Start.Month, e.CreatedAppointment.Start.Day, 9, 0, 0);
               e.CreatedAppointment.Start = newdate;
               e.CreatedAppointment.End = e.CreatedAppointment.Start.AddHours(8);


            }
            else
            {
                e.CreatedAppointment.Resources.Clear();
            }
        }

        /// <summary>
        /// Changes only the view mode; the selected date stays as it is.
        /// </summary>
        public void setToday()
        {
            scheduler.ViewMode = SchedulerViewMode.Day;
        }

        /// <summary>
        /// The appointment counts as new when UniqueId does not parse as a long or parses to 0. For
        /// example, "" throws and null converts to 0, and in both cases ag_id is sent as -1. The
        /// owner and the operator are both the current user id. If saveSchedule returns -1, the
        /// save failed; otherwise a new appointment takes the returned id as its UniqueId, so later
        /// saves update that record.
        /// </summary>
        public bool saveApp(AgendaAppointment newAppointment)
        {
            bool newapp = false;
            long id = 0;
            Dictionary<string, object> rec = new Dictionary<string, object>();
            try
            {
                id = Convert.ToInt64(newAppointment.UniqueId);
            }
            catch (Exception ex)
            {
                newapp = true;
            }
            if (id == 0)
            {
                newapp = true;
            }
            if (!newapp)
            {
                rec.Add("ag_id", Convert.ToInt64(newAppointment.UniqueId));
            }
            else
            {
                rec.Add("ag_id", -1);
            }
            rec.Add("ag_timefrom", newAppointment.Start );
            rec.Add("ag_timeto",  newAppointment.End );
            rec.Add("ag_title", newAppointment.Subject == null ? "" : newAppointment.Subject);
            rec.Add("ag_notes",newAppointment.Body == null ? "" : newAppointment.Body);
            rec.Add("ag_isallday", newAppointment.IsAllDayEvent);
            rec.Add("ag_type", newAppointment.Category == null ? null : newAppointment.Category.CategoryName);
            rec.Add("ag_importance", newAppointment.Importance.ToString());
            rec.Add("ag_marker", newAppointment.TimeMarker == null ? null : newAppointment.TimeMarker.TimeMarkerName);
            rec.Add("ag_user", Utils.user.Id);
            rec.Add("trcoper_user", Utils.user.Id);
            

            // A null ag_recurrence marks a plain appointment; createAppointment reads it back the
            // same way.
            if (newAppointment.RecurrenceRule != null)
            {
                rec.Add("ag_recurrence", RecurrencePatternHelper.RecurrencePatternToString(newAppointment.RecurrenceRule.Pattern));
            }
            else
            {
                rec.Add("ag_recurrence", null);
            }
            ArrayList ausers = new ArrayList();
            ArrayList ajobs = new ArrayList();
            ArrayList aautos = new ArrayList();
            
            // Resources are split by type into lists of one-key dictionaries, named agjob_job and
            // agusr_user like the fields createAppointment reads. Resources of any other type are
            // not stored, and agenda_auto is always sent empty.
            for (int i = 0; i < newAppointment.Resources.Count; i++)
            {
                IResource res = newAppointment.Resources[i];
                Resource resource = res as Resource;
                if (resource.ResourceType == "Job")
                {
                    Dictionary<string, object> recj = new Dictionary<string, object>();
                    recj.Add("agjob_job", resource.ResourceName);
                    ajobs.Add(recj);
                }
                if (resource.ResourceType == "User")
                {
                    Dictionary<string, object> recu = new Dictionary<string, object>();
                    recu.Add("agusr_user", resource.ResourceName);
                    ausers.Add(recu);
                }

            }
            
            rec.Add("agenda_user", ausers);
            rec.Add("agenda_job", ajobs);
            rec.Add("agenda_auto", aautos);
           
            long idapp = Utils.saveSchedule(rec);
            if (idapp == -1)
            {
                return false;
            }
            else
            {
                if (newapp)
                {
                    newAppointment.UniqueId = idapp.ToString();
                }
            }
            return true;
        }

        /// <summary>
        /// Sends only the id and the current user as operator; the result is whatever
        /// Utils.deleteSchedule reports.
        /// </summary>
        public bool deleteApp(AgendaAppointment app)
        {
            Dictionary<string, object> rec = new Dictionary<string, object>();
            rec.Add("ag_id", Convert.ToInt64(app.UniqueId));
            rec.Add("trcoper_user", Utils.user.Id);

            return Utils.deleteSchedule(rec);
        }
        /// <summary>
        /// Deletes from storage before the scheduler removes the item. Cancelling on failure keeps
        /// the appointment on screen, so the view stays in step with the stored data.
        /// </summary>
        private void scheduler_AppointmentDeleting(object sender, AppointmentDeletingEventArgs e)
        {
            IAppointment app = e.Appointment;
            AgendaAppointment appadmin = app as AgendaAppointment;

            bool done = deleteApp(appadmin);
            if (!done)
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Joins the display names of the "User" resources with ", ". A DisplayName that parses as
        /// a number is treated as a user id and replaced with that user's name, so "12" becomes the
        /// name of user 12. Other display names are used as they are.
        /// </summary>
        private string GetUsers(AgendaAppointment app)
        {
            string username = "";
            if (app != null && app.Resources != null)
            {
                for (int i = 0; i < app.Resources.Count; i++)
                {
                    IResource res = app.Resources[i];
                    Resource user = res as Resource;
                    if (user.ResourceType == "User")
                    {
                        Dictionary<string, object> rec = new Dictionary<string, object>(); 
                        if (username != "")
                        {
                            username += ", ";
                        }
                        double uid = 0;
                        bool success = double.TryParse(user.DisplayName, out uid);
                        if (success)
                        {
                            username += GetUserName(Convert.ToInt32(uid));
                        }
                        else {
                            username += user.DisplayName;
                        }
                    }
                }
            }
            return username;

        }

        /// <summary>
        /// An all-day event is stored as 01:00 on its start day to 23:00 on its end day. A
        /// multi-day appointment without recurrence is split into one record per day. For example,
        /// Mon 14:00 to Wed 10:00 gives Mon 14:00–23:00 under the original id, Tue 01:00–23:00 as a
        /// new record and Wed 01:00–10:00 as a new record. The scheduler then reloads and the
        /// original save is cancelled.
        /// </summary>
        private void scheduler_AppointmentSaving(object sender, AppointmentSavingEventArgs e)
        {
            
            
                IAppointment app = e.Appointment;

               
                if (e.Appointment.IsAllDayEvent)
                {
                    e.Appointment.IsAllDayEvent = false;
                    DateTime old_startdate = e.Appointment.Start;
                    DateTime old_enddate = e.Appointment.End;
                    e.Appointment.Start = new DateTime(old_startdate.Year, old_startdate.Month, old_startdate.Day, 1, 0, 0);
                    e.Appointment.End = new DateTime(old_enddate.Year, old_enddate.Month, old_enddate.Day, 23, 0, 0);
                }
                if (e.Appointment.RecurrenceRule == null)
                {
                    // Only the dates are compared, so 23:00 to 01:00 on the next day still counts
                    // as one day apart and is split.
                    TimeSpan diff1 = e.Appointment.End.Date - e.Appointment.Start.Date;

                    if (diff1.Days > 0)
                    {

                        DateTime start = e.Appointment.Start;
                        DateTime end = e.Appointment.End;

                        // The loop runs Days + 1 times: the first day, each middle day and the
                        // last day.
                        for (int i = 0; i <= diff1.Days; i++)
                        {
                            if (i == 0)
                            {



                                DateTime pieceStart = start;
                                DateTime newend = new DateTime(pieceStart.Year, pieceStart.Month, pieceStart.Day, 23, 0, 0);
                                AgendaAppointment app1 = app as AgendaAppointment;
                                // The first piece keeps the appointment's own UniqueId, so an
                                // existing record is updated. Later pieces set UniqueId "0", so
                                // saveApp treats them as new and sends ag_id -1. saveApp writes
                                // the returned id back onto this object, so the reset is needed
                                // before every later piece.
                                app1.Start = new DateTime(pieceStart.Year, pieceStart.Month, pieceStart.Day, pieceStart.Hour, pieceStart.Minute, pieceStart.Second);
                           
                                app1.End = new DateTime(newend.Year, newend.Month, newend.Day, newend.Hour, newend.Minute, newend.Second);
                                app1.User = GetUsers(app1);
                                app1.Mainuser = Utils.user.Name + " " + Utils.user.Surname;
                                bool done = saveApp(app1);
                                if (!done)
                                {
                                    // A failed piece cancels the save and stops the split.
                                    e.Cancel = true;
                                    loadAppointment();
                                    return;
                                }
                            }
                            else
                            {
                                // Middle days become full pieces from 01:00 to 23:00, matching the
                                // all-day conversion above.
                                if (i < diff1.Days)
                                {
                                    DateTime pieceStart = start.AddDays(i);
                                    DateTime pieceEnd = start.AddDays(i);
                                    AgendaAppointment app1 = app as AgendaAppointment;
                                    app1.UniqueId = "0";
                                    app1.Start = new DateTime(pieceStart.Year, pieceStart.Month, pieceStart.Day, 1, 0, 0);
                                    app1.End = new DateTime(pieceEnd.Year, pieceEnd.Month, pieceEnd.Day, 23, 0, 0);
                                    app1.User = GetUsers(app1);
                                    app1.Mainuser = Utils.user.Name + " " + Utils.user.Surname;
                                    bool done = saveApp(app1);
                                    if (!done)
                                    {
                                        e.Cancel = true;
                                        loadAppointment();
                                        return;
                                    }

                                }
                                else
                                {
                                    // An end at midnight leaves nothing on the last day.
                                    if (end.TimeOfDay == TimeSpan.Zero)
                                    {
                                        break;
                                    }
                                    DateTime pieceStart = start.AddDays(i);
                                    DateTime pieceEnd = start.AddDays(i);

                                    AgendaAppointment app1 = app as AgendaAppointment;
                                    app1.UniqueId = "0";
                                    app1.Start = new DateTime(pieceStart.Year, pieceStart.Month, pieceStart.Day, 1, 0, 0);
                                    // The last piece keeps the original end time of day.
                                    app1.End = new DateTime(pieceEnd.Year, pieceEnd.Month, pieceEnd.Day, end.Hour, end.Minute, end.Second);
                                    app1.User = GetUsers(app1);
                                    app1.Mainuser = Utils.user.Name + " " + Utils.user.Surname;
                                    bool done = saveApp(app1);
                                    if (!done)
                                    {
                                        e.Cancel = true;
                                        loadAppointment();
                                        return;
                                    }

                                }
                            }
                        }
                        // The stored pieces are reloaded and the scheduler's own save is
                        // cancelled, so the view shows the split records instead of the single
                        // edited appointment.
                        loadAppointment();
                        scheduler.UpdateLayout();
                        e.Cancel = true;

                    }
                    else
                    {
                        // Same-day appointment: saved as one record after its user list and main
                        // user are refreshed.
                        AgendaAppointment app1 = app as AgendaAppointment;
                        app1.User = GetUsers(app1);
                        app1.Mainuser = Utils.user.Name + " " + Utils.user.Surname;
     
                        bool done = saveApp(app1);
                        if (!done)
                        {
                            e.Cancel = true;
                        }
                    }

                }
                else
                {
                    // Recurring appointments are never split; the pattern is stored as one record
                    // through saveApp.
                    AgendaAppointment app1 = app as AgendaAppointment;
                        app1.User = GetUsers(app1);
                        app1.Mainuser = Utils.user.Name + " " + Utils.user.Surname;
                    bool done = saveApp(app1);
                    if (!done)
                    {
                        e.Cancel = true;
                    }
                }

             
           

        }

        private void scheduler_AppointmentEditing(object sender, AppointmentEditingEventArgs e)
        {
        }

        /// <summary>
        /// Once the edit finishes, refreshes the User text from the resources and stores the
        /// appointment through saveApp. This path does not split multi-day appointments.
        /// </summary>
        private void scheduler_AppointmentEdited(object sender, AppointmentEditedEventArgs e)
        {
            isNew = false;
            IAppointment app = e.Appointment;
            
            AgendaAppointment app1 = app as AgendaAppointment;
            app1.User = GetUsers(app1);
            saveApp(app1);
        }

        /// <summary>
        /// Applies the current date range and group through updateFilteredData, without resetting
        /// the pickers the way updateData does.
        /// </summary>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            updateFilteredData();
        }

        private void scheduler_AppointmentAdded(object sender, AppointmentAddedEventArgs e)
        {
        }
    }
}
