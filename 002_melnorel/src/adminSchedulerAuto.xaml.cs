/*
 * Car booking calendar built on a Telerik RadScheduler. The Loaded handler sets Italian culture
 * and menu labels, then updateData pulls categories, users and cars through Utils and rebuilds the
 * scheduler's "Auto" and "User" resource types, its categories and its appointments. A context
 * menu runs scheduler commands, switches views and changes grouping. It can also set the isAllDay
 * or isRecurring flag, which scheduler_AppointmentCreating reads and clears. Before saving,
 * bookings are checked for their resource count, and non-recurring multi-day bookings are split
 * into one stored record per day. saveApp and deleteApp turn appointments into parameter
 * dictionaries for Utils.saveSchedule and Utils.deleteSchedule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using System.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Scheduler;
using Telerik.Windows.Controls.Scheduler.ICalendar;

using Telerik.Windows.Data;


namespace melnorel
{
    public partial class adminSchedulerAuto : UserControl
    {
        /// <summary>
        /// One-shot flags set by the context menu just before CreateAppointment runs;
        /// scheduler_AppointmentCreating reads each one and resets it to false once used.
        /// </summary>
        bool isAllDay;
        bool isRecurring;
        /// <summary>
        /// Car rows returned by Utils.getAuto, replaced on every updateData call; loadAuto reads
        /// the auto_name and auto_id columns. saveApp declares a local list with the same name,
        /// which hides this field inside that method.
        /// </summary>
        private DataTable auto;
        /// <summary>
        /// Set to true in scheduler_AppointmentCreating and back to false in
        /// scheduler_AppointmentEdited.
        /// </summary>
        bool isNew = false;

        public adminSchedulerAuto()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Culture is set before setLabel and updateData run. Convert.ToDateTime in
        /// createAppointment parses string values with the current thread culture, so dates stored
        /// as text are read in Italian format.
        /// </summary>
        private void radScheduler1_Loaded(object sender, RoutedEventArgs e)
        {
            LocalizationManager.Manager = new CustomLocalizationManagerAuto();
            LocalizationManager.DefaultCulture = new CultureInfo("it-IT");
            LocalizationManager.Manager.Culture = new CultureInfo("it-IT");
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");

            setLabel();
            updateData();

            // Marks this panel as loaded in the shared session dictionary under the key
            // "cpScheduleAuto".
            UtilsSession.cpLoaded["cpScheduleAuto"] = true;
        }

        /// <summary>
        /// Menu headers come from the shared Utils.phrases table by index, except the group-by-car
        /// header, which is a fixed Italian literal.
        /// </summary>
        public void setLabel()
        {
            itemGrpSite.Header = "Raggruppa per auto";
            itemGrpNormal.Header = Utils.phrases[305];
            itemDayView.Header = Utils.phrases[219];
            itemGoToToday.Header = Utils.phrases[179];
            itemMonthView.Header = Utils.phrases[261];
            itemTimeView.Header = Utils.phrases[294];
            itemWeekView.Header = Utils.phrases[299];
            itemChangeView.Header = Utils.phrases[309];
        }

        /// <summary>
        /// Order matters here. The three Utils calls fill Utils.scheduleCategory, Utils.users and
        /// the auto field, which the load methods then read. Categories and resource types are
        /// cleared first so repeated calls do not add duplicates. loadCategory must run before
        /// loadAppointment, because createAppointment looks up each appointment's category in
        /// scheduler.Categories.
        /// </summary>
        public void updateData()
        {
            Utils.getScheduleCategory();
            Utils.getUsers();
            auto = Utils.getAuto();

            scheduler.Categories.Clear();
            scheduler.ResourceTypes.Clear();
            loadAuto();
            loadResourceUsers();
            loadCategory();
            loadAppointment();
        }

        /// <summary>
        /// Builds the single-selection "User" resource type, one resource per user row.
        /// ResourceName holds usr_id as text and DisplayName holds "name surname". Appointments
        /// refer to users by this id, and GetUserId turns the display form back into an id.
        /// </summary>
        public void loadResourceUsers()
        {
            Telerik.Windows.Controls.ResourceType Users = new Telerik.Windows.Controls.ResourceType();
            Users.DisplayName = "Utente";
            Users.Name = "User";
            Users.AllowMultipleSelection = false;
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                DataRow rec = Utils.users.Rows[i];
                Telerik.Windows.Controls.Resource res = new Telerik.Windows.Controls.Resource();
                res.DisplayName = Convert.ToString(rec["usr_name"]) + " " + Convert.ToString(rec["usr_surname"]);
                res.ResourceName = Convert.ToString(rec["usr_id"]);
                Users.Resources.Add(res);
            }
            scheduler.ResourceTypes.Add(Users);
        }

        /// <summary>
        /// Adds one category per schedule type row, coloured from agtype_color. That value must be
        /// a string ColorConverter can parse, such as "#FF0000" or a colour name, or the conversion
        /// throws. CategoryName holds agtype_id as text, which getAppCategory matches against.
        /// </summary>
        public void loadCategory()
        {
            for (int i = 0; i < Utils.scheduleCategory.Rows.Count; i++)
            {
                DataRow rec = Utils.scheduleCategory.Rows[i];
                Color customColor = (Color)ColorConverter.ConvertFromString(Convert.ToString(rec["agtype_color"]));
                Brush brush = new SolidColorBrush(customColor);
                Telerik.Windows.Controls.Category cat = new Telerik.Windows.Controls.Category();
                cat.DisplayName = Convert.ToString(rec["agtype_name"]);
                cat.CategoryName = Convert.ToString(rec["agtype_id"]);
                cat.CategoryBrush = brush;
                scheduler.Categories.Add(cat);
            }
        }

        /// <summary>
        /// Builds the "Auto" resource type with one resource per car row, keyed by auto_id.
        /// Multiple selection is allowed in the editor, but scheduler_AppointmentSaving rejects a
        /// booking with more than two resources in total.
        /// </summary>
        public void loadAuto()
        {
            Telerik.Windows.Controls.ResourceType autoType = new Telerik.Windows.Controls.ResourceType();
            autoType.DisplayName = "Auto";
            autoType.Name = "Auto";
            autoType.AllowMultipleSelection = true;

            for (int i = 0; i < auto.Rows.Count; i++)
            {
                DataRow rec = auto.Rows[i];

                Telerik.Windows.Controls.Resource res = new Telerik.Windows.Controls.Resource();
                res.DisplayName = Convert.ToString(rec["auto_name"]);
                res.ResourceName = Convert.ToString(rec["auto_id"]);
                autoType.Resources.Add(res);
            }
            scheduler.ResourceTypes.Add(autoType);
        }

        /// <summary>
        /// Refetches Utils.scheduleAuto and replaces the scheduler's whole AppointmentsSource with
        /// a new collection. Each record is a dictionary whose agenda_auto entry must be an
        /// ArrayList of car dictionaries. The car ids go into Resources through createAppointment,
        /// while the display text for cars and user comes from the *_dummy fields here.
        /// </summary>
        public void loadAppointment()
        {
            Utils.getScheduleAuto();
            ContactAppointmentCollection acoll = new ContactAppointmentCollection();
            for (int i = 0; i < Utils.scheduleAuto.Count; i++)
            {
                Dictionary<string, object> rec = (Dictionary<string, object>)Utils.scheduleAuto[i];
                ContactAppointment app = createAppointment(rec);

                ArrayList cars = (ArrayList)rec["agenda_auto"];

                string autoNames = "";
                for (int j = 0; j < cars.Count; j++)
                {
                    Dictionary<string, object> recCars = (Dictionary<string, object>)cars[j];

                    // The separator is added only before the second and later names, so cars "A"
                    // and "B" give "A,B" and a single car gives just "A".
                    if (autoNames != "")
                    {
                        autoNames += ",";
                    }
                    autoNames += Convert.ToString(recCars["agauto_auto_dummy"]);
                }

                app.User = Convert.ToString(rec["ag_user_dummy"]);
                app.Auto = autoNames;
                acoll.Add(app);
            }
            scheduler.AppointmentsSource = acoll;
        }

        /// <summary>
        /// Linear search comparing each CategoryName with the id in text form; for example, 3
        /// matches CategoryName "3". An id of -1, which createAppointment passes when ag_type is
        /// null, or an id with no match returns null, meaning no category.
        /// </summary>
        public Telerik.Windows.Controls.Category getAppCategory(int category_id)
        {
            if (category_id != -1)
            {
                for (int i = 0; i < scheduler.Categories.Count; i++)
                {
                    Telerik.Windows.Controls.Category cat = scheduler.Categories[i];
                    if (cat.CategoryName == Convert.ToString(category_id))
                    {
                        return cat;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a stored name back to one of the four built-in time markers. saveApp stores
        /// TimeMarkerName, so the two methods round-trip. An empty or unknown name returns null.
        /// </summary>
        public TimeMarker getTimeMarker(string marker)
        {
            if (TimeMarkers.Free.TimeMarkerName == marker)
            {
                return TimeMarkers.Free;
            }
            else if (TimeMarkers.Busy.TimeMarkerName == marker)
            {
                return TimeMarkers.Busy;
            }
            else if (TimeMarkers.OutOfOffice.TimeMarkerName == marker)
            {
                return TimeMarkers.OutOfOffice;
            }
            else if (TimeMarkers.Tentative.TimeMarkerName == marker)
            {
                return TimeMarkers.Tentative;
            }

            return null;
        }

        /// <summary>
        /// Maps one schedule record to a ContactAppointment. Every key read here must exist in the
        /// dictionary, because the Dictionary indexer throws on a missing key. The null checks only
        /// cover values that are present but null.
        /// </summary>
        public ContactAppointment createAppointment(Dictionary<string, object> rec)
        {
            ContactAppointment app = new ContactAppointment();
            app.UniqueId = Convert.ToString(rec["ag_id"]);
            app.Subject = (rec["ag_title"] == null) ? "" : Convert.ToString(rec["ag_title"]);
            app.Start = Convert.ToDateTime(rec["ag_timefrom"]);
            app.End = Convert.ToDateTime(rec["ag_timeto"]);
            app.Body = (rec["ag_notes"] == null) ? "" : Convert.ToString(rec["ag_notes"]);
            app.Category = getAppCategory((rec["ag_type"] == null) ? -1 : Convert.ToInt32(rec["ag_type"]));

            app.IsAllDayEvent = (rec["ag_isallday"] == null) ? false : Convert.ToBoolean(rec["ag_isallday"]);
            // Only the texts "High", "Low" and "None" are mapped; any other text leaves Importance
            // as the new appointment has it. saveApp writes the enum name, so values it stored map
            // back here.
            string imp = Convert.ToString(rec["ag_importance"]);
            if (imp == "High")
            {
                app.Importance = Importance.High;
            }
            if (imp == "Low")
            {
                app.Importance = Importance.Low;
            }
            if (imp == "None")
            {
                app.Importance = Importance.None;
            }
            app.TimeMarker = getTimeMarker((rec["ag_marker"] == null) ? "" : Convert.ToString(rec["ag_marker"]));



            // The stored text is the pattern saveApp wrote with RecurrencePatternToString. If
            // parsing fails, the appointment silently loads with no recurrence rule.
            if (rec["ag_recurrence"] != null)
            {
                RecurrencePattern recur = new RecurrencePattern();
                bool flag = RecurrencePatternHelper.TryParseRecurrencePattern(Convert.ToString(rec["ag_recurrence"]), out recur);
                if (flag)
                {
                    RecurrenceRule rule = new RecurrenceRule(recur);
                    app.RecurrenceRule = rule;
                }
            }

            // The user is attached by id (ag_user) under the "User" type, matching the
            // ResourceName values built in loadResourceUsers.
            Telerik.Windows.Controls.IResource resUser = new Telerik.Windows.Controls.Resource();
            resUser.ResourceType = "User";
            resUser.ResourceName = Convert.ToString(rec["ag_user"]);
            app.Resources.Add(resUser);

            // Adds one "Auto" resource per linked car, keyed by the car id in agauto_auto, so a
            // booking shows under each of its cars when grouped.
            if (rec["agenda_auto"] != null)
            {
                ArrayList cars = (ArrayList)rec["agenda_auto"];

                for (int i = 0; i < cars.Count; i++)
                {
                    Dictionary<string, object> recCars = (Dictionary<string, object>)cars[i];

                    Telerik.Windows.Controls.IResource res = new Telerik.Windows.Controls.Resource();
                    res.ResourceType = "Auto";
                    res.ResourceName = Convert.ToString(recCars["agauto_auto"]);
                    app.Resources.Add(res);
                }
            }
            return app;
        }

        /// <summary>
        /// Opens the new-appointment flow exactly as the itemNewApp menu entry does, so it also
        /// passes through scheduler_AppointmentCreating.
        /// </summary>
        public void addItem()
        {
            RadSchedulerCommands.CreateAppointment.Execute(null, scheduler);
        }

        /// <summary>
        /// The appointment under the cursor becomes the selection before the switch, so itemOpen
        /// and itemDelete act on it. If the menu was opened over empty space, they act on whatever
        /// was already selected, and both need an appointment to be selected.
        /// </summary>
        private void RadContextMenu_ItemClick(object sender, RadRoutedEventArgs e)
        {
            RadMenuItem item = e.OriginalSource as RadMenuItem;
            var context = sender as RadContextMenu;
            AppointmentItem clickedElement = context.GetClickedElement<AppointmentItem>();
            if (clickedElement != null)
            {
                scheduler.SelectedAppointment = clickedElement.AppointmentSlot.Occurrence.Appointment;
            }

            string s = item.Name;
            switch (s)
            {
                // Edits the first occurrence found between the appointment's own Start and End,
                // which is the instance the editor is opened on.
                case "itemOpen":
                    Occurrence occur = scheduler.SelectedAppointment.GetOccurrences(scheduler.SelectedAppointment.Start, scheduler.SelectedAppointment.End)[0];
                    RadSchedulerCommands.EditAppointment.Execute(occur, scheduler);
                    break;

                case "itemDelete":
                    RadSchedulerCommands.DeleteAppointment.Execute(scheduler.SelectedAppointment, scheduler);
                    break;

                case "itemNewApp":
                    RadSchedulerCommands.CreateAppointment.Execute(null, scheduler);
                    break;

                // The flag is set before the command, so that scheduler_AppointmentCreating can
                // build an all-day template.
                case "itemNewAppFull":
                    isAllDay = true;
                    RadSchedulerCommands.CreateAppointment.Execute(null, scheduler);
                    break;

                // Same pattern as above: the flag makes scheduler_AppointmentCreating attach a
                // weekly working-day recurrence to the new appointment.
                case "itemNewAppRec":
                    isRecurring = true;
                    RadSchedulerCommands.CreateAppointment.Execute(null, scheduler);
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
                    // Selects all of today, from midnight to the next midnight, then switches to
                    // Day view so that date is shown.
                    scheduler.SelectedTimeSlot = new TimeSlot(DateTime.Today, DateTime.Today.AddDays(1));
                    scheduler.ViewMode = SchedulerViewMode.Day;
                    break;


                case "itemGrpSite":
                    // GroupBy values must equal the ResourceType Name set in loadAuto ("Auto") and
                    // loadResourceUsers ("User"); null removes grouping.
                    scheduler.GroupBy = "Auto";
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
        /// Every new booking starts as a ContactAppointment. When a menu flag is set, it is
        /// replaced by a SessionAppointment with cleared resources. The recurring template repeats
        /// weekly, Monday to Friday, for at most five occurrences, which is one working week. In
        /// every path the logged-in user's id is then added as the "User" resource, so the user
        /// only needs to pick one car to reach the two resources scheduler_AppointmentSaving
        /// requires.
        /// </summary>
        private void scheduler_AppointmentCreating(object sender, AppointmentCreatingEventArgs e)
        {
            e.NewAppointment = new ContactAppointment();
            isNew = true;
            if (isAllDay)
            {
                SessionAppointment newApp = new SessionAppointment();
                newApp.IsAllDayEvent = true;
                isAllDay = false;

                newApp.Resources.Clear();
                e.NewAppointment = newApp;
            }

            if (isRecurring)
            {
                SessionAppointment newApp = new SessionAppointment();
                RecurrencePattern pattern = new RecurrencePattern();
                pattern.Frequency = RecurrenceFrequency.Weekly;
                pattern.Interval = 1;
                pattern.MaxOccurrences = 5;
                pattern.DaysOfWeekMask = RecurrenceDays.Monday
                    | RecurrenceDays.Tuesday
                    | RecurrenceDays.Wednesday
                    | RecurrenceDays.Thursday
                    | RecurrenceDays.Friday;
                newApp.RecurrenceRule = new RecurrenceRule(pattern);

                newApp.Resources.Clear();
                isRecurring = false;
                e.NewAppointment = newApp;
            }

            Telerik.Windows.Controls.Resource resUser = new Telerik.Windows.Controls.Resource();
            resUser.ResourceType = "User";
            resUser.ResourceName = Convert.ToString(Utils.user.Id);
            e.NewAppointment.Resources.Add(resUser);

        }
        /// <summary>
        /// Only switches to Day view and leaves the selected date unchanged, unlike the
        /// itemGoToToday menu entry.
        /// </summary>
        public void setToday()
        {
            scheduler.ViewMode = SchedulerViewMode.Day;
        }

        /// <summary>
        /// Decides between insert and update from UniqueId. For example, "17" updates record 17,
        /// while "0", null (Convert gives 0) or non-numeric text (the conversion throws and is
        /// caught) all count as new and are sent with ag_id -1. Returns false only when
        /// Utils.saveSchedule reports -1.
        /// </summary>
        public bool saveApp(ContactAppointment newAppointment)
        {
            bool newApp = false;
            Int64 id = 0;
            Dictionary<string, object> par = new Dictionary<string, object>();
            try
            {
                id = Convert.ToInt64(newAppointment.UniqueId);
            }
            catch (Exception)
            {
                newApp = true;
            }
            if (id == 0)
            {
                newApp = true;
            }
            if (!newApp)
            {
                par.Add("ag_id", Convert.ToInt64(newAppointment.UniqueId));
            }
            else
            {
                par.Add("ag_id", -1);
            }
            par.Add("ag_timefrom", newAppointment.Start);
            par.Add("ag_timeto", newAppointment.End);
            par.Add("ag_title", (newAppointment.Subject == null) ? "" : newAppointment.Subject);
            par.Add("ag_notes", (newAppointment.Body == null) ? "" : newAppointment.Body);
            par.Add("ag_isallday", newAppointment.IsAllDayEvent);
            // The category is sent as its CategoryName, which is the agtype_id text set by
            // loadCategory, or null when there is none.
            par.Add("ag_type", (newAppointment.Category == null) ? null : newAppointment.Category.CategoryName);
            par.Add("ag_importance", Convert.ToString(newAppointment.Importance));
            par.Add("ag_marker", (newAppointment.TimeMarker == null) ? null : newAppointment.TimeMarker.TimeMarkerName);

            // Records the logged-in user as the one performing the operation, separate from the
            // booked user in ag_user.
            par.Add("trcoper_user", Utils.user.Id);

            if (newAppointment.RecurrenceRule != null)
            {
                par.Add("ag_recurrence", RecurrencePatternHelper.RecurrencePatternToString(newAppointment.RecurrenceRule.Pattern));
            }
            else
            {
                par.Add("ag_recurrence", null);
            }

            // The users and jobs lists are sent empty; only the car list is filled from the
            // resources.
            ArrayList users = new ArrayList();
            ArrayList auto = new ArrayList();
            ArrayList jobs = new ArrayList();

            string userId = "";

            // Every resource must be a Resource, because it is cast with as and read without a
            // null check. If there are several "User" resources, the last one wins. A non-numeric
            // user name, such as a display name, is turned into an id through GetUserId, which
            // gives -1 when no user matches.
            for (int i = 0; i < newAppointment.Resources.Count; i++)
            {
                Telerik.Windows.Controls.IResource res = newAppointment.Resources[i];
                Telerik.Windows.Controls.Resource resource = res as Telerik.Windows.Controls.Resource;
                if (resource.ResourceType == "Auto")
                {
                    Dictionary<string, object> dicAuto = new Dictionary<string, object>();
                    dicAuto.Add("agauto_auto", resource.ResourceName);
                    auto.Add(dicAuto);
                }
                if (resource.ResourceType == "User")
                {
                    userId = resource.ResourceName;

                    double ID;
                    bool isNumericId = double.TryParse(userId, out ID);
                    if (isNumericId == false)
                    {
                        userId = Convert.ToString(GetUserId(userId));
                    }
                }
            }
            par.Add("ag_user", userId);
            par.Add("agenda_job", jobs);
            par.Add("agenda_user", users);
            par.Add("agenda_auto", auto);

            // For a new record, the id returned by the server is written back into UniqueId, so
            // later saves of the same object update it instead of inserting again.
            Int64 appId = Utils.saveSchedule(par);
            if (appId == -1)
            {
                return false;
            }
            if (newApp)
            {
                newAppointment.UniqueId = appId.ToString();
            }
            return true;
        }

        /// <summary>
        /// Expects a numeric UniqueId; non-numeric text makes Convert.ToInt64 throw rather than
        /// return false. Utils.deleteSchedule's result is returned unchanged.
        /// </summary>
        public bool deleteApp(ContactAppointment app)
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("ag_id", Convert.ToInt64(app.UniqueId));
            par.Add("trcoper_user", Utils.user.Id);

            bool ret = Utils.deleteSchedule(par);
            return ret;
        }

        /// <summary>
        /// A failed delete cancels the scheduler's removal, so the appointment stays on screen.
        /// </summary>
        private void scheduler_AppointmentDeleting(object sender, AppointmentDeletingEventArgs e)
        {
            Telerik.Windows.Controls.Scheduler.IAppointment app = e.Appointment;
            ContactAppointment newApp = app as ContactAppointment;
            bool ret = deleteApp(newApp);
            if (ret == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Checks only the total number of resources, which must be exactly two: in the normal
        /// case, the user added at creation plus one car. The types of those two resources are not
        /// checked.
        /// </summary>
        private void scheduler_AppointmentSaving(object sender, AppointmentSavingEventArgs e)
        {
            Telerik.Windows.Controls.Scheduler.IAppointment app = e.Appointment;

            if (e.Appointment.Resources.Count < 2)
            {
                UtilsMisc.openMessageWindow("Selezionare un'auto e l'utente");
                e.Cancel = true;
                return;
            }
            if (e.Appointment.Resources.Count > 2)
            {
                UtilsMisc.openMessageWindow("Selezionare una sola auto");
                e.Cancel = true;
                return;
            }

            // An all-day booking is turned into a timed one from 01:00 on its start date to 23:00
            // on its end date. The multi-day split below then applies to it like any other
            // booking.
            if (e.Appointment.IsAllDayEvent)
            {
                e.Appointment.IsAllDayEvent = false;
                DateTime dto = e.Appointment.Start;
                DateTime dtm = e.Appointment.End;

                e.Appointment.Start = new DateTime(dto.Year, dto.Month, dto.Day, 1, 0, 0);
                e.Appointment.End = new DateTime(dtm.Year, dtm.Month, dtm.Day, 23, 0, 0);
            }

            // A non-recurring booking that spans calendar dates is stored as one record per day.
            // For example, Mon 14:00 to Wed 10:00 gives a span of 2 days and three records: Mon
            // 14:00–23:00 under the original id, Tue 01:00–23:00 and Wed 01:00–10:00 as new
            // records. An end at exactly midnight drops the last day.
            if (e.Appointment.RecurrenceRule == null)
            {
                DateTime dtm = e.Appointment.End;
                TimeSpan totalDaysToSave = dtm.Date - e.Appointment.Start.Date;
                if (totalDaysToSave.Days > 0)
                {
                    DateTime startApp = e.Appointment.Start;
                    DateTime endApp = e.Appointment.End;

                    for (int i = 0; i <= totalDaysToSave.Days; i++)
                    {
                        if (i == 0)
                        {
                            DateTime start = startApp;
                            DateTime end = new DateTime(start.Year, start.Month, start.Day, 23, 0, 0);

                            ContactAppointment newApp = app as ContactAppointment;
                            // The first day keeps the booking's own UniqueId, so an existing record
                            // is updated; later days use UniqueId "0" so saveApp inserts a new record
                            // for each. The same object is reused, so it ends up holding the last
                            // day's values.
                            newApp.Start = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                            newApp.End = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, end.Second);
                            newApp.Auto = GetAuto(newApp);
                            newApp.User = GetUserNameAuto(newApp);
                            bool ret = saveApp(newApp);
                            if (ret == false)
                            {
                                // A failure on any day cancels the save and reloads from the
                                // server; days already saved stay stored.
                                e.Cancel = true;
                                updateData();
                                return;
                            }
                        }
                        else if (i < totalDaysToSave.Days)
                        {
                            DateTime start = startApp.AddDays(i);
                            DateTime end = startApp.AddDays(i);
                            ContactAppointment newApp = app as ContactAppointment;
                            newApp.UniqueId = "0";
                            newApp.Start = new DateTime(start.Year, start.Month, start.Day, 1, 0, 0);
                            newApp.End = new DateTime(end.Year, end.Month, end.Day, 23, 0, 0);
                            newApp.Auto = GetAuto(newApp);
                            newApp.User = GetUserNameAuto(newApp);
                            bool ret = saveApp(newApp);
                            if (ret == false)
                            {
                                e.Cancel = true;
                                updateData();
                                return;
                            }
                        }
                        else
                        {
                            if (endApp.TimeOfDay == TimeSpan.Zero)
                            {
                                break;
                            }
                            DateTime start = startApp.AddDays(i);
                            DateTime end = startApp.AddDays(i);
                            ContactAppointment newApp = app as ContactAppointment;
                            newApp.UniqueId = "0";
                            newApp.Start = new DateTime(start.Year, start.Month, start.Day, 1, 0, 0);
                            newApp.End = new DateTime(end.Year, end.Month, end.Day, endApp.Hour, endApp.Minute, endApp.Second);
                            newApp.Auto = GetAuto(newApp);
                            newApp.User = GetUserNameAuto(newApp);
                            bool ret = saveApp(newApp);
                            if (ret == false)
                            {
                                e.Cancel = true;
                                updateData();
                                return;
                            }
                        }
                    }
                    // After all days are saved, the edit itself is cancelled and the data
                    // reloaded, so the scheduler shows the separate stored per-day records instead
                    // of the edited multi-day appointment.
                    updateData();
                    scheduler.UpdateLayout();
                    e.Cancel = true;
                    UtilsMisc.openMessageWindow("Prenotazione per giorni multipli salvata");
                    return;
                }
                else
                {
                    // For a single-day booking, the car and user display texts are refreshed from
                    // the current resources before one save; a failed save cancels the edit.
                    ContactAppointment newApp = app as ContactAppointment;
                    newApp.Auto = GetAuto(newApp);
                    newApp.User = GetUserNameAuto(newApp);
                    bool ret = saveApp(newApp);
                    if (ret == false)
                    {
                        e.Cancel = true;
                    }
                }
            }
            else
            {
                // A recurring booking is saved as one record with its pattern and is never split
                // by day.
                ContactAppointment newApp = app as ContactAppointment;
                newApp.Auto = GetAuto(newApp);
                newApp.User = GetUserNameAuto(newApp);
                bool ret = saveApp(newApp);
                if (ret == false)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Finds the "name surname" of a usr_id in Utils.users, or "" when no row matches.
        /// </summary>
        public string GetUserName(Int32 user_id)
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
        /// Reverse of GetUserName: it matches the exact "name surname" text, returns the first
        /// matching row's id when names repeat, and returns -1 when none match.
        /// </summary>
        public Int32 GetUserId(string name)
        {
            for (int i = 0; i < Utils.users.Rows.Count; i++)
            {
                if (name == (Convert.ToString(Utils.users.Rows[i]["usr_name"]) + " " + Convert.ToString(Utils.users.Rows[i]["usr_surname"])))
                {
                    return Convert.ToInt32(Utils.users.Rows[i]["usr_id"]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Joins the DisplayName of every "Auto" resource with commas. This is the text stored in
        /// the appointment's Auto property for display.
        /// </summary>
        private string GetAuto(ContactAppointment app)
        {
            string autoNames = "";
            for (int i = 0; i < app.Resources.Count; i++)
            {
                Telerik.Windows.Controls.IResource res = app.Resources[i];
                Telerik.Windows.Controls.Resource resource = res as Telerik.Windows.Controls.Resource;
                if (resource.ResourceType == "Auto")
                {
                    if (autoNames != "")
                    {
                        autoNames += ",";
                    }
                    autoNames += resource.DisplayName;
                }
            }

            return autoNames;
        }

        /// <summary>
        /// Joins the DisplayName values of "User" resources with commas. If the result parses as a
        /// number, it is treated as a user id and replaced by that user's name; for example, "12"
        /// becomes user 12's name, or "" if that id is unknown.
        /// </summary>
        private string GetUserNameAuto(ContactAppointment app)
        {
            string userNames = "";
            for (int i = 0; i < app.Resources.Count; i++)
            {
                Telerik.Windows.Controls.IResource res = app.Resources[i];
                Telerik.Windows.Controls.Resource resource = res as Telerik.Windows.Controls.Resource;
                if (resource.ResourceType == "User")
                {
                    if (userNames != "")
                    {
                        userNames += ",";
                    }
                    userNames += resource.DisplayName;
                }
            }
            double newId = -1;
            bool isNumericId = double.TryParse(userNames, out newId);
            if (isNumericId == true)
            {
                userNames = GetUserName(Convert.ToInt32(userNames));
            }

            return userNames;
        }

        private void scheduler_AppointmentEditing(object sender, Telerik.Windows.Controls.AppointmentEditingEventArgs e) {
            
        }
        
        /// <summary>
        /// Saves again after the editor closes and then reloads everything. The result of saveApp
        /// is not checked here, so the view shows whatever the server has stored.
        /// </summary>
        private void scheduler_AppointmentEdited(object sender, AppointmentEditedEventArgs e)
        {
            isNew = false;
            Telerik.Windows.Controls.Scheduler.IAppointment app = e.Appointment;
            ContactAppointment newApp = app as ContactAppointment;
            saveApp(newApp);
            updateData();
        }

        private void scheduler_AppointmentCreated(object sender, AppointmentCreatedEventArgs e)
        {
            Telerik.Windows.Controls.Scheduler.IAppointment app = e.CreatedAppointment;

        }


    }
}
