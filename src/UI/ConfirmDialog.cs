/*
 * Builds a borderless, transparent modal yes/no dialog entirely in code and reports which choice
 * the user made. The constructor sets up the window and drag behaviour, then BuildUI assembles a
 * shadowed border holding three rows: a title row with a close glyph, an icon beside the message,
 * and the Yes/No buttons. Each click handler sets IsConfirmed and then closes the window. The
 * static Show creates the dialog, blocks on ShowDialog and returns that flag. Button captions come
 * from LanguageService and colours from ModernTheme.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    public class ConfirmDialog : Window
    {
        /// <summary>
        /// Defaults to false, so any close that skips the click handlers, such as Alt+F4, reads as
        /// a refusal.
        /// </summary>
        public bool IsConfirmed { get; private set; }

        public ConfirmDialog(Window owner, string title, string message)
        {
            Owner = owner;
            Title = title;
            Width  = 400;
            // Width is fixed and height follows the content, so a long message wraps and makes the
            // dialog taller rather than wider.
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowStyle = WindowStyle.None;
            // WPF throws if AllowsTransparency is true while WindowStyle is anything but None, so
            // WindowStyle has to be set first.
            AllowsTransparency = true;
            // A transparent window background lets the drop shadow show in the margin around the
            // border instead of sitting on a filled rectangle.
            Background = Brushes.Transparent;
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);
            // With no title bar, dragging anywhere on the window moves it. The Pressed check
            // guards DragMove, which throws unless the left button is down.
            MouseLeftButtonDown += (s, e) => { if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed) DragMove(); };

            BuildUI(title, message);
        }

        private void BuildUI(string title, string message)
        {
            var root = new Grid();

            // The 12-pixel margin leaves room inside the transparent window for the shadow. With
            // ShadowDepth 0, the 18-pixel blur spreads evenly on all sides.
            var border = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgWindow),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(0),
                Margin = new Thickness(12),
                Padding = new Thickness(20, 14, 20, 18),
                Effect = new DropShadowEffect
                {
                    Color = System.Windows.Media.Colors.Black,
                    Direction = 270,
                    ShadowDepth = 0,
                    Opacity = 0.75,
                    BlurRadius = 18
                }
            };

            var panel = new StackPanel();

            // Title bar
            var titleRow = new Grid { Margin = new Thickness(0, 0, 0, 16) };
            // The star column takes all remaining width, which pushes the close button in the Auto
            // column to the right edge.
            titleRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titleRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var lbl = new TextBlock { Text = title, FontSize = 13, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(ModernTheme.TextSecondary), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(lbl, 0);
            titleRow.Children.Add(lbl);

            var closeBtn = new Button { Content = "✕", Width = 24, Height = 24, FontSize = 11, Foreground = new SolidColorBrush(ModernTheme.TextMuted), Background = Brushes.Transparent, BorderThickness = new Thickness(0), Cursor = System.Windows.Input.Cursors.Hand };
            // The close glyph counts as a "no", the same as the No button.
            closeBtn.Click += (s, e) => { IsConfirmed = false; Close(); };
            Grid.SetColumn(closeBtn, 1);
            titleRow.Children.Add(closeBtn);
            panel.Children.Add(titleRow);

            // Content row: icon + message
            var contentRow = new Grid { Margin = new Thickness(0, 0, 0, 20) };
            contentRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto }); // icon
            contentRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // text

            // Icon circle with "?"
            var iconBg = new Border
            {
                Width = 46, Height = 46,
                CornerRadius = new CornerRadius(23),
                Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(40, 46, 160, 67)),
                BorderBrush = new SolidColorBrush(ModernTheme.Success),
                BorderThickness = new Thickness(1.5),
                Margin = new Thickness(0, 0, 16, 0),
                Child = new TextBlock
                {
                    Text = "?",
                    FontSize = 24,
                    FontWeight = FontWeights.Bold,
                    Foreground = new SolidColorBrush(ModernTheme.Success),
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center
                }
            };
            Grid.SetColumn(iconBg, 0);
            contentRow.Children.Add(iconBg);

            // The text column gets roughly 272 pixels. That is 400, minus 24 of margin, 2 of
            // border and 40 of padding, minus 46 for the icon and its 16-pixel gap. Longer
            // messages wrap onto extra lines.
            var msgText = new TextBlock
            {
                Text = message,
                FontSize = 13.5,
                FontWeight = FontWeights.Normal,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                LineHeight = 20
            };
            Grid.SetColumn(msgText, 1);
            contentRow.Children.Add(msgText);
            panel.Children.Add(contentRow);

            // Buttons
            var btnRow = new Grid { HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            btnRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            btnRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var btnYes = new Button
            {
                Content = LanguageService.T("Evet", "Yes"),
                Width = 90, Height = 32,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = new SolidColorBrush(ModernTheme.BgCardHover),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1),
                Cursor = System.Windows.Input.Cursors.Hand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            // Hovering Yes swaps its background to the primary colour and leaving restores it.
            // Each event creates a new brush.
            btnYes.MouseEnter += (s, e) => btnYes.Background = new SolidColorBrush(ModernTheme.Primary);
            btnYes.MouseLeave += (s, e) => btnYes.Background = new SolidColorBrush(ModernTheme.BgCardHover);
            // This is the only handler that sets IsConfirmed to true.
            btnYes.Click += (s, e) => { IsConfirmed = true; Close(); };
            Grid.SetColumn(btnYes, 0);
            btnRow.Children.Add(btnYes);

            var btnNo = new Button
            {
                Content = LanguageService.T("Hayır", "No"),
                Width = 90, Height = 32,
                FontSize = 12.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                Cursor = System.Windows.Input.Cursors.Hand
            };
            // The No button changes only its foreground on hover, so it stays visually quieter
            // than Yes.
            btnNo.MouseEnter += (s, e) => btnNo.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            btnNo.MouseLeave += (s, e) => btnNo.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            btnNo.Click += (s, e) => { IsConfirmed = false; Close(); };
            Grid.SetColumn(btnNo, 1);
            btnRow.Children.Add(btnNo);

            panel.Children.Add(btnRow);

            border.Child = panel;
            root.Children.Add(border);
            Content = root;
        }

        /// <summary>
        /// ShowDialog blocks until one of the handlers calls Close. The flag read afterwards
        /// reflects the last click, or false if none occurred.
        /// </summary>
        public static bool Show(Window owner, string title, string message)
        {
            var dlg = new ConfirmDialog(owner, title, message);
            dlg.ShowDialog();
            return dlg.IsConfirmed;
        }
    }
}
