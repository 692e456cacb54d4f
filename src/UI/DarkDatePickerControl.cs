/*
 * Builds a dark-themed date box that shows the chosen day as dd.MM.yyyy and opens a month calendar
 * in a Popup below it when clicked. The constructor lays out the box, wires hover, click and load
 * handlers, and builds the popup once. After that, RenderCalendarDays rebuilds only the day cells
 * whenever the browsed month or the selection changes. _viewMonth and _selectedDate are shared by
 * the header buttons, the day cells and the SelectedDate setter, and assigning SelectedDate raises
 * DateChanged. Because the popup does not close by itself, a window-level mouse hook closes it on
 * clicks outside the box and the calendar.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace AutoShutdown.UI
{
    public class DarkDatePickerControl : Border
    {
        private TextBlock _lblDate;
        private Popup _popup;
        private Border _popBorder;
        /// <summary>
        /// Window that already carries the outside-click handler, compared against on each Loaded.
        /// </summary>
        private Window _hookedWindow;
        private DateTime _selectedDate = DateTime.Today;
        /// <summary>
        /// Only the year and month of _viewMonth are read when rendering or picking a day. It
        /// starts as today, and SelectedDate and TogglePopup move it to day 1 of a month.
        /// </summary>
        private DateTime _viewMonth = DateTime.Today;
        private UniformGrid _calendarDaysGrid;
        private TextBlock _lblMonthYear;

        public event Action<DateTime> DateChanged;

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                // Drops the time of day so that comparisons with calendar cells, which are built
                // at midnight, can match. It also moves the browsed month to the new date's month.
                _selectedDate = value.Date;
                _viewMonth = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
                if (_lblDate != null)
                    _lblDate.Text = _selectedDate.ToString("dd.MM.yyyy");
                // Cells are rebuilt here only while the calendar is visible, since TogglePopup
                // re-renders on opening anyway.
                if (_popup != null && _popup.IsOpen)
                    RenderCalendarDays();
                // DateChanged fires on every assignment, even when the date is unchanged, and that
                // includes day clicks in the calendar.
                if (DateChanged != null)
                    DateChanged(_selectedDate);
            }
        }

        /// <summary>
        /// Builds a two-column box with the date text on a star column and the arrow on a fixed
        /// 28-wide column, hooks the handlers, and builds the popup last. Until that last call
        /// _popup is null, which the handlers and TogglePopup check for.
        /// </summary>
        public DarkDatePickerControl(double width = 155)
        {
            Width = width;
            Height = 40;
            Background = new SolidColorBrush(ModernTheme.BgInput);
            BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            BorderThickness = new Thickness(1);
            CornerRadius = new CornerRadius(7);
            Cursor = Cursors.Hand;

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });

            _lblDate = new TextBlock
            {
                Text = _selectedDate.ToString("dd.MM.yyyy"),
                FontSize = 15,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(12, 0, 0, 0)
            };
            Grid.SetColumn(_lblDate, 0);
            grid.Children.Add(_lblDate);

            var arrow = new TextBlock
            {
                Text = "∨",
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(arrow, 1);
            grid.Children.Add(arrow);

            Child = grid;

            MouseEnter += (s, e) =>
            {
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                arrow.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            MouseLeave += (s, e) =>
            {
                // While the calendar is open, the active border stays after the pointer leaves.
                // Popup.Closed or the outside-click handler restores it.
                if (_popup == null || !_popup.IsOpen)
                {
                    BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                    arrow.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
                }
            };

            MouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                TogglePopup();
            };

            // The window is only reachable once the control is loaded. Since StaysOpen is true,
            // the popup is closed here on a click that lands outside both the box and the
            // calendar, by testing the click point against each element's own bounds. The handler
            // is attached once per window, however often Loaded fires.
            Loaded += (s, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null && window != _hookedWindow)
                {
                    _hookedWindow = window;
                    window.PreviewMouseDown += (ws, we) =>
                    {
                        if (_popup != null && _popup.IsOpen)
                        {
                            // GetPosition gives the click point in each element's own coordinates,
                            // so inside means 0..ActualWidth by 0..ActualHeight. For example, a
                            // click at (-5, 10) relative to the box is outside it.
                            var pos = we.GetPosition(this);
                            var isInsideControl = pos.X >= 0 && pos.X <= this.ActualWidth && pos.Y >= 0 && pos.Y <= this.ActualHeight;
                            
                            var popPos = we.GetPosition(_popBorder);
                            var isInsidePop = popPos.X >= 0 && popPos.X <= _popBorder.ActualWidth && popPos.Y >= 0 && popPos.Y <= _popBorder.ActualHeight;

                            if (!isInsideControl && !isInsidePop)
                            {
                                _popup.IsOpen = false;
                                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                            }
                        }
                    };
                }
            };

            BuildCalendarPopup();
        }

        /// <summary>
        /// Opening always jumps back to the selected date's month, dropping any month browsed with
        /// the arrows during the previous opening. It redraws the cells before they are shown.
        /// </summary>
        private void TogglePopup()
        {
            if (_popup == null) return;
            _popup.IsOpen = !_popup.IsOpen;
            if (_popup.IsOpen)
            {
                _viewMonth = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
                RenderCalendarDays();
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
            }
            else
            {
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            }
        }

        /// <summary>
        /// Builds the fixed parts of the calendar once: a header with previous/next buttons and the
        /// month label, a row of seven day labels, and the empty day grid that RenderCalendarDays
        /// fills.
        /// </summary>
        private void BuildCalendarPopup()
        {
            _popBorder = new Border
            {
                Width = 240,
                Background = new SolidColorBrush(Color.FromArgb(250, 22, 27, 34)),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(10),
            };
            // Marks left presses on the calendar body handled, so they stop at the panel.
            _popBorder.MouseLeftButtonDown += (s, e) => e.Handled = true;

            var root = new StackPanel();

            var headerGrid = new Grid { Margin = new Thickness(0, 0, 0, 8) };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });

            var btnPrev = CreateNavButton("<", () =>
            {
                // AddMonths crosses year ends. For example, January 2024 minus one month gives
                // December 2024's predecessor year, December 2023.
                _viewMonth = _viewMonth.AddMonths(-1);
                RenderCalendarDays();
            });
            Grid.SetColumn(btnPrev, 0);
            headerGrid.Children.Add(btnPrev);

            // The month name is formatted with the tr-TR culture; RenderCalendarDays uses the same
            // format on every redraw.
            _lblMonthYear = new TextBlock
            {
                Text = _viewMonth.ToString("MMMM, yyyy", new CultureInfo("tr-TR")),
                FontSize = 13,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(_lblMonthYear, 1);
            headerGrid.Children.Add(_lblMonthYear);

            var btnNext = CreateNavButton(">", () =>
            {
                _viewMonth = _viewMonth.AddMonths(1);
                RenderCalendarDays();
            });
            Grid.SetColumn(btnNext, 2);
            headerGrid.Children.Add(btnNext);

            root.Children.Add(headerGrid);

            var dayNamesGrid = new UniformGrid { Columns = 7, Margin = new Thickness(0, 0, 0, 6) };
            // Labels fill columns 0..6 in this order, which is the DayOfWeek numbering (Sunday is
            // 0) used to place the first day of the month.
            string[] dayNames = { "Paz", "Pzt", "Sal", "Çar", "Per", "Cum", "Cmt" };
            foreach (var dn in dayNames)
            {
                dayNamesGrid.Children.Add(new TextBlock
                {
                    Text = dn,
                    FontSize = 11,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = new SolidColorBrush(ModernTheme.BorderActive),
                    HorizontalAlignment = HorizontalAlignment.Center
                });
            }
            root.Children.Add(dayNamesGrid);

            _calendarDaysGrid = new UniformGrid { Columns = 7 };
            root.Children.Add(_calendarDaysGrid);

            _popBorder.Child = root;

            // With StaysOpen true, the popup does not close itself on outside clicks. Closing is
            // done by TogglePopup, a day click, or the window handler set up in Loaded. Bottom
            // placement with VerticalOffset 3 puts it 3 units under the box.
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                VerticalOffset = 3,
                AllowsTransparency = true,
                StaysOpen = true,
                Child = _popBorder
            };
            // Resets the border whatever closed the popup.
            _popup.Closed += (s, e) =>
            {
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            };

            // Fills the grid once so it is ready before the first opening.
            RenderCalendarDays();
        }

        /// <summary>
        /// Returns a small Border that acts as a button. The action runs on the preview press, and
        /// the event is marked handled so the press is not processed again by the calendar panel's
        /// own handler.
        /// </summary>
        private Border CreateNavButton(string arrow, Action onClick)
        {
            var btn = new Border
            {
                Width = 26,
                Height = 24,
                CornerRadius = new CornerRadius(4),
                Background = Brushes.Transparent,
                Cursor = Cursors.Hand
            };
            var txt = new TextBlock
            {
                Text = arrow,
                FontSize = 13,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            btn.Child = txt;
            btn.MouseEnter += (s, e) =>
            {
                btn.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                txt.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            btn.MouseLeave += (s, e) =>
            {
                btn.Background = Brushes.Transparent;
                txt.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            };
            btn.PreviewMouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                onClick();
            };
            return btn;
        }

        /// <summary>
        /// Rebuilds every day cell from scratch on each call: first the leading blank cells, then
        /// one cell per day. Example: a 31-day month whose first day is a Saturday (DayOfWeek 6)
        /// gets 6 blanks plus 31 days, 37 cells, which the 7-column grid lays out in 6 rows.
        /// </summary>
        private void RenderCalendarDays()
        {
            // Returns when the grid has not been built yet.
            if (_calendarDaysGrid == null) return;
            _calendarDaysGrid.Children.Clear();

            _lblMonthYear.Text = _viewMonth.ToString("MMMM, yyyy", new CultureInfo("tr-TR"));

            var firstDayOfView = new DateTime(_viewMonth.Year, _viewMonth.Month, 1);
            int firstCol = (int)firstDayOfView.DayOfWeek;
            int daysInMonth = DateTime.DaysInMonth(_viewMonth.Year, _viewMonth.Month);

            for (int blank = 0; blank < firstCol; blank++)
            {
                _calendarDaysGrid.Children.Add(new Border { Height = 28 });
            }

            for (int d = 1; d <= daysInMonth; d++)
            {
                var thisDate = new DateTime(_viewMonth.Year, _viewMonth.Month, d);
                // Both sides are at midnight, so equality marks exactly the selected day, and only
                // when it lies in the shown month.
                bool isSelected = thisDate.Date == _selectedDate.Date;
                
                var dayBorder = new Border
                {
                    Height = 28,
                    CornerRadius = new CornerRadius(4),
                    Background = isSelected ? new SolidColorBrush(ModernTheme.Primary) : Brushes.Transparent,
                    Cursor = Cursors.Hand,
                    Margin = new Thickness(1)
                };
                var dayText = new TextBlock
                {
                    Text = d.ToString(),
                    FontSize = 12,
                    FontWeight = isSelected ? FontWeights.Bold : FontWeights.Normal,
                    Foreground = isSelected ? new SolidColorBrush(ModernTheme.TextWhite) : new SolidColorBrush(ModernTheme.TextPrimary),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                dayBorder.Child = dayText;

                // The selected cell gets no hover handlers, so leaving it never resets its
                // highlight to transparent.
                if (!isSelected)
                {
                    dayBorder.MouseEnter += (s, e) =>
                    {
                        dayBorder.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                        dayText.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
                    };
                    dayBorder.MouseLeave += (s, e) =>
                    {
                        dayBorder.Background = Brushes.Transparent;
                        dayText.Foreground = new SolidColorBrush(ModernTheme.TextPrimary);
                    };
                }

                // Copy of the loop variable. A C# for-loop variable is shared by all closures, so
                // capturing d directly would make every cell see its final value, daysInMonth + 1.
                int selectedDay = d;
                dayBorder.PreviewMouseLeftButtonDown += (s, e) =>
                {
                    e.Handled = true;
                    // The year and month are read from _viewMonth at click time. Because the popup
                    // is still open, setting SelectedDate redraws the cells before the next line
                    // closes it.
                    SelectedDate = new DateTime(_viewMonth.Year, _viewMonth.Month, selectedDay);
                    if (_popup != null) _popup.IsOpen = false;
                    BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                };

                _calendarDaysGrid.Children.Add(dayBorder);
            }
        }
    }
}
