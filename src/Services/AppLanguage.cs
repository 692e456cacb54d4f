/*
 * Enum of two language choices; Turkish, at value zero, is the default.
 */
namespace AutoShutdown.Services
{
    public enum AppLanguage { Turkish, English }
}
