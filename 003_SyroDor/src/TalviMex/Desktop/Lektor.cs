/*
 * Declares a connection-status callback taking two strings, and whether a teamwork session is
 * created or joined.
 */
namespace TalviMex.Desktop
{
    public delegate void OnConnectionStatusChanged(string type , string value );

    public enum TeamworkSessionStartType
    {
        CreateSession,
        JoinSession
    }
}
