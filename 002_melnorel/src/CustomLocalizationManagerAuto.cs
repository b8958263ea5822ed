/*
 * Supplies the text the Telerik controls show for their built-in keys, so their labels and dialogs
 * use the program's own wording. GetStringOverride maps each recognised key either to an entry of
 * Utils.phrases or to a fixed Italian string, and passes any other key to the base
 * LocalizationManager. Phrases are read on each call and nothing is cached, so the text follows
 * whatever Utils.phrases holds when a control asks for it.
 */
using Telerik.Windows.Controls;

namespace melnorel
{
	/// <summary>
	/// Overrides only the string lookup of LocalizationManager and adds no state of its own.
	/// </summary>
	public class CustomLocalizationManagerAuto : LocalizationManager
	{
		/// <summary>
		/// The switch compares the key exactly and case-sensitively, so "appointment" in lower case
		/// matches nothing and goes on to the base lookup.
		/// </summary>
		public override string GetStringOverride(string key)
		{
			switch (key)
			{
				case "AllDayEvent": return Utils.phrases[210];
				// The appointment wording is written directly here instead of being read from
				// Utils.phrases, so these labels stay the same whatever phrase table is loaded.
				case "Appointment": return "Prenotazione";
				case "AppointmentRecurrence": return "Ricorrenza prenotazione";
				case "AppointmentTime": return "Ora prenotazione";
				case "Body": return "Note";
				case "Busy": return Utils.phrases[215];
				// This key is resolved through a named member of Utils.Phr instead of a literal
				// number; the member is cast to long to serve as the index, so the text follows
				// whatever value that member holds.
				case "Cancel": return Utils.phrases[(long)Utils.Phr.UNDO];
				case "Categorize": return Utils.phrases[153];
				case "CreateAppointment": return "Crea prenotazione";
				case "Daily": return Utils.phrases[219];
				case "Day": return Utils.phrases[220];
				case "Days": return Utils.phrases[221];
				case "DeleteAppointment": return "Cancella prenotazione";
				case "DeleteItem": return Utils.phrases[223];
				case "DeleteItemQuestion": return "Sicuro di voler cancellare questa prenotazione?";
				case "DeleteOccurrence": return Utils.phrases[225];
				case "DeleteRecurringItem": return Utils.phrases[226];
				case "DeleteRecurringItemQuestion": return Utils.phrases[227];
				case "DeleteSeries": return Utils.phrases[228];
				case "DurationColon": return Utils.phrases[229];
				// Several keys share one index: DurationDay reads 220 just as Day does, so
				// changing that entry changes both labels.
				case "DurationDay": return Utils.phrases[220];
				case "DurationDays": return Utils.phrases[221];
				case "DurationHour": return Utils.phrases[232];
				case "DurationHours": return Utils.phrases[233];
				case "DurationMinute": return Utils.phrases[234];
				case "DurationMinutes": return Utils.phrases[235];
				case "DurationWeek": return Utils.phrases[296];
				case "DurationWeeks": return Utils.phrases[237];
				case "EditAppointment": return "Modifica prenotazione";
				case "EditParentAppointment": return Utils.phrases[239];
				case "EditRecurrence": return Utils.phrases[240];
				case "EditRecurrenceCommandText": return Utils.phrases[241];
				case "EditRecurrenceRule": return Utils.phrases[242];
				case "EndAfter": return Utils.phrases[243];
				case "EndBy": return Utils.phrases[244];
				case "EndColon": return Utils.phrases[302];
				case "EndDateBeforeStart": return Utils.phrases[246];
				case "EndTime": return Utils.phrases[247];
				case "Event": return Utils.phrases[248];
				case "Every": return Utils.phrases[249];
				case "EveryDay": return Utils.phrases[250];
				case "EveryWeekday": return Utils.phrases[251];
				case "First": return Utils.phrases[252];
				case "Fourth": return Utils.phrases[253];
				case "Free": return Utils.phrases[254];
				case "HighImportance": return Utils.phrases[255];
				case "InvalidRecurrenceRuleMessage": return Utils.phrases[256];
				case "InvalidRecurrenceRuleTitle": return Utils.phrases[257];
				case "Last": return Utils.phrases[258];
				case "LowImportance": return Utils.phrases[259];
				case "Month": return Utils.phrases[260];
				case "Monthly": return Utils.phrases[261];
				case "Months": return Utils.phrases[262];
				case "NoEndDate": return Utils.phrases[263];
				case "Occurrences": return Utils.phrases[264];
				case "Of": return Utils.phrases[265];
				// OfEvery reads index 249, the same entry as Every, so both keys show identical
				// text.
				case "OfEvery": return Utils.phrases[249];
				case "Ok": return Utils.phrases[267];
				case "OpenOccurrence": return Utils.phrases[268];
				case "OpenRecurringItem": return Utils.phrases[269];
				case "OpenRecurringItemQuestion": return Utils.phrases[270];
				case "OpenSeries": return Utils.phrases[271];
				case "OutOfOffice": return Utils.phrases[272];
				case "RangeOfRecurrence": return Utils.phrases[273];
				case "RecurEvery": return Utils.phrases[274];
				case "RecurrencePattern": return Utils.phrases[275];
				case "RemoveRecurrence": return Utils.phrases[276];
				case "SaveAndClose": return Utils.phrases[277];
				// Both SaveAndClose keys read index 277, so the button caption and the command
				// text always match.
				case "SaveAndCloseCommandText": return Utils.phrases[277];
				case "SaveAppointment": return "Salva prenotazione";
				case "SaveRecurrence": return Utils.phrases[280];
				case "Second": return Utils.phrases[281];
				// The view-mode keys reuse the indices of the plain unit words, so
				// SetMonthViewMode reads 260 like Month and shows the same text.
				case "SetDayViewMode": return Utils.phrases[220];
				case "SetMonthViewMode": return Utils.phrases[260];
				case "SetTimelineViewMode": return Utils.phrases[284];
				case "SetWeekViewMode": return Utils.phrases[296];
				case "ShowAs": return Utils.phrases[286];
				case "Start": return Utils.phrases[287];
				case "StartColon": return Utils.phrases[287];
				case "StartTime": return Utils.phrases[289];
				// The subject field is relabelled with fixed text here instead of a phrase from
				// Utils.phrases.
				case "Subject": return "Destinazione";
				case "Tentative": return Utils.phrases[291];
				case "The": return Utils.phrases[292];
				case "Third": return Utils.phrases[293];
				case "Timeline": return Utils.phrases[294];
				case "Untitled": return Utils.phrases[295];
				case "Week": return Utils.phrases[296];
				case "WeekDays": return Utils.phrases[297];
				case "WeekendDays": return Utils.phrases[298];
				case "Weekly": return Utils.phrases[299];
				case "WeeksOn": return Utils.phrases[296];
				case "Yearly": return Utils.phrases[301];
			}
			// Any key not listed above, including a null key, falls through to the base manager's
			// own lookup.
			return base.GetStringOverride(key);
		}
	}
}
