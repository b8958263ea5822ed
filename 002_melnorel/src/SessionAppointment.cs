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
            // Only another SessionAppointment is copied; any other appointment type is silently
            // ignored and leaves this one unchanged.
            SessionAppointment source = other as SessionAppointment;
            if (source != null)
            {
                base.CopyFrom(other);
            }
        }
        public string SessionRoom
        {
            get {
                var res = Resources.GetResourceByType("Room");
                if (res != null) return Resources.GetResourceByType("Room").ResourceName;
                else return null;
            }
            // Setting replaces any existing resource of that type, so the getter returns the new value.
            set {
                IResource existing;
                while ((existing = Resources.GetResourceByType("Room")) != null) Resources.Remove(existing);
                Resources.Add(new Resource(value, "Room"));
                OnPropertyChanged("SessionRoom");
            }
        }
        public string Speaker {
            get
            {
            var res = Resources.GetResourceByType("Speaker");
            if (res != null) return Resources.GetResourceByType("Speaker").ResourceName;
            else return null;
            }
            set {
                IResource existing;
                while ((existing = Resources.GetResourceByType("Speaker")) != null) Resources.Remove(existing);
                Resources.Add(new Resource(value, "Speaker"));
                OnPropertyChanged("Speaker");
            }
        }

        public int Level
        {
            get {
                var res = Resources.GetResourceByType("Level");
                // Throws if the stored level name is not an integer; no level resource reads as 0.
                if (res != null) return int.Parse(Resources.GetResourceByType("Level").ResourceName);
                else return 0;
            }
            set {
                IResource existing;
                while ((existing = Resources.GetResourceByType("Level")) != null) Resources.Remove(existing);
                Resources.Add(new Resource(value.ToString(), "Level"));
                OnPropertyChanged("Level");
            }
        }
    }
}
