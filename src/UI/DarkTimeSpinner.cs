/*
 * Builds a dark-themed HH:MM:SS time input made of three digit text boxes and a pair of up/down
 * arrow buttons. The Hours, Minutes and Seconds properties read each box's text and write clamped,
 * two-digit text, raising TimeChanged on every write. _selectedField is set when a box gets focus
 * and decides which part AdjustTime changes. AdjustTime is called from the arrow buttons, the
 * mouse wheel and the Up/Down keys, and wraps within the part's range. Time combines the three
 * parts or splits a TimeSpan into them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AutoShutdown.UI
{
    public class DarkTimeSpinner : Border
    {
        private TextBox _txtHours;
        private TextBox _txtMinutes;
        private TextBox _txtSeconds;
        public event Action TimeChanged;

        /// <summary>
        /// Starts at minutes, so the arrows and wheel change minutes before any box has been
        /// focused. Only GotFocus changes it afterwards.
        /// </summary>
        private int _selectedField = 1; // 0=Hours, 1=Minutes, 2=Seconds

        public int Hours
        {
            // Returns whatever the text parses to, or 0 for empty or non-numeric text. Clamping to
            // 0..23 happens only in the setter and on LostFocus.
            get { 
                int val; 
                return int.TryParse(_txtHours.Text, out val) ? val : 0; 
            }
            set { 
                // Clamps, then pads to two digits. For example, 30 becomes "23", -4 becomes "00"
                // and 7 becomes "07".
                _txtHours.Text = Math.Max(0, Math.Min(23, value)).ToString("00"); 
                OnTimeChanged();
            }
        }

        public int Minutes
        {
            get { 
                int val; 
                return int.TryParse(_txtMinutes.Text, out val) ? val : 0; 
            }
            set { 
                _txtMinutes.Text = Math.Max(0, Math.Min(59, value)).ToString("00"); 
                OnTimeChanged();
            }
        }

        public int Seconds
        {
            get { 
                int val; 
                return int.TryParse(_txtSeconds.Text, out val) ? val : 0; 
            }
            set { 
                _txtSeconds.Text = Math.Max(0, Math.Min(59, value)).ToString("00"); 
                OnTimeChanged();
            }
        }

        public TimeSpan Time
        {
            get { return new TimeSpan(Hours, Minutes, Seconds); }
            set 
            { 
                // Each part is set separately, so one assignment raises TimeChanged three times.
                // value.Hours is only the hours component, so a span of 1 day 2 hours sets 2.
                Hours = value.Hours; 
                Minutes = value.Minutes; 
                Seconds = value.Seconds; 
            }
        }

        /// <summary>
        /// Initial values are only padded to two digits here, not clamped. No TimeChanged is
        /// raised, since the property setters are not used.
        /// </summary>
        public DarkTimeSpinner(int h = 6, int m = 15, int sec = 0, double width = 145)
        {
            Width = width;
            Height = 40;
            Background = new SolidColorBrush(ModernTheme.BgInput);
            BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            BorderThickness = new Thickness(1);
            CornerRadius = new CornerRadius(7);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22) });

            // Content area (HH : MM : SS)
            var contentPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            _txtHours = CreateSegmentBox(h.ToString("00"), 0);
            _txtMinutes = CreateSegmentBox(m.ToString("00"), 1);
            _txtSeconds = CreateSegmentBox(sec.ToString("00"), 2);

            contentPanel.Children.Add(_txtHours);
            contentPanel.Children.Add(CreateColon());
            contentPanel.Children.Add(_txtMinutes);
            contentPanel.Children.Add(CreateColon());
            contentPanel.Children.Add(_txtSeconds);

            Grid.SetColumn(contentPanel, 0);
            grid.Children.Add(contentPanel);

            // Arrows section
            var arrowsGrid = new Grid();
            arrowsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            arrowsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var btnUp = CreateArrowButton("▲", () => AdjustTime(1));
            Grid.SetRow(btnUp, 0);
            arrowsGrid.Children.Add(btnUp);

            var btnDown = CreateArrowButton("▼", () => AdjustTime(-1));
            Grid.SetRow(btnDown, 1);
            arrowsGrid.Children.Add(btnDown);

            Grid.SetColumn(arrowsGrid, 1);
            grid.Children.Add(arrowsGrid);

            Child = grid;

            // Mouse wheel support
            MouseWheel += (s, e) => AdjustTime(e.Delta > 0 ? 1 : -1);
        }

        private TextBox CreateSegmentBox(string init, int fieldIndex)
        {
            var txt = new TextBox
            {
                Text = init,
                Width = 30,
                FontSize = 16,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif")
            };
            txt.PreviewTextInput += (s, e) =>
            {
                // Blocks any typed text that does not parse as an integer, so letters and
                // punctuation are rejected as they are typed.
                e.Handled = !int.TryParse(e.Text, out _);
            };
            txt.GotFocus += (s, e) => 
            { 
                // Records which part the arrows and wheel will change, and selects the text so
                // that typing replaces it.
                _selectedField = fieldIndex; 
                txt.SelectAll(); 
            };
            txt.LostFocus += (s, e) =>
            {
                int val;
                if (int.TryParse(txt.Text, out val))
                {
                    // Enforce constraints on Lost Focus
                    int max = fieldIndex == 0 ? 23 : 59;
                    // For example, 75 in the minutes box becomes 59, and 5 becomes "05".
                    txt.Text = Math.Max(0, Math.Min(max, val)).ToString("00");
                }
                else
                {
                    // Empty or unparseable text resets to "00".
                    txt.Text = "00";
                }
                // Raised on every loss of focus, even when the value did not change.
                OnTimeChanged();
            };
            // Up/Down are taken on the preview pass, before the TextBox handles them itself, and
            // marked handled so the TextBox does not also move the caret.
            txt.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Up)
                {
                    AdjustTime(1);
                    e.Handled = true;
                }
                else if (e.Key == Key.Down)
                {
                    AdjustTime(-1);
                    e.Handled = true;
                }
            };
            return txt;
        }

        private TextBlock CreateColon()
        {
            return new TextBlock
            {
                Text = ":",
                FontSize = 16,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(1, 0, 1, 0)
            };
        }

        /// <summary>
        /// Steps one part by delta and wraps within its range without carrying into the next part.
        /// For example, minutes 59 + 1 gives 60 % 60 = 0 and the hours stay unchanged. C#'s % keeps
        /// the sign of the left operand, so hours 0 - 1 gives -1 and needs the +24 correction to
        /// become 23.
        /// </summary>
        private void AdjustTime(int delta)
        {
            if (_selectedField == 0)
            {
                int nextH = (Hours + delta) % 24;
                if (nextH < 0) nextH += 24;
                Hours = nextH;
            }
            else if (_selectedField == 1)
            {
                int nextM = (Minutes + delta) % 60;
                if (nextM < 0) nextM += 60;
                Minutes = nextM;
            }
            else
            {
                int nextS = (Seconds + delta) % 60;
                if (nextS < 0) nextS += 60;
                Seconds = nextS;
            }
        }

        private Button CreateArrowButton(string arrow, Action onClick)
        {
            var btn = new Button
            {
                Content = arrow,
                FontSize = 9.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Background = new SolidColorBrush(ModernTheme.BgCardHover),
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand,
                Padding = new Thickness(0)
            };
            btn.MouseEnter += (s, e) => btn.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            btn.MouseLeave += (s, e) => btn.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            btn.Click += (s, e) => onClick();
            return btn;
        }

        private void OnTimeChanged()
        {
            // Does nothing when there are no subscribers.
            TimeChanged?.Invoke();
        }
    }
}
