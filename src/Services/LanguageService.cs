/*
 * Holds the current interface language in process-wide static state, persists it as a short token
 * in a per-user config file, and serves every piece of UI text through T, which picks the Turkish
 * or English argument. The static constructor loads the saved choice and falls back to the system
 * UI culture. Setting CurrentLanguage saves the new value and raises LanguageChanged. Text
 * properties compute their value on each read, so callers see a switch as soon as they read again.
 */
using System;

namespace AutoShutdown.Services
{
    public static class LanguageService
    {
        /// <summary>
        /// This default lasts only until the static constructor runs LoadLanguage, which assigns a
        /// value on every path.
        /// </summary>
        private static AppLanguage _currentLanguage = AppLanguage.Turkish;
        private static string? _configPath = null;

        /// <summary>
        /// Resolved on first read and cached, so the folder check and any folder creation happen
        /// once per process.
        /// </summary>
        private static string ConfigPath
        {
            get
            {
                if (_configPath == null)
                {
                    _configPath = ResolveConfigPath();
                }
                return _configPath;
            }
        }

        /// <summary>
        /// Prefers a folder under the roaming application data directory and creates it when
        /// absent; if that directory is unavailable or creating the folder throws, the file sits
        /// next to the executable instead.
        /// </summary>
        private static string ResolveConfigPath()
        {
            try
            {
                var appDataRoaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!string.IsNullOrEmpty(appDataRoaming))
                {
                    var dir = System.IO.Path.Combine(appDataRoaming, "HCAutoShutdown");
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    return System.IO.Path.Combine(dir, "language.cfg");
                }
            }
            catch
            {
            }
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "language.cfg");
        }

        /// <summary>
        /// Raised only when the value actually changes, never during the initial load.
        /// </summary>
        public static event Action? LanguageChanged;

        /// <summary>
        /// Runs before any member of the class is first used and after the field initializers, so
        /// the first text lookup already reflects the saved or system language.
        /// </summary>
        static LanguageService()
        {
            LoadLanguage();
        }

        public static AppLanguage CurrentLanguage
        {
            get { return _currentLanguage; }
            // Assigning the current value again neither writes the file nor raises the event.
            set
            {
                if (_currentLanguage != value)
                {
                    _currentLanguage = value;
                    // Saving happens before the event, so handlers run with the file already
                    // written; a failed save still raises it.
                    SaveLanguage();
                    LanguageChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// T tests only IsTurkish, so any language other than Turkish gets the English text.
        /// </summary>
        public static bool IsTurkish => _currentLanguage == AppLanguage.Turkish;
        public static bool IsEnglish => _currentLanguage == AppLanguage.English;

        private static void LoadLanguage()
        {
            try
            {
                var path = ConfigPath;
                // This is the older location beside the executable; when ConfigPath itself fell
                // back there, both paths match and no migration happens.
                var oldPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "language.cfg");

                // Moves an older file into the new location only when none exists there yet; a
                // failed copy leaves the old file untouched, and a failed delete leaves both
                // copies.
                if (!System.IO.File.Exists(path) && System.IO.File.Exists(oldPath))
                {
                    try
                    {
                        System.IO.File.Copy(oldPath, path, true);
                        System.IO.File.Delete(oldPath);
                    }
                    catch
                    {
                    }
                }

                if (System.IO.File.Exists(path))
                {
                    // Whitespace and case are ignored, so a file holding " EN" followed by a
                    // newline selects English; any other token falls through to the system
                    // language.
                    var txt = System.IO.File.ReadAllText(path).Trim().ToLowerInvariant();
                    if (txt == "en" || txt == "english")
                    {
                        // A recognised token returns at once and skips the system-language check
                        // below.
                        _currentLanguage = AppLanguage.English;
                        return;
                    }
                    else if (txt == "tr" || txt == "turkish")
                    {
                        _currentLanguage = AppLanguage.Turkish;
                        return;
                    }
                }
            }
            catch
            {
            }

            // This block runs when no file exists, the file holds an unknown token, or reading it
            // threw.
            try
            {
                // The system UI culture decides: Turkish only when its two-letter code is "tr",
                // English for everything else.
                var sysLang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
                if (sysLang == "tr")
                {
                    _currentLanguage = AppLanguage.Turkish;
                }
                else
                {
                    _currentLanguage = AppLanguage.English;
                }
            }
            catch
            {
                // If even the culture cannot be read, Turkish is the final default.
                _currentLanguage = AppLanguage.Turkish;
            }
        }

        private static void SaveLanguage()
        {
            // Any failure is swallowed; the in-memory language has already changed, so the choice
            // simply does not persist.
            try
            {
                var path = ConfigPath;
                var dir = System.IO.Path.GetDirectoryName(path);
                // The directory is recreated in case it was removed after the path was cached.
                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.CreateDirectory(dir);
                }
                // Writes "tr" or "en", tokens that LoadLanguage accepts, so the choice survives a
                // restart.
                System.IO.File.WriteAllText(path, _currentLanguage == AppLanguage.Turkish ? "tr" : "en");

                var oldPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "language.cfg");
                // Removes a leftover file from the old location; the comparison ignores case so a
                // fallback path equal to it is not deleted.
                if (System.IO.File.Exists(oldPath) && !oldPath.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    try { System.IO.File.Delete(oldPath); } catch { }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the Turkish argument when the current language is Turkish and the English one
        /// otherwise. Both strings are passed on each property read and nothing is cached, so a
        /// language switch affects the next read.
        /// </summary>
        public static string T(string tr, string en)
        {
            return IsTurkish ? tr : en;
        }

        /// <summary>
        /// Both arguments are the same, so the title does not change with the language.
        /// </summary>
        public static string AppTitle => T("BRARENEX Auto Shutdown v3.0 Pro", "BRARENEX Auto Shutdown v3.0 Pro");
        /// <summary>
        /// These fragments start or end with spaces, so they are pieces of a sentence joined with
        /// an action and a date rather than complete text.
        /// </summary>
        public static string SubTitleNormal => T("Bilgisayarınız planlanan zamanda ", "Your computer will ");
        public static string SubTitleRunning => T("Bilgisayarınız ", "Your computer will ");
        public static string SubTitleOnDate => T(" tarihinde ", " on ");

        public static string TaskShutdown => T("Kapat", "Shut Down");
        public static string TaskRestart => T("Yeniden Başlat", "Restart");
        public static string TaskSleep => T("Uyku Modu", "Sleep");
        public static string TaskHibernate => T("Hazırda Beklet", "Hibernate");
        public static string TaskSignOut => T("Oturumu Kapat", "Sign Out");
        public static string TaskLockScreen => T("Ekranı Kilitle", "Lock Screen");

        /// <summary>
        /// Future-tense action phrases; the English ones are lower-case verbs that read after the
        /// "Your computer will " fragment.
        /// </summary>
        public static string ActionFutureShutdown => T("Kapatılacak", "shut down");
        public static string ActionFutureRestart => T("Yeniden Başlatılacak", "restart");
        public static string ActionFutureSleep => T("Uyku Moduna Alınacak", "go to sleep");
        public static string ActionFutureHibernate => T("Hazırda Bekletilecek", "hibernate");
        public static string ActionFutureSignOut => T("Oturumu Kapatılacak", "sign out");
        public static string ActionFutureLockScreen => T("Kilitlenecek", "lock");

        public static string SelectTaskHeader => T("BİR GÖREV SEÇİN", "SELECT A TASK");
        public static string TimingSettingsHeader => T("ZAMANLAMA AYARLARI", "TIMER SETTINGS");

        public static string TabExactTime => T("Belirli Zaman", "Specific Time");
        public static string TabCountdown => T("Geri Sayım", "Countdown");
        public static string TabDaily => T("Günlük", "Daily");
        public static string TabIdle => T("Boşta", "On Idle");
        public static string TabProgram => T("Program", "Close Program");

        public static string TipExactTime => T("Belirli bir tarih ve saatte görevi çalıştır", "Run task at a specific date and time");
        public static string TipCountdown => T("Şu andan itibaren sayaç geri sayımı başlat", "Start a countdown timer from now");
        public static string TipDaily => T("Her gün belirlenen saatte otomatik çalıştır", "Repeat every day at the specified time");
        public static string TipIdle => T("Bilgisayar belirtilen süre boşta kalınca çalıştır", "Run when computer is idle for a duration");
        public static string TipProgram => T("Seçilen uygulama kapandığında görevi çalıştır", "Run task when the selected application closes");

        public static string HintExactTime => T("💡 Takvimden tarih ve sağdaki sayaçtan hedef saati belirleyebilirsiniz.", "💡 Select date from calendar and target time from the spinner.");
        public static string HintCountdown => T("💡 Şu andan itibaren ne kadar süre sonra eylemin gerçekleşeceğini belirleyin.", "💡 Specify the duration from now until the task is executed.");
        public static string HintDaily => T("💡 Görev her gün belirtilen saatte otomatik olarak tekrarlanır.", "💡 Task repeats automatically every day at the specified time.");
        /// <summary>
        /// Idleness here means no mouse or keyboard input, the same input that GetLastInputInfo in
        /// IdleTimeService tracks.
        /// </summary>
        public static string HintIdle => T("💡 Fare veya klavye kullanılmadığında boşta kalma süresi başlar.", "💡 Idle timer starts when there is no mouse or keyboard activity.");

        public static string LabelHours => T("Saat", "Hours");
        public static string LabelMinutes => T("Dakika", "Minutes");
        public static string LabelSeconds => T("Saniye", "Seconds");
        public static string LabelDailyAt => T("Her gün bu saatte:", "Every day at this time:");
        public static string LabelIdleFor => T("Bilgisayar şu süre boşta kaldığında:", "When computer is idle for:");
        public static string ChkIdleRecurring => T("Tekrarlayan mod (Sürekli izle)", "Recurring mode (continuous)");
        public static string LabelProgramDesc => T("Seçilen uygulama kapandığında işlem otomatik gerçekleştirilir:", "Action executes automatically when selected process closes:");
        public static string BtnRefreshProcess => T("🔄 Yenile", "🔄 Refresh");
        public static string LabelProgramAfter => T("Program kapandıktan sonra:", "After program closes:");
        public static string LabelProgramWaitUnit => T("dakika bekle ve uygula", "minute(s) delay before execution");

        /// <summary>
        /// Status labels carry their own leading bullet, so the display needs no separate marker.
        /// </summary>
        public static string StatusWaiting => T("● BEKLENİYOR", "● WAITING");
        public static string StatusRunning => T("● ÇALIŞIYOR", "● RUNNING");
        public static string StatusCancelled => T("● İPTAL EDİLDİ", "● CANCELLED");
        public static string StatusCompleted => T("● TAMAMLANDI", "● COMPLETED");
        public static string StatusDescWaiting => T("Henüz planlanmış bir görev yok.", "No task scheduled yet.");
        /// <summary>
        /// Contains a {0} placeholder, so it must be filled by a formatting call before display;
        /// WarningActionDesc below works the same way.
        /// </summary>
        public static string StatusDescSelectedAction => T("Seçili İşlem: {0}", "Selected Action: {0}");

        public static string ChkWarningRemind => T("Görevin şu süre içinde başlayacağını hatırlat:", "Remind me before task starts:");
        public static string ChkRunOnStartup => T("Windows ile başlat", "Run on Windows startup");
        public static string TipRunOnStartup => T("Bilgisayar açıldığında BRARENEX Auto Shutdown otomatik olarak arka planda başlasın", "Start BRARENEX Auto Shutdown automatically when Windows boots");
        public static string ChkProtectPassword => T("Görevinizi bir parolayla koruyun.", "Protect task with a password.");
        public static string PasswordWatermark => T("Şifreyi girin", "Enter password");

        /// <summary>
        /// Button captions include an emoji and three spaces of padding, identical in both
        /// languages.
        /// </summary>
        public static string BtnStartTask => T("⏰   Görevi Başlat", "⏰   Start Task");
        public static string BtnCancelTask => T("⏹   Görevi İptal Et", "⏹   Cancel Task");

        // Menu items
        public static string MenuHelp => T("Çevrimiçi Yardım", "Online Help");
        public static string MenuHomePage => T("Ana Sayfa", "Home Page");
        public static string MenuContact => T("Bizimle İletişime Geçin", "Contact Us");
        public static string MenuCheckUpdates => T("Güncellemeleri Denetle...", "Check for Updates...");
        /// <summary>
        /// The order of the two language names swaps, so the word in the current language always
        /// comes first.
        /// </summary>
        public static string MenuLanguage => T("Dil / Language", "Language / Dil");
        public static string MenuStartup => T("Başlangıçta Çalıştır", "Run on Startup");
        public static string MenuAbout => T("Hakkında & Geliştirici", "About & Developer");
        public static string MenuExit => T("Çıkış", "Exit");

        // Notifications
        public static string NotificationStarted => T("Kapatma görevi başarıyla planlandı.", "Shutdown task successfully scheduled.");
        public static string NotificationCancelled => T("Zamanlanmış kapatma görevi iptal edildi.", "Scheduled shutdown task cancelled.");
        public static string NotificationStartupOn => T("Windows ile birlikte otomatik başlama AÇILDI.", "Automatic startup with Windows ENABLED.");
        public static string NotificationStartupOff => T("Windows ile birlikte otomatik başlama KAPATILDI.", "Automatic startup with Windows DISABLED.");

        // Dialogs
        public static string DialogPasswordTitle => T("Parola Doğrulama", "Password Verification");
        public static string DialogPasswordPrompt => T("Bu işlemi gerçekleştirmek için lütfen parolayı girin:", "Please enter the password to perform this action:");
        public static string DialogPasswordError => T("Hatalı parola girdiniz! Lütfen tekrar deneyin.", "Incorrect password! Please try again.");
        public static string DialogConfirmTitle => T("Onay", "Confirmation");
        public static string DialogCancelConfirm => T("Aktif görevi iptal etmek istediğinize emin misiniz?", "Are you sure you want to cancel the active task?");
        public static string BtnOk => T("Tamam", "OK");
        public static string BtnCancel => T("İptal", "Cancel");
        public static string BtnConfirm => T("Onayla", "Confirm");

        // Warning overlay
        public static string WarningHeader => T("⚠️  DİKKAT: BİLGİSAYAR KAPANIYOR!", "⚠️  WARNING: COMPUTER SHUTTING DOWN!");
        public static string WarningActionDesc => T("Uygulanacak işlem: {0}", "Action to be performed: {0}");
        /// <summary>
        /// This label follows the countdown number, which is why it starts in lower case.
        /// </summary>
        public static string WarningCountdownLabel => T("saniye içinde işlem otomatik gerçekleştirilecek", "seconds until action executes automatically");
        public static string WarningBtnCancel => T("Görevi İptal Et", "Cancel Task");
        /// <summary>
        /// The ten minutes appear only in this text; no delay is set here.
        /// </summary>
        public static string WarningBtnPostpone => T("10 Dakika Ertele", "Postpone 10 Min");

        // Widget context menu
        public static string WidgetTitle => T("BRARENEX Auto Shutdown Saati", "BRARENEX Auto Shutdown Clock");
        public static string WidgetMenuHideEye => T("Hedef Kapanma Saatini Gizle", "Hide Target Shutdown Time");
        public static string WidgetMenuShowEye => T("Hedef Kapanma Saatini Göster", "Show Target Shutdown Time");
        public static string WidgetMenuOpacity => T("Saydamlık", "Opacity");
        public static string WidgetMenuClose => T("Widget'ı Kapat", "Close Widget");

        // About dialog
        public static string AboutTitle => T("Hakkında", "About");
        public static string AboutVersion => T("Mevcut Sürüm:", "Current Version:");
        public static string AboutDeveloper => T("Geliştirici:", "Developer:");
        public static string AboutWeb => T("Ana Sayfa:", "Home Page:");
        public static string AboutSupport => T("Teknik Destek:", "Support:");
        public static string AboutPrivacy => T("Gizlilik Politikası", "Privacy Policy");
        public static string AboutTerms => T("Kullanıcı Sözleşmesi", "Terms of Use");
        /// <summary>
        /// The same text is used in both languages.
        /// </summary>
        public static string AboutEula => T("EULA", "EULA");
        public static string AboutLicenseHeader => T("Geliştirici & Lisans Bilgileri:", "Developer & License Information:");
        /// <summary>
        /// The \n splits the text into a heading line and a description line.
        /// </summary>
        public static string AboutLicenseDesc => T("Geliştirici: Deniz Arslan • BRARENEX Auto Shutdown v3.0 Pro\nBu yazılım bilgisayarınızı zaman ayarlı, geri sayımlı veya program kapanışına göre güvenle kapatır, yeniden başlatır veya uyku moduna alır.", 
                                                  "Developer: Deniz Arslan • BRARENEX Auto Shutdown v3.0 Pro\nThis software safely shuts down, restarts, or sleeps your computer based on scheduled time, countdown, or program termination.");
        public static string AboutCopyright => T("Telif Hakkı © 2008-2026 Deniz Arslan. Tüm hakları saklıdır.", "Copyright © 2008-2026 Deniz Arslan. All rights reserved.");
    }
}
