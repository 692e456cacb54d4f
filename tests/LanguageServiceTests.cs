using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AutoShutdown.Services;
using Xunit;

namespace AutoShutdown.Tests
{
    public class LanguageServiceTests
    {
        private static readonly string ConfigFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HCAutoShutdown", "language.cfg");

        /// <summary>
        /// Reads CurrentLanguage in a fresh AppDomain, where the static constructor loads the saved
        /// file as a new start does. The UI culture there is the other language, so the system
        /// language fallback cannot give the expected answer.
        /// </summary>
        private static void AssertNextStartLoads(AppLanguage expected)
        {
            var domain = AppDomain.CreateDomain("next-start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("culture", expected == AppLanguage.English ? "tr-TR" : "en-US");
                domain.DoCallBack(() =>
                {
                    var thread = Thread.CurrentThread;
                    var before = thread.CurrentUICulture;
                    thread.CurrentUICulture = new CultureInfo((string)AppDomain.CurrentDomain.GetData("culture"));
                    try { AppDomain.CurrentDomain.SetData("lang", LanguageService.CurrentLanguage); }
                    finally { thread.CurrentUICulture = before; }
                });
                Assert.Equal(expected, (AppLanguage)domain.GetData("lang"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void SwitchingLanguageSavesTheChoiceAndChangesTheTexts()
        {
            string saved = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : null;
            try
            {
                // Only a real change is saved, so start from Turkish whatever was loaded.
                LanguageService.CurrentLanguage = AppLanguage.Turkish;
                LanguageService.CurrentLanguage = AppLanguage.English;
                Assert.Equal("en", File.ReadAllText(ConfigFile));
                Assert.Equal("Shut Down", LanguageService.TaskShutdown);
                AssertNextStartLoads(AppLanguage.English);

                LanguageService.CurrentLanguage = AppLanguage.Turkish;
                Assert.Equal("tr", File.ReadAllText(ConfigFile));
                Assert.Equal("Kapat", LanguageService.TaskShutdown);
                AssertNextStartLoads(AppLanguage.Turkish);

                File.WriteAllText(ConfigFile, " EN\n");
                AssertNextStartLoads(AppLanguage.English);
            }
            finally
            {
                if (saved == null) File.Delete(ConfigFile); else File.WriteAllText(ConfigFile, saved);
            }
        }
    }
}
