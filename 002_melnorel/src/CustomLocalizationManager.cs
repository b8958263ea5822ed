/*
 * Supplies the text for the scheduler control's built-in UI strings by mapping each known resource
 * key to an entry of the shared Utils.phrases table, so dialogs and commands show the
 * application's own wording. The control calls the single method with a key. Listed keys are
 * answered from the table at a fixed index, or from a literal for two keys. Every other key is
 * passed to the base manager. The table is read on each call, so the text returned is whatever the
 * table holds at that moment.
 */
namespace melnorel
{
    /// <summary>
    /// Deriving from LocalizationManager lets an instance of this class stand in for the default
    /// manager. The class keeps no state of its own, so its output depends only on the key and on
    /// the contents of Utils.phrases.
    /// </summary>
    public class CustomLocalizationManager : Telerik.Windows.Controls.LocalizationManager
    {
        /// <summary>
        /// Returns the override text for one key. Switch matching on a string is exact and
        /// case-sensitive, so "ok" would not hit the "Ok" case and would fall through to the base.
        /// A null key matches no case and also reaches the base call.
        /// </summary>
        public override string GetStringOverride(string key)
        {
            switch (key)
            {
                case "AllDayEvent":
                    return Utils.phrases[210];
                case "Appointment":
                    return Utils.phrases[211];
                case "AppointmentRecurrence":
                    return Utils.phrases[212];
                case "AppointmentTime":
                    return Utils.phrases[213];
                case "Body":
                    // Unlike most keys, this one and Subject return fixed literals, so their text
                    // does not follow the phrase table.
                    return "Note"; 
                case "Busy":
                    return Utils.phrases[215];                
                case "Cancel":
                    // This index comes from the Utils.Phr member UNDO cast to long rather than
                    // from a numeric literal, so the Cancel text follows whatever value that enum
                    // member has.
                    return Utils.phrases[(long)Utils.Phr.UNDO];
                case "Categorize":
                    return Utils.phrases[153]; 
                case "CreateAppointment":
                    return Utils.phrases[218];
                case "Daily":
                    return Utils.phrases[219];
                case "Day":
                    return Utils.phrases[220];
                case "Days":
                    return Utils.phrases[221];
                case "DeleteAppointment":
                    return Utils.phrases[222];
                case "DeleteItem":
                    return Utils.phrases[223];
                case "DeleteItemQuestion":
                    return Utils.phrases[224];
                case "DeleteOccurrence":
                    return Utils.phrases[225];
                case "DeleteRecurringItem":
                    return Utils.phrases[226];
                case "DeleteRecurringItemQuestion":
                    return Utils.phrases[227];
                case "DeleteSeries":
                    return Utils.phrases[228];
                case "DurationColon":
                    return Utils.phrases[229];
                case "DurationDay":
                    // Several keys share one index and therefore one text. DurationDay and
                    // SetDayViewMode reuse Day's entry 220, and DurationDays reuses Days' entry
                    // 221, so editing one of those entries changes every label that reads it.
                    return Utils.phrases[220];
                case "DurationDays":
                    return Utils.phrases[221];
                case "DurationHour":
                    return Utils.phrases[232];
                case "DurationHours":
                    return Utils.phrases[233];
                case "DurationMinute":
                    return Utils.phrases[234];
                case "DurationMinutes":
                    return Utils.phrases[235];
                case "DurationWeek":
                    // Entry 296 is read by DurationWeek, SetWeekViewMode, Week and WeeksOn, so a
                    // change to that entry changes all four labels at once.
                    return Utils.phrases[296];
                case "DurationWeeks":
                    return Utils.phrases[237];
                case "EditAppointment":
                    return Utils.phrases[238];
                case "EditParentAppointment":
                    return Utils.phrases[239];
                case "EditRecurrence":
                    return Utils.phrases[240];
                case "EditRecurrenceCommandText":
                    return Utils.phrases[241];
                case "EditRecurrenceRule":
                    return Utils.phrases[242];
                case "EndAfter":
                    return Utils.phrases[243];
                case "EndBy":
                    return Utils.phrases[244];
                case "EndColon":
                    return Utils.phrases[302];
                case "EndDateBeforeStart":
                    return Utils.phrases[246];
                case "EndTime":
                    return Utils.phrases[247];
                case "Event":
                    return Utils.phrases[248];
                case "Every":
                    return Utils.phrases[249];
                case "EveryDay":
                    return Utils.phrases[250];
                case "EveryWeekday":
                    return Utils.phrases[251];
                case "First":
                    return Utils.phrases[252];
                case "Fourth":
                    return Utils.phrases[253];
                case "Free":
                    return Utils.phrases[254];
                case "HighImportance":
                    return Utils.phrases[255];
                case "InvalidRecurrenceRuleMessage":
                    return Utils.phrases[256];
                case "InvalidRecurrenceRuleTitle":
                    return Utils.phrases[257];
                case "Last":
                    return Utils.phrases[258];
                case "LowImportance":
                    return Utils.phrases[259];
                case "Month":
                    return Utils.phrases[260];
                case "Monthly":
                    return Utils.phrases[261];
                case "Months":
                    return Utils.phrases[262];
                case "NoEndDate":
                    return Utils.phrases[263];
                case "Occurrences":
                    return Utils.phrases[264];
                case "Of":
                    return Utils.phrases[265];
                case "OfEvery":
                    // OfEvery returns the same entry as Every (249), so both recurrence labels
                    // always show identical text.
                    return Utils.phrases[249];
                case "Ok":
                    return Utils.phrases[267];
                case "OpenOccurrence":
                    return Utils.phrases[268];
                case "OpenRecurringItem":
                    return Utils.phrases[269];
                case "OpenRecurringItemQuestion":
                    return Utils.phrases[270];
                case "OpenSeries":
                    return Utils.phrases[271];
                case "OutOfOffice":
                    return Utils.phrases[272];
                case "RangeOfRecurrence":
                    return Utils.phrases[273];
                case "RecurEvery":
                    return Utils.phrases[274];
                case "RecurrencePattern":
                    return Utils.phrases[275];
                case "RemoveRecurrence":
                    return Utils.phrases[276];
                case "SaveAndClose":
                    return Utils.phrases[277];
                case "SaveAndCloseCommandText":
                    // The plain and command-text forms of SaveAndClose both read entry 277. Start
                    // and StartColon below likewise both read entry 287.
                    return Utils.phrases[277];
                case "SaveAppointment":
                    return Utils.phrases[279];
                case "SaveRecurrence":
                    return Utils.phrases[280];
                case "Second":
                    return Utils.phrases[281];
                case "SetDayViewMode":
                    return Utils.phrases[220];
                case "SetMonthViewMode":
                    // SetMonthViewMode reuses Month's entry 260, in the same way the day view key
                    // reuses Day's entry.
                    return Utils.phrases[260];
                case "SetTimelineViewMode":
                    return Utils.phrases[284];
                case "SetWeekViewMode":
                    return Utils.phrases[296];
                case "ShowAs":
                    return Utils.phrases[286];
                case "Start":
                    return Utils.phrases[287];
                case "StartColon":
                    return Utils.phrases[287];
                case "StartTime":
                    return Utils.phrases[289];
                case "Subject":
                    // This is a literal, like Body above, and is returned whatever the phrase
                    // table contains.
                    return "Oggetto";
                case "Tentative":
                    return Utils.phrases[291];
                case "The":
                    return Utils.phrases[292];
                case "Third":
                    return Utils.phrases[293];
                case "Timeline":
                    return Utils.phrases[294];
                case "Untitled":
                    return Utils.phrases[295];
                case "Week":
                    return Utils.phrases[296];
                case "WeekDays":
                    return Utils.phrases[297];
                case "WeekendDays":
                    return Utils.phrases[298];
                case "Weekly":
                    return Utils.phrases[299];
                case "WeeksOn":
                    return Utils.phrases[296];
                case "Yearly":
                    return Utils.phrases[301];

            }
            // Any key not listed above, including null, reaches here and gets the base manager's
            // default text. Adding a new override therefore means adding a case before this line.
            return base.GetStringOverride(key);
        }

    }

    ;
}
