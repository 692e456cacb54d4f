/*
 * Enum of six power actions; Shutdown, at value zero, is the default.
 */
namespace AutoShutdown.Services
{
    public enum PowerAction
    {
        Shutdown,
        Restart,
        Sleep,
        Hibernate,
        SignOut,
        Lock
    }
}
