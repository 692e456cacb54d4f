using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    public class AboutWindow : Window
    {
        /// <summary>
        /// Window properties are set first, then the optional icon, then BuildUI, which assigns
        /// Content last. Height is left to SizeToContent, so the finished layout decides the final
        /// size.
        /// </summary>
        public AboutWindow()
        {
            // With WindowStyle.None there is no caption bar, so this title appears only where the
            // system shows it, such as the taskbar or task switcher.
            Title = LanguageService.AboutTitle + " - HC Auto Shutdown v3.0 Pro";
            // The width includes the 12-unit transparent margin on each side of windowBorder. That
            // leaves a 520-wide visible panel and, after its 24-unit side padding, 472 units for
            // content.
            Width = 544;
            // Height follows the content, so a longer translated license text that wraps more
            // makes the window taller instead of clipping it.
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowStyle = WindowStyle.None;
            // WPF accepts AllowsTransparency only with WindowStyle.None, and it must be set before
            // the window is shown. Together with the transparent background, it lets the margin
            // around windowBorder show the drop shadow instead of a solid frame.
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            // Display formatting mode snaps glyphs to pixels, which keeps the small 11 to 13.5
            // point text sharp.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // DragMove throws unless the left button is actually down, so the state is checked
            // before calling it. Clicks on the link elements also bubble here after opening a
            // browser; the close and OK buttons mark their press handled, so no DragMove follows
            // the Close.
            MouseLeftButtonDown += (s, e) => { if (e.ButtonState == MouseButtonState.Pressed) DragMove(); };

            // The whole icon lookup sits in one try block. A missing, unreadable or undecodable
            // file leaves the default window icon, and the dialog still opens.
            try
            {
                string logoFull = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo_norm.png");
                // logo_norm.png is tried first and logo.png is the fallback. If neither exists,
                // Icon is never assigned.
                if (!File.Exists(logoFull)) logoFull = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");
                if (File.Exists(logoFull))
                {
                    BitmapImage logo = new BitmapImage();
                    logo.BeginInit();
                    logo.UriSource = new Uri(logoFull, UriKind.Absolute);
                    // OnLoad decodes the whole image during EndInit and then releases the file, so
                    // the PNG on disk is not held open while the window lives.
                    logo.CacheOption = BitmapCacheOption.OnLoad;
                    logo.EndInit();
                    Icon = logo;
                }
            }
            catch { }

            BuildUI();
        }

        private void BuildUI()
        {
            Grid mainGrid = new Grid();

            // The 12-unit margin is the transparent band around the visible panel where the shadow
            // is drawn. ShadowDepth 0 spreads the shadow evenly on all sides rather than
            // offsetting it.
            Border windowBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgWindow),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderActive),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(0),
                Margin = new Thickness(12),
                Padding = new Thickness(24, 18, 24, 20),
                Effect = new DropShadowEffect { Color = Colors.Black, Direction = 270, ShadowDepth = 0, Opacity = 0.75, BlurRadius = 18 }
            };

            StackPanel mainPanel = new StackPanel();

            // Top Bar
            Grid topBar = new Grid { Margin = new Thickness(0, 0, 0, 14) };
            // Title text takes the star column and the close button the auto column, so the button
            // stays at the right edge at any title length.
            topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackPanel titlePanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            TextBlock aboutTitle = new TextBlock { Text = LanguageService.AboutTitle, FontSize = 13.5, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(ModernTheme.TextSecondary), VerticalAlignment = VerticalAlignment.Center };
            titlePanel.Children.Add(aboutTitle);
            Grid.SetColumn(titlePanel, 0);
            topBar.Children.Add(titlePanel);

            Border btnClose = new Border
            {
                Width = 28, Height = 28, CornerRadius = new CornerRadius(6),
                Background = Brushes.Transparent, Cursor = Cursors.Hand,
                VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock { Text = "✕", FontSize = 13, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(ModernTheme.TextMuted), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            // Hover swaps the background to a translucent red and the glyph to the danger colour.
            // MouseLeave restores both, so these two handlers must change the same two properties.
            btnClose.MouseEnter += (s, e) => { btnClose.Background = new SolidColorBrush(Color.FromArgb(40, 218, 54, 51)); if (btnClose.Child is TextBlock tb) tb.Foreground = new SolidColorBrush(ModernTheme.DangerHover); };
            btnClose.MouseLeave += (s, e) => { btnClose.Background = Brushes.Transparent; if (btnClose.Child is TextBlock tb) tb.Foreground = new SolidColorBrush(ModernTheme.TextMuted); };
            // Close runs on press rather than on release, so the window closes as soon as the
            // button goes down.
            btnClose.MouseLeftButtonDown += (s, e) => { e.Handled = true; Close(); };
            Grid.SetColumn(btnClose, 1);
            topBar.Children.Add(btnClose);

            mainPanel.Children.Add(topBar);

            // Logo and Headings
            Grid infoHeader = new Grid { Margin = new Thickness(0, 0, 0, 14) };
            infoHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            infoHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackPanel textPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            StackPanel titleRow = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            TextBlock appName = new TextBlock { Text = "HC Auto Shutdown", FontSize = 22, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(ModernTheme.TextWhite), VerticalAlignment = VerticalAlignment.Center };
            titleRow.Children.Add(appName);

            Border badge = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(30, 46, 160, 67)),
                BorderBrush = new SolidColorBrush(ModernTheme.SuccessHover),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7, 2, 7, 2),
                Margin = new Thickness(10, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock { Text = "v3.0 Pro", FontSize = 11, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(ModernTheme.SuccessHover) }
            };
            titleRow.Children.Add(badge);
            textPanel.Children.Add(titleRow);

            // Only two subtitle texts exist here, chosen by IsTurkish. Any other language shows
            // the English line.
            TextBlock subTitle = new TextBlock { Text = LanguageService.IsTurkish ? "Gelişmiş Bilgisayar Kapatma & Güç Yönetimi" : "Advanced Power Management & Auto-Shutdown Utility", FontSize = 12, Foreground = new SolidColorBrush(ModernTheme.TextSecondary), Margin = new Thickness(0, 4, 0, 0) };
            textPanel.Children.Add(subTitle);
            Grid.SetColumn(textPanel, 0);
            infoHeader.Children.Add(textPanel);

            // The logo helper returns null when no asset is available or loading fails. The header
            // then has only the text column, and the empty auto column takes no width.
            UIElement logoElement = CreateBrinoRoLogo();
            if (logoElement != null)
            {
                Grid.SetColumn(logoElement, 1);
                infoHeader.Children.Add(logoElement);
            }

            mainPanel.Children.Add(infoHeader);

            // Info Table
            Border infoBox = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(14, 12, 14, 12),
                Margin = new Thickness(0, 0, 0, 14)
            };

            Grid infoGrid = new Grid();
            // The label column is fixed at 125 so all values start at the same x position. The
            // star column takes the rest: 472 minus 28 padding minus 125 leaves 319 units for
            // values.
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(125) });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The four auto rows match the four AddInfoRow calls with indices 0 to 3. A fifth call
            // needs another RowDefinition, because WPF puts an out-of-range row index in the last
            // row, where the two rows would overlap.
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            AddInfoRow(infoGrid, 0, LanguageService.AboutDeveloper, "Jordan Miller", false);
            AddInfoRow(infoGrid, 1, LanguageService.AboutVersion, LanguageService.IsTurkish ? "3.0.0 Pro (Taşınabilir / Tek Exe)" : "3.0.0 Pro (Portable / Single Exe)", false);
            // Link rows pass an explicit target, so the shown text can be shorter than the URL
            // that opens.
            AddInfoRow(infoGrid, 2, LanguageService.AboutWeb, "developer.example/autoshutdown", true, "https://www.developer.example/autoshutdown/");
            // A mailto: target goes through the shell like a web link, so it opens the default
            // mail handler.
            AddInfoRow(infoGrid, 3, LanguageService.AboutSupport, "info@developer.example", true, "mailto:info@developer.example");

            infoBox.Child = infoGrid;
            mainPanel.Children.Add(infoBox);

            // License info
            Border licenseBox = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(50, 13, 17, 23)),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(14, 11, 14, 11),
                Margin = new Thickness(0, 0, 0, 14)
            };

            StackPanel licensePanel = new StackPanel();
            TextBlock licenseHeader = new TextBlock { Text = LanguageService.AboutLicenseHeader, FontSize = 11.5, FontWeight = FontWeights.Bold, Foreground = new SolidColorBrush(ModernTheme.BorderActive), Margin = new Thickness(0, 0, 0, 4) };
            licensePanel.Children.Add(licenseHeader);
            TextBlock licenseDesc = new TextBlock { Text = LanguageService.AboutLicenseDesc, FontSize = 12, Foreground = new SolidColorBrush(ModernTheme.TextSecondary), TextWrapping = TextWrapping.Wrap, LineHeight = 18 };
            licensePanel.Children.Add(licenseDesc);
            licenseBox.Child = licensePanel;
            mainPanel.Children.Add(licenseBox);

            // Legal links
            StackPanel legalPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 0, 0, 14) };
            // Each link is followed by a bullet separator except the last, giving "A • B • C"
            // centred in one row.
            legalPanel.Children.Add(CreateClickableLink(LanguageService.AboutPrivacy, "https://www.developer.example/autoshutdown/privacy.html"));
            legalPanel.Children.Add(CreateBulletSeparator());
            legalPanel.Children.Add(CreateClickableLink(LanguageService.AboutTerms, "https://www.developer.example/autoshutdown/terms.html"));
            legalPanel.Children.Add(CreateBulletSeparator());
            legalPanel.Children.Add(CreateClickableLink(LanguageService.AboutEula, "https://www.developer.example/autoshutdown/eula.html"));
            mainPanel.Children.Add(legalPanel);

            // Footer
            Grid footerGrid = new Grid();
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            TextBlock tbCopyright = new TextBlock { Text = LanguageService.AboutCopyright, FontSize = 11, Foreground = new SolidColorBrush(ModernTheme.TextMuted), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(tbCopyright, 0);
            footerGrid.Children.Add(tbCopyright);

            Border btnOk = new Border
            {
                Width = 110, Height = 34, CornerRadius = new CornerRadius(7),
                Background = new SolidColorBrush(ModernTheme.Primary),
                Cursor = Cursors.Hand, VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock { Text = LanguageService.BtnOk, FontSize = 13, FontWeight = FontWeights.SemiBold, Foreground = new SolidColorBrush(ModernTheme.TextWhite), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            btnOk.MouseEnter += (s, e) => { btnOk.Background = new SolidColorBrush(ModernTheme.PrimaryHover); };
            btnOk.MouseLeave += (s, e) => { btnOk.Background = new SolidColorBrush(ModernTheme.Primary); };
            // The OK button and the close glyph have identical click handlers, so the dialog
            // returns no result either way.
            btnOk.MouseLeftButtonDown += (s, e) => { e.Handled = true; Close(); };
            Grid.SetColumn(btnOk, 1);
            footerGrid.Children.Add(btnOk);

            mainPanel.Children.Add(footerGrid);

            windowBorder.Child = mainPanel;
            mainGrid.Children.Add(windowBorder);
            Content = mainGrid;
        }

        /// <summary>
        /// Builds a clickable logo from AppAssets, or returns null. A throw from the asset lookup
        /// is caught, so a missing logo never stops the dialog from building.
        /// </summary>
        private UIElement CreateBrinoRoLogo()
        {
            try
            {
                BitmapSource logo = AppAssets.GetBrinoRoLogo();
                if (logo != null)
                {
                    Image img = new Image
                    {
                        Source = logo,
                        Height = 54,
                        Stretch = System.Windows.Media.Stretch.Uniform,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        VerticalAlignment = VerticalAlignment.Center,
                        Cursor = Cursors.Hand,
                        ToolTip = "developer.example"
                    };
                    // HighQuality scaling smooths the downscale when the source bitmap is larger
                    // than the fixed 54-unit height.
                    RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);
                    img.MouseLeftButtonDown += (s, e) =>
                    {
                        // UseShellExecute must be true for Process.Start to open a URL in the
                        // default browser on .NET Core and later. Any launch failure is ignored,
                        // so clicking does nothing.
                        try { Process.Start(new ProcessStartInfo("https://www.developer.example") { UseShellExecute = true }); } catch { }
                    };
                    return img;
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Puts a muted label in column 0 and a value in column 1 of the given row. A value is
        /// either plain white text or, when isLink is set, a clickable link.
        /// </summary>
        private void AddInfoRow(Grid grid, int row, string label, string value, bool isLink, string targetUrl = null)
        {
            TextBlock lbl = new TextBlock
            {
                Text = label,
                FontSize = 12.5, FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 3, 0, 3)
            };
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, 0);
            grid.Children.Add(lbl);

            UIElement val;
            if (isLink)
            {
                val = CreateClickableLink(value, targetUrl ?? "https://" + value);
            }
            else
            {
                // The 3-unit top and bottom margins match the label and link margins, so both
                // columns in a row have the same height and stay centred.
                val = new TextBlock
                {
                    Text = value,
                    FontSize = 12.5, FontWeight = FontWeights.Medium,
                    Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 3, 0, 3)
                };
            }
            Grid.SetRow(val, row);
            Grid.SetColumn(val, 1);
            grid.Children.Add(val);
        }

        /// <summary>
        /// Returns a TextBlock styled as a link. Hovering adds an underline and a brighter colour,
        /// leaving removes both, and a left press opens targetUrl through the shell.
        /// </summary>
        private TextBlock CreateClickableLink(string text, string targetUrl)
        {
            TextBlock link = new TextBlock
            {
                Text = text,
                FontSize = 12.5, FontWeight = FontWeights.Normal,
                Foreground = new SolidColorBrush(ModernTheme.BorderActive),
                Cursor = Cursors.Hand, VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 3, 0, 3)
            };
            link.MouseEnter += (s, e) => { link.TextDecorations = TextDecorations.Underline; link.Foreground = new SolidColorBrush(ModernTheme.PrimaryHover); };
            link.MouseLeave += (s, e) => { link.TextDecorations = null; link.Foreground = new SolidColorBrush(ModernTheme.BorderActive); };
            // The press is not marked handled. It still bubbles to the window's handler after the
            // launch, as the constructor's comment describes.
            link.MouseLeftButtonDown += (s, e) => { try { Process.Start(new ProcessStartInfo(targetUrl) { UseShellExecute = true }); } catch { } };
            return link;
        }

        private TextBlock CreateBulletSeparator()
        {
            // Spaces on both sides of the bullet give the gap between links, since the horizontal
            // panel adds no spacing of its own.
            return new TextBlock { Text = "  •  ", FontSize = 12, Foreground = new SolidColorBrush(ModernTheme.TextMuted), VerticalAlignment = VerticalAlignment.Center };
        }
    }
}
