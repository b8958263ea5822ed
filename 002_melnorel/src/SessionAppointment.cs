/*
 * Extends the scheduler appointment with a room, a speaker and a level, all kept as resources
 * keyed by resource type rather than as fields. Copy builds a new instance and fills it through
 * CopyFrom, which copies base data only when the source is also a SessionAppointment. Each setter
 * swaps out the resource of its type, then raises a change notification.
 */
using Telerik.Windows.Controls.Scheduler;
using Telerik.Windows.Controls;
namespace melnorel
{
    public class SessionAppointment : Appointment
    {
        public override IAppointment Copy()
        {
            var result = new SessionAppointment();
            result.CopyFrom(this);
            return result;
        }
        public override void CopyFrom(IAppointment other)
        {
            // Any other appointment type fails this cast, so copying from it leaves this instance
            // unchanged.
            SessionAppointment source = other as SessionAppointment;
            if (source != null)
            {
                base.CopyFrom(other);
            }
        }
        /// <summary>
        /// Replaces any existing resource of the given type, so the getters return the new value.
        /// </summary>
        private void replaceResource(string name, string type)
        {
            // The loop removes every resource of the type, so duplicates cannot shadow the newly
            // added one.
            IResource existing;
            while ((existing = Resources.GetResourceByType(type)) != null) Resources.Remove(existing);
            Resources.Add(new Resource(name, type));
        }

        public string SessionRoom
        {
            get {
                var res = Resources.GetResourceByType("Room");
                if (res != null) return res.ResourceName;
                else return null;
            }
            set {
                replaceResource(value, "Room");
                OnPropertyChanged("SessionRoom");
            }
        }
        public string Speaker {
            get
            {
            var res = Resources.GetResourceByType("Speaker");
            if (res != null) return res.ResourceName;
            else return null;
            }
            set {
                replaceResource(value, "Speaker");
                OnPropertyChanged("Speaker");
            }
        }

        public int Level
        {
            get {
                var res = Resources.GetResourceByType("Level");
                // A missing Level resource reads as 0, while a name that is not a number makes
                // int.Parse throw. For example, setting Level to 3 stores a resource named "3",
                // which reads back as 3.
                if (res != null) return int.Parse(res.ResourceName);
                else return 0;
            }
            set {
                replaceResource(value.ToString(), "Level");
                OnPropertyChanged("Level");
            }
        }
    }
}
