/*
 * A scheduler appointment collection whose new items are ContactAppointment objects; the second
 * constructor copies the given appointments into a list before passing them to the base
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls.Scheduler;

namespace melnorel
{
	public class ContactAppointmentCollection : BaseAppointmentCollection<IAppointment>
	{
		public ContactAppointmentCollection()
		{
		}

		public ContactAppointmentCollection(IEnumerable<IAppointment> appointments)
            : base(appointments.ToList())
		{
		}

		public override IAppointment CreateNewAppointment()
		{
			return new ContactAppointment();
		}
	}
}
