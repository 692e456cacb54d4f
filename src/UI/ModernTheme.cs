/*
 * Supplies a dark WPF look made of a fixed color palette, a card factory, asset loaders and two
 * self-drawn input controls. Each asset loader first looks for a file next to the executable and
 * falls back to an embedded manifest resource. The dropdown keeps item texts and tags in two
 * parallel lists indexed by position, builds one border per item inside a popup, and closes the
 * popup when its window sees a mouse press outside both the box and the list. The spinner clamps
 * every assignment to Value between its bounds, shows the result in a text box and raises
 * ValueChanged. Typing, arrow keys, the two arrow buttons and the mouse wheel all go through that
 * one setter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Forms = System.Windows.Forms;

namespace AutoShutdown.UI
{
    // Helper class for the premium dark theme
    public static class ModernTheme
    {
        /// <summary>
        /// Every palette entry is an opaque RGB color, and callers turn one into a brush through
        /// ToBrush or a new SolidColorBrush. PrimaryHover and BorderActive hold the same value.
        /// </summary>
        public static readonly Color BgWindow = Color.FromRgb(13, 17, 23);
        public static readonly Color BgCard = Color.FromRgb(22, 27, 34);
        public static readonly Color BgCardHover = Color.FromRgb(33, 38, 45);
        public static readonly Color BgInput = Color.FromRgb(13, 17, 23);

        public static readonly Color BorderSubtle = Color.FromRgb(48, 54, 61);
        public static readonly Color BorderActive = Color.FromRgb(56, 139, 253);

        public static readonly Color Primary = Color.FromRgb(31, 111, 235);
        public static readonly Color PrimaryHover = Color.FromRgb(56, 139, 253);

        public static readonly Color Success = Color.FromRgb(35, 134, 54);
        public static readonly Color SuccessHover = Color.FromRgb(46, 160, 67);

        public static readonly Color Danger = Color.FromRgb(218, 54, 51);
        public static readonly Color DangerHover = Color.FromRgb(248, 81, 73);

        public static readonly Color TextWhite = Color.FromRgb(255, 255, 255);
        public static readonly Color TextPrimary = Color.FromRgb(240, 246, 252);
        public static readonly Color TextSecondary = Color.FromRgb(201, 209, 217);
        public static readonly Color TextMuted = Color.FromRgb(139, 148, 158);

        /// <summary>
        /// Returns a new brush on each call, so a caller can change its brush without touching
        /// brushes handed out elsewhere.
        /// </summary>
        public static Brush ToBrush(Color color)
        {
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// A null padding or margin takes the default of 16 on every side or 12 at the bottom only.
        /// To get no padding, pass an explicit Thickness(0) instead of null.
        /// </summary>
        public static Border CreateCard(double cornerRadius = 8, Thickness? padding = null, Thickness? margin = null)
        {
            return new Border
            {
                Background = new SolidColorBrush(BgCard),
                BorderBrush = new SolidColorBrush(BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(cornerRadius),
                Padding = padding ?? new Thickness(16),
                Margin = margin ?? new Thickness(0, 0, 0, 12)
            };
        }
    }

    // Helper class for embedded assets and loading the tray icon
    public static class AppAssets
    {
        /// <summary>
        /// Tries logo_norm.png in the application base directory, then the "AppLogo" manifest
        /// resource. A missing file and resource, or any exception while loading, gives null, so
        /// callers must handle a null image.
        /// </summary>
        public static BitmapSource GetAppLogo()
        {
            try
            {
                var basePath = AppDomain.CurrentDomain.BaseDirectory;
                var filePath = Path.Combine(basePath, "logo_norm.png");
                if (File.Exists(filePath))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(filePath, UriKind.Absolute);
                    // OnLoad decodes the whole image during EndInit, so the bitmap does not depend
                    // on the file once this method returns.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                    return bitmap;
                }

                var asm = Assembly.GetExecutingAssembly();
                using (var stream = asm.GetManifestResourceStream("AppLogo"))
                {
                    if (stream != null)
                    {
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.StreamSource = stream;
                        // OnLoad is required here: the using block disposes the stream on return,
                        // and a bitmap that deferred its decode would then read a closed stream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                        return bitmap;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Uses the same file-then-resource order as GetAppLogo, with hclogo.png and the "HcLogo"
        /// resource, and also returns null on any failure.
        /// </summary>
        public static BitmapSource GetBrinoRoLogo()
        {
            try
            {
                var basePath = AppDomain.CurrentDomain.BaseDirectory;
                var filePath = Path.Combine(basePath, "hclogo.png");
                if (File.Exists(filePath))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(filePath, UriKind.Absolute);
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();
                    return bitmap;
                }

                var asm = Assembly.GetExecutingAssembly();
                using (var stream = asm.GetManifestResourceStream("HcLogo"))
                {
                    if (stream != null)
                    {
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.StreamSource = stream;
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                        return bitmap;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Asks for the 32x32 image from tray.ico, then from the "TrayIcon" resource. Unlike the
        /// logo loaders it never returns null: every failure falls through to the stock application
        /// icon.
        /// </summary>
        public static System.Drawing.Icon GetTrayIcon()
        {
            try
            {
                var basePath = AppDomain.CurrentDomain.BaseDirectory;
                var filePath = Path.Combine(basePath, "tray.ico");
                if (File.Exists(filePath))
                {
                    return new System.Drawing.Icon(filePath, 32, 32);
                }

                var asm = Assembly.GetExecutingAssembly();
                using (var stream = asm.GetManifestResourceStream("TrayIcon"))
                {
                    if (stream != null)
                    {
                        return new System.Drawing.Icon(stream, 32, 32);
                    }
                }
            }
            catch { }
            return System.Drawing.SystemIcons.Application;
        }
    }

    // Premium Dark Custom Dropdown Control
    public class DarkDropdownControl : UserControl
    {
        /// <summary>
        /// The popup shows the list, and _popupBorder holds the item rows in _itemsPanel.
        /// </summary>
        private Border _boxBorder;
        private TextBlock _lblText;
        private TextBlock _lblArrow;
        private System.Windows.Controls.Primitives.Popup _popup;
        /// <summary>
        /// Holds the window whose PreviewMouseDown already carries the outside-click handler, so
        /// repeated Loaded events do not stack duplicate handlers.
        /// </summary>
        private Window _hookedWindow;
        private Border _popupBorder;
        private StackPanel _itemsPanel;
        /// <summary>
        /// _items, _tags and the children of _itemsPanel are kept the same length and in the same
        /// order, so one index addresses all three.
        /// </summary>
        private List<string> _items;
        private List<object> _tags;
        /// <summary>
        /// Starts at 0 even when there are no items and becomes -1 after ClearItems. The range
        /// checks in SelectedText and SelectedTag cover both cases.
        /// </summary>
        private int _selectedIndex;

        /// <summary>
        /// Raised only by the SelectedIndex setter, whether a user clicks an item or code sets the
        /// index. The automatic first-item selection in AddItem and the reset in ClearItems do not
        /// raise it.
        /// </summary>
        public event EventHandler SelectionChanged;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // An out-of-range value such as -1 or Count is ignored: nothing changes and no
                // event fires. Setting the current index again still refreshes the label and
                // raises SelectionChanged.
                if (value >= 0 && value < _items.Count)
                {
                    _selectedIndex = value;
                    _lblText.Text = _items[_selectedIndex];
                    HighlightSelectedItem();
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Return "" and null when nothing is selected, for example after ClearItems.
        /// </summary>
        public string SelectedText => _selectedIndex >= 0 && _selectedIndex < _items.Count ? _items[_selectedIndex] : "";
        public object SelectedTag => _selectedIndex >= 0 && _selectedIndex < _tags.Count ? _tags[_selectedIndex] : null;

        public DarkDropdownControl()
        {
            _items = new List<string>();
            _tags = new List<object>();

            BuildUI();

            // Close popup if clicked outside. The handler is attached once per window, however
            // often Loaded fires.
            this.Loaded += (s, e) =>
            {
                // GetWindow is null until the control is inside a window, and in that case no
                // handler is attached.
                var window = Window.GetWindow(this);
                if (window != null && window != _hookedWindow)
                {
                    _hookedWindow = window;
                    window.PreviewMouseDown += (ws, we) =>
                    {
                        if (_popup != null && _popup.IsOpen)
                        {
                            // Each point is measured relative to one border and tested against its
                            // rectangle. A press on the box does not close the list here; the
                            // box's own handler toggles it. Without that check, this preview
                            // handler would close the list first and ToggleDropdown would then
                            // open it again.
                            var pos = we.GetPosition(_boxBorder);
                            bool insideBox = pos.X >= 0 && pos.X <= _boxBorder.ActualWidth && pos.Y >= 0 && pos.Y <= _boxBorder.ActualHeight;
                            var popupPos = we.GetPosition(_popupBorder);
                            bool insidePopup = popupPos.X >= 0 && popupPos.X <= _popupBorder.ActualWidth && popupPos.Y >= 0 && popupPos.Y <= _popupBorder.ActualHeight;

                            if (!insideBox && !insidePopup)
                            {
                                _popup.IsOpen = false;
                            }
                        }
                    };
                }
            };
        }

        private void BuildUI()
        {
            // Builds the box and the popup once, in the constructor. Every later change only
            // alters their brushes, their items and IsOpen.
            _boxBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(6),
                Padding = new Thickness(10, 4, 8, 4),
                Cursor = Cursors.Hand,
                VerticalAlignment = VerticalAlignment.Center
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _lblText = new TextBlock
            {
                Text = "",
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Grid.SetColumn(_lblText, 0);
            grid.Children.Add(_lblText);

            _lblArrow = new TextBlock
            {
                Text = " ▾",
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(6, 0, 0, 0)
            };
            Grid.SetColumn(_lblArrow, 1);
            grid.Children.Add(_lblArrow);

            _boxBorder.Child = grid;
            // MouseLeave restores the normal look only while the list is closed, so the box stays
            // highlighted while the list is open. The Closed handler below restores the look
            // instead.
            _boxBorder.MouseEnter += (s, e) =>
            {
                _boxBorder.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                _boxBorder.Background = new SolidColorBrush(ModernTheme.BgCardHover);
            };
            _boxBorder.MouseLeave += (s, e) =>
            {
                if (_popup == null || !_popup.IsOpen)
                {
                    _boxBorder.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                    _boxBorder.Background = new SolidColorBrush(ModernTheme.BgInput);
                }
            };
            // Marking the press handled keeps it from bubbling further after the toggle.
            _boxBorder.MouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                ToggleDropdown();
            };

            _itemsPanel = new StackPanel();
            _popupBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(4),
                Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = Colors.Black,
                    Direction = 270,
                    ShadowDepth = 4,
                    Opacity = 0.6,
                    BlurRadius = 10
                },
                Child = _itemsPanel
            };

            // StaysOpen is true, so WPF never closes the list on its own. The list closes only
            // through the outside-click handler, ToggleDropdown or a click on an item.
            // AllowsTransparency lets the rounded corners and the drop shadow draw outside a plain
            // rectangle.
            _popup = new System.Windows.Controls.Primitives.Popup
            {
                PlacementTarget = _boxBorder,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                VerticalOffset = 3,
                AllowsTransparency = true,
                StaysOpen = true,
                Child = _popupBorder
            };

            _popup.Closed += (s, e) =>
            {
                _boxBorder.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                _boxBorder.Background = new SolidColorBrush(ModernTheme.BgInput);
            };

            var outerGrid = new Grid();
            outerGrid.Children.Add(_boxBorder);
            outerGrid.Children.Add(_popup);

            this.Content = outerGrid;
        }

        /// <summary>
        /// Resets the selection to -1 without raising SelectionChanged. The next AddItem then
        /// auto-selects its item because the list count becomes 1.
        /// </summary>
        public void ClearItems()
        {
            _items.Clear();
            _tags.Clear();
            _itemsPanel.Children.Clear();
            _selectedIndex = -1;
            if (_lblText != null) _lblText.Text = "";
        }

        /// <summary>
        /// The handlers capture index at the moment of adding. They stay correct only because items
        /// are appended or all cleared together, never removed or inserted singly. Duplicate texts
        /// are allowed and told apart only by index, and tag may be null.
        /// </summary>
        public void AddItem(string text, object tag = null)
        {
            int index = _items.Count;
            _items.Add(text);
            _tags.Add(tag);

            var itemBorder = new Border
            {
                Background = Brushes.Transparent,
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(10, 6, 10, 6),
                Cursor = Cursors.Hand,
                Margin = new Thickness(0, 1, 0, 1)
            };

            var itemText = new TextBlock
            {
                Text = text,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                VerticalAlignment = VerticalAlignment.Center
            };
            itemBorder.Child = itemText;

            itemBorder.MouseEnter += (s, e) =>
            {
                // Hover paints a translucent Primary tint. MouseLeave then picks the selected or
                // plain look by comparing the captured index with the current _selectedIndex.
                itemBorder.Background = new SolidColorBrush(Color.FromArgb(40, 31, 111, 235)); // subtle blue highlight
                itemText.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            itemBorder.MouseLeave += (s, e) =>
            {
                if (index == _selectedIndex)
                {
                    itemBorder.Background = new SolidColorBrush(Color.FromArgb(25, 56, 139, 253));
                    itemText.Foreground = new SolidColorBrush(ModernTheme.BorderActive);
                }
                else
                {
                    itemBorder.Background = Brushes.Transparent;
                    itemText.Foreground = new SolidColorBrush(ModernTheme.TextPrimary);
                }
            };
            // The list closes before the index changes, so SelectionChanged handlers run with the
            // popup already shut.
            itemBorder.MouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                _popup.IsOpen = false;
                this.SelectedIndex = index;
            };

            _itemsPanel.Children.Add(itemBorder);

            // The first item is selected without raising SelectionChanged. For example, after
            // ClearItems, AddItem("A") shows "A" with SelectedIndex 0 and fires no event. A later
            // AddItem("B") leaves "A" selected.
            if (_items.Count == 1)
            {
                _selectedIndex = 0;
                _lblText.Text = text;
                HighlightSelectedItem();
            }
        }

        /// <summary>
        /// Walks the panel children by position and relies on child i matching _items[i]. With
        /// _selectedIndex at -1, every row gets the plain look.
        /// </summary>
        private void HighlightSelectedItem()
        {
            for (int i = 0; i < _itemsPanel.Children.Count; i++)
            {
                if (_itemsPanel.Children[i] is Border itemBorder)
                {
                    var text = itemBorder.Child as TextBlock;
                    if (i == _selectedIndex)
                    {
                        itemBorder.Background = new SolidColorBrush(Color.FromArgb(30, 56, 139, 253));
                        if (text != null) text.Foreground = new SolidColorBrush(ModernTheme.BorderActive);
                    }
                    else
                    {
                        itemBorder.Background = Brushes.Transparent;
                        if (text != null) text.Foreground = new SolidColorBrush(ModernTheme.TextPrimary);
                    }
                }
            }
        }

        private void ToggleDropdown()
        {
            if (_popup.IsOpen)
            {
                _popup.IsOpen = false;
            }
            else
            {
                // The list is at least 120 wide and otherwise as wide as the box: a box 90 wide
                // gives 120, a box 200 wide gives 200. Re-highlighting clears any hover look left
                // on rows from the last time the list was open.
                _popupBorder.MinWidth = Math.Max(120, _boxBorder.ActualWidth);
                HighlightSelectedItem();
                _popup.IsOpen = true;
                _boxBorder.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
            }
        }
    }

    // Robust Custom Numeric Spinner with manual inputs
    public class DarkNumericSpinner : Border
    {
        /// <summary>
        /// Fires on every assignment to Value, even when clamping leaves the number unchanged. At
        /// max 999, pressing Up stores 999 again and still raises the event. The constructor's
        /// direct write to _value does not raise it.
        /// </summary>
        public event Action<int> ValueChanged;

        private TextBox _txtValue;

        private int _value;
        public int Value
        {
            get => _value;
            set
            {
                // With min 0 and max 59, Value = 75 stores 59, and Value -= 1 at 0 computes -1 and
                // stores 0. The null check matters because the constructor sets _value before the
                // text box exists.
                _value = Math.Max(_min, Math.Min(_max, value));
                if (_txtValue != null)
                {
                    _txtValue.Text = _value.ToString(_format);
                }
                ValueChanged?.Invoke(_value);
            }
        }

        private int _min;
        private int _max = 999;
        /// <summary>
        /// The constructor overwrites _min, _max and _format. _format is a numeric format string:
        /// with "00", the value 5 shows as "05".
        /// </summary>
        private string _format = "0";

        public DarkNumericSpinner(int initial, int min, int max, double width = 72, string format = "0")
        {
            _min = min;
            _max = max;
            // Clamps by taking the upper bound first and then the lower one, so min wins when min
            // > max. For initial 5, min 10 and max 3: Min(3, 5) = 3, then Max(10, 3) = 10.
            _value = Math.Max(min, Math.Min(max, initial));
            _format = format;

            this.Width = width;
            this.Height = 40;
            this.Background = new SolidColorBrush(ModernTheme.BgInput);
            this.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            this.BorderThickness = new Thickness(1);
            this.CornerRadius = new CornerRadius(7);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22) });

            _txtValue = new TextBox
            {
                Text = _value.ToString(_format),
                FontSize = 16,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"),
                Padding = new Thickness(2, 0, 0, 0)
            };

            // Only allow numbers in the input
            _txtValue.PreviewTextInput += (s, e) =>
            {
                // Each typed chunk must parse as an int on its own. Digits pass, but "-" or a
                // space is rejected, so negative values cannot be typed.
                e.Handled = !int.TryParse(e.Text, out _);
            };

            _txtValue.LostFocus += (s, e) =>
            {
                // A parsed number goes through the setter, which clamps it, reformats it and
                // raises the event. With max 59, typing 120 shows "59". Empty or unparseable text
                // is replaced by the last valid value.
                if (int.TryParse(_txtValue.Text, out int txtVal))
                {
                    Value = txtVal;
                }
                else
                {
                    _txtValue.Text = _value.ToString(_format);
                }
            };

            _txtValue.PreviewKeyDown += (s, e) =>
            {
                // Up and Down step from the stored _value, not from the text box. If the value is
                // 10, the user types 30 and then presses Up, the result is 11 and "30" is
                // overwritten.
                if (e.Key == Key.Up)
                {
                    Value += 1;
                    e.Handled = true;
                }
                else if (e.Key == Key.Down)
                {
                    Value -= 1;
                    e.Handled = true;
                }
                else if (e.Key == Key.Return)
                {
                    // Return is not marked handled. Moving focus to the next element raises
                    // LostFocus, which commits the typed text.
                    _txtValue.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                }
            };

            Grid.SetColumn(_txtValue, 0);
            grid.Children.Add(_txtValue);

            // Splits the 22-wide column into two rows of equal height, with the up arrow on top
            // and the down arrow below.
            var buttonsGrid = new Grid();
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Up Button
            var btnUp = CreateArrowButton("▲", () => Value += 1);
            Grid.SetRow(btnUp, 0);
            buttonsGrid.Children.Add(btnUp);

            // Down Button
            var btnDown = CreateArrowButton("▼", () => Value -= 1);
            Grid.SetRow(btnDown, 1);
            buttonsGrid.Children.Add(btnDown);

            Grid.SetColumn(buttonsGrid, 1);
            grid.Children.Add(buttonsGrid);

            this.Child = grid;

            // Mouse wheel changes
            this.MouseWheel += (s, e) =>
            {
                // Each wheel event moves the value one step, however large Delta is, and a Delta
                // of 0 counts as a step down.
                if (e.Delta > 0) Value += 1;
                else Value -= 1;
            };
        }

        /// <summary>
        /// Only the arrow color changes on hover. The click calls onClick, which here always goes
        /// through the Value setter and its clamping.
        /// </summary>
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
            btn.MouseEnter += (s, e) =>
            {
                btn.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            btn.MouseLeave += (s, e) =>
            {
                btn.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            };
            btn.Click += (s, e) => onClick();
            return btn;
        }
    }
}
