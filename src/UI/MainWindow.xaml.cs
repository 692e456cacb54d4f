/*
 * Builds and runs the main window of a Windows power-action scheduler in code-only WPF: the user
 * picks one of six power actions and one of five trigger modes, then starts a task.
 * StartShutdownTask checks the inputs and fills the shared fields _isRunning, _currentMode,
 * _targetTime and _totalDuration. A one-second DispatcherTimer then drives OnClockTick, which
 * updates the countdown display, opens the warning window, and ends either in TriggerAction or in
 * a repeating PowerService call. CancelShutdownTask and TriggerAction undo the running state, and
 * an optional task password guards cancelling and exiting. A tray icon, a hamburger popup, a
 * floating clock widget and a registered window message let the task be controlled while the
 * window is hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using WinForms = System.Windows.Forms;
using AutoShutdown.Services;

namespace AutoShutdown.UI
{
    /// <summary>
    /// The running state lives in _isRunning. SelectAction, SelectMode and the action cards'
    /// handlers return early while it is true, so the chosen action and mode stay fixed for the
    /// length of a task.
    /// </summary>
    public class MainWindow : Window
    {
        // Win32
        private const uint IMAGE_ICON = 1;
        /// <summary>
        /// LR_LOADFROMFILE makes LoadImage read the icon from a file path instead of a module
        /// resource, which is why the calls below pass a zero module handle.
        /// </summary>
        private const uint LR_LOADFROMFILE = 0x00000010;
        /// <summary>
        /// WM_SETICON sets a window's caption and taskbar icon. Its wParam picks ICON_BIG or
        /// ICON_SMALL and its lParam carries the HICON.
        /// </summary>
        private const uint WM_SETICON = 0x0080;
        private const int ICON_SMALL = 0;
        private const int ICON_BIG = 1;

        [DllImport("user32.dll", EntryPoint = "LoadImage", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr LoadImage(IntPtr hinst, string lpszName, uint uType, int cxDesired, int cyDesired, uint fuLoad);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// RegisterWindowMessage returns the same message number in every process for the same
        /// string, or zero on failure. This lets a second instance of the program signal the
        /// running one without agreeing on a fixed number.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Stays zero until SourceInitialized registers the message. HwndHook is attached only when
        /// the value is non-zero, so its comparison cannot match message zero.
        /// </summary>
        private uint _showMessage;

        // Tasarım Elemanları
        private Border[] _actionCards;
        /// <summary>
        /// Inner dots of the custom radio circles, indexed like _actionCards. SelectAction makes
        /// only the dot at the selected index visible.
        /// </summary>
        private Border[] _actionRadioDots;
        /// <summary>
        /// Shutdown is also the default that BuildModernUI selects. The value is read at trigger
        /// time by TriggerAction and by the repeating daily and idle paths.
        /// </summary>
        private PowerAction _selectedAction = PowerAction.Shutdown;

        /// <summary>
        /// Pills of the five timing modes, indexed by the same numbers as _currentMode and
        /// _modePanels. SelectMode colors the pill whose index is the current mode.
        /// </summary>
        private Border[] _modeTabs;
        /// <summary>
        /// One panel per mode, all stacked in a single fixed-height cell; only the current mode's
        /// panel is visible.
        /// </summary>
        private Grid[] _modePanels;
        private int _currentMode = 0; // 0:Exact, 1:Countdown, 2:Daily, 3:Idle, 4:Program

        // Kontroller
        private DarkDatePickerControl _datePickerExact;
        private DarkTimeSpinner _timeSpinnerExact;
        private DarkNumericSpinner _spinCountdownHours, _spinCountdownMinutes;
        private DarkTimeSpinner _timeSpinnerDaily;
        private DarkNumericSpinner _spinIdleHours, _spinIdleMinutes;
        private CheckBox _chkIdleRecurring;
        private ProcessSelectorControl _processSelector;
        private DarkNumericSpinner _spinProcessWaitMinutes;

        private CheckBox _chkEnableWarning;
        private DarkDropdownControl _cmbWarningLeadTime;
        private CheckBox _chkRunOnStartup;
        private CheckBox _chkProtectPassword;
        private DarkPasswordControl _txtTaskPassword;
        /// <summary>
        /// Password captured when a task starts. An empty string means the task is unprotected; the
        /// cancel and exit paths in this class ask PasswordPromptDialog only when it is non-empty.
        /// </summary>
        private string _activeTaskPassword = "";
        private TextBlock _lblHeroSentence, _lblLiveClock, _lblStatusBadge, _lblStatusDesc;
        private TextBlock _lblDigitalTimer;
        private ProgressBar _progressBar;
        private Button _btnMainAction;

        // Zamanlayıcı ve Takip Değişkenleri
        private DispatcherTimer _clockTimer;
        /// <summary>
        /// Stays null if SetupTrayIcon fails, so ShowTrayNotification and OnClosed check it before
        /// use.
        /// </summary>
        private WinForms.NotifyIcon _notifyIcon;
        private WarningWindow _warningWindow;
        private FloatingClockWidget _floatingWidget;
        /// <summary>
        /// True from a successful StartShutdownTask until CancelShutdownTask or TriggerAction.
        /// While it is false, OnClockTick only updates the live clock.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// The moment the action runs in modes 0 to 2, and also after a watched program has closed
        /// and its wait turned into a countdown.
        /// </summary>
        private DateTime _targetTime;
        /// <summary>
        /// Span from start to target. It is used only to scale the progress bar.
        /// </summary>
        private TimeSpan _totalDuration;
        /// <summary>
        /// One-shot flag so the warning window opens once per target. Postponing, a daily repeat
        /// and a recurring idle firing clear it, which allows a further warning.
        /// </summary>
        private bool _warningShown = false;
        /// <summary>
        /// Set after a recurring idle task fires, and cleared as soon as the idle time drops below
        /// the target again.
        /// </summary>
        private bool _idleActionDone = false;
        /// <summary>
        /// Set when the window is really meant to close; OnClosing lets a close through only when
        /// it is true.
        /// </summary>
        private bool _isExplicitExit = false;
        /// <summary>
        /// Read-only views of the task state for code holding a reference to this window, such as
        /// the floating widget created with it.
        /// </summary>
        public bool IsRunning => _isRunning;
        public DateTime TargetTime => _targetTime;
        public int CurrentMode => _currentMode;
        public string SelectedProcessName => _selectedProcessName;

        // Menu & Ui Dictionaries & Texts
        private Popup _mainMenuPopup;
        private Border _mainMenuBorder;
        private StackPanel _mainMenuItemsPanel;
        private Button _btnMenu;
        private TextBlock _lblLeftHeader, _lblRightHeader, _lblExactHint, _lblCountdownHours, _lblCountdownMinutes, _lblDailyPrefix, _lblDailySuffix, _lblDailyHint;
        private TextBlock _lblIdleTitle, _lblIdleHours, _lblIdleMinutes, _lblProgramDesc, _lblProgramAfter, _lblProgramWaitUnit;
        private Button _btnRefreshProcess;
        /// <summary>
        /// Text blocks kept so ApplyLanguage can retitle the six action cards and the five mode
        /// pills. The sizes must match the counts built in BuildTaskSelectionColumn and
        /// BuildSchedulingColumn.
        /// </summary>
        private TextBlock[] _actionTitleTexts = new TextBlock[6];
        private TextBlock[] _modeTabTexts = new TextBlock[5];

        /// <summary>
        /// The order matters. InitializeWindow hooks SourceInitialized before the window is ever
        /// shown, and BuildModernUI creates every control field. ApplyLanguage must come after the
        /// build because it writes into those controls.
        /// </summary>
        public MainWindow()
        {
            InitializeWindow();
            BuildModernUI();
            SetupTrayIcon();

            // Clock Timer
            _clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _clockTimer.Tick += OnClockTick;
            _clockTimer.Start();

            // Masaüstü Saati Widget'ı Başlat
            _floatingWidget = new FloatingClockWidget(this);
            _floatingWidget.Show();

            ApplyLanguage();
            // Re-applies all texts whenever the language service raises LanguageChanged, on top of
            // the direct ApplyLanguage calls made by the language menu items.
            LanguageService.LanguageChanged += () => ApplyLanguage();
        }

        /// <summary>
        /// Name and id of the watched process, copied from the selector when a program-watch task
        /// starts. An id of -1 means no process has been picked yet.
        /// </summary>
        private string _selectedProcessName = "";
        private int _selectedProcessId = -1;

        /// <summary>
        /// Sets window chrome, fonts, the icon and keyboard handling. The native icon and the
        /// message hook wait for SourceInitialized, because no HWND exists before that event.
        /// </summary>
        private void InitializeWindow()
        {
            Title = "HC Auto Shutdown v3.0 Pro";

            // Pencere boyutu
            Width = 864;
            Height = 624;
            MinWidth = 844;
            MinHeight = 614;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // A borderless, transparent window lets BuildModernUI draw its own frame and shadow.
            // WPF requires WindowStyle.None whenever AllowsTransparency is true.
            Background = Brushes.Transparent;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            
            // Modern, Temiz, Şık Font ve Keskin Metin
            FontFamily = new FontFamily("Segoe UI, Arial, sans-serif");
            // Display formatting with ClearType snaps glyphs to pixels, which keeps the small
            // fixed-size labels sharp.
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);

            // Pencere Kaynağı Hazır Olduğunda Taskbar İkonunu Gönder ve HWND WndProc Hook'la
            SourceInitialized += (s, e) =>
            {
                try
                {
                    // The helper's Handle is valid here because SourceInitialized fires after the
                    // native window has been created.
                    var helper = new WindowInteropHelper(this);
                    string icoPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app.ico");
                    if (File.Exists(icoPath))
                    {
                        // Doğrudan fiziksel HICON handle'ı oluşturup WM_SETICON ile Win32 pencere sınıfına gönder
                        IntPtr hicon = LoadImage(IntPtr.Zero, icoPath, IMAGE_ICON, 32, 32, LR_LOADFROMFILE);
                        IntPtr hiconSmall = LoadImage(IntPtr.Zero, icoPath, IMAGE_ICON, 16, 16, LR_LOADFROMFILE);
                        if (hicon != IntPtr.Zero)
                            SendMessage(helper.Handle, WM_SETICON, (IntPtr)ICON_BIG, hicon);
                        if (hiconSmall != IntPtr.Zero)
                            SendMessage(helper.Handle, WM_SETICON, (IntPtr)ICON_SMALL, hiconSmall);
                    }

                    // Harici instance çağrıları için kanal mesajını kaydet
                    _showMessage = RegisterWindowMessage("HC_AUTOSHUTDOWN_SHOW_WINDOW");
                    var hwndSource = HwndSource.FromHwnd(helper.Handle);
                    if (hwndSource != null && _showMessage != 0)
                    {
                        hwndSource.AddHook(HwndHook);
                    }
                }
                catch { }
            };

            // Uygulama ikonunu yükle
            try
            {
                // The WPF Icon property gets its own image: app.ico first, otherwise
                // logo_norm.png, otherwise logo.png. If none of them exists, the window keeps its
                // default icon.
                string icoPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "app.ico");
                string pngPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logo_norm.png");
                if (!File.Exists(pngPath))
                    pngPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logo.png");

                if (File.Exists(icoPath))
                {
                    // OnLoad reads the whole image during construction, so the file is not kept
                    // open afterwards. Only the first frame of the icon file is used.
                    IconBitmapDecoder decoder = new IconBitmapDecoder(new Uri(icoPath, UriKind.Absolute), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    if (decoder.Frames.Count > 0) Icon = decoder.Frames[0];
                }
                else if (File.Exists(pngPath))
                {
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri(pngPath, UriKind.Absolute);
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    Icon = bmp;
                }
            }
            catch { }

            // Keyboard Shortcuts
            KeyDown += (s, e) =>
            {
                // F1 opens the help page through the shell's default browser; OpenWebsite swallows
                // any failure.
                if (e.Key == Key.F1)
                {
                    OpenWebsite("https://www.vendor.example/autoshutdown/guide.html");
                }
            };
        }

        // Başka bir instance pencereyi göstermek istediğinde gelen mesajı yakalar
        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Matches only the registered show-window message. Every other message returns zero
            // with handled untouched, so WPF processes it normally.
            if (msg == (int)_showMessage)
            {
                // BeginInvoke defers the restore until the window procedure has returned, rather
                // than showing and activating the window from inside message handling.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Show();
                    WindowState = WindowState.Normal;
                    Activate();
                    // Setting Topmost and clearing it straight away raises the window above other
                    // windows while leaving it in the normal z-order.
                    Topmost = true;
                    Topmost = false;
                    Focus();
                }));
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Builds the whole visual tree: a transparent root grid, then a framed border with a drop
        /// shadow inside a 12-pixel margin, then a four-row grid. Each section builder assigns its
        /// own row through Grid.SetRow.
        /// </summary>
        private void BuildModernUI()
        {
            // Dış pencere / Ana konteyner
            var rootGrid = new Grid();

            // Ana Kontur Kartı (Resizable Border gibi şık bir çerçeve)
            var outerBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgWindow),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(0), // Kavisleri sıfırlayıp modern keskin flat çerçeve
                Margin = new Thickness(12),
                Effect = new DropShadowEffect
                {
                    Color = Colors.Black,
                    Direction = 270,
                    ShadowDepth = 0,
                    BlurRadius = 18,
                    Opacity = 0.75
                }
            };

            // Ana İçerik Izgarası
            var mainGrid = new Grid { ClipToBounds = true };
            // Rows: the header and status banner size to their content, the workspace takes the
            // remaining height, and the footer sizes to its content.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Header
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Status Hero Card
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); // Two Columns
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // Footer Controls

            // 1. Header Bar
            mainGrid.Children.Add(BuildHeader());

            // 2. Status Banner
            mainGrid.Children.Add(BuildStatusBanner());

            // 3. Main Two-Column Workspace
            mainGrid.Children.Add(BuildMainTwoColumnWorkspace());

            // 4. Footer Row
            mainGrid.Children.Add(BuildFooterControls());

            outerBorder.Child = mainGrid;
            rootGrid.Children.Add(outerBorder);
            Content = rootGrid;

            // Default Selections
            SelectAction(PowerAction.Shutdown);
            // These defaults run only after every section exists, because SelectAction, SelectMode
            // and UpdateStatusDisplay write into the cards, pills, panels and status labels
            // created above.
            SelectMode(0);
            UpdateStatusDisplay();
        }

        /// <summary>
        /// Builds the draggable title bar: logo, title and version badge on the left; widget, menu,
        /// minimize and close buttons on the right.
        /// </summary>
        private UIElement BuildHeader()
        {
            var headerBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(16, 10, 16, 10)
            };
            // Sürükleme desteği
            headerBorder.MouseLeftButtonDown += (s, e) =>
            {
                // DragMove only works while the left button is held, hence the state check. It
                // moves the borderless window the way a native title bar would.
                if (e.ButtonState == MouseButtonState.Pressed) DragMove();
            };

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Sol Taraf: Logo Kutusu + Başlık + İsteğe Bağlı Keskin v3.0 Pro Rozeti
            var logoStack = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            
            // Kutuya Saran Uygulama Logosunu (PNG) Gömme
            var logoBorder = new Border
            {
                Width = 34,
                Height = 34,
                CornerRadius = new CornerRadius(9),
                Background = new SolidColorBrush(Color.FromArgb(40, 31, 111, 235)),
                BorderBrush = new SolidColorBrush(ModernTheme.Primary),
                BorderThickness = new Thickness(1),
                Margin = new Thickness(0, 0, 10, 0),
                ClipToBounds = true
            };

            // Falls back to a text glyph when the asset is null or loading throws, so the logo box
            // always has content.
            bool logoLoaded = false;
            try
            {
                BitmapSource appLogo = AppAssets.GetAppLogo();
                if (appLogo != null)
                {
                    var logoImg = new Image
                    {
                        Source = appLogo,
                        Width = 28,
                        Height = 28,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        SnapsToDevicePixels = true
                    };
                    RenderOptions.SetBitmapScalingMode(logoImg, BitmapScalingMode.HighQuality);
                    logoBorder.Child = logoImg;
                    logoLoaded = true;
                }
            }
            catch { }

            if (!logoLoaded)
            {
                // Logo yüklenemezse yedek simge
                logoBorder.Child = new TextBlock
                {
                    Text = "⏰",
                    FontSize = 18,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
            }
            logoStack.Children.Add(logoBorder);

            var titleTb = new TextBlock
            {
                Text = "HC Auto Shutdown",
                FontSize = 16.5,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                VerticalAlignment = VerticalAlignment.Center
            };
            logoStack.Children.Add(titleTb);

            // v3.0 Pro Modern Keskin Yeşil Rozet (Mevcut aktif v3.0 Pro sürümü)
            var badge = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(30, 46, 160, 67)),
                BorderBrush = new SolidColorBrush(ModernTheme.SuccessHover),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(7, 2, 7, 2),
                Margin = new Thickness(9, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock
                {
                    Text = "v3.0 Pro",
                    FontSize = 10.5,
                    FontWeight = FontWeights.Bold,
                    Foreground = new SolidColorBrush(ModernTheme.SuccessHover)
                }
            };
            logoStack.Children.Add(badge);

            Grid.SetColumn(logoStack, 0);
            headerGrid.Children.Add(logoStack);

            // Sağ Taraf: Menü & Minimize & Close Flat Ghost Buttons
            var btnPanel = new StackPanel { Orientation = Orientation.Horizontal };
            
            // Each title bar button is a flat Button whose click runs the lambda passed to
            // CreateTitleBarButton.
            var btnWidget = CreateTitleBarButton("🖥️", 28, false, () => ToggleFloatingWidget());
            btnWidget.ToolTip = "Masaüstü Saati Widget'ını Göster / Gizle";

            _btnMenu = CreateTitleBarButton("☰", 28, false, () => OpenHamburgerMenu());
            _btnMenu.FontSize = 14;
            _btnMenu.FontWeight = FontWeights.Bold;
            _btnMenu.ToolTip = "Ana Menü ve Seçenekler";
            // Creates the popup once and anchors it to this button. The menu items themselves are
            // rebuilt each time the popup opens.
            SetupHamburgerMenu(_btnMenu);
            
            var btnMin = CreateTitleBarButton("—", 28, false, () => WindowState = WindowState.Minimized);
            
            // İnce Dikey Ayraç
            var ayrac = new Border
            {
                Width = 1,
                Height = 14,
                Background = new SolidColorBrush(ModernTheme.BorderSubtle),
                Margin = new Thickness(6, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            
            // Closing while a task runs only hides the window, because the one-second timer is
            // stopped in OnClosed and the task would stop with it. With no task running, the app
            // exits through ExitApplication.
            var btnClose = CreateTitleBarButton("✕", 28, true, () => 
            {
                if (_isRunning)
                {
                    Hide();
                    ShowTrayNotification(LanguageService.IsTurkish 
                        ? "Zamanlanmış görev devam ediyor. HC Auto Shutdown sağ altta çalışıyor." 
                        : "Scheduled task is running. HC Auto Shutdown is in system tray.", WinForms.ToolTipIcon.Info);
                }
                else
                {
                    ExitApplication();
                }
            });

            btnPanel.Children.Add(btnWidget);
            btnPanel.Children.Add(_btnMenu);
            btnPanel.Children.Add(ayrac);
            btnPanel.Children.Add(btnMin);
            btnPanel.Children.Add(btnClose);

            Grid.SetColumn(btnPanel, 1);
            headerGrid.Children.Add(btnPanel);
            
            headerBorder.Child = headerGrid;
            Grid.SetRow(headerBorder, 0);
            return headerBorder;
        }

        /// <summary>
        /// Builds the one-line banner under the header. The hero sentence sits on the left and is
        /// trimmed with an ellipsis when too long; a live date-and-time clock, refreshed by
        /// OnClockTick, sits on the right.
        /// </summary>
        private UIElement BuildStatusBanner()
        {
            var bannerBorder = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(50, 13, 17, 23)),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(18, 9, 18, 9)
            };

            var bannerGrid = new Grid();
            bannerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            bannerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Sol Akıllı Cümle: "Bilgisayarınız HH:mm tarihinde Bilgisayarı KAPATACAK." (Daha büyük)
            _lblHeroSentence = new TextBlock
            {
                FontSize = 14.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Grid.SetColumn(_lblHeroSentence, 0);
            bannerGrid.Children.Add(_lblHeroSentence);

            // Sağ Tarafta Gerçek Zamanlı Tarih & Saat (Daha büyük)
            _lblLiveClock = new TextBlock
            {
                Text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"),
                FontSize = 13.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.BorderActive),
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"),
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(_lblLiveClock, 1);
            bannerGrid.Children.Add(_lblLiveClock);

            bannerBorder.Child = bannerGrid;
            Grid.SetRow(bannerBorder, 1);
            return bannerBorder;
        }

        /// <summary>
        /// Lays out the workspace as a fixed 255-pixel action column, a 14-pixel gap and a
        /// star-sized scheduling column. The left column stays in the grid's default column 0.
        /// </summary>
        private UIElement BuildMainTwoColumnWorkspace()
        {
            var workspaceGrid = new Grid { Margin = new Thickness(16, 12, 16, 8) };
            workspaceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(255) });
            workspaceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            workspaceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Sol Sütun: Görev Seçimi (Length = 255)
            var leftColumn = BuildTaskSelectionColumn();
            workspaceGrid.Children.Add(leftColumn);

            // Sağ Sütun: Zamanlama Ayarları, Oturum Kartı & Logo
            var rightColumn = BuildSchedulingColumn();
            Grid.SetColumn(rightColumn, 2);
            workspaceGrid.Children.Add(rightColumn);

            Grid.SetRow(workspaceGrid, 2);
            return workspaceGrid;
        }

        // Sol Kolon: Eylem Seçim Sütunu
        private UIElement BuildTaskSelectionColumn()
        {
            // A card holding the header and six action items, one per power action.
            var leftCard = ModernTheme.CreateCard(10, new Thickness(12), new Thickness(0));
            
            var stack = new StackPanel();
            
            var headerTb = new TextBlock
            {
                Text = LanguageService.SelectTaskHeader,
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Margin = new Thickness(4, 0, 0, 10)
            };
            _lblLeftHeader = headerTb;
            stack.Children.Add(headerTb);

            // Sized for the six items below; CreateActionItem writes each item into these arrays
            // at its index.
            _actionCards = new Border[6];
            _actionRadioDots = new Border[6];

            // Seçenekler
            stack.Children.Add(CreateActionItem("⏻", "Kapat", PowerAction.Shutdown, 0));
            stack.Children.Add(CreateActionItem("⟳", "Yeniden Başlat", PowerAction.Restart, 1));
            stack.Children.Add(CreateActionItem("☾", "Uyku Modu", PowerAction.Sleep, 2));
            stack.Children.Add(CreateActionItem("💤", "Hazırda Beklet", PowerAction.Hibernate, 3));
            stack.Children.Add(CreateActionItem("⇥", "Oturumu Kapat", PowerAction.SignOut, 4));
            stack.Children.Add(CreateActionItem("🔒", "Ekranı Kilitle", PowerAction.Lock, 5));

            leftCard.Child = stack;

            return leftCard;
        }

        /// <summary>
        /// Builds one selectable action card with a custom radio circle, an icon and a title. Its
        /// hover and click handlers are ignored while a task runs.
        /// </summary>
        private Border CreateActionItem(string icon, string title, PowerAction action, int index)
        {
            var item = new Border
            {
                Height = 51,
                CornerRadius = new CornerRadius(9),
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(12, 0, 12, 0),
                Margin = new Thickness(0, 0, 0, index == 5 ? 0 : 8),
                Cursor = Cursors.Hand
            };

            var grid = new Grid { VerticalAlignment = VerticalAlignment.Center };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) }); // Radio Dot
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) }); // Ico
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Text

            // Özel Radiobutton (Daha büyük)
            var radioBorder = new Border
            {
                Width = 16,
                Height = 16,
                CornerRadius = new CornerRadius(8),
                BorderBrush = new SolidColorBrush(ModernTheme.TextMuted),
                BorderThickness = new Thickness(1.5),
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            var radioDot = new Border
            {
                Width = 8,
                Height = 8,
                CornerRadius = new CornerRadius(4),
                Background = new SolidColorBrush(ModernTheme.Primary),
                Visibility = Visibility.Collapsed
            };
            radioBorder.Child = radioDot;
            // Stored by index so SelectAction can show or hide this dot without walking the visual
            // tree.
            _actionRadioDots[index] = radioDot;
            Grid.SetColumn(radioBorder, 0);
            grid.Children.Add(radioBorder);

            // İkon (Daha büyük)
            var iconTb = new TextBlock
            {
                Text = icon,
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.PrimaryHover),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(iconTb, 1);
            grid.Children.Add(iconTb);

            // Başlık
            var titleTb = new TextBlock
            {
                Text = title,
                FontSize = 13.5,
                FontWeight = FontWeights.Normal,
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.None
            };
            // Kept for ApplyLanguage. SelectAction reaches the same text block as child 2 of the
            // card's grid, so the radio circle, icon and title must stay in that order.
            _actionTitleTexts[index] = titleTb;
            Grid.SetColumn(titleTb, 2);
            grid.Children.Add(titleTb);

            item.Child = grid;

            // Hover Efektleri
            item.MouseEnter += (s, e) =>
            {
                // Hover colors apply only to unselected cards, so the selected card keeps its
                // highlight when the pointer leaves.
                if (_isRunning) return;
                if (_selectedAction != action)
                {
                    item.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                    item.BorderBrush = new SolidColorBrush(ModernTheme.TextMuted);
                }
            };

            item.MouseLeave += (s, e) =>
            {
                if (_isRunning) return;
                if (_selectedAction != action)
                {
                    item.Background = new SolidColorBrush(ModernTheme.BgCard);
                    item.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                }
            };

            // Ignored while running. UpdateControlsRunningState also disables every card except
            // the selected one.
            item.MouseLeftButtonDown += (s, e) =>
            {
                if (_isRunning) return;
                SelectAction(action);
            };
            _actionCards[index] = item;
            return item;
        }

        /// <summary>
        /// Marks one action as selected and restyles all six cards. The selected card gets a tinted
        /// background, an active border, a visible dot and a semibold white title; the others get
        /// the plain styles.
        /// </summary>
        private void SelectAction(PowerAction action)
        {
            if (_isRunning) return;
            _selectedAction = action;
            // The action's numeric value is used as the card index, so the order of the
            // CreateActionItem calls must follow the enum's values. Selecting Restart highlights
            // the card at index (int)PowerAction.Restart, which is the card built with index 1
            // only while the two agree.
            int activeIndex = (int)action;

            for (int i = 0; i < _actionCards.Length; i++)
            {
                bool isSelected = (i == activeIndex);
                var card = _actionCards[i];

                // Radio düğmesi ve arka plan animasyonu
                card.Background = new SolidColorBrush(isSelected ? Color.FromArgb(45, 31, 111, 235) : ModernTheme.BgCard);
                card.BorderBrush = new SolidColorBrush(isSelected ? ModernTheme.BorderActive : ModernTheme.BorderSubtle);
                if (_actionRadioDots[i] != null)
                    _actionRadioDots[i].Visibility = isSelected ? Visibility.Visible : Visibility.Collapsed;

                // İçerdeki metin rengini güncelle
                if (card.Child is Grid g && g.Children.Count >= 3)
                {
                    // Child index 2 is the title text block, the third element added in
                    // CreateActionItem.
                    if (g.Children[2] is TextBlock txt)
                    {
                        txt.Foreground = new SolidColorBrush(isSelected ? ModernTheme.TextWhite : ModernTheme.TextPrimary);
                        txt.FontWeight = isSelected ? FontWeights.SemiBold : FontWeights.Normal;
                    }
                }
            }

            // Refreshes the hero sentence and the idle status text, both of which name the
            // selected action.
            UpdateStatusDisplay();
        }

        // Çalışma Durumuna Göre Kontrol Kilitleme / Kilidi Kaldırma
        private void UpdateControlsRunningState(bool isRunning)
        {
            // Locks or unlocks the setup while keeping the active choices readable. The selected
            // action card and the current mode pill stay enabled at full opacity with an arrow
            // cursor; while running, the others drop to 35% opacity and show a no-entry cursor.
            int activeActionIndex = (int)_selectedAction;
            for (int i = 0; i < _actionCards.Length; i++)
            {
                var card = _actionCards[i];
                if (card != null)
                {
                    if (i == activeActionIndex)
                    {
                        // The active card stays enabled so it keeps its normal look. Clicks on it
                        // still do nothing, because its handlers check _isRunning.
                        card.IsEnabled = true;
                        card.Opacity = 1.0;
                        card.Cursor = Cursors.Arrow;
                    }
                    else
                    {
                        card.IsEnabled = !isRunning;
                        card.Opacity = isRunning ? 0.35 : 1.0;
                        card.Cursor = isRunning ? Cursors.No : Cursors.Hand;

                        if (!isRunning)
                        {
                            // On unlock, each unselected card is reset to the plain background and
                            // border.
                            card.Background = new SolidColorBrush(ModernTheme.BgCard);
                            card.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                        }
                    }
                }
            }

            if (_modeTabs != null)
            {
                for (int i = 0; i < _modeTabs.Length; i++)
                {
                    var tab = _modeTabs[i];
                    if (tab != null)
                    {
                        if (i == _currentMode)
                        {
                            tab.IsEnabled = true;
                            tab.Opacity = 1.0;
                            tab.Cursor = Cursors.Arrow;
                        }
                        else
                        {
                            tab.IsEnabled = !isRunning;
                            tab.Opacity = isRunning ? 0.35 : 1.0;
                            tab.Cursor = isRunning ? Cursors.No : Cursors.Hand;
                        }
                    }
                }
            }

            // Only the current mode's panel is disabled, since the others are collapsed anyway.
            // The range check keeps the array access inside the five panels.
            if (_modePanels != null && _currentMode >= 0 && _currentMode < _modePanels.Length)
            {
                var activePanel = _modePanels[_currentMode];
                if (activePanel != null)
                {
                    activePanel.IsEnabled = !isRunning;
                }
            }

            // The warning and startup options lock with the task. The password controls are
            // handled separately by the start, cancel and trigger methods.
            if (_chkEnableWarning != null) _chkEnableWarning.IsEnabled = !isRunning;
            if (_cmbWarningLeadTime != null) _cmbWarningLeadTime.IsEnabled = !isRunning;
            if (_chkRunOnStartup != null) _chkRunOnStartup.IsEnabled = !isRunning;
        }

        // Sağ Kolon: Zaman Ayarı, Sayaç ve Logo
        private UIElement BuildSchedulingColumn()
        {
            // Builds the right column in three rows: the timing card with mode pills and panels,
            // then the status hero card, then the branding element filling the remaining height.
            var rightGrid = new Grid();
            rightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rightGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // 1. Zamanlama Kartı
            var timingCard = ModernTheme.CreateCard(10, new Thickness(14), new Thickness(0, 0, 0, 8));
            var timingStack = new StackPanel();
            
            var timingHeaderTb = new TextBlock
            {
                Text = LanguageService.TimingSettingsHeader,
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Margin = new Thickness(0, 0, 0, 8)
            };
            _lblRightHeader = timingHeaderTb;
            timingStack.Children.Add(timingHeaderTb);

            // Segment Tab Panel (FontSize 11.5, tooltip'li)
            var tabContainer = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(3)
            };

            var tabGrid = new Grid { ClipToBounds = true };
            // The star weights split the pill row as 1.15 : 1.05 : 0.9 : 0.9 : 1.0, giving the
            // longer labels a little more width. Each pill is placed in the column equal to its
            // index.
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.15, GridUnitType.Star) }); // Belirli Zaman (Daha büyük)
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.05, GridUnitType.Star) }); // Geri Sayım (Daha büyük)
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.90, GridUnitType.Star) }); // Günlük
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.90, GridUnitType.Star) }); // Boşta (Idle)
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });  // Program

            // These pill texts and tooltips are the initial Turkish labels; ApplyLanguage, called
            // at the end of the constructor, replaces both in the current language.
            _modeTabs = new Border[5];
            _modeTabs[0] = CreateSegmentPill("🕒 Belirli Zaman", 0, tabGrid, "Belirtilen tarih ve saatte kapat");
            _modeTabs[1] = CreateSegmentPill("⏳ Geri Sayım", 1, tabGrid, "Şu andan itibaren geri sayım başlat");
            _modeTabs[2] = CreateSegmentPill("🔁 Günlük", 2, tabGrid, "Her gün belirlenen saatte tekrarla");
            _modeTabs[3] = CreateSegmentPill("💤 Boşta", 3, tabGrid, "Bilgisayar boşta kaldığında kapat");
            _modeTabs[4] = CreateSegmentPill("🎯 Program", 4, tabGrid, "Seçili uygulama kapandığında işlem yap");

            tabContainer.Child = tabGrid;
            timingStack.Children.Add(tabContainer);

            // Zamanlama Ayarları Panelleri (Mode Panels), tüm modlar aynı yüksekliği (114px) korur
            _modePanels = new Grid[5];

            _modePanels[0] = BuildExactTimePanel();
            _modePanels[1] = BuildCountdownPanel();
            _modePanels[2] = BuildDailyPanel();
            _modePanels[3] = BuildIdlePanel();
            _modePanels[4] = BuildProcessWatcherPanel();

            // All five panels share this one cell at a fixed 114-pixel height, so switching modes
            // toggles visibility without resizing the card.
            var timingPanelContainer = new Grid { Margin = new Thickness(0, 8, 0, 0), Height = 114 };
            for (int i = 0; i < _modePanels.Length; i++)
            {
                timingPanelContainer.Children.Add(_modePanels[i]);
            }

            timingStack.Children.Add(timingPanelContainer);
            timingCard.Child = timingStack;
            Grid.SetRow(timingCard, 0);
            rightGrid.Children.Add(timingCard);

            // 2. Oturum Durumu Kartı (Compact Horizontal layout)
            var statusCard = BuildStatusHeroCard();
            Grid.SetRow(statusCard, 1);
            rightGrid.Children.Add(statusCard);

            // 3. Branding Element
            var brandingEl = CreateBrandingElement();
            Grid.SetRow(brandingEl, 2);
            rightGrid.Children.Add(brandingEl);

            return rightGrid;
        }

        /// <summary>
        /// Creates one mode pill, adds it to the given grid in the column equal to its index, and
        /// registers its text for ApplyLanguage. Clicking it calls SelectMode, which ignores the
        /// click while a task runs.
        /// </summary>
        private Border CreateSegmentPill(string title, int index, Grid parent, string tooltip = null)
        {
            var pill = new Border
            {
                CornerRadius = new CornerRadius(6),
                Padding = new Thickness(4, 6, 4, 6),
                Margin = new Thickness(1.5, 0, 1.5, 0),
                Cursor = Cursors.Hand,
                Background = Brushes.Transparent,
                ClipToBounds = true,
                ToolTip = tooltip
            };

            var txt = new TextBlock
            {
                Text = title,
                FontSize = 11.5,
                FontWeight = FontWeights.Normal,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _modeTabTexts[index] = txt;
            pill.Child = txt;

            pill.MouseLeftButtonDown += (s, e) => SelectMode(index);
            Grid.SetColumn(pill, index);
            parent.Children.Add(pill);
            return pill;
        }

        /// <summary>
        /// Makes one mode current. The pill at that index gets the primary background and white
        /// semibold text, its panel becomes visible, and every other panel collapses. Nothing
        /// changes while a task runs.
        /// </summary>
        private void SelectMode(int index)
        {
            if (_isRunning) return;
            // The loop below indexes every pill and panel, so index is expected to be 0 to 4;
            // SelectModeExternal checks that range before calling in.
            _currentMode = index;

            for (int i = 0; i < _modePanels.Length; i++)
            {
                bool isActive = (i == index);
                var pill = _modeTabs[i];
                pill.Background = new SolidColorBrush(isActive ? ModernTheme.Primary : Colors.Transparent);

                var t = pill.Child as TextBlock;
                if (t != null)
                {
                    t.Foreground = new SolidColorBrush(isActive ? ModernTheme.TextWhite : ModernTheme.TextSecondary);
                    t.FontWeight = isActive ? FontWeights.SemiBold : FontWeights.Normal;
                }

                // This visibility is also what CancelShutdownTask and TriggerAction read to bring
                // program-watch mode back after it turned into a countdown.
                _modePanels[i].Visibility = isActive ? Visibility.Visible : Visibility.Collapsed;
            }
            UpdateStatusDisplay();
        }

        // Mode 0: Belirli Zaman (Daralmış Hedef Saat Ayarı)
        private Grid BuildExactTimePanel()
        {
            // Builds the exact-time panel: a date picker and a time spinner side by side, with a
            // hint line under them.
            var panel = new Grid();
            var inner = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var datePanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };

            _datePickerExact = new DarkDatePickerControl(155);
            _datePickerExact.Margin = new Thickness(0, 0, 12, 0);
            // Any date or time change refreshes the status texts, so the sentence follows the
            // inputs.
            _datePickerExact.DateChanged += (d) => UpdateStatusDisplay();
            datePanel.Children.Add(_datePickerExact);

            // The spinner is seeded with the hour and minute one hour from now. At 23:40 that
            // gives 00:40; if the picker still shows today, StartShutdownTask moves the target to
            // tomorrow because 00:40 today has already passed.
            var defTime = DateTime.Now.AddHours(1);
            _timeSpinnerExact = new DarkTimeSpinner(defTime.Hour, defTime.Minute, 0, 145);
            _timeSpinnerExact.TimeChanged += () => UpdateStatusDisplay();
            datePanel.Children.Add(_timeSpinnerExact);

            inner.Children.Add(datePanel);

            var hint = new TextBlock
            {
                Text = LanguageService.HintExactTime,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 12, 0, 0)
            };
            _lblExactHint = hint;
            inner.Children.Add(hint);

            panel.Children.Add(inner);
            return panel;
        }

        // Mode 1: Geri Sayım
        private Grid BuildCountdownPanel()
        {
            var panel = new Grid();
            var inner = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var durationPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };

            // Hours and minutes are separate spinners. StartShutdownTask combines them into one
            // TimeSpan and rejects 0 hours together with 0 minutes.
            _spinCountdownHours = new DarkNumericSpinner(0, 0, 99, 68, "0");
            _spinCountdownHours.ValueChanged += (v) => UpdateStatusDisplay();

            var hLabel = new TextBlock
            {
                Text = LanguageService.LabelHours,
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 18, 0)
            };
            _lblCountdownHours = hLabel;

            _spinCountdownMinutes = new DarkNumericSpinner(30, 0, 59, 68, "0");
            _spinCountdownMinutes.ValueChanged += (v) => UpdateStatusDisplay();

            var mLabel = new TextBlock
            {
                Text = LanguageService.IsTurkish ? "Dakika sonra" : "Minutes later",
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            _lblCountdownMinutes = mLabel;

            durationPanel.Children.Add(_spinCountdownHours);
            durationPanel.Children.Add(hLabel);
            durationPanel.Children.Add(_spinCountdownMinutes);
            durationPanel.Children.Add(mLabel);

            inner.Children.Add(durationPanel);

            var quickChipsPanel = new WrapPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 12, 0, 0)
            };
            // Preset chips write fixed hour and minute values into the two spinners; for instance,
            // the 1 Saat chip sets 1 and 0.
            quickChipsPanel.Children.Add(CreateQuickChip("15 Dk", 0, 15));
            quickChipsPanel.Children.Add(CreateQuickChip("30 Dk", 0, 30));
            quickChipsPanel.Children.Add(CreateQuickChip("45 Dk", 0, 45));
            quickChipsPanel.Children.Add(CreateQuickChip("1 Saat", 1, 0));
            quickChipsPanel.Children.Add(CreateQuickChip("2 Saat", 2, 0));
            quickChipsPanel.Children.Add(CreateQuickChip("3 Saat", 3, 0));

            inner.Children.Add(quickChipsPanel);
            panel.Children.Add(inner);
            return panel;
        }

        // Mode 2: Günlük
        private Grid BuildDailyPanel()
        {
            var panel = new Grid();
            var inner = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var timePanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };

            var preTb = new TextBlock
            {
                Text = LanguageService.IsTurkish ? "Her gün saat" : "Every day at",
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0)
            };
            _lblDailyPrefix = preTb;
            timePanel.Children.Add(preTb);

            // Seeded with 23 and 30, the same 23:30 that StartShutdownTask falls back to when the
            // spinner is missing. Only this time of day is read, and today or tomorrow is chosen
            // at start.
            _timeSpinnerDaily = new DarkTimeSpinner(23, 30, 0, 145);
            _timeSpinnerDaily.TimeChanged += () => UpdateStatusDisplay();
            timePanel.Children.Add(_timeSpinnerDaily);

            var sufTb = new TextBlock
            {
                Text = LanguageService.IsTurkish ? "olduğunda otomatik uygula" : "execute automatically",
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 0, 0)
            };
            _lblDailySuffix = sufTb;
            timePanel.Children.Add(sufTb);

            inner.Children.Add(timePanel);

            var hint = new TextBlock
            {
                Text = LanguageService.HintDaily,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 12, 0, 0)
            };
            _lblDailyHint = hint;
            inner.Children.Add(hint);

            panel.Children.Add(inner);
            return panel;
        }

        // Mode 3: Boşta Kalma (Idle)
        private Grid BuildIdlePanel()
        {
            var panel = new Grid();
            var inner = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var titleStack = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 6)
            };

            var titleTb = new TextBlock
            {
                Text = LanguageService.LabelIdleFor,
                FontSize = 13,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            };
            _lblIdleTitle = titleTb;
            titleStack.Children.Add(titleTb);

            var infoIcon = new Border
            {
                Width = 16,
                Height = 16,
                CornerRadius = new CornerRadius(8),
                Background = new SolidColorBrush(ModernTheme.BgCardHover),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                VerticalAlignment = VerticalAlignment.Center,
                ToolTip = "Klavye ve fare hareketsiz kaldığında süre işlemeye başlar.",
                Child = new TextBlock
                {
                    Text = "ℹ",
                    FontSize = 10,
                    FontWeight = FontWeights.Bold,
                    Foreground = new SolidColorBrush(ModernTheme.BorderActive),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            titleStack.Children.Add(infoIcon);

            inner.Children.Add(titleStack);

            var spinPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 4)
            };

            // The idle target is these two spinners combined into minutes. OnClockTick reads them
            // again on every tick rather than storing them at start.
            _spinIdleHours = new DarkNumericSpinner(0, 0, 23, 68, "0");
            _spinIdleHours.ValueChanged += (v) => UpdateStatusDisplay();

            var hLabel = new TextBlock
            {
                Text = LanguageService.LabelHours,
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 18, 0)
            };
            _lblIdleHours = hLabel;

            _spinIdleMinutes = new DarkNumericSpinner(15, 1, 59, 68, "0");
            _spinIdleMinutes.ValueChanged += (v) => UpdateStatusDisplay();

            var mLabel = new TextBlock
            {
                Text = LanguageService.LabelMinutes,
                FontSize = 14,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            _lblIdleMinutes = mLabel;

            spinPanel.Children.Add(_spinIdleHours);
            spinPanel.Children.Add(hLabel);
            spinPanel.Children.Add(_spinIdleMinutes);
            spinPanel.Children.Add(mLabel);

            inner.Children.Add(spinPanel);

            // Tekrarlayan Mod Checkbox
            _chkIdleRecurring = new CheckBox
            {
                Content = "Tekrarlayan mod (Recurring mode)",
                IsChecked = false,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                FontSize = 12.5,
                HorizontalAlignment = HorizontalAlignment.Center,
                Cursor = Cursors.Hand,
                Margin = new Thickness(0, 8, 0, 0),
                ToolTip = "Bilgisayar her boşta kaldığında bu görevi otomatik olarak tekrar uygular."
            };
            // When checked, OnClockTick keeps the task running after the action fires instead of
            // ending it.
            inner.Children.Add(_chkIdleRecurring);

            panel.Children.Add(inner);
            return panel;
        }

        // Mode 4: Program İzleyici (Dropdown List Selector)
        private Grid BuildProcessWatcherPanel()
        {
            var panel = new Grid();
            var stack = new StackPanel();

            var desc = new TextBlock
            {
                Text = LanguageService.LabelProgramDesc,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Margin = new Thickness(0, 0, 0, 5)
            };
            _lblProgramDesc = desc;
            stack.Children.Add(desc);

            var comboGrid = new Grid();
            comboGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            comboGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Yerel kayan panellerden etkilenmeyen, tek satıra asla taşma yapmayan yüzen dropdown kontrolü
            _processSelector = new ProcessSelectorControl();
            // The selector lists applications from ProcessWatcherService; StartShutdownTask takes
            // the Id and Name of its SelectedItem.
            Grid.SetColumn(_processSelector, 0);
            comboGrid.Children.Add(_processSelector);

            var refreshBtn = new Button
            {
                Content = LanguageService.BtnRefreshProcess,
                Width = 72,
                Height = 34,
                Margin = new Thickness(8, 0, 0, 0),
                Background = new SolidColorBrush(ModernTheme.BgCardHover),
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                FontSize = 11,
                FontWeight = FontWeights.SemiBold,
                Cursor = Cursors.Hand
            };
            _btnRefreshProcess = refreshBtn;
            // Refresh re-reads the application list, so programs started after the window opened
            // can be picked.
            refreshBtn.Click += (s, e) => RefreshProcessList();
            Grid.SetColumn(refreshBtn, 1);
            comboGrid.Children.Add(refreshBtn);

            stack.Children.Add(comboGrid);

            var subStack = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 6, 0, 0)
            };

            var lblAfter = new TextBlock
            {
                Text = LanguageService.LabelProgramAfter,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 8, 0)
            };
            _lblProgramAfter = lblAfter;
            // Minutes to wait after the watched program closes. Zero makes OnClockTick trigger at
            // once; a larger value turns the task into a countdown of that length.
            _spinProcessWaitMinutes = new DarkNumericSpinner(1, 0, 60, 48, "0");

            var minTb = new TextBlock
            {
                Text = LanguageService.LabelProgramWaitUnit,
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            _lblProgramWaitUnit = minTb;

            subStack.Children.Add(lblAfter);
            subStack.Children.Add(_spinProcessWaitMinutes);
            subStack.Children.Add(minTb);

            stack.Children.Add(subStack);

            // Filled once while building, after _processSelector has been assigned;
            // RefreshProcessList returns early if the selector is missing.
            RefreshProcessList();
            panel.Children.Add(stack);
            return panel;
        }

        // Akıllı Zaman Hero Kartı (Compact Horizontal Status Card)
        private UIElement BuildStatusHeroCard()
        {
            // Builds the status card: a colored badge and a right-aligned description on one line,
            // a large digital timer, and a thin 0-to-100 progress bar that OnClockTick fills.
            var heroBorder = ModernTheme.CreateCard(10, new Thickness(12, 10, 12, 10), new Thickness(0));
            var heroStack = new StackPanel();

            var statusHeader = new Grid();
            statusHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _lblStatusBadge = new TextBlock
            {
                Text = "● BEKLENİYOR",
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextMuted),
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(_lblStatusBadge, 0);
            statusHeader.Children.Add(_lblStatusBadge);

            _lblStatusDesc = new TextBlock
            {
                Text = "Henüz planlanmış bir görev yok.",
                FontSize = 11.5,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(_lblStatusDesc, 1);
            statusHeader.Children.Add(_lblStatusDesc);

            heroStack.Children.Add(statusHeader);

            // Dijital Sayaç Çerçevesi (Kompakt)
            var clockBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(10, 4, 10, 4),
                Margin = new Thickness(0, 6, 0, 6)
            };

            // OnClockTick writes HH:MM:SS here for the time-based modes, MM:SS for idle mode, and
            // a watching label for program mode.
            _lblDigitalTimer = new TextBlock
            {
                Text = "00:00:00",
                FontSize = 34,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                HorizontalAlignment = HorizontalAlignment.Center,
                FontFamily = new FontFamily("Segoe UI, Arial, sans-serif")
            };
            clockBorder.Child = _lblDigitalTimer;
            heroStack.Children.Add(clockBorder);

            // İlerleme Çubuğu
            _progressBar = new ProgressBar
            {
                Height = 3,
                Value = 0,
                Maximum = 100,
                Foreground = new SolidColorBrush(ModernTheme.PrimaryHover),
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderThickness = new Thickness(0)
            };
            heroStack.Children.Add(_progressBar);

            heroBorder.Child = heroStack;
            return heroBorder;
        }

        // Footer Control Row & Modern Action Button
        private UIElement BuildFooterControls()
        {
            var footerBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(0, 1, 0, 0),
                Padding = new Thickness(16, 10, 16, 10)
            };

            var footerGrid = new Grid();
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Akıllı Bildirim Seçenekleri Paneli (İki satır: Satır 1: Bildirim & Windows ile birlikte başlat, Satır 2: Şifre)
            var toggleStack = new StackPanel
            {
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Center
            };

            var row1 = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 8)
            };

            // OnClockTick reads this box on every tick instead of copying its value at start; the
            // box is locked while a task runs.
            _chkEnableWarning = new CheckBox
            {
                Content = "Görevin şu süre içinde başlayacağını hatırlat:",
                IsChecked = true,
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                FontSize = 12.5,
                FontWeight = FontWeights.Normal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 8, 0)
            };
            row1.Children.Add(_chkEnableWarning);

            _cmbWarningLeadTime = new DarkDropdownControl
            {
                Width = 120,
                Height = 26,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 14, 0)
            };
            // Item order is what matters. GetWarningLeadSeconds maps the selected index, not these
            // stored seconds, so indexes 0 to 3 must stay 1, 5, 10 and 15 minutes.
            _cmbWarningLeadTime.AddItem("1 Dakika", 60);
            _cmbWarningLeadTime.AddItem("5 Dakika", 300);
            _cmbWarningLeadTime.AddItem("10 Dakika", 600);
            _cmbWarningLeadTime.AddItem("15 Dakika", 900);
            // Index 1 selects five minutes; ApplyLanguage falls back to the same index when it
            // rebuilds the items.
            _cmbWarningLeadTime.SelectedIndex = 1; // Default 5 dakika
            row1.Children.Add(_cmbWarningLeadTime);

            // Windows ile birlikte başlat checkbox
            _chkRunOnStartup = new CheckBox
            {
                Content = "Windows ile başlat",
                IsChecked = StartupService.IsRunOnStartupEnabled(),
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                FontSize = 12.5,
                FontWeight = FontWeights.Normal,
                VerticalAlignment = VerticalAlignment.Center,
                Cursor = Cursors.Hand,
                ToolTip = "Bilgisayar açıldığında HC Auto Shutdown otomatik olarak arka planda başlasın"
            };
            // Click fires only on user interaction. When ToggleRunOnStartup sets IsChecked in
            // code, this handler does not run and the setting is not written a second time.
            _chkRunOnStartup.Click += (s, e) =>
            {
                bool enable = _chkRunOnStartup.IsChecked == true;
                StartupService.SetRunOnStartup(enable);
                ShowTrayNotification(enable ? "Windows ile birlikte otomatik başlama AÇILDI." : "Windows ile birlikte otomatik başlama KAPATILDI.", WinForms.ToolTipIcon.Info);
            };
            row1.Children.Add(_chkRunOnStartup);
            toggleStack.Children.Add(row1);

            // Satır 2: Parola koruması
            var row2 = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };

            _chkProtectPassword = new CheckBox
            {
                Content = "Görevinizi bir parolayla koruyun.",
                IsChecked = false,
                Foreground = new SolidColorBrush(ModernTheme.TextPrimary),
                FontSize = 12.5,
                FontWeight = FontWeights.Normal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0),
                Cursor = Cursors.Hand
            };
            row2.Children.Add(_chkProtectPassword);

            _txtTaskPassword = new DarkPasswordControl(160)
            {
                Visibility = Visibility.Collapsed,
                VerticalAlignment = VerticalAlignment.Center
            };
            row2.Children.Add(_txtTaskPassword);

            // Showing the box also focuses it. Unchecking hides and clears it, so an old password
            // is not reused when the box is checked again.
            _chkProtectPassword.Checked += (s, e) =>
            {
                _txtTaskPassword.Visibility = Visibility.Visible;
                _txtTaskPassword.Focus();
            };
            _chkProtectPassword.Unchecked += (s, e) =>
            {
                _txtTaskPassword.Visibility = Visibility.Collapsed;
                _txtTaskPassword.Clear();
            };

            toggleStack.Children.Add(row2);
            Grid.SetColumn(toggleStack, 0);
            footerGrid.Children.Add(toggleStack);

            // Sağ Taraf: Modern Büyük Durum Değiştirici Gösteren Başlat/İptal Düğmesi
            _btnMainAction = new Button
            {
                Content = "⏰   Görevi Başlat",
                Height = 40,
                Width = 165,
                FontSize = 13,
                FontWeight = FontWeights.Bold,
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                Background = new SolidColorBrush(ModernTheme.Success),
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand
            };
            // The same button starts a task or cancels the running one; HandleMainActionClick
            // decides which by checking _isRunning.
            _btnMainAction.Click += (s, e) => HandleMainActionClick();

            Grid.SetColumn(_btnMainAction, 1);
            footerGrid.Children.Add(_btnMainAction);

            footerBorder.Child = footerGrid;
            Grid.SetRow(footerBorder, 3);
            return footerBorder;
        }

        // Marka Logosu Elementi
        private UIElement CreateBrandingElement()
        {
            // Builds a centered container with a transparent background, which makes the whole box
            // hit-testable and not only the image pixels. When the logo asset loads, it becomes a
            // clickable image; otherwise the empty container is returned.
            var brandingContainer = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Cursor = Cursors.Hand,
                Margin = new Thickness(0),
                ToolTip = "Demo Yazılım - vendor.example web sitesini ziyaret et",
                Background = Brushes.Transparent
            };

            try
            {
                // Hazır PNG logoyu AppAssets'ten alır
                BitmapSource brandLogo = AppAssets.GetBrinoRoLogo();
                if (brandLogo != null)
                {
                    Image logoImage = new Image
                    {
                        Source = brandLogo,
                        Height = 66,
                        Stretch = Stretch.Uniform,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        SnapsToDevicePixels = true,
                        UseLayoutRounding = true,
                        Opacity = 0.95
                    };
                    RenderOptions.SetBitmapScalingMode(logoImage, BitmapScalingMode.HighQuality);

                    // Üzerine gelince keskinleştir
                    brandingContainer.MouseEnter += (s, e) => logoImage.Opacity = 1.0;
                    brandingContainer.MouseLeave += (s, e) => logoImage.Opacity = 0.9;
                    // Any exception from starting the browser through the shell is swallowed.
                    brandingContainer.MouseLeftButtonDown += (s, e) => {
                        try { Process.Start(new ProcessStartInfo("https://www.vendor.example") { UseShellExecute = true }); } catch { }
                    };

                    brandingContainer.Child = logoImage;
                    return brandingContainer;
                }
            }
            catch { }

            return brandingContainer;
        }

        // Modern TextBox Inputs
        private TextBox CreateStyledNumberInput(string initialText, double width)
        {
            // Creates a centered numeric text box; input filtering and focus styling are attached
            // as event handlers.
            var txt = new TextBox
            {
                Text = initialText,
                Width = width,
                Height = 34,
                FontSize = 14,
                FontWeight = FontWeights.Bold,
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Background = new SolidColorBrush(ModernTheme.BgInput),
                Foreground = new SolidColorBrush(ModernTheme.TextWhite),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1)
            };
            // Each typed chunk must parse as an int on its own. Digits pass, while letters, spaces
            // and a lone minus sign are blocked.
            txt.PreviewTextInput += (s, e) =>
            {
                e.Handled = !int.TryParse(e.Text, out _);
            };
            txt.GotFocus += (s, e) =>
            {
                txt.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                txt.SelectAll();
            };
            txt.LostFocus += (s, e) =>
            {
                txt.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                // A box left empty or blank reverts to 0 when focus leaves, so afterwards it reads
                // as zero rather than empty.
                if (string.IsNullOrWhiteSpace(txt.Text)) txt.Text = "0";
            };
            return txt;
        }

        // Countdown Quick Presets
        private Border CreateQuickChip(string label, int hours, int minutes)
        {
            // Builds a pill-shaped preset that lights up on hover and, on click, writes its hours
            // and minutes into the countdown spinners. The null checks cover clicks before those
            // spinners exist.
            var chip = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgInput),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(14),
                Padding = new Thickness(11, 4.5, 11, 4.5),
                Margin = new Thickness(3, 0, 3, 3),
                Cursor = Cursors.Hand
            };
            var txt = new TextBlock
            {
                Text = label,
                FontSize = 11.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary)
            };
            chip.Child = txt;

            chip.MouseEnter += (s, e) =>
            {
                chip.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                chip.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                txt.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            chip.MouseLeave += (s, e) =>
            {
                chip.Background = new SolidColorBrush(ModernTheme.BgInput);
                chip.BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle);
                txt.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            };
            chip.MouseLeftButtonDown += (s, e) =>
            {
                if (_spinCountdownHours != null) _spinCountdownHours.Value = hours;
                if (_spinCountdownMinutes != null) _spinCountdownMinutes.Value = minutes;
            };
            return chip;
        }

        // Title Bar Ghost Buttons
        private Button CreateTitleBarButton(string icon, double size, bool isClose, Action onClick)
        {
            // Builds a flat square title bar button. The close variant turns red on hover; the
            // others use the card hover color.
            var btn = new Button
            {
                Content = icon,
                Width = size,
                Height = size,
                Margin = new Thickness(3, 0, 0, 0),
                FontSize = 11,
                Foreground = new SolidColorBrush(ModernTheme.TextSecondary),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Cursor = Cursors.Hand
            };
            btn.MouseEnter += (s, e) =>
            {
                btn.Background = new SolidColorBrush(isClose ? ModernTheme.Danger : ModernTheme.BgCardHover);
                btn.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            btn.MouseLeave += (s, e) =>
            {
                btn.Background = Brushes.Transparent;
                btn.Foreground = new SolidColorBrush(ModernTheme.TextSecondary);
            };
            // Click runs the supplied action directly, so each caller decides what the button
            // does.
            btn.Click += (s, e) => onClick();
            return btn;
        }



        private void SetupHamburgerMenu(Button btnMenu)
        {
            // Creates the menu border and popup once. StaysOpen is true, so WPF does not close the
            // popup on outside clicks; the PreviewMouseDown handler below does that instead.
            _mainMenuItemsPanel = new StackPanel();
            _mainMenuBorder = new Border
            {
                Background = new SolidColorBrush(ModernTheme.BgCard),
                BorderBrush = new SolidColorBrush(ModernTheme.BorderSubtle),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(4),
                MinWidth = 210,
                Effect = new DropShadowEffect
                {
                    Color = Colors.Black,
                    Direction = 270,
                    ShadowDepth = 5,
                    Opacity = 0.7,
                    BlurRadius = 14
                },
                Child = _mainMenuItemsPanel
            };

            // The popup opens below the menu button, shifted 180 pixels left so it extends
            // leftward from the button, which sits at the right end of the title bar.
            _mainMenuPopup = new Popup
            {
                PlacementTarget = btnMenu,
                Placement = PlacementMode.Bottom,
                HorizontalOffset = -180,
                VerticalOffset = 4,
                AllowsTransparency = true,
                StaysOpen = true,
                Child = _mainMenuBorder
            };

            // Hit-tests each press against the button and the popup body using positions relative
            // to each. A point is inside when x lies between 0 and ActualWidth and y between 0 and
            // ActualHeight. Presses on the button are left to OpenHamburgerMenu, which toggles the
            // popup.
            this.PreviewMouseDown += (s, e) =>
            {
                if (_mainMenuPopup != null && _mainMenuPopup.IsOpen)
                {
                    var posBtn = e.GetPosition(btnMenu);
                    bool clickedIsBtn = posBtn.X >= 0 && posBtn.X <= btnMenu.ActualWidth && posBtn.Y >= 0 && posBtn.Y <= btnMenu.ActualHeight;

                    var posPopup = e.GetPosition(_mainMenuBorder);
                    bool clickedIsPopup = posPopup.X >= 0 && posPopup.X <= _mainMenuBorder.ActualWidth && posPopup.Y >= 0 && posPopup.Y <= _mainMenuBorder.ActualHeight;

                    if (!clickedIsBtn && !clickedIsPopup)
                    {
                        _mainMenuPopup.IsOpen = false;
                    }
                }
            };
        }

        /// <summary>
        /// Toggles the popup: an open popup is closed; otherwise the items are rebuilt and the
        /// popup opened. Rebuilding on every open lets the language and startup check marks reflect
        /// the current state.
        /// </summary>
        private void OpenHamburgerMenu()
        {
            if (_mainMenuPopup == null) return;
            if (_mainMenuPopup.IsOpen)
            {
                _mainMenuPopup.IsOpen = false;
                return;
            }

            // Old items are discarded first, so repeated openings do not stack duplicates.
            _mainMenuItemsPanel.Children.Clear();

            _mainMenuItemsPanel.Children.Add(CreatePopupMenuItem("🌐", LanguageService.MenuHomePage, "", () => OpenWebsite("https://www.vendor.example/autoshutdown/")));
            _mainMenuItemsPanel.Children.Add(CreatePopupMenuSeparator());

            // Alt Menü: Dil Seçenekleri
            var subLangPanel = new StackPanel { Visibility = Visibility.Collapsed, Margin = new Thickness(14, 2, 4, 4) };
            // Each language item sets the language and re-applies texts. The mark column shows a
            // check only for the language that is active when the menu opens.
            subLangPanel.Children.Add(CreatePopupMenuItem(LanguageService.IsTurkish ? "✓" : "  ", "🇹🇷  Türkçe", "", () => { LanguageService.CurrentLanguage = AppLanguage.Turkish; ApplyLanguage(); }));
            subLangPanel.Children.Add(CreatePopupMenuItem(LanguageService.IsEnglish ? "✓" : "  ", "🇬🇧  English", "", () => { LanguageService.CurrentLanguage = AppLanguage.English; ApplyLanguage(); }));

            var langExpander = CreateExpandablePopupMenuItem("🌍", LanguageService.MenuLanguage, subLangPanel);
            _mainMenuItemsPanel.Children.Add(langExpander);
            _mainMenuItemsPanel.Children.Add(subLangPanel);

            _mainMenuItemsPanel.Children.Add(CreatePopupMenuSeparator());
            _mainMenuItemsPanel.Children.Add(CreatePopupMenuItem("🔄", LanguageService.MenuCheckUpdates, "", () => {
                string msg = LanguageService.IsTurkish ? "HC Auto Shutdown v3.0 Pro en son sürümdür, güncel durumda!" : "HC Auto Shutdown v3.0 Pro is up to date!";
                string title = LanguageService.IsTurkish ? "Güncelleme" : "Update";
                ShowTrayNotification(msg, WinForms.ToolTipIcon.Info);
                System.Windows.MessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Information);
            }));
            
            // The startup item shows a check when start-up is enabled; clicking it runs the same
            // toggle as the tray menu.
            bool isStartup = StartupService.IsRunOnStartupEnabled();
            _mainMenuItemsPanel.Children.Add(CreatePopupMenuItem(isStartup ? "✓" : "⚙️", LanguageService.MenuStartup, "", () => ToggleRunOnStartup()));
            
            _mainMenuItemsPanel.Children.Add(CreatePopupMenuSeparator());
            _mainMenuItemsPanel.Children.Add(CreatePopupMenuItem("ℹ️", LanguageService.MenuAbout, "", () => {
                // Opened as a modal dialog owned by this window, so the About window stays above
                // it until closed.
                var aboutWin = new AboutWindow { Owner = this };
                aboutWin.ShowDialog();
            }));

            _mainMenuPopup.IsOpen = true;
        }

        /// <summary>
        /// Builds a menu row that expands or collapses a submenu panel placed right after it,
        /// rather than running an action; the popup stays open while it toggles.
        /// </summary>
        private UIElement CreateExpandablePopupMenuItem(string icon, string text, StackPanel subPanel)
        {
            var itemBorder = new Border
            {
                Padding = new Thickness(10, 7, 10, 7),
                CornerRadius = new CornerRadius(6),
                Background = Brushes.Transparent,
                Cursor = Cursors.Hand
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var iconTb = new TextBlock { Text = icon, FontSize = 13, Foreground = new SolidColorBrush(ModernTheme.BorderActive), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            Grid.SetColumn(iconTb, 0); grid.Children.Add(iconTb);

            var titleTb = new TextBlock { Text = text, FontSize = 13, FontWeight = FontWeights.Normal, FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"), Foreground = new SolidColorBrush(ModernTheme.TextPrimary), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
            Grid.SetColumn(titleTb, 1); grid.Children.Add(titleTb);

            // The arrow starts from the panel's current visibility. OpenHamburgerMenu passes a
            // freshly collapsed panel, so the arrow starts as the right-pointing one.
            var arrowTb = new TextBlock { Text = subPanel.Visibility == Visibility.Visible ? "▾" : "▸", FontSize = 12, Foreground = new SolidColorBrush(ModernTheme.TextMuted), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(arrowTb, 2); grid.Children.Add(arrowTb);

            itemBorder.Child = grid;

            // Flips the submenu and keeps the arrow glyph and color in step: downward and
            // accent-colored when expanded, right-pointing and muted when collapsed.
            Action toggle = () => {
                bool expanded = subPanel.Visibility != Visibility.Visible;
                subPanel.Visibility = expanded ? Visibility.Visible : Visibility.Collapsed;
                arrowTb.Text = expanded ? "▾" : "▸";
                arrowTb.Foreground = new SolidColorBrush(expanded ? ModernTheme.BorderActive : ModernTheme.TextMuted);
            };

            itemBorder.MouseEnter += (s, e) => { itemBorder.Background = new SolidColorBrush(ModernTheme.BgCardHover); titleTb.Foreground = new SolidColorBrush(ModernTheme.TextWhite); };
            // While the submenu is open, the row keeps its hover color after the pointer leaves,
            // which marks it as expanded.
            itemBorder.MouseLeave += (s, e) => {
                if (subPanel.Visibility != Visibility.Visible)
                {
                    itemBorder.Background = Brushes.Transparent;
                    titleTb.Foreground = new SolidColorBrush(ModernTheme.TextPrimary);
                }
            };
            // Handled stops the press from bubbling further. Unlike CreatePopupMenuItem, this row
            // does not close the popup.
            itemBorder.MouseLeftButtonDown += (s, e) => {
                e.Handled = true;
                toggle();
            };
            return itemBorder;
        }

        /// <summary>
        /// Builds a clickable menu row with an icon column, a title and an optional right-aligned
        /// shortcut text; an empty shortcut adds no third element.
        /// </summary>
        private UIElement CreatePopupMenuItem(string icon, string text, string shortcut, Action action)
        {
            var itemBorder = new Border
            {
                Padding = new Thickness(10, 7, 10, 7),
                CornerRadius = new CornerRadius(6),
                Background = Brushes.Transparent,
                Cursor = Cursors.Hand
            };
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // A check-mark icon is drawn in the success color and any other icon in the accent
            // color.
            var iconTb = new TextBlock { Text = icon, FontSize = 13, Foreground = new SolidColorBrush(icon == "✓" ? ModernTheme.SuccessHover : ModernTheme.BorderActive), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
            Grid.SetColumn(iconTb, 0);
            grid.Children.Add(iconTb);

            var titleTb = new TextBlock { Text = text, FontSize = 13, FontWeight = FontWeights.Normal, FontFamily = new FontFamily("Segoe UI, Arial, sans-serif"), Foreground = new SolidColorBrush(ModernTheme.TextPrimary), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
            Grid.SetColumn(titleTb, 1);
            grid.Children.Add(titleTb);

            if (!string.IsNullOrEmpty(shortcut))
            {
                var scTb = new TextBlock { Text = shortcut, FontSize = 11, Foreground = new SolidColorBrush(ModernTheme.TextMuted), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(16, 0, 0, 0) };
                Grid.SetColumn(scTb, 2);
                grid.Children.Add(scTb);
            }

            itemBorder.Child = grid;

            itemBorder.MouseEnter += (s, e) =>
            {
                itemBorder.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                titleTb.Foreground = new SolidColorBrush(ModernTheme.TextWhite);
            };
            itemBorder.MouseLeave += (s, e) =>
            {
                itemBorder.Background = Brushes.Transparent;
                titleTb.Foreground = new SolidColorBrush(ModernTheme.TextPrimary);
            };
            // The popup is closed before the action runs, so actions that open dialogs, such as
            // About, do not appear over an open menu.
            itemBorder.MouseLeftButtonDown += (s, e) =>
            {
                e.Handled = true;
                if (_mainMenuPopup != null) _mainMenuPopup.IsOpen = false;
                if (action != null) action();
            };
            return itemBorder;
        }

        /// <summary>
        /// A one-pixel line with side and vertical margins, placed between menu groups.
        /// </summary>
        private static UIElement CreatePopupMenuSeparator()
        {
            return new Border
            {
                Height = 1,
                Background = new SolidColorBrush(ModernTheme.BorderSubtle),
                Margin = new Thickness(6, 4, 6, 4)
            };
        }

        /// <summary>
        /// Opens the URL through the shell, which hands it to the default browser. Any failure is
        /// swallowed and nothing is reported.
        /// </summary>
        private static void OpenWebsite(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url)
                {
                    UseShellExecute = true
                });
            }
            catch { }
        }


        /// <summary>
        /// Entry point for code outside this window. It asks for the task password only when a
        /// running task has one, then cancels; a wrong or dismissed password leaves the task
        /// running.
        /// </summary>
        public void CancelShutdownTaskExternal()
        {
            if (_isRunning && !string.IsNullOrEmpty(_activeTaskPassword))
            {
                if (!PasswordPromptDialog.Verify(this, _activeTaskPassword))
                {
                    return;
                }
            }
            CancelShutdownTask();
        }

        /// <summary>
        /// Forwards to SelectMode only for indexes that have a panel; SelectMode still refuses
        /// while a task runs.
        /// </summary>
        public void SelectModeExternal(int mode)
        {
            if (mode >= 0 && mode < _modePanels.Length)
            {
                SelectMode(mode);
            }
        }

        /// <summary>
        /// Flips the start-up setting, then reads it back, so the checkbox and the message show the
        /// state actually stored even if the write did not take effect.
        /// </summary>
        public void ToggleRunOnStartup()
        {
            bool isEnabled = StartupService.IsRunOnStartupEnabled();
            StartupService.SetRunOnStartup(!isEnabled);
            bool newState = StartupService.IsRunOnStartupEnabled();
            if (_chkRunOnStartup != null)
            {
                _chkRunOnStartup.IsChecked = newState;
            }
            ShowTrayNotification(newState ? "Windows ile birlikte otomatik başlama AÇILDI." : "Windows ile birlikte otomatik başlama KAPATILDI.", WinForms.ToolTipIcon.Info);
        }

        /// <summary>
        /// Recreates the widget if ExitApplication or OnClosed has set the field to null, then
        /// shows or hides it according to its current visibility.
        /// </summary>
        public void ToggleFloatingWidget()
        {
            if (_floatingWidget == null) _floatingWidget = new FloatingClockWidget(this);
            if (_floatingWidget.IsVisible)
            {
                _floatingWidget.Hide();
            }
            else
            {
                _floatingWidget.Show();
            }
        }

        /// <summary>
        /// Forwards to the widget's own target-time toggle; nothing happens when no widget exists.
        /// </summary>
        public void ToggleWidgetTargetTime()
        {
            if (_floatingWidget != null)
            {
                _floatingWidget.ToggleTargetVisibility();
            }
        }

        /// <summary>
        /// While running, cancelling needs the password (if one is set) and then a confirmation;
        /// refusing either leaves the task running. While idle, the click starts a task.
        /// </summary>
        private void HandleMainActionClick()
        {
            if (_isRunning)
            {
                // Eğer parola koruması aktifse iptal penceresini kapatmadan veya işlemi durdurmadan önce parola sorulur
                if (!string.IsNullOrEmpty(_activeTaskPassword))
                {
                    if (!PasswordPromptDialog.Verify(this, _activeTaskPassword))
                    {
                        return; // Şifre doğrulanmadı, iptal işlemi durduruldu
                    }
                }

                // Confirmation comes after the password check, so a wrong password never reaches
                // this dialog.
                bool confirm = ConfirmDialog.Show(this, "Onayla", "Mevcut görevi iptal etmek istediğinizden emin misiniz?");
                if (confirm)
                {
                    CancelShutdownTask();
                }
            }
            else
            {
                StartShutdownTask();
            }
        }

        /// <summary>
        /// Reads the chosen mode's inputs, sets the target fields and switches the UI to running.
        /// Each validation failure shows a message and returns before _isRunning is set, so the
        /// window stays idle. Exceptions thrown while reading inputs are caught and shown instead.
        /// </summary>
        private void StartShutdownTask()
        {
            try
            {
                // Cleared first so a new task can warn again even if the previous one had already
                // warned.
                _warningShown = false;

                // Check if task protection password is enabled
                if (_chkProtectPassword != null && _chkProtectPassword.IsChecked == true)
                {
                    // A checked box with an empty or whitespace-only password stops the start.
                    // Otherwise the text becomes the task's password until cancel or trigger
                    // clears it.
                    string pwd = _txtTaskPassword != null ? _txtTaskPassword.Password : "";
                    if (string.IsNullOrWhiteSpace(pwd))
                    {
                        System.Windows.MessageBox.Show("Lütfen görevinizi korumak için bir şifre girin veya parola kutusunun işaretini kaldırın.", "Parola Gerekli", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }
                    _activeTaskPassword = pwd;
                }
                else
                {
                    _activeTaskPassword = "";
                }

                // Mode 0 combines the picker's date with the spinner's time. Modes 3 and 4 set no
                // target here, because OnClockTick measures idle time or watches the process
                // instead.
                if (_currentMode == 0) // Exact
                {
                    DateTime selectedDate = _datePickerExact != null ? _datePickerExact.SelectedDate : DateTime.Today;
                    TimeSpan selectedTime = _timeSpinnerExact != null ? _timeSpinnerExact.Time : new TimeSpan(12, 0, 0);
                    DateTime exact = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, selectedTime.Hours, selectedTime.Minutes, selectedTime.Seconds);
                    // A time already in the past is moved forward by one day, and only when the
                    // chosen date is today or earlier. Example: at 22:00 with today and 21:00
                    // chosen, the target becomes 21:00 tomorrow and _totalDuration is 23 hours.
                    if (exact <= DateTime.Now && selectedDate <= DateTime.Today) exact = exact.AddDays(1);

                    _targetTime = exact;
                    _totalDuration = _targetTime - DateTime.Now;
                }
                else if (_currentMode == 1) // Countdown
                {
                    // Example: 1 hour and 30 minutes gives a 90-minute duration and a target 90
                    // minutes from now; 0 hours and 0 minutes is rejected.
                    int h = _spinCountdownHours != null ? _spinCountdownHours.Value : 0;
                    int m = _spinCountdownMinutes != null ? _spinCountdownMinutes.Value : 30;
                    if (h == 0 && m == 0)
                    {
                        System.Windows.MessageBox.Show("Lütfen en az 1 dakika süre belirleyin.", "Uyarı", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }
                    _totalDuration = new TimeSpan(h, m, 0);
                    _targetTime = DateTime.Now.Add(_totalDuration);
                }
                else if (_currentMode == 2) // Daily
                {
                    TimeSpan t = _timeSpinnerDaily != null ? _timeSpinnerDaily.Time : new TimeSpan(23, 30, 0);
                    DateTime now = DateTime.Now;
                    DateTime nextRun = new DateTime(now.Year, now.Month, now.Day, t.Hours, t.Minutes, t.Seconds);
                    // Example: at 23:45 with 23:30 chosen, today's 23:30 has already passed, so
                    // the first run is 23:30 tomorrow, 23 hours 45 minutes away.
                    if (nextRun <= now) nextRun = nextRun.AddDays(1);

                    _targetTime = nextRun;
                    _totalDuration = _targetTime - now;
                }
                else if (_currentMode == 3) // Idle
                {
                    int h = _spinIdleHours != null ? _spinIdleHours.Value : 0;
                    int m = _spinIdleMinutes != null ? _spinIdleMinutes.Value : 15;
                    // Example: 1 hour and 15 minutes gives 75 minutes of required inactivity.
                    int totalMinutes = (h * 60) + m;
                    if (totalMinutes <= 0)
                    {
                        System.Windows.MessageBox.Show("Lütfen geçerli bir süre belirleyin.", "Uyarı", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }
                    // Only the status text is set here; OnClockTick recomputes the idle target
                    // from the spinners on every tick.
                    _lblStatusDesc.Text = string.Format("{0} dk boşta kalma bekleniyor...", totalMinutes);
                }
                else if (_currentMode == 4) // Program Watcher
                {
                    var selectedProc = _processSelector != null ? _processSelector.SelectedItem : null;
                    if (selectedProc == null)
                    {
                        System.Windows.MessageBox.Show("Lütfen izlenecek bir program seçin.", "Uyarı", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return;
                    }
                    // Both the id and the name are kept; OnClockTick passes both to
                    // ProcessWatcherService to decide whether the program is still running.
                    _selectedProcessId = selectedProc.Id;
                    _selectedProcessName = selectedProc.Name;
                    _lblStatusDesc.Text = string.Format("'{0}' uygulaması izleniyor...", _selectedProcessName);
                }

                // From here on the task is live, and the next timer tick acts on it.
                _isRunning = true;
                
                UpdateControlsRunningState(true);
                // The password controls lock with the task, so the stored password cannot change
                // while it runs.
                if (_chkProtectPassword != null) _chkProtectPassword.IsEnabled = false;
                if (_txtTaskPassword != null) _txtTaskPassword.IsEnabled = false;
                
                _btnMainAction.Content = LanguageService.BtnCancelTask;
                _btnMainAction.Background = new SolidColorBrush(ModernTheme.BgCardHover);
                _btnMainAction.BorderBrush = new SolidColorBrush(ModernTheme.BorderActive);
                _btnMainAction.BorderThickness = new Thickness(1.5);
                _btnMainAction.Foreground = new SolidColorBrush(ModernTheme.TextWhite);

                _lblStatusBadge.Text = LanguageService.StatusRunning;
                _lblStatusBadge.Foreground = new SolidColorBrush(ModernTheme.SuccessHover);
                // Rebuilt after _isRunning is set, so the sentence names the target instead of
                // using the idle wording.
                UpdateHeroSentence();

                ShowTrayNotification(LanguageService.NotificationStarted, WinForms.ToolTipIcon.Info);
            }
            catch (Exception ex)
            {
                // Exceptions thrown before _isRunning is set leave the window idle; the message
                // shows the exception text behind a localized prefix.
                System.Windows.MessageBox.Show((LanguageService.IsTurkish ? "Giriş değerlerini kontrol edin: " : "Check input values: ") + ex.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns the window to idle: unlocks the controls, clears the password, and resets the
        /// button, badge, timer and progress bar. It also closes an open warning window and asks
        /// PowerService to abort a pending Windows shutdown. Callers do their own password checks
        /// first.
        /// </summary>
        private void CancelShutdownTask()
        {
            _isRunning = false;
            // A closed program's wait runs as a countdown; the program tab is still the one shown,
            // so its mode comes back before the controls are unlocked.
            if (_modePanels[4].Visibility == Visibility.Visible) _currentMode = 4;
            
            // Runs after the mode has been restored, so the program tab rather than the countdown
            // tab is treated as current when the controls unlock.
            UpdateControlsRunningState(false);
            _activeTaskPassword = "";
            if (_chkProtectPassword != null) _chkProtectPassword.IsEnabled = true;
            if (_txtTaskPassword != null) _txtTaskPassword.IsEnabled = true;
            
            _btnMainAction.Content = LanguageService.BtnStartTask;
            _btnMainAction.Background = new SolidColorBrush(ModernTheme.Success);
            _btnMainAction.BorderThickness = new Thickness(0);
            _btnMainAction.Foreground = new SolidColorBrush(ModernTheme.TextWhite);

            _lblStatusBadge.Text = LanguageService.StatusCancelled;
            _lblStatusBadge.Foreground = new SolidColorBrush(ModernTheme.Danger);
            _lblStatusDesc.Text = LanguageService.T("Zamanlanmış görev durduruldu.", "Scheduled task stopped.");
            _lblDigitalTimer.Text = "00:00:00";
            _progressBar.Value = 0;

            // Only a visible warning window is closed. The field is cleared so that
            // ShowWarningWindow creates a fresh one next time.
            if (_warningWindow != null && _warningWindow.IsVisible)
            {
                _warningWindow.Close();
                _warningWindow = null;
            }

            // Called on every cancel, whatever the selected action.
            PowerService.AbortWindowsShutdown();
            UpdateHeroSentence();

            ShowTrayNotification(LanguageService.NotificationCancelled, WinForms.ToolTipIcon.Warning);
        }

        /// <summary>
        /// Runs once a second on the UI thread. It always refreshes the banner clock; then, only
        /// while a task runs, it branches on _currentMode. The time-based modes count down to
        /// _targetTime, idle mode compares system idle time with the target, and program mode polls
        /// the watched process.
        /// </summary>
        private void OnClockTick(object sender, EventArgs e)
        {
            if (_lblLiveClock != null)
            {
                _lblLiveClock.Text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
            }

            if (!_isRunning) return;

            // Read on every tick, although the dropdown is locked while a task runs.
            int warningSeconds = GetWarningLeadSeconds();

            // Oturum modu: Belirli Zaman, Geri Sayım veya Günlük
            if (_currentMode == 0 || _currentMode == 1 || _currentMode == 2)
            {
                // Remaining time is recomputed from the clock on each tick, so missed or late
                // ticks do not move the target.
                TimeSpan remaining = _targetTime - DateTime.Now;
                if (remaining.TotalSeconds <= 0)
                {
                    // Daily mode re-arms itself. It runs the power action without TriggerAction,
                    // so the task keeps its locked controls, Cancel button and password, and the
                    // target moves one day ahead. For example, 23:30 today becomes 23:30 tomorrow.
                    if (_currentMode == 2)
                    {
                        PowerService.Execute(_selectedAction, true);
                        _targetTime = _targetTime.AddDays(1);
                        _warningShown = false;
                        return;
                    }
                    else
                    {
                        TriggerAction();
                        return;
                    }
                }

                // Hours come from TotalHours, so durations over a day keep counting up: 26 h 5 min
                // 3 s shows as 26:05:03.
                _lblDigitalTimer.Text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                    (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds);

                if (_totalDuration.TotalSeconds > 0)
                {
                    // Progress is the elapsed share of the total. Example: a 30-minute task (1800
                    // s) with 450 s left gives 100 − 25 = 75. The clamp keeps the value within 0
                    // to 100 when the remaining time exceeds the total, as after a daily repeat,
                    // and the check above avoids dividing by zero.
                    double progress = 100.0 - ((remaining.TotalSeconds / _totalDuration.TotalSeconds) * 100.0);
                    _progressBar.Value = Math.Max(0, Math.Min(100, progress));
                }

                // Example: a target of 23:30:00 with 1 h 42 min left reads "Hedef: 23:30:00 •
                // Kalan: 1 sa 42 dk".
                _lblStatusDesc.Text = string.Format("Hedef: {0:HH:mm:ss} • Kalan: {1} sa {2} dk",
                    _targetTime,
                    (int)remaining.TotalHours,
                    remaining.Minutes);

                UpdateHeroSentence();

                // Uyarıyı göster
                if (_chkEnableWarning.IsChecked == true && warningSeconds > 0 && remaining.TotalSeconds <= warningSeconds && !_warningShown)
                {
                    // The flag is set before the window opens, so the next tick, which still meets
                    // the condition, does not open a second one.
                    _warningShown = true;
                    ShowWarningWindow((int)remaining.TotalSeconds);
                }
            }
            // Boşta Kalma (Idle) Modu
            else if (_currentMode == 3)
            {
                // Idle time comes from IdleTimeService on every tick; the target is re-read from
                // the spinners, which are locked while running.
                TimeSpan idle = IdleTimeService.GetIdleTime();
                int hTarget = _spinIdleHours != null ? _spinIdleHours.Value : 0;
                int mTarget = _spinIdleMinutes != null ? _spinIdleMinutes.Value : 15;
                int totalTargetMinutes = (hTarget * 60) + mTarget;
                TimeSpan targetIdle = TimeSpan.FromMinutes(totalTargetMinutes);

                // Example: a 15-minute target with 12 min 30 s of inactivity leaves 2 min 30 s;
                // once inactivity reaches 15 minutes, the branch below fires.
                TimeSpan remainingIdle = targetIdle - idle;
                if (remainingIdle.TotalSeconds <= 0)
                {
                    // The idle time stays above the target until the user is back, so a recurring
                    // task fires once per idle spell and waits for input before it can fire again.
                    if (_idleActionDone) return;
                    // Tekrarlayan modda izleme devam eder (Recurring support). As in daily mode the
                    // action runs without TriggerAction, so the task stays locked and protected.
                    if (_chkIdleRecurring != null && _chkIdleRecurring.IsChecked == true)
                    {
                        PowerService.Execute(_selectedAction, true);
                        _warningShown = false;
                        _idleActionDone = true;
                    }
                    else
                    {
                        TriggerAction();
                    }
                    return;
                }
                // Any tick below the target means the user has been active again, which re-arms a
                // recurring idle task.
                _idleActionDone = false;

                // Shows the remaining inactivity as minutes and seconds, so 75 min 10 s reads
                // 75:10.
                _lblDigitalTimer.Text = string.Format("{0:D2}:{1:D2}", (int)remainingIdle.TotalMinutes, remainingIdle.Seconds);
                _lblStatusDesc.Text = string.Format("Hareketsizlik: {0} dk {1} sn", (int)idle.TotalMinutes, idle.Seconds);
                
                UpdateHeroSentence();

                if (_chkEnableWarning.IsChecked == true && warningSeconds > 0 && remainingIdle.TotalSeconds <= warningSeconds && !_warningShown)
                {
                    _warningShown = true;
                    ShowWarningWindow((int)remainingIdle.TotalSeconds);
                }
            }
            // Program İzleme Modu
            else if (_currentMode == 4)
            {
                // Polled on every tick, using both the stored name and the stored id.
                bool running = ProcessWatcherService.IsProcessRunning(_selectedProcessName, _selectedProcessId);
                if (!running)
                {
                    // Süreç kapandığında işlemi gerçekleştir veya bekleme süresi kadar sayaç başlat
                    int waitMins = _spinProcessWaitMinutes != null ? _spinProcessWaitMinutes.Value : 1;
                    // A wait of zero triggers at once; any other value turns the rest of the task
                    // into a countdown.
                    if (waitMins > 0)
                    {
                        // Geri sayıma dönüştür
                        _currentMode = 1;
                        // Example: with a 2-minute wait, the target becomes now plus 2 minutes,
                        // and from the next tick the countdown branch above runs. That countdown
                        // is already inside the default 5-minute warning lead, so the warning
                        // window opens right away when warnings are on.
                        _totalDuration = TimeSpan.FromMinutes(waitMins);
                        _targetTime = DateTime.Now.Add(_totalDuration);
                        _lblStatusDesc.Text = string.Format("'{0}' kapandı. {1} dk sonra uygulanacak.", _selectedProcessName, waitMins);
                    }
                    else
                    {
                        // With no wait, the action runs on the same tick that found the program
                        // closed.
                        TriggerAction();
                    }
                }
                else
                {
                    // The hero sentence is rebuilt here because it names the watched program.
                    _lblDigitalTimer.Text = "İZLENİYOR";
                    _lblStatusDesc.Text = string.Format("'{0}' çalışıyor", _selectedProcessName);
                    UpdateHeroSentence();
                }
            }
        }

        /// <summary>
        /// Rebuilds the banner sentence from colored runs. Turkish puts the condition first and the
        /// action verb last; English puts the action right after "Your computer will". While idle,
        /// only a generic sentence about the scheduled time is shown.
        /// </summary>
        private void UpdateHeroSentence()
        {
            if (_lblHeroSentence == null) return;

            // The runs are cleared first, since this is called on every tick and on each setting
            // change.
            _lblHeroSentence.Inlines.Clear();

            var greenBrush = new SolidColorBrush(ModernTheme.SuccessHover);
            var redBrush = new SolidColorBrush(Color.FromRgb(255, 90, 80));
            var wBrush = new SolidColorBrush(ModernTheme.TextWhite);

            if (_isRunning)
            {
                if (LanguageService.IsTurkish)
                {
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("Bilgisayarınız ") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                    
                    if (_currentMode == 3) // Idle
                    {
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("boşta kaldığında ") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                    }
                    else if (_currentMode == 4) // Program
                    {
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run($"'{_selectedProcessName}' ") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("kapandığında ") { FontWeight = FontWeights.Normal, Foreground = wBrush });
                    }
                    else
                    {
                        // Turkish shows the time before the date (HH:mm:ss dd.MM.yyyy), while the
                        // English branch below shows the date before the time.
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run($"{_targetTime:HH:mm:ss dd.MM.yyyy} ") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("tarihinde ") { FontWeight = FontWeights.Normal, Foreground = wBrush });
                    }

                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(GetActionFutureName()) { FontWeight = FontWeights.Bold, Foreground = redBrush });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(".") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                }
                else
                {
                    // English
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("Your computer will ") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(GetActionFutureName() + " ") { FontWeight = FontWeights.Bold, Foreground = redBrush });
                    
                    if (_currentMode == 3) // Idle
                    {
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("when idle") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                    }
                    else if (_currentMode == 4) // Program
                    {
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("when ") { Foreground = wBrush });
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run($"'{_selectedProcessName}' ") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("closes") { Foreground = wBrush });
                    }
                    else
                    {
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("on ") { Foreground = wBrush });
                        _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run($"{_targetTime:dd.MM.yyyy HH:mm:ss}") { FontWeight = FontWeights.Bold, Foreground = greenBrush });
                    }

                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(".") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                }
            }
            else
            {
                if (LanguageService.IsTurkish)
                {
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("Bilgisayarınız planlanan zamanda ") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(GetActionFutureName()) { FontWeight = FontWeights.Bold, Foreground = redBrush });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(".") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                }
                else
                {
                    // English
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run("Your computer will ") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(GetActionFutureName()) { FontWeight = FontWeights.Bold, Foreground = redBrush });
                    _lblHeroSentence.Inlines.Add(new System.Windows.Documents.Run(" at the scheduled time.") { Foreground = new SolidColorBrush(ModernTheme.TextSecondary) });
                }
            }
        }

        /// <summary>
        /// Maps the dropdown index to seconds: 0 gives 60, 1 gives 300, 2 gives 600 and 3 gives
        /// 900. A missing dropdown or any other index falls back to 300.
        /// </summary>
        private int GetWarningLeadSeconds()
        {
            if (_cmbWarningLeadTime == null) return 300;
            switch (_cmbWarningLeadTime.SelectedIndex)
            {
                case 0: return 60;      // 1 Dakika
                case 1: return 300;     // 5 Dakika
                case 2: return 600;     // 10 Dakika
                case 3: return 900;     // 15 Dakika
                default: return 300;
            }
        }

        /// <summary>
        /// Ends a one-shot task: the window returns to idle first, then PowerService runs the
        /// selected action.
        /// </summary>
        private void TriggerAction()
        {
            _isRunning = false;
            // Brings the program mode back, as CancelShutdownTask does.
            if (_modePanels[4].Visibility == Visibility.Visible) _currentMode = 4;
            
            // Unlocking happens before the action, so if the session carries on, as after a screen
            // lock, the window is already ready for a new task.
            UpdateControlsRunningState(false);
            _activeTaskPassword = "";
            if (_chkProtectPassword != null) _chkProtectPassword.IsEnabled = true;
            if (_txtTaskPassword != null) _txtTaskPassword.IsEnabled = true;
            
            _btnMainAction.Content = LanguageService.BtnStartTask;
            _btnMainAction.Background = new SolidColorBrush(ModernTheme.Success);
            _btnMainAction.BorderThickness = new Thickness(0);

            _lblStatusBadge.Text = LanguageService.StatusCompleted;
            _lblDigitalTimer.Text = "00:00:00";

            // Windows Power Service Execution
            PowerService.Execute(_selectedAction, true);
        }

        /// <summary>
        /// Opens the warning countdown window unless one is already visible. It passes the seconds
        /// left, the action's display name, a cancel callback and a postpone callback.
        /// </summary>
        private void ShowWarningWindow(int seconds)
        {
            if (_warningWindow != null && _warningWindow.IsVisible) return;

            _warningWindow = new WarningWindow(seconds, GetActionName(), () => 
            {
                // Cancelled -> Parola koruması kontrolü
                if (!string.IsNullOrEmpty(_activeTaskPassword))
                {
                    // The warning window owns the password prompt, so the prompt appears over it;
                    // a failed check leaves both the task and the warning running.
                    if (!PasswordPromptDialog.Verify(_warningWindow, _activeTaskPassword))
                    {
                        return;
                    }
                }
                CancelShutdownTask();
            }, (postponeMinutes) => 
            {
                // Postponed
                _targetTime = DateTime.Now.AddMinutes(postponeMinutes);
                // Postponing restarts the count from now. Target and total are both set from the
                // chosen minutes, so the progress bar starts again at 0, and _warningShown is
                // cleared so a later warning can open.
                _totalDuration = TimeSpan.FromMinutes(postponeMinutes);
                _warningShown = false;
                _lblStatusDesc.Text = string.Format(LanguageService.IsTurkish ? "{0} dakika ertelendi." : "Postponed by {0} minutes.", postponeMinutes);
            });

            _warningWindow.Show();
        }

        /// <summary>
        /// Display name used by the warning window and the idle status text; the default branch
        /// covers values outside the six known actions.
        /// </summary>
        private string GetActionName()
        {
            switch (_selectedAction)
            {
                case PowerAction.Shutdown: return LanguageService.TaskShutdown;
                case PowerAction.Restart: return LanguageService.TaskRestart;
                case PowerAction.Sleep: return LanguageService.TaskSleep;
                case PowerAction.Hibernate: return LanguageService.TaskHibernate;
                case PowerAction.SignOut: return LanguageService.TaskSignOut;
                case PowerAction.Lock: return LanguageService.TaskLockScreen;
                default: return LanguageService.T("Güç İşlemi", "Power Action");
            }
        }

        /// <summary>
        /// Future-tense verb used in the hero sentence, localized by LanguageService.
        /// </summary>
        private string GetActionFutureName()
        {
            switch (_selectedAction)
            {
                case PowerAction.Shutdown: return LanguageService.ActionFutureShutdown;
                case PowerAction.Restart: return LanguageService.ActionFutureRestart;
                case PowerAction.Sleep: return LanguageService.ActionFutureSleep;
                case PowerAction.Hibernate: return LanguageService.ActionFutureHibernate;
                case PowerAction.SignOut: return LanguageService.ActionFutureSignOut;
                case PowerAction.Lock: return LanguageService.ActionFutureLockScreen;
                default: return LanguageService.T("Uygulanacak", "executed");
            }
        }

        /// <summary>
        /// Always refreshes the sentence, but rewrites the status description only while idle, so
        /// setting changes do not overwrite the countdown text that OnClockTick writes while
        /// running.
        /// </summary>
        private void UpdateStatusDisplay()
        {
            UpdateHeroSentence();
            if (!_isRunning)
            {
                _lblStatusDesc.Text = string.Format(LanguageService.StatusDescSelectedAction, GetActionName());
            }
        }

        /// <summary>
        /// Rewrites every stored label, tooltip and checkbox text in the current language, and
        /// rebuilds the warning dropdown while keeping its selected index.
        /// </summary>
        private void ApplyLanguage()
        {
            Title = LanguageService.AppTitle;

            // Sol Panel
            if (_lblLeftHeader != null) _lblLeftHeader.Text = LanguageService.SelectTaskHeader;
            if (_actionTitleTexts != null)
            {
                if (_actionTitleTexts[0] != null) _actionTitleTexts[0].Text = LanguageService.TaskShutdown;
                if (_actionTitleTexts[1] != null) _actionTitleTexts[1].Text = LanguageService.TaskRestart;
                if (_actionTitleTexts[2] != null) _actionTitleTexts[2].Text = LanguageService.TaskSleep;
                if (_actionTitleTexts[3] != null) _actionTitleTexts[3].Text = LanguageService.TaskHibernate;
                if (_actionTitleTexts[4] != null) _actionTitleTexts[4].Text = LanguageService.TaskSignOut;
                if (_actionTitleTexts[5] != null) _actionTitleTexts[5].Text = LanguageService.TaskLockScreen;
            }

            // Sağ Panel
            if (_lblRightHeader != null) _lblRightHeader.Text = LanguageService.TimingSettingsHeader;
            if (_modeTabTexts != null)
            {
                if (_modeTabTexts[0] != null) _modeTabTexts[0].Text = "🕒 " + LanguageService.TabExactTime;
                if (_modeTabTexts[1] != null) _modeTabTexts[1].Text = "⏳ " + LanguageService.TabCountdown;
                if (_modeTabTexts[2] != null) _modeTabTexts[2].Text = "🔁 " + LanguageService.TabDaily;
                if (_modeTabTexts[3] != null) _modeTabTexts[3].Text = "💤 " + LanguageService.TabIdle;
                if (_modeTabTexts[4] != null) _modeTabTexts[4].Text = "🎯 " + LanguageService.TabProgram;
            }
            if (_modeTabs != null)
            {
                if (_modeTabs.Length > 0 && _modeTabs[0] != null)
                    _modeTabs[0].ToolTip = LanguageService.TipExactTime;
                if (_modeTabs.Length > 1 && _modeTabs[1] != null)
                    _modeTabs[1].ToolTip = LanguageService.TipCountdown;
                if (_modeTabs.Length > 2 && _modeTabs[2] != null)
                    _modeTabs[2].ToolTip = LanguageService.TipDaily;
                if (_modeTabs.Length > 3 && _modeTabs[3] != null)
                    _modeTabs[3].ToolTip = LanguageService.TipIdle;
                if (_modeTabs.Length > 4 && _modeTabs[4] != null)
                    _modeTabs[4].ToolTip = LanguageService.TipProgram;
            }

            if (_lblExactHint != null) _lblExactHint.Text = LanguageService.HintExactTime;
            if (_lblCountdownHours != null) _lblCountdownHours.Text = LanguageService.LabelHours;
            if (_lblCountdownMinutes != null) _lblCountdownMinutes.Text = LanguageService.IsTurkish ? "Dakika sonra" : "Minutes later";
            if (_lblDailyPrefix != null) _lblDailyPrefix.Text = LanguageService.IsTurkish ? "Her gün saat" : "Every day at";
            if (_lblDailySuffix != null) _lblDailySuffix.Text = LanguageService.IsTurkish ? "olduğunda otomatik uygula" : "execute automatically";
            if (_lblDailyHint != null) _lblDailyHint.Text = LanguageService.HintDaily;
            if (_lblIdleTitle != null) _lblIdleTitle.Text = LanguageService.LabelIdleFor;
            if (_lblIdleHours != null) _lblIdleHours.Text = LanguageService.LabelHours;
            if (_lblIdleMinutes != null) _lblIdleMinutes.Text = LanguageService.LabelMinutes;
            if (_chkIdleRecurring != null) _chkIdleRecurring.Content = LanguageService.ChkIdleRecurring;
            if (_lblProgramDesc != null) _lblProgramDesc.Text = LanguageService.LabelProgramDesc;
            if (_btnRefreshProcess != null) _btnRefreshProcess.Content = LanguageService.BtnRefreshProcess;
            if (_lblProgramAfter != null) _lblProgramAfter.Text = LanguageService.LabelProgramAfter;
            if (_lblProgramWaitUnit != null) _lblProgramWaitUnit.Text = LanguageService.LabelProgramWaitUnit;
            if (_chkEnableWarning != null) _chkEnableWarning.Content = LanguageService.ChkWarningRemind;
            if (_chkRunOnStartup != null) 
            {
                _chkRunOnStartup.Content = LanguageService.ChkRunOnStartup;
                _chkRunOnStartup.ToolTip = LanguageService.TipRunOnStartup;
            }
            if (_chkProtectPassword != null) _chkProtectPassword.Content = LanguageService.ChkProtectPassword;
            if (_txtTaskPassword != null) _txtTaskPassword.SetPlaceholder(LanguageService.PasswordWatermark);

            if (_cmbWarningLeadTime != null)
            {
                // The items are cleared and re-added in the new language, so the index is saved
                // first and then restored; an out-of-range index falls back to 1 (five minutes).
                int savedSel = _cmbWarningLeadTime.SelectedIndex;
                _cmbWarningLeadTime.ClearItems();
                _cmbWarningLeadTime.AddItem(LanguageService.IsTurkish ? "1 Dakika" : "1 Minute", 60);
                _cmbWarningLeadTime.AddItem(LanguageService.IsTurkish ? "5 Dakika" : "5 Minutes", 300);
                _cmbWarningLeadTime.AddItem(LanguageService.IsTurkish ? "10 Dakika" : "10 Minutes", 600);
                _cmbWarningLeadTime.AddItem(LanguageService.IsTurkish ? "15 Dakika" : "15 Minutes", 900);
                _cmbWarningLeadTime.SelectedIndex = (savedSel >= 0 && savedSel < 4) ? savedSel : 1;
            }

            if (_btnMainAction != null)
            {
                _btnMainAction.Content = _isRunning ? LanguageService.BtnCancelTask : LanguageService.BtnStartTask;
            }

            // While a task runs, the badge and description keep their running text;
            // UpdateStatusDisplay then refreshes the sentence in the new language.
            if (!_isRunning)
            {
                if (_lblStatusBadge != null) _lblStatusBadge.Text = LanguageService.StatusWaiting;
                if (_lblStatusDesc != null) _lblStatusDesc.Text = LanguageService.StatusDescWaiting;
            }

            UpdateStatusDisplay();
        }

        // Cihazdaki aktif bilgisayar uygulamalarını (pencereli programları) tarayarak açılır listeyi doldurur
        private void RefreshProcessList()
        {
            // Replaces the selector's list with the applications ProcessWatcherService reports at
            // this moment.
            if (_processSelector == null) return;
            var processes = ProcessWatcherService.GetRunningApplications();
            _processSelector.SetProcesses(processes);
        }

        // Çıkıştan önce gerekiyorsa parola sor
        public void ExitApplication()
        {
            // For a protected running task, a failed password check cancels the exit. Otherwise
            // the explicit-exit flag is set so that OnClosing lets Close through, the widget is
            // closed, and the application shuts down.
            if (_isRunning && !string.IsNullOrEmpty(_activeTaskPassword))
            {
                if (!PasswordPromptDialog.Verify(this, _activeTaskPassword))
                {
                    return;
                }
            }

            _isExplicitExit = true;
            if (_floatingWidget != null) { _floatingWidget.Close(); _floatingWidget = null; }
            // Close runs OnClosing and OnClosed for this window. Shutdown then ends the
            // application even while other windows, such as a tray-opened About window, are still
            // open.
            Close();
            Application.Current.Shutdown();
        }
        // Sistem Bölgesi (Tray) Özellikleri
        private void SetupTrayIcon()
        {
            // Creates the tray icon and its context menu. Any failure is swallowed; if the icon
            // was never created, _notifyIcon stays null and notifications are skipped.
            try
            {
                // Tray ikonu AppAssets'ten alınır
                System.Drawing.Icon logoIcon = AppAssets.GetTrayIcon();
                _notifyIcon = new WinForms.NotifyIcon
                {
                    Icon = logoIcon,
                    Visible = true,
                    Text = "HC Auto Shutdown v3.0"
                };

                // Uses the WinForms ContextMenu type with text-and-handler items; a "-" entry
                // becomes a separator line.
                WinForms.ContextMenu trayMenu = new WinForms.ContextMenu();
                trayMenu.MenuItems.Add("Ana Pencereyi Göster", (s, e) => { Show(); WindowState = WindowState.Normal; Activate(); });
                trayMenu.MenuItems.Add("Masaüstü Saati Widget'ı (Göster/Gizle)", (s, e) => ToggleFloatingWidget());
                trayMenu.MenuItems.Add("Kapanma Saati (Göster/Gizle)", (s, e) => ToggleWidgetTargetTime());
                trayMenu.MenuItems.Add("Windows Başlangıcında Çalıştır", (s, e) => ToggleRunOnStartup());
                trayMenu.MenuItems.Add("-");
                // Same password rule as the other cancel paths: the prompt appears only for a
                // running task that has a password.
                trayMenu.MenuItems.Add("Görevi İptal Et", (s, e) => 
                {
                    if (_isRunning && !string.IsNullOrEmpty(_activeTaskPassword))
                    {
                        if (!PasswordPromptDialog.Verify(this, _activeTaskPassword))
                        {
                            return;
                        }
                    }
                    CancelShutdownTask();
                });
                trayMenu.MenuItems.Add("Hakkında & Geliştirici", (s, e) => 
                {
                    // The tray About window is shown modeless and without an owner, unlike the
                    // modal one opened from the hamburger menu.
                    AboutWindow aboutWin = new AboutWindow();
                    aboutWin.Show();
                });
                trayMenu.MenuItems.Add("-");
                trayMenu.MenuItems.Add("Çıkış (Tamamen Kapat)", (s, e) => ExitApplication());

                _notifyIcon.ContextMenu = trayMenu;
                // Double-clicking the tray icon restores a hidden or minimized window and
                // activates it.
                _notifyIcon.DoubleClick += (s, e) => { Show(); WindowState = WindowState.Normal; Activate(); };
            }
            catch { }
        }

        private void ShowTrayNotification(string message, WinForms.ToolTipIcon icon)
        {
            // _notifyIcon is checked here and again on the worker thread. The balloon uses a 1500
            // ms timeout and a fixed application title.
            if (_notifyIcon != null)
            {
                // Senkron & yavaş olarak bilinen ShowBalloonTip yavaşlığı UI thread'ini bloklamaması
                // için System.Threading.ThreadPool üzerinde background bir thread'e aktarılıyor.
                System.Threading.ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        if (_notifyIcon != null)
                        {
                            _notifyIcon.ShowBalloonTip(1500, "HC Auto Shutdown", message, icon);
                        }
                    }
                    catch { }
                });
            }
        }

        // Kapatma (X) Butonu Davranışı
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Redirects any window close that ExitApplication did not request. With a task
            // running, the close is cancelled and the window hides to the tray; otherwise the
            // close is cancelled and ExitApplication is queued.
            if (!_isExplicitExit)
            {
                if (_isRunning)
                {
                    e.Cancel = true;
                    Hide();
                    ShowTrayNotification(LanguageService.IsTurkish ? "Zamanlanmış görev devam ediyor. HC Auto Shutdown sağ altta çalışıyor." : "Scheduled task is running. HC Auto Shutdown is in system tray.", WinForms.ToolTipIcon.Info);
                }
                else
                {
                    // Set before ExitApplication so the Close() inside it reaches base.OnClosing
                    // instead of coming back here. WPF refuses Close() on a window that is already
                    // closing, so this close is cancelled and ExitApplication runs right after it.
                    _isExplicitExit = true;
                    e.Cancel = true;
                    Dispatcher.BeginInvoke(new Action(ExitApplication));
                }
            }
            else
            {
                // Only explicit exits reach the base handler and actually close the window.
                base.OnClosing(e);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stops the tick timer, closes the widget and removes the tray icon. Hiding the
            // NotifyIcon before Dispose takes it off the notification area straight away.
            if (_clockTimer != null) _clockTimer.Stop();
            if (_floatingWidget != null) { _floatingWidget.Close(); _floatingWidget = null; }
            if (_notifyIcon != null)
            {
                _notifyIcon.Visible = false;
                _notifyIcon.Dispose();
            }
            base.OnClosed(e);
        }
    }
}
