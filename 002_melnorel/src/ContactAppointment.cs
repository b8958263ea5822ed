/*
 * A Telerik scheduler appointment that carries five extra string values, each exposed as a
 * property that raises a change notification only when the value differs. Copy builds a new
 * instance and hands it to CopyFrom, which copies the base appointment data first and then the
 * extra strings, so duplicates keep these values.
 */
using Telerik.Windows.Controls.Scheduler;


namespace melnorel
{
    public class ContactAppointment : AppointmentBase
    {

        string auto;
        string body;
        string uniqueid;
        string user;
        string mainuser;

        public string Auto
        {
            get { return this.auto; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no
                // notification.
                if (this.auto != value)
                {
                    this.auto = value;
                    this.OnPropertyChanged("Auto");
                }
            }
        }

        public string User
        {
            get {return this.user; }
            set
            {
                if (this.user != value)
                {
                    this.user = value;
                    this.OnPropertyChanged("User");
                }
            }
        }

        public string Mainuser
        {
            get { return this.mainuser; }
            set
            {
                if (this.mainuser != value)
                {
                    this.mainuser = value;
                    this.OnPropertyChanged("Mainuser");
                }
            }
        }
        public string Body
        {
            get { return this.body; }
            set
            {
                if (this.body != value)
                {
                    this.body = value;
                    this.OnPropertyChanged("Body");
                }
            }
        }

        public string UniqueId
        {
            get { return this.uniqueid; }
            set
            {
                if (this.uniqueid != value)
                {
                    this.uniqueid = value;
                    this.OnPropertyChanged("UniqueId");
                }
            }
        }

        /// <summary>
        /// Fills a fresh instance through CopyFrom, so every value CopyFrom copies also reaches the
        /// duplicate.
        /// </summary>
        public override IAppointment Copy()
        {
            IAppointment copiedAppointment = new ContactAppointment();
            copiedAppointment.CopyFrom(this);
            return copiedAppointment;
        }

        public override void CopyFrom(IAppointment other)
        {
            base.CopyFrom(other);
            ContactAppointment source = other as ContactAppointment;
            // When other is a different appointment type, only base data is copied and the five
            // strings keep their current values.
            if (source != null)
            {
                // Assigning through the properties raises notifications for each value that
                // changes.
                this.Auto = source.Auto;
                this.Body = source.Body;
                this.UniqueId = source.UniqueId;
                this.User = source.User;
                this.Mainuser = source.Mainuser;
            }
        }
    }
}
