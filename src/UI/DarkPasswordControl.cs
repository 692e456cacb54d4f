/*
 * Provides a themed password input that can switch between masked and plain display. A PasswordBox
 * and a TextBox share one grid cell and hold the same text. _isPlaintext picks which one is
 * visible and treated as the source. Each box's change handler acts only while its box is the
 * active one, so copying text into the hidden box does not bounce back. Edits from either box, the
 * Password setter and ToggleEye all end in UpdatePlaceholder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AutoShutdown.UI
{
    public class DarkPasswordControl : Border
    {
        private PasswordBox _pwdBox;
        private TextBox _txtBox;
        private TextBlock _placeholder;
        private TextBlock _lblEye;
        private Border _btnEye;
        
        /// <summary>
        /// False means masked mode, where _pwdBox is visible and authoritative; the getter, both
        /// change handlers, UpdatePlaceholder and the eye hover colors all read it.
        /// </summary>
        private bool _isPlaintext = false;

        /// <summary>
        /// Raised with the current text after edits in the active box and after the Password setter
        /// runs.
        /// </summary>
        public event Action<string> PasswordChanged;

        public string Password
        {
            // Reads whichever box is visible; the two differ only briefly, since each edit is
            // copied into the other box.
            get { return _isPlaintext ? _txtBox.Text : _pwdBox.Password; }
            set
            {
                // Writes both boxes so either mode shows the new value, with null becoming an
                // empty string. Setting the active box can also run its change handler, which
                // raises PasswordChanged itself, so one assignment can notify subscribers more
                // than once.
                if (_pwdBox != null) _pwdBox.Password = value ?? "";
                if (_txtBox != null) _txtBox.Text = value ?? "";
                UpdatePlaceholder();
                if (PasswordChanged != null) PasswordChanged(Password);
            }
        }

        public void SetPlaceholder(string text)
        {
            if (_placeholder != null) _placeholder.Text = text;
        }

        public DarkPasswordControl(double width = 160)
        {
            // Border Setup
            this.Width = width;
            this.Height = 28;
            this.Background = new SolidColorBrush(ModernTheme.BgInput);
            this.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            this.BorderThickness = new Thickness(1);
            this.CornerRadius = new CornerRadius(5);
            this.Padding = new Thickness(6, 0, 4, 0);

            Grid mainGrid = new Grid();
            // The star column takes all width left after the fixed 24-pixel eye column: with the
            // default width of 160, the 1-pixel border on each side and padding of 6 and 4, that
            // leaves 160 - 2 - 10 - 24 = 124 pixels for the editors.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });

            // Left Input Panel
            Grid inputGrid = new Grid { VerticalAlignment = VerticalAlignment.Center };

            // Placeholder
            _placeholder = new TextBlock
            {
                Text = "Şifreyi girin",
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                IsHitTestVisible = false,
                VerticalAlignment = VerticalAlignment.Center
            };
            // Added first, so it sits beneath both editors; their transparent backgrounds let it
            // show through, and it ignores hit testing so clicks reach the editor.
            inputGrid.Children.Add(_placeholder);

            // PasswordBox
            _pwdBox = new PasswordBox
            {
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                CaretBrush = new SolidColorBrush(ModernTheme.TextWhite),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                VerticalContentAlignment = VerticalAlignment.Center
            };
            _pwdBox.PasswordChanged += (s, e) =>
            {
                // Acts only in masked mode, so when ToggleEye or the setter writes this box while
                // plain text is showing, the copy is not echoed back into _txtBox.
                if (!_isPlaintext)
                {
                    _txtBox.Text = _pwdBox.Password;
                    UpdatePlaceholder();
                    if (PasswordChanged != null) PasswordChanged(_pwdBox.Password);
                }
            };
            // Both editors paint the outer border on focus, so the highlight follows whichever one
            // has it.
            _pwdBox.GotFocus += (s, e) => this.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
            _pwdBox.LostFocus += (s, e) => this.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            inputGrid.Children.Add(_pwdBox);

            // TextBox (Plaintext mode)
            _txtBox = new TextBox
            {
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                CaretBrush = new SolidColorBrush(ModernTheme.TextWhite),
                SelectionBrush = new SolidColorBrush(ModernTheme.Primary),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Collapsed
            };
            _txtBox.TextChanged += (s, e) =>
            {
                // Mirror of the masked-mode handler: it acts only while plain text is showing, so
                // writes made by the PasswordBox handler do not loop back.
                if (_isPlaintext)
                {
                    _pwdBox.Password = _txtBox.Text;
                    UpdatePlaceholder();
                    if (PasswordChanged != null) PasswordChanged(_txtBox.Text);
                }
            };
            _txtBox.GotFocus += (s, e) => this.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
            _txtBox.LostFocus += (s, e) => this.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
            inputGrid.Children.Add(_txtBox);

            Grid.SetColumn(inputGrid, 0);
            mainGrid.Children.Add(inputGrid);

            // Eye Button (Toggle)
            _btnEye = new Border
            {
                Width = 22,
                Height = 22,
                CornerRadius = new CornerRadius(4),
                Background = Brushes.Transparent,
                Cursor = Cursors.Hand,
                ToolTip = "Şifreyi Göster",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            _lblEye = new TextBlock
            {
                Text = "👁",
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            _btnEye.Child = _lblEye;

            _btnEye.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // Marks the press handled so it goes no further along the route; the toggle fires
                // on press rather than on release.
                e.Handled = true;
                ToggleEye();
            };
            _btnEye.MouseEnter += (s, e) =>
            {
                _btnEye.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                // Hover colors depend on the current mode, so the icon keeps signalling plain-text
                // mode while hovered and after the pointer leaves.
                _lblEye.Foreground = new SolidColorBrush(_isPlaintext ? ModernTheme.PrimaryHover : ModernTheme.TextWhite);
            };
            _btnEye.MouseLeave += (s, e) =>
            {
                _btnEye.Background = Brushes.Transparent;
                _lblEye.Foreground = new SolidColorBrush(_isPlaintext ? ModernTheme.Primary : ModernTheme.TextSecondary);
            };

            Grid.SetColumn(_btnEye, 1);
            mainGrid.Children.Add(_btnEye);

            this.Child = mainGrid;
        }

        private void ToggleEye()
        {
            // The flag is flipped before copying, so the hidden box's handler stays quiet while
            // the newly shown box is filled.
            _isPlaintext = !_isPlaintext;
            if (_isPlaintext)
            {
                // Brings the visible text over before swapping, so nothing typed in masked mode is
                // lost.
                _txtBox.Text = _pwdBox.Password;
                _pwdBox.Visibility = Visibility.Collapsed;
                _txtBox.Visibility = Visibility.Visible;
                _lblEye.Foreground = new SolidColorBrush(ModernTheme.Primary);
                _btnEye.ToolTip = "Şifreyi Gizle";
                // Focus moves to the shown editor and the caret goes to the end, ready to continue
                // typing.
                _txtBox.Focus();
                _txtBox.CaretIndex = _txtBox.Text.Length;
            }
            else
            {
                // Copies any plain-text edits back into the PasswordBox before it is shown again.
                _pwdBox.Password = _txtBox.Text;
                _txtBox.Visibility = Visibility.Collapsed;
                _pwdBox.Visibility = Visibility.Visible;
                _lblEye.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
                _btnEye.ToolTip = "Şifreyi Göster";
                _pwdBox.Focus();
            }
            UpdatePlaceholder();
        }

        private void UpdatePlaceholder()
        {
            if (_placeholder == null) return;
            // Checks the active box only; an empty or null value shows the hint.
            string val = _isPlaintext ? _txtBox.Text : _pwdBox.Password;
            _placeholder.Visibility = string.IsNullOrEmpty(val) ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Clear()
        {
            // Empties both boxes. This method raises nothing itself, so any PasswordChanged comes
            // only from the active box's handler.
            _pwdBox.Password = "";
            _txtBox.Text = "";
            UpdatePlaceholder();
        }
    }
}
