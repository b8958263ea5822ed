using System.Collections.Generic;
using System.Linq;

using Telerik.Windows.Controls.Scheduler;
// The agenda appointment is ContactAppointment: same user, main user, body and id details.
using AgendaAppointment = melnorel.ContactAppointment;


namespace melnorel
{
    /// <summary>
    /// The collection of appointments for the agenda.
    /// </summary>
    public class AgendaAppointmentCollection : BaseAppointmentCollection<IAppointment>
    {
        public AgendaAppointmentCollection()
        {
        }

        /// <summary>
        /// The sequence is copied into a list before it goes to the base, so later changes to the
        /// source leave the collection as it is.
        /// </summary>
        public AgendaAppointmentCollection(IEnumerable<IAppointment> appointments)
            : base(appointments.ToList())
        {
        }

        /// <summary>
        /// New appointments made through this collection are always AgendaAppointment instances.
        /// </summary>
        public override IAppointment CreateNewAppointment()
        {
            return new AgendaAppointment();
        }
    }
}
