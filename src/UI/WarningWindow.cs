/*
 * Shows a topmost, borderless countdown window that offers to postpone or cancel a pending action
 * before the time runs out. The constructor stores the starting seconds and two callbacks, sets
 * the look and icon, and calls BuildUI with the action name. It then starts a one-second
 * DispatcherTimer that lowers _remainingSeconds and updates _countdownText. When the count reaches
 * zero the timer stops and the window closes without calling either callback. Postpone stops the
 * timer, closes the window and passes the chosen minutes to _onPostpone, while Cancel only invokes
 * _onCancel. OnClosed stops the timer whichever way the window is closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    /// <summary>
    /// Callers supply the behavior through the two delegates, and the window itself only counts,
    /// beeps and collects the choice.
    /// </summary>
    public class WarningWindow : Window
    {
        private TextBlock _countdownText;
        private TextBlock _actionText;
        /// <summary>
        /// Its item order must match the index-to-minutes switch in the Postpone handler.
        /// </summary>
        private DarkDropdownControl _delayCombo;
        /// <summary>
        /// Created in the constructor after BuildUI. The Postpone handler reads it only at click
        /// time, so it is set by then.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// The countdown value. With a starting value of 0 or less, the first tick already reaches
        /// the stop branch, so the window shows for about one second.
        /// </summary>
        private int _remainingSeconds;
        /// <summary>
        /// Both callbacks may be null. Each is checked before it is invoked.
        /// </summary>
        private Action _onCancel;
        private Action<int> _onPostpone;

        public WarningWindow(int remainingSeconds, string actionName, Action onCancel, Action<int> onPostpone)
        {
            _remainingSeconds = remainingSeconds;
            _onCancel = onCancel;
            _onPostpone = onPostpone;

            Title = LanguageService.T("BRARENEX Auto Shutdown Uyarısı", "BRARENEX Auto Shutdown Warning");
            Width = 534;
            Height = 274;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Topmost keeps the warning above other windows while the countdown runs.
            Topmost = true;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // Prefers logo_norm.png and falls back to logo.png in the application base folder. Any
            // failure is swallowed and leaves the default window icon.
            try
            {
                string iconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo_norm.png");
                if (!System.IO.File.Exists(iconPath))
                    iconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");
                if (System.IO.File.Exists(iconPath))
                {
                    System.Windows.Media.Imaging.BitmapImage icon = new System.Windows.Media.Imaging.BitmapImage();
                    icon.BeginInit();
                    icon.UriSource = new Uri(iconPath, UriKind.Absolute);
                    // OnLoad reads the whole file during EndInit, so the image does not keep the
                    // file open afterwards.
                    icon.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    icon.EndInit();
                    Icon = icon;
                }
            }
            catch { }

            // BuildUI runs before the timer starts, so _countdownText already exists when the
            // first tick fires.
            BuildUI(actionName);

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            // Example with 12 seconds: the ticks show 11, 10, …, 1 and beep from 10 down to 1,
            // which is ten beeps. The tick that reaches 0 stops the timer and closes the window
            // without a beep.
            _timer.Tick += (s, e) =>
            {
                _remainingSeconds--;
                if (_countdownText != null)
                    _countdownText.Text = _remainingSeconds.ToString();

                // The check is <= rather than ==, so a start at or below zero still ends on the
                // first tick.
                if (_remainingSeconds <= 0)
                {
                    _timer.Stop();
                    Close();
                }
                else if (_remainingSeconds <= 10)
                {
                    System.Media.SystemSounds.Beep.Play();
                }
            };
            _timer.Start();

            // A single exclamation sound announces the window. A failure to play it is ignored.
            try { System.Media.SystemSounds.Exclamation.Play(); } catch { }
        }

        /// <summary>
        /// Builds the tree Grid → Border → two-row Grid: the message row takes the free height, and
        /// the action row sizes to its buttons.
        /// </summary>
        private void BuildUI(string actionName)
        {
            Grid mainGrid = new Grid();

            Border mainBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgWindow),
                BorderBrush = new SolidColorBrush(ModernTheme.Danger),
                BorderThickness = new Thickness(1.5),
                CornerRadius = new CornerRadius(0),
                Margin = new Thickness(12),
                Padding = new Thickness(22),
                Effect = new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = Colors.Black,
                    Direction = 270,
                    ShadowDepth = 0,
                    Opacity = 0.75,
                    BlurRadius = 18
                }
            };

            Grid contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });   // Message Row
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Action Row

            // 1. Message Row
            Grid msgGrid = new Grid { VerticalAlignment = VerticalAlignment.Center };
            msgGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            msgGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Icon panel using full-size logo image
            Border iconBorder = new Border
            {
                Width = 84,
                Height = 84,
                CornerRadius = new CornerRadius(18),
                Background = new SolidColorBrush(Color.FromArgb(40, 218, 54, 51)),
                BorderBrush = new SolidColorBrush(ModernTheme.Danger),
                BorderThickness = new Thickness(1.8),
                Margin = new Thickness(0, 0, 18, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                ClipToBounds = true
            };

            // Stays false if neither logo file exists or loading throws, which selects the
            // clock-emoji fallback below.
            bool iconLoaded = false;
            try
            {
                string logoPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo_norm.png");
                if (!System.IO.File.Exists(logoPath))
                    logoPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");
                if (System.IO.File.Exists(logoPath))
                {
                    System.Windows.Media.Imaging.BitmapImage logoImg = new System.Windows.Media.Imaging.BitmapImage();
                    logoImg.BeginInit();
                    logoImg.UriSource = new Uri(logoPath, UriKind.Absolute);
                    logoImg.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    logoImg.EndInit();
                    System.Windows.Controls.Image logoControl = new System.Windows.Controls.Image
                    {
                        Source = logoImg,
                        Width = 70,
                        Height = 70,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        SnapsToDevicePixels = true
                    };
                    // High-quality scaling smooths the logo as it is resized into the 70-pixel
                    // box.
                    RenderOptions.SetBitmapScalingMode(logoControl, BitmapScalingMode.HighQuality);
                    iconBorder.Child = logoControl;
                    iconLoaded = true;
                }
            }
            catch { }

            if (!iconLoaded)
            {
                iconBorder.Child = new TextBlock
                {
                    Text = "⏰",
                    FontSize = 44,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
            }

            Grid.SetColumn(iconBorder, 0);
            msgGrid.Children.Add(iconBorder);

            StackPanel textPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };

            TextBlock headerText = new TextBlock
            {
                Text = LanguageService.WarningHeader,
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.Danger),
                Margin = new Thickness(0, 0, 0, 4)
            };
            textPanel.Children.Add(headerText);

            _actionText = new TextBlock
            {
                Text = string.Format(LanguageService.WarningActionDesc, actionName),
                FontSize = 12.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Margin = new Thickness(0, 0, 0, 6)
            };
            textPanel.Children.Add(_actionText);

            StackPanel timePanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            _countdownText = new TextBlock
            {
                Text = _remainingSeconds.ToString(),
                FontSize = 38,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                VerticalAlignment = VerticalAlignment.Center,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"),
                Margin = new Thickness(0, 0, 10, 0)
            };
            timePanel.Children.Add(_countdownText);

            TextBlock secLabel = new TextBlock
            {
                Text = LanguageService.WarningCountdownLabel,
                FontSize = 12,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                VerticalAlignment = VerticalAlignment.Center
            };
            timePanel.Children.Add(secLabel);
            textPanel.Children.Add(timePanel);

            Grid.SetColumn(textPanel, 1);
            msgGrid.Children.Add(textPanel);

            Grid.SetRow(msgGrid, 0);
            contentGrid.Children.Add(msgGrid);

            // 2. Action Row - Dynamic delay combo and two buttons only, no labels
            Grid actionGrid = new Grid { Margin = new Thickness(0, 14, 0, 0) };
            // A 1.3 : 1 split gives the postpone side about 57% and the cancel button about 43% of
            // the row (1.3 / 2.3 ≈ 0.565).
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.3, GridUnitType.Star) }); // Postpone section
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Cancel section

            // Postpone Section: Dropdown + Ertele button, no label, vertically centered
            StackPanel postponePanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };

            _delayCombo = new DarkDropdownControl
            {
                Width = 100,
                Height = 38,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            };
            // The values passed here are not what Postpone uses. The handler maps SelectedIndex
            // 0–4 to 5, 10, 15, 30 and 60 itself, so adding or reordering items needs the same
            // change in that switch.
            _delayCombo.AddItem(LanguageService.T("5 dakika", "5 minutes"), 5);
            _delayCombo.AddItem(LanguageService.T("10 dakika", "10 minutes"), 10);
            _delayCombo.AddItem(LanguageService.T("15 dakika", "15 minutes"), 15);
            _delayCombo.AddItem(LanguageService.T("30 dakika", "30 minutes"), 30);
            _delayCombo.AddItem(LanguageService.T("1 saat", "1 hour"), 60);
            // Index 1 preselects 10 minutes, which matches the handler's fallback.
            _delayCombo.SelectedIndex = 1;
            postponePanel.Children.Add(_delayCombo);

            Button postponeBtn = new Button
            {
                Content = LanguageService.T("⏳ Ertele", "⏳ Postpone"),
                Width = 85,
                Height = 38,
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = new SolidColorBrush(ModernTheme.BgCardHover),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                Cursor = System.Windows.Input.Cursors.Hand
            };
            postponeBtn.Click += (s, e) =>
            {
                // The timer is stopped before closing, so no tick can run while the callback
                // executes. The dropdown is still readable after Close.
                _timer.Stop();
                Close();
                // The 10-minute default covers any index outside 0–4, such as -1 when nothing is
                // selected.
                int delayMinutes = 10;
                switch (_delayCombo.SelectedIndex)
                {
                    case 0: delayMinutes = 5; break;
                    case 1: delayMinutes = 10; break;
                    case 2: delayMinutes = 15; break;
                    case 3: delayMinutes = 30; break;
                    case 4: delayMinutes = 60; break;
                }
                // The callback runs after the window has closed, with the minutes from the switch
                // above.
                if (_onPostpone != null) _onPostpone(delayMinutes);
            };
            postponePanel.Children.Add(postponeBtn);
            Grid.SetColumn(postponePanel, 0);
            actionGrid.Children.Add(postponePanel);

            // Cancel Section: Cancel Button, no label, vertically centered
            Button cancelBtn = new Button
            {
                Content = LanguageService.T("Hemen İptal Et", "Cancel Immediately"),
                Height = 38,
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = new SolidColorBrush(ModernTheme.Danger),
                BorderThickness = new Thickness(0),
                Cursor = System.Windows.Input.Cursors.Hand
            };
            // This handler neither closes the window nor stops the timer. Both are left to
            // whatever _onCancel does, and with a null callback the button has no effect.
            cancelBtn.Click += (s, e) =>
            {
                if (_onCancel != null) _onCancel();
            };
            Grid.SetColumn(cancelBtn, 1);
            actionGrid.Children.Add(cancelBtn);

            Grid.SetRow(actionGrid, 1);
            contentGrid.Children.Add(actionGrid);

            mainBorder.Child = contentGrid;
            mainGrid.Children.Add(mainBorder);
            Content = mainGrid;
        }

        /// <summary>
        /// Runs for every closing path (countdown end, Postpone, or an outside Close) and stops
        /// further ticks, so Close is not called again on a closed window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (_timer != null) _timer.Stop();
            base.OnClosed(e);
        }
    }
}
