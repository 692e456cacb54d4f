/*
 * Shows a small borderless, always-on-top window with the current time and, while the main window
 * reports a running task, that task's target time. It also attaches a dark context menu that
 * forwards commands to the main window. The constructor builds the visual tree, attaches the menu
 * and starts a one-second DispatcherTimer. Each tick calls UpdateClocks, which reads
 * MainWindow.IsRunning and TargetTime on every tick rather than being notified of changes. The
 * handlers that call into the MainWindow reference check it for null first, so without one the
 * clock still runs and the target box keeps its placeholder. The menu's item templates are parsed
 * from XAML once and cached in static fields shared by every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace AutoShutdown.UI
{
    /// <summary>
    /// The close button and Hide leave the window and its timer alive. Only closing it stops the
    /// timer, in OnClosed.
    /// </summary>
    public class FloatingClockWidget : Window
    {
        private TextBlock _lblCurrentTime;
        private TextBlock _lblTargetTime;
        private Border _currentBox;
        private Border _targetTimeContainer;
        private DispatcherTimer _clockTimer;
        private MainWindow _mainWindow;
        /// <summary>
        /// Starts true to match the initial Height of 168. ToggleTargetVisibility flips it and
        /// resizes the window between 168 and 120.
        /// </summary>
        private bool _isTargetVisible = true;
        /// <summary>
        /// Starts false to match the near-opaque alpha of 242 that BuildUI gives the root border.
        /// ToggleTransparency flips it.
        /// </summary>
        private bool _isTransparent = false;
        /// <summary>
        /// Kept as a field so ToggleTransparency can swap its background brush after BuildUI has
        /// run.
        /// </summary>
        private Border _rootBorder;

        // Cached menu item templates for the context menu
        private static ControlTemplate _cleanItemTemplate;
        /// <summary>
        /// Like the item template above, this is parsed on first request and then reused by every
        /// widget instance, since one ControlTemplate can be applied to many controls.
        /// </summary>
        private static ControlTemplate _cleanSubMenuTemplate;

        public FloatingClockWidget(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            Title = "HC Auto Shutdown - Masaüstü Saati";
            Width = 236;
            Height = 168;
            MinHeight = 110;
            Left = 30;
            Top = 30;
            // WPF allows AllowsTransparency only with WindowStyle.None. Together with the
            // transparent Background, these settings let the rounded root border show its corners
            // without a window frame.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            // Topmost keeps the widget above normal windows, and ShowInTaskbar false keeps it off
            // the taskbar.
            Topmost = true;
            ShowInTaskbar = false;
            
            // High Resolution Text Rendering
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            // These options are set on the window so every TextBlock in the tree inherits them.
            // Display mode snaps glyphs to pixels, which keeps small header text sharp.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // BuildUI must run before the timer starts and before the first UpdateClocks call,
            // because both write to the labels it creates.
            BuildUI();
            SetupProfessionalContextMenu();

            // DispatcherTimer ticks on the UI thread, so UpdateClocks can touch the labels
            // directly. With a one-second interval, a new minute or a changed target shows up
            // within about a second.
            _clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _clockTimer.Tick += (s, e) => UpdateClocks();
            _clockTimer.Start();

            // Called once right away so the target box shows the real state instead of the
            // placeholder for the first second.
            UpdateClocks();

            // Lets the borderless window be dragged from any point that a child has not already
            // handled. The link buttons and the header's left panel mark their presses handled so
            // they don't start a drag.
            MouseLeftButtonDown += (s, e) =>
            {
                // DragMove throws if the left button is not down, so the button state is checked
                // first.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            };

            // Double Click to Open Main Window
            this.MouseDoubleClick += (s, e) =>
            {
                // Uses the same restore order as the header's name link: Show in case the window
                // was hidden, reset a minimized state, then bring it to the front.
                if (_mainWindow != null)
                {
                    _mainWindow.Show();
                    _mainWindow.WindowState = WindowState.Normal;
                    _mainWindow.Activate();
                }
            };
        }

        private void BuildUI()
        {
            // An alpha of 242 out of 255 keeps the background about 95% opaque. ToggleTransparency
            // swaps between this brush and one with alpha 120. ClipToBounds clips children to the
            // border's rectangular bounds.
            _rootBorder = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(242, 10, 12, 20)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(140, 99, 102, 241)),
                BorderThickness = new Thickness(1.5),
                CornerRadius = new CornerRadius(14),
                Padding = new Thickness(10, 8, 10, 10),
                ClipToBounds = true
            };

            StackPanel mainPanel = new StackPanel();

            // The star column takes the remaining width for the logo and name. The Auto column
            // sizes to the two buttons, which keeps them pinned to the right edge.
            Grid headerGrid = new Grid { Margin = new Thickness(0, 0, 0, 8) };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackPanel leftPanel = new StackPanel { Orientation = Orientation.Horizontal, Cursor = Cursors.Hand, VerticalAlignment = VerticalAlignment.Center };
            
            // LoadLogoImage returns null when neither logo file exists or loading fails. In that
            // case the header shows only the name.
            Image logoImg = LoadLogoImage(24, 24);
            if (logoImg != null)
            {
                Border logoBorder = new Border
                {
                    Width = 28,
                    Height = 28,
                    CornerRadius = new CornerRadius(7),
                    Background = new SolidColorBrush(Color.FromArgb(45, 56, 239, 125)),
                    BorderBrush = new SolidColorBrush(Color.FromArgb(120, 56, 239, 125)),
                    BorderThickness = new Thickness(1.0),
                    Margin = new Thickness(0, 0, 7, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Child = logoImg
                };
                leftPanel.Children.Add(logoBorder);
            }

            // The link button marks its own press handled, so leftPanel's handler below runs only
            // for presses on the logo or on gaps in the panel.
            TextBlock lblAppName = CreateMiniLinkButton("HC Auto Shutdown", Color.FromRgb(240, 246, 252), () =>
            {
                if (_mainWindow != null)
                {
                    _mainWindow.Show();
                    _mainWindow.WindowState = WindowState.Normal;
                    _mainWindow.Activate();
                }
            });
            lblAppName.FontSize = 13;
            lblAppName.FontWeight = FontWeights.Bold;
            lblAppName.ToolTip = "HC Auto Shutdown Ana Menüsü (Çift tıklayarak da açabilirsiniz)";
            lblAppName.VerticalAlignment = VerticalAlignment.Center;
            leftPanel.Children.Add(lblAppName);

            // Handled is set before anything else so the window's DragMove handler does not also
            // react to this press.
            leftPanel.MouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                if (_mainWindow != null)
                {
                    _mainWindow.Show();
                    _mainWindow.WindowState = WindowState.Normal;
                    _mainWindow.Activate();
                }
            };

            Grid.SetColumn(leftPanel, 0);
            headerGrid.Children.Add(leftPanel);

            StackPanel rightPanel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            
            // Both header buttons are TextBlocks built by CreateMiniLinkButton, so their presses
            // never reach the window's drag handler.
            TextBlock targetToggleBtn = CreateMiniLinkButton("=", Color.FromRgb(0, 255, 128), () => ToggleTargetVisibility());
            targetToggleBtn.ToolTip = "Kapanma Saatini Gizle / Göster";
            targetToggleBtn.FontSize = 14;
            targetToggleBtn.FontWeight = FontWeights.Bold;
            targetToggleBtn.Margin = new Thickness(0, 0, 8, 0);
            rightPanel.Children.Add(targetToggleBtn);

            // Hide keeps the window, its content and its timer, so showing it again needs no
            // rebuild.
            TextBlock closeBtn = CreateMiniLinkButton("✕", Color.FromRgb(255, 90, 80), () => this.Hide());
            closeBtn.ToolTip = "Widget'ı Gizle (Sağ alttaki simgeden tekrar açılabilir)";
            closeBtn.FontSize = 13;
            closeBtn.FontWeight = FontWeights.Bold;
            rightPanel.Children.Add(closeBtn);

            Grid.SetColumn(rightPanel, 1);
            headerGrid.Children.Add(rightPanel);

            mainPanel.Children.Add(headerGrid);

            // Current Time Widget Box
            _currentBox = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(30, 0, 255, 128)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(60, 0, 255, 128)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(4, 1, 4, 1),
                Margin = new Thickness(0, 0, 0, 4)
            };
            // Seeded with the current time so the label has real text before the first call to
            // UpdateClocks.
            _lblCurrentTime = new TextBlock
            {
                Text = DateTime.Now.ToString("HH:mm"),
                FontSize = 36,
                FontWeight = FontWeights.SemiBold,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"),
                Foreground = new SolidColorBrush(Color.FromRgb(0, 255, 100)), 
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };
            _currentBox.Child = _lblCurrentTime;
            mainPanel.Children.Add(_currentBox);

            // Shutdown Target Time Widget Box
            _targetTimeContainer = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(32, 239, 68, 68)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(85, 239, 68, 68)),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(4, 1, 4, 1)
            };
            // Starts at the placeholder. UpdateClocks replaces the text and the container's
            // brushes on each tick, depending on IsRunning.
            _lblTargetTime = new TextBlock
            {
                Text = "--:--",
                FontSize = 36,
                FontWeight = FontWeights.SemiBold,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"),
                Foreground = new SolidColorBrush(Color.FromRgb(255, 90, 80)), 
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };
            _targetTimeContainer.Child = _lblTargetTime;
            mainPanel.Children.Add(_targetTimeContainer);

            _rootBorder.Child = mainPanel;
            this.Content = _rootBorder;
        }

        private void SetupProfessionalContextMenu()
        {
            // These brushes and the padding are set on the ContextMenu itself. The template parsed
            // below draws its own Border with fixed colors, corner radius and padding.
            ContextMenu menu = new ContextMenu
            {
                Background = new SolidColorBrush(Color.FromRgb(22, 27, 34)),
                Foreground = new SolidColorBrush(Color.FromRgb(240, 246, 252)),
                BorderBrush = new SolidColorBrush(Color.FromRgb(48, 54, 61)),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(4),
                HasDropShadow = true
            };

            // Trigger-free, flat background template for the ContextMenu (outer popup container)
            string contextMenuXaml = @"
            <ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
                             xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
                             TargetType='ContextMenu'>
                <Border Background='#161B22' BorderBrush='#30363D' BorderThickness='1' CornerRadius='8' Padding='4'>
                    <StackPanel IsItemsHost='True' Margin='0'/>
                </Border>
            </ControlTemplate>";
            // XamlReader.Parse builds the template at run time. The StackPanel marked IsItemsHost
            // receives the menu's items and separators in the order they are added.
            menu.Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(contextMenuXaml);

            // Exit goes through the main window when there is one. Otherwise the WPF application
            // is shut down directly.
            MenuItem closeApp = CreateStyledMenuItem("❌  Kapat (Programdan Çık)", () =>
            {
                if (_mainWindow != null)
                {
                    _mainWindow.ExitApplication(); 
                }
                else
                {
                    Application.Current.Shutdown();
                }
            });
            menu.Items.Add(closeApp);

            MenuItem transparent = CreateStyledMenuItem("🪟  Saydam", () =>
            {
                ToggleTransparency();
            });
            menu.Items.Add(transparent);

            menu.Items.Add(CreateMenuSeparator());

            // The main window is shown before SelectModeExternal runs and before its state is
            // restored. The program tracking item below uses the same order with index 4.
            MenuItem pcShutdownTime = CreateStyledMenuItem("🕒  Bilgisayar Kapanma saati", () =>
            {
                if (_mainWindow != null)
                {
                    _mainWindow.Show();
                    _mainWindow.SelectModeExternal(0);
                    _mainWindow.WindowState = WindowState.Normal;
                    _mainWindow.Activate();
                }
            });
            menu.Items.Add(pcShutdownTime);

            MenuItem toggleHideShow = CreateStyledMenuItem("👁\uFE0F  Kapanma Saati Gizle / Göster", () =>
            {
                ToggleTargetVisibility();
            });
            menu.Items.Add(toggleHideShow);

            // Does nothing without a main window. The target box shows whatever IsRunning reports
            // on the next tick.
            MenuItem cancelShutdown = CreateStyledMenuItem("🚫  Kapanma Saati İPTAL", () =>
            {
                if (_mainWindow != null)
                {
                    _mainWindow.CancelShutdownTaskExternal();
                }
            });
            menu.Items.Add(cancelShutdown);

            menu.Items.Add(CreateMenuSeparator());

            MenuItem programTracking = CreateStyledMenuItem("🔍  Program Takibi", () =>
            {
                if (_mainWindow != null)
                {
                    _mainWindow.Show();
                    _mainWindow.SelectModeExternal(4);
                    _mainWindow.WindowState = WindowState.Normal;
                    _mainWindow.Activate();
                }
            });
            menu.Items.Add(programTracking);

            menu.Items.Add(CreateMenuSeparator());

            // This submenu uses the popup template so its four corner items open beside it. Each
            // item calls SetPosition, which reads the window's current Height.
            MenuItem placementMenu = CreateStyledSubMenu("🔲  Yerleşim");
            placementMenu.Items.Add(CreateStyledMenuItem("↖\uFE0F  Sol Üst Köşe", () => SetPosition(WidgetCorner.TopLeft)));
            placementMenu.Items.Add(CreateStyledMenuItem("↗\uFE0F  Sağ Üst Köşe", () => SetPosition(WidgetCorner.TopRight)));
            placementMenu.Items.Add(CreateStyledMenuItem("↙\uFE0F  Sol Alt Köşe", () => SetPosition(WidgetCorner.BottomLeft)));
            placementMenu.Items.Add(CreateStyledMenuItem("↘\uFE0F  Sağ Alt Köşe", () => SetPosition(WidgetCorner.BottomRight)));
            menu.Items.Add(placementMenu);

            menu.Items.Add(CreateMenuSeparator());

            MenuItem about = CreateStyledMenuItem("ℹ\uFE0F  Hakkında", () =>
            {
                // ShowDialog blocks until the about window closes. Owner ties it to the main
                // window, and a null main window leaves it unowned.
                var aboutWin = new AboutWindow { Owner = _mainWindow };
                aboutWin.ShowDialog();
            });
            menu.Items.Add(about);

            // Assigning the menu here makes a right-click anywhere on the window open it.
            this.ContextMenu = menu;
        }

        /// <summary>
        /// Every leaf item gets the shared cached template, so building many items parses the XAML
        /// only once.
        /// </summary>
        private MenuItem CreateStyledMenuItem(string header, Action onClick)
        {
            MenuItem item = new MenuItem
            {
                Header = header,
                Foreground = new SolidColorBrush(Color.FromRgb(240, 246, 252)),
                FontSize = 12,
                Cursor = Cursors.Hand
            };
            item.Template = GetCleanMenuItemTemplate();
            item.Click += (s, e) => onClick();
            return item;
        }

        /// <summary>
        /// No Click handler is attached here. This item only opens its child items, which its
        /// template shows in a popup.
        /// </summary>
        private MenuItem CreateStyledSubMenu(string header)
        {
            MenuItem item = new MenuItem
            {
                Header = header,
                Foreground = new SolidColorBrush(Color.FromRgb(240, 246, 252)),
                FontSize = 12,
                Cursor = Cursors.Hand
            };
            item.Template = GetCleanSubMenuItemTemplate();
            return item;
        }

        // Flat MenuItem template with highlight trigger
        private static ControlTemplate GetCleanMenuItemTemplate()
        {
            // The template is parsed lazily on the first call. Later calls, from any instance,
            // return the same object.
            if (_cleanItemTemplate != null) return _cleanItemTemplate;

            string templateXaml = @"
            <ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
                             xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
                             TargetType='MenuItem'>
                <Border x:Name='ItemBorder' Background='Transparent' CornerRadius='6' Padding='10,6' Margin='2,1'>
                    <ContentPresenter ContentSource='Header' RecognizesAccessKey='True' VerticalAlignment='Center'/>
                </Border>
                <ControlTemplate.Triggers>
                    <Trigger Property='IsHighlighted' Value='True'>
                        <Setter TargetName='ItemBorder' Property='Background' Value='#1F6FEB'/>
                    </Trigger>
                    <Trigger Property='IsEnabled' Value='False'>
                        <Setter Property='Opacity' Value='0.4'/>
                    </Trigger>
                </ControlTemplate.Triggers>
            </ControlTemplate>";
            // The IsHighlighted trigger paints the named ItemBorder blue while the item is
            // highlighted. The IsEnabled trigger dims disabled items to 40% opacity.
            _cleanItemTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(templateXaml);
            return _cleanItemTemplate;
        }

        // Flat MenuItem template with SubMenu Popup
        private static ControlTemplate GetCleanSubMenuItemTemplate()
        {
            // Cached in the same way as the leaf item template, in its own static field.
            if (_cleanSubMenuTemplate != null) return _cleanSubMenuTemplate;

            string templateXaml = @"
            <ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
                             xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
                             TargetType='MenuItem'>
                <Border x:Name='ItemBorder' Background='Transparent' CornerRadius='6' Padding='10,6' Margin='2,1'>
                    <Grid>
                        <Grid.ColumnDefinitions>
                            <ColumnDefinition Width='*'/>
                            <ColumnDefinition Width='Auto'/>
                        </Grid.ColumnDefinitions>
                        <ContentPresenter Grid.Column='0' ContentSource='Header' RecognizesAccessKey='True' VerticalAlignment='Center'/>
                        <TextBlock Grid.Column='1' Text='▶' FontSize='9' Foreground='#8B949E' VerticalAlignment='Center' Margin='8,0,0,0'/>
                        <Popup x:Name='PART_Popup' AllowsTransparency='True' Focusable='False'
                               IsOpen='{Binding IsSubmenuOpen, RelativeSource={RelativeSource TemplatedParent}}'
                               Placement='Right' PopupAnimation='Fade'>
                            <Border Background='#161B22' BorderBrush='#30363D' BorderThickness='1' CornerRadius='8' Padding='4'>
                                <StackPanel IsItemsHost='True'/>
                            </Border>
                        </Popup>
                    </Grid>
                </Border>
                <ControlTemplate.Triggers>
                    <Trigger Property='IsHighlighted' Value='True'>
                        <Setter TargetName='ItemBorder' Property='Background' Value='#1F6FEB'/>
                    </Trigger>
                </ControlTemplate.Triggers>
            </ControlTemplate>";
            // PART_Popup's IsOpen is bound to the templated MenuItem's IsSubmenuOpen, so opening
            // the submenu shows the popup to the item's right. Its StackPanel hosts the child
            // items.
            _cleanSubMenuTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(templateXaml);
            return _cleanSubMenuTemplate;
        }

        /// <summary>
        /// Separators are added straight into the Items collection and keep their own style, not
        /// the MenuItem templates.
        /// </summary>
        private Separator CreateMenuSeparator()
        {
            return new Separator
            {
                Background = new SolidColorBrush(Color.FromRgb(48, 54, 61)),
                Margin = new Thickness(4, 2, 4, 2)
            };
        }

        /// <summary>
        /// Snaps the window to a corner of the work area with a 24-pixel gap. For example, with a
        /// work area 1920 wide and the 236-wide widget, Left = 1920 - 236 - 24 = 1660. With a
        /// work area ending at 1040 and Height 168, Top = 1040 - 168 - 24 = 848.
        /// </summary>
        public void SetPosition(WidgetCorner corner)
        {
            // WorkArea excludes the taskbar on whichever edge it is docked, so no corner sits
            // under it.
            Rect area = SystemParameters.WorkArea;

            // Left and Top are computed from the current Width and Height. For example, after
            // ToggleTargetVisibility has shrunk the widget to 120, with a work area ending at
            // 1040, the bottom corners give Top = 1040 - 120 - 24 = 896. An enum value outside the
            // four cases leaves the position unchanged.
            switch (corner)
            {
                case WidgetCorner.TopLeft:
                    Left = area.Left + 24;
                    Top = area.Top + 24;
                    break;
                case WidgetCorner.TopRight:
                    Left = area.Right - this.Width - 24;
                    Top = area.Top + 24;
                    break;
                case WidgetCorner.BottomLeft:
                    Left = area.Left + 24;
                    Top = area.Bottom - this.Height - 24;
                    break;
                case WidgetCorner.BottomRight:
                    Left = area.Right - this.Width - 24;
                    Top = area.Bottom - this.Height - 24;
                    break;
            }
        }

        public void ToggleTransparency()
        {
            // The border's alpha and the window Opacity both change, and they multiply. For
            // example, 120/255 × 0.65 leaves the background about 31% opaque, while the texts drop
            // to 65%.
            _isTransparent = !_isTransparent;
            if (_isTransparent)
            {
                _rootBorder.Background = new SolidColorBrush(Color.FromArgb(120, 10, 12, 20));
                this.Opacity = 0.65;
            }
            else
            {
                _rootBorder.Background = new SolidColorBrush(Color.FromArgb(242, 10, 12, 20));
                this.Opacity = 1.0;
            }
        }

        public void ToggleTargetVisibility()
        {
            _isTargetVisible = !_isTargetVisible;
            // Collapsed rather than Hidden, so the target box takes no layout space once hidden.
            _targetTimeContainer.Visibility = _isTargetVisible ? Visibility.Visible : Visibility.Collapsed;
            if (_currentBox != null)
            {
                // The gap under the current box is removed when that box becomes the last visible
                // child.
                _currentBox.Margin = new Thickness(0, 0, 0, _isTargetVisible ? 4 : 0);
            }
            // Height is set explicitly because the window has a fixed Height rather than sizing to
            // its content. The shrunken value of 120 stays above MinHeight 110.
            Height = _isTargetVisible ? 168 : 120;
        }

        private void UpdateClocks()
        {
            // The null checks let this run safely even if it is called before BuildUI has assigned
            // the labels.
            if (_lblCurrentTime != null)
                _lblCurrentTime.Text = DateTime.Now.ToString("HH:mm");

            if (_mainWindow != null && _lblTargetTime != null && _targetTimeContainer != null)
            {
                // IsRunning decides both the text and the tint. A running task shows TargetTime
                // with stronger red brushes; otherwise the placeholder appears with fainter ones
                // (alpha 180 for the text, 20 and 50 for the box). New brushes are created on
                // every tick.
                if (_mainWindow.IsRunning)
                {
                    // Only hours and minutes are shown, so a target on another day looks the same
                    // as one today.
                    _lblTargetTime.Text = _mainWindow.TargetTime.ToString("HH:mm");
                    _lblTargetTime.Foreground = new SolidColorBrush(Color.FromRgb(255, 90, 80));
                    _targetTimeContainer.Background = new SolidColorBrush(Color.FromArgb(35, 239, 68, 68));
                    _targetTimeContainer.BorderBrush = new SolidColorBrush(Color.FromArgb(90, 239, 68, 68));
                }
                else
                {
                    _lblTargetTime.Text = "--:--";
                    _lblTargetTime.Foreground = new SolidColorBrush(Color.FromArgb(180, 255, 90, 80));
                    _targetTimeContainer.Background = new SolidColorBrush(Color.FromArgb(20, 239, 68, 68));
                    _targetTimeContainer.BorderBrush = new SolidColorBrush(Color.FromArgb(50, 239, 68, 68));
                }
            }
        }

        /// <summary>
        /// The returned TextBlock acts as a button. Hovering toggles an underline, and onClick runs
        /// on the left-button press rather than on release.
        /// </summary>
        private TextBlock CreateMiniLinkButton(string text, Color color, Action onClick)
        {
            TextBlock tb = new TextBlock
            {
                Text = text,
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(color),
                Cursor = Cursors.Hand,
                Margin = new Thickness(2, 0, 2, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            tb.MouseEnter += (s, e) => tb.TextDecorations = TextDecorations.Underline;
            tb.MouseLeave += (s, e) => tb.TextDecorations = null;
            tb.MouseLeftButtonDown += (s, e) =>
            {
                // Marking the event handled stops it from reaching the panel and window handlers,
                // so clicking a link never starts DragMove.
                e.Handled = true;
                onClick();
            };
            return tb;
        }

        /// <summary>
        /// Looks for logo_norm.png in the application's base directory first, then logo.png, and
        /// returns null if neither exists.
        /// </summary>
        private static Image LoadLogoImage(double width, double height)
        {
            try
            {
                string normPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo_norm.png");
                if (!System.IO.File.Exists(normPath))
                {
                    normPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");
                }

                if (System.IO.File.Exists(normPath))
                {
                    System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(normPath, UriKind.Absolute);
                    // OnLoad decodes the whole file during EndInit, so the image does not keep the
                    // file open afterward.
                    bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bitmap.EndInit();

                    var img = new Image
                    {
                        Source = bitmap,
                        Width = width,
                        Height = height,
                        SnapsToDevicePixels = true
                    };
                    // HighQuality scaling smooths the downscaling of the bitmap to the requested
                    // size, 24×24 in the header.
                    RenderOptions.SetBitmapScalingMode(img, System.Windows.Media.BitmapScalingMode.HighQuality);
                    return img;
                }
            }
            catch { }
            // Any exception during lookup or decoding also ends here, so a failed load only
            // removes the logo from the header.
            return null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stopping the timer on close ends the once-a-second UpdateClocks calls. Hide never
            // reaches this method.
            if (_clockTimer != null)
                _clockTimer.Stop();
            base.OnClosed(e);
        }

        /// <summary>
        /// Used by SetPosition. Each value selects one corner of the work area.
        /// </summary>
        public enum WidgetCorner
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }
    }
}
