/*
 * Selects the data template for a scheduler time slot. Day view gets AllDaySlotTemplate and every
 * other view mode gets TimeLineSlotTemplate. Both templates are set from outside through the two
 * properties.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Scheduler;

namespace melnorel
{
    public class TimeSlotTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AllDaySlotTemplate { get; set; }
        public DataTemplate TimeLineSlotTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            TimeSlot slot = item as TimeSlot;

            Telerik.Windows.Controls.RadScheduler scheduler = slot.ParentView.Scheduler;
            // A slot whose parent view has no scheduler falls back to the all-day template below.
            if (scheduler != null)
            {
                if (scheduler.ViewMode == Telerik.Windows.Controls.SchedulerViewMode.Day)
                {
                    return AllDaySlotTemplate;
                }

                return TimeLineSlotTemplate;
            }
            return AllDaySlotTemplate;
        }
    }
}
