// Stand-in for Syncfusion's SfCalendar: a month calendar held as bindable properties. It shows the
// month of MoveToDate (today at first); Forward and Backward move it a month, and every change of the
// month shown raises MonthChanged with the first days of the previous and the new month. It draws
// nothing itself.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public class SfCalendar : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar));

        /// <summary>
        /// Nothing in this calendar can be tapped, so the selected date changes only when code or a
        /// binding sets it. In Syncfusion's calendar, a tap on a day also selects it.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay);

        public static readonly BindableProperty MoveToDateProperty =
            BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfCalendar), defaultBindingMode: BindingMode.TwoWay,
                defaultValueCreator: bindable => DateTime.Today,
                propertyChanged: (bindable, oldValue, newValue) => ((SfCalendar)bindable).OnMonthShown((DateTime)oldValue, (DateTime)newValue));

        public event EventHandler<MonthChangedEventArgs> MonthChanged;

        public CalendarEventCollection DataSource
        {
            get => (CalendarEventCollection)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public DateTime MoveToDate
        {
            get => (DateTime)GetValue(MoveToDateProperty);
            set => SetValue(MoveToDateProperty, value);
        }

        public void Forward()
        {
            MoveToDate = FirstOfMonth(MoveToDate).AddMonths(1);
        }

        public void Backward()
        {
            MoveToDate = FirstOfMonth(MoveToDate).AddMonths(-1);
        }

        private void OnMonthShown(DateTime previous, DateTime current)
        {
            if (FirstOfMonth(previous) != FirstOfMonth(current))
            {
                MonthChanged?.Invoke(this, new MonthChangedEventArgs(FirstOfMonth(previous), FirstOfMonth(current)));
            }
        }

        private static DateTime FirstOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }
    }

    public class MonthChangedEventArgs : EventArgs
    {
        public MonthChangedEventArgs(DateTime previousValue, DateTime currentValue)
        {
            PreviousValue = previousValue;
            CurrentValue = currentValue;
        }

        public DateTime PreviousValue { get; }

        public DateTime CurrentValue { get; }
    }
}
