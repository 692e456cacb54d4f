/*
 * Shows a borderless modal window that asks for a password and reports through IsAuthenticated
 * whether the typed text matched the expected one. Callers normally use Verify, which skips the
 * window when no password is set, otherwise builds the dialog, blocks in ShowDialog and then reads
 * IsAuthenticated. The constructor stores the expected password and calls BuildUI, which creates
 * every control and wires its handlers. Enter in either input box and the Confirm button all lead
 * to ValidatePassword. A masked PasswordBox and a plain TextBox share one grid cell, and ToggleEye
 * copies the text between them, so the box on screen always holds the current input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    /// <summary>
    /// The window closes itself on success, Cancel or the ✕ button, and IsAuthenticated is true
    /// only after ValidatePassword has seen a match.
    /// </summary>
    public class PasswordPromptDialog : Window
    {
        /// <summary>
        /// The constructor turns null into an empty string, so the comparison never sees null.
        /// Verify never opens the dialog for a null or empty password, but a direct construction
        /// with one would accept only an empty input.
        /// </summary>
        private string _expectedPassword;
        /// <summary>
        /// _txtPassword and _txtPasswordVisible sit in the same column, and only one is visible at
        /// a time. _isPasswordVisible tells which one holds the input that counts.
        /// </summary>
        private PasswordBox _txtPassword;
        private TextBox _txtPasswordVisible;
        /// <summary>
        /// The label stays collapsed until the first failed attempt and is not hidden again
        /// afterwards.
        /// </summary>
        private TextBlock _lblError;
        /// <summary>
        /// False means the masked PasswordBox is shown and is read by ValidatePassword. True means
        /// the plain TextBox is.
        /// </summary>
        private bool _isPasswordVisible = false;

        /// <summary>
        /// The default is false. Only ValidatePassword sets it to true, and both cancel paths set
        /// it to false explicitly before closing.
        /// </summary>
        public bool IsAuthenticated { get; private set; }

        public PasswordPromptDialog(Window owner, string expectedPassword)
        {
            Owner = owner;
            // The null guard keeps string.Equals in ValidatePassword comparing against a real
            // string.
            _expectedPassword = expectedPassword ?? "";
            Title = "Parola Doğrulama - BRARENEX Auto Shutdown";
            Width = 404;
            // The width is fixed and the height follows the content, so the window grows when the
            // error label becomes visible.
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // WPF requires WindowStyle.None when AllowsTransparency is true and throws otherwise.
            // Together with the transparent background this removes the system frame, so the
            // visible box is mainBorder alone.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // Without a title bar, a press anywhere on the window drags it. DragMove throws unless
            // the left button is down, so ButtonState is checked first.
            MouseLeftButtonDown += (s, e) =>
            {
                if (e.ButtonState == MouseButtonState.Pressed)
                    DragMove();
            };

            // BuildUI must run here, because the Loaded handler it registers focuses _txtPassword.
            BuildUI();
        }

        /// <summary>
        /// Builds the tree Grid → Border → StackPanel, with the header, description, input row,
        /// error label and button row stacked in that order.
        /// </summary>
        private void BuildUI()
        {
            Grid mainGrid = new Grid();

            // The 12-pixel margin leaves transparent room around the box for the 18-pixel blurred
            // shadow. ShadowDepth 0 spreads the shadow evenly on all sides.
            Border mainBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgWindow),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(0),
                Margin = new Thickness(12),
                Padding = new Thickness(20, 14, 20, 18),
                Effect = new DropShadowEffect
                {
                    Color = Colors.Black,
                    Direction = 270,
                    ShadowDepth = 0,
                    Opacity = 0.75,
                    BlurRadius = 18
                }
            };

            StackPanel panel = new StackPanel();

            // Header Bar
            Grid headerGrid = new Grid { Margin = new Thickness(0, 0, 0, 14) };
            // The star column lets the title take all remaining width, and the auto column fits
            // the close button.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            TextBlock txtTitle = new TextBlock
            {
                Text = LanguageService.T("🔒 Parola Doğrulama", "🔒 Password Verification"),
                FontSize = 13.5,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(txtTitle, 0);
            headerGrid.Children.Add(txtTitle);

            Button btnClose = new Button
            {
                Content = "✕",
                Width = 24,
                Height = 24,
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand
            };
            // Closing from the header behaves like Cancel and leaves IsAuthenticated false.
            btnClose.Click += (s, e) =>
            {
                IsAuthenticated = false;
                Close();
            };
            Grid.SetColumn(btnClose, 1);
            headerGrid.Children.Add(btnClose);

            panel.Children.Add(headerGrid);

            // Description Label
            TextBlock lblDesc = new TextBlock
            {
                Text = LanguageService.T("Bu görev bir parola ile korunmaktadır. Görevi iptal etmek veya değiştirmek için lütfen parolayı girin:", "This task is protected by a password. Please enter the password to modify or cancel the task:"),
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                TextWrapping = TextWrapping.Wrap,
                LineHeight = 18,
                Margin = new Thickness(0, 0, 0, 12)
            };
            panel.Children.Add(lblDesc);

            // Password Input Box
            Border passBorder = new Border
            {
                Height = 34,
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(6),
                Padding = new Thickness(8, 0, 6, 0),
                Margin = new Thickness(0, 0, 0, 6)
            };

            Grid passGrid = new Grid();
            // The input takes the remaining width. A fixed 28-pixel column holds the 24-pixel eye
            // toggle.
            passGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            passGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });

            _txtPassword = new PasswordBox
            {
                FontSize = 13,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                VerticalContentAlignment = VerticalAlignment.Center
            };
            // In WPF Key.Return and Key.Enter are the same value, so either Enter key submits.
            _txtPassword.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return)
                {
                    ValidatePassword();
                }
            };
            Grid.SetColumn(_txtPassword, 0);
            passGrid.Children.Add(_txtPassword);

            // It starts collapsed, so it takes no space and receives no input until ToggleEye
            // shows it. Its own Return handler keeps Enter working in the revealed mode.
            _txtPasswordVisible = new TextBox
            {
                FontSize = 13,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Collapsed
            };
            _txtPasswordVisible.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return)
                {
                    ValidatePassword();
                }
            };
            Grid.SetColumn(_txtPasswordVisible, 0);
            passGrid.Children.Add(_txtPasswordVisible);

            // A Border rather than a Button, so it has no click event. The toggle is driven by the
            // preview mouse-down handler below.
            Border btnEye = new Border
            {
                Width = 24,
                Height = 24,
                CornerRadius = new CornerRadius(4),
                Background = Brushes.Transparent,
                Cursor = Cursors.Hand,
                ToolTip = "Parolayı Göster / Gizle",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            TextBlock lblEye = new TextBlock
            {
                Text = "👁",
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            btnEye.Child = lblEye;

            btnEye.PreviewMouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true; // Prevents focus loss from password box
                // ToggleEye flips _isPasswordVisible first, so the icon color set next reflects
                // the new state: Primary when the text is revealed.
                ToggleEye();
                lblEye.Foreground = new SolidColorBrush(_isPasswordVisible ? ModernTheme.Primary : ModernTheme.TextSecondary);
            };
            // The hover colors also depend on _isPasswordVisible, and MouseLeave restores the same
            // colors the click handler uses.
            btnEye.MouseEnter += (s, e) =>
            {
                btnEye.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                lblEye.Foreground = new SolidColorBrush(_isPasswordVisible ? ModernTheme.PrimaryHover : ModernTheme.TextWhite);
            };
            btnEye.MouseLeave += (s, e) =>
            {
                btnEye.Background = Brushes.Transparent;
                lblEye.Foreground = new SolidColorBrush(_isPasswordVisible ? ModernTheme.Primary : ModernTheme.TextSecondary);
            };

            Grid.SetColumn(btnEye, 1);
            passGrid.Children.Add(btnEye);

            passBorder.Child = passGrid;
            panel.Children.Add(passBorder);

            // Error Message
            _lblError = new TextBlock
            {
                Text = "",
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.Danger),
                Margin = new Thickness(2, 0, 0, 10),
                Visibility = Visibility.Collapsed
            };
            panel.Children.Add(_lblError);

            // Footer Buttons
            Grid btnGrid = new Grid { HorizontalAlignment = HorizontalAlignment.Right };
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            Button btnOk = new Button
            {
                Content = LanguageService.T("Onayla", "Confirm"),
                Width = 85,
                Height = 32,
                FontSize = 12.5,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = new SolidColorBrush(ModernTheme.Primary),
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand,
                Margin = new Thickness(0, 0, 8, 0)
            };
            btnOk.Click += (s, e) => ValidatePassword();
            Grid.SetColumn(btnOk, 0);
            btnGrid.Children.Add(btnOk);

            Button btnCancel = new Button
            {
                Content = LanguageService.T("Vazgeç", "Cancel"),
                Width = 85,
                Height = 32,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                Cursor = Cursors.Hand
            };
            // Same effect as the ✕ button, so ShowDialog returns with IsAuthenticated false.
            btnCancel.Click += (s, e) =>
            {
                IsAuthenticated = false;
                Close();
            };
            Grid.SetColumn(btnCancel, 1);
            btnGrid.Children.Add(btnCancel);

            panel.Children.Add(btnGrid);

            mainBorder.Child = panel;
            mainGrid.Children.Add(mainBorder);
            Content = mainGrid;

            // Focus is set on Loaded so the caret is in the masked box once the window is shown
            // and typing can start at once.
            Loaded += (s, e) => _txtPassword.Focus();
        }

        /// <summary>
        /// Flips the mode, then copies the text from the box being hidden into the box being shown
        /// before swapping visibility, so edits made in either mode carry over. Example: type "abc"
        /// masked and toggle, and the TextBox shows "abc" with the caret at 3. Change it to "abcd"
        /// and toggle back, and the PasswordBox now holds "abcd".
        /// </summary>
        private void ToggleEye()
        {
            _isPasswordVisible = !_isPasswordVisible;
            if (_isPasswordVisible)
            {
                _txtPasswordVisible.Text = _txtPassword.Password;
                _txtPassword.Visibility = Visibility.Collapsed;
                _txtPasswordVisible.Visibility = Visibility.Visible;
                _txtPasswordVisible.Focus();
                // Without this, focusing a TextBox whose text was set in code leaves the caret at
                // 0.
                _txtPasswordVisible.CaretIndex = _txtPasswordVisible.Text.Length;
            }
            else
            {
                _txtPassword.Password = _txtPasswordVisible.Text;
                _txtPasswordVisible.Visibility = Visibility.Collapsed;
                _txtPassword.Visibility = Visibility.Visible;
                _txtPassword.Focus();
            }
        }

        private void ValidatePassword()
        {
            // Reads only the visible box, which ToggleEye keeps current. The hidden one may hold
            // stale text.
            string inputPassword = _isPasswordVisible ? _txtPasswordVisible.Text : _txtPassword.Password;
            // string.Equals(string, string) is ordinal and case-sensitive, so "Secret" does not
            // match "secret", and a trailing space also fails.
            if (string.Equals(inputPassword, _expectedPassword))
            {
                IsAuthenticated = true;
                // Close ends the ShowDialog call in Verify, which then reads the true flag.
                Close();
            }
            else
            {
                _lblError.Text = LanguageService.T("Hatalı parola! Lütfen tekrar deneyin.", "Incorrect password! Please try again.");
                _lblError.Visibility = Visibility.Visible;
                // The wrong entry in the active box is selected, so the next keystroke replaces
                // it, and focus returns there for another try. The dialog stays open for any
                // number of attempts.
                if (!_isPasswordVisible)
                {
                    _txtPassword.SelectAll();
                    _txtPassword.Focus();
                }
                else
                {
                    _txtPasswordVisible.SelectAll();
                    _txtPasswordVisible.Focus();
                }
            }
        }

        /// <summary>
        /// Returns true without showing anything for a null or empty password. Otherwise ShowDialog
        /// blocks until one of the Close calls, and the result is whatever IsAuthenticated holds
        /// then. The owner is used by CenterOwner to position the dialog.
        /// </summary>
        public static bool Verify(Window owner, string expectedPassword)
        {
            if (string.IsNullOrEmpty(expectedPassword))
                return true;

            PasswordPromptDialog dialog = new PasswordPromptDialog(owner, expectedPassword);
            dialog.ShowDialog();
            return dialog.IsAuthenticated;
        }
    }
}
