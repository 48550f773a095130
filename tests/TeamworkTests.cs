/*
 * Drives the teamwork session dialog end to end against an in-process TeamworkServer, with English
 * texts loaded. Each test gets a fresh server and client from the constructor, and Dispose tears
 * them down. Client status events land in the type and value fields. Pump spins the Windows Forms
 * message loop until a condition holds, so clicks, replies and message boxes all complete on the
 * test thread. Message uses a timer and reflection to read and close the box a click raises.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Stubs;
using TalviMex.Desktop;
using torronex;
using Xunit;

namespace Tests
{
    public class TeamworkTests : IDisposable
    {
        TeamworkServer server = new TeamworkServer(0);
        Teamwork teamwork = new Teamwork();
        string type, value;

        public TeamworkTests()
        {
            LangSelection.LanguageChooser("eng");
            server.Start();
            // Port is read only after Start, so the client targets the port the running server
            // reports.
            teamwork.Port = server.Port;
            // Only the latest event is kept: each status change overwrites both fields, so
            // assertions see the last one.
            teamwork.onConnectionStatusChanged += delegate (string t, string v) { type = t; value = v; };
        }

        public void Dispose()
        {
            teamwork.Close();
            server.Stop();
        }

        static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Gives up silently after 5 seconds, so callers must assert the outcome themselves;
            // the short sleep keeps the wait loop from spinning hot.
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        CreateTeamworkSessionDialog Open(TeamworkSessionStartType start, string login, string sessionId)
        {
            CreateTeamworkSessionDialog dialog = new CreateTeamworkSessionDialog { teamwork = teamwork, SessionStartType = start };
            dialog.Show();
            // Find with true searches nested containers too, and indexing [0] throws if a control
            // name is missing.
            dialog.Controls.Find("tbDomainIp", true)[0].Text = "127.0.0.1";
            dialog.Controls.Find("tbLoginName", true)[0].Text = login;
            // Create mode passes null, leaving the session id box untouched.
            if (sessionId != null)
                dialog.Controls.Find("tbSessionId", true)[0].Text = sessionId;
            return dialog;
        }

        static void Click(Form dialog)
        {
            ((Button)dialog.Controls.Find("btnCreateSession", true)[0]).PerformClick();
        }

        // Clicks the dialog's button and returns the text of the message box shown, closing the box.
        static string Message(Form dialog)
        {
            string text = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            // The box text sits in a non-public field and is read by reflection;
                            // closing the box lets the click finish.
                            text = (string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                            form.Close();
                            break;
                        }
                };
                // The timer starts before the click so its ticks can run whenever the box appears,
                // inside the click or while Pump waits; text stays null if no box shows within the
                // timeout.
                timer.Start();
                Click(dialog);
                Pump(() => text != null);
            }
            return text;
        }

        [Fact]
        public void CreatedSessionIsJoinedById()
        {
            // Cleared first so the later asserts prove the dialog stored the host and login
            // itself.
            LangSelection.SessionHost = LangSelection.SessionLogin = "";
            CreateTeamworkSessionDialog dialog = Open(TeamworkSessionStartType.CreateSession, "ann", null);
            Click(dialog);
            Pump(() => dialog.IsDisposed);
            Assert.True(dialog.IsDisposed);
            Assert.Equal("sessionid", type);
            Assert.Equal("127.0.0.1", LangSelection.SessionHost);
            Assert.Equal("ann", LangSelection.SessionLogin);

            // value still holds the id from the sessionid event, so bob joins ann's session.
            dialog = Open(TeamworkSessionStartType.JoinSession, "bob", value);
            Click(dialog);
            Pump(() => dialog.IsDisposed);
            Assert.True(dialog.IsDisposed);
            Assert.Equal("userlist", type);
            Assert.Equal("ann,bob", value);
            Assert.Equal("bob", LangSelection.SessionLogin);
        }

        [Fact]
        public void ErrorsAreShownAndKeepTheDialogOpen()
        {
            // A '|' in the login is refused before anything is sent.
            CreateTeamworkSessionDialog dialog = Open(TeamworkSessionStartType.JoinSession, "a|b", "1");
            Assert.Equal(SSException.GetErrorText(Error.TEAMWORK_LOGIN_SYMBOLS), Message(dialog));
            // Zero requests shows the login check happens on the client.
            Assert.Equal(0, server.Requests);

            // The server's error for an unknown session.
            dialog.Controls.Find("tbLoginName", true)[0].Text = "ann";
            Assert.Equal("There is no session 1.", Message(dialog));
            Assert.Equal(1, server.Requests);
            // The dialog stays open after each error, so the same instance is reused and must be
            // closed by hand.
            Assert.False(dialog.IsDisposed);
            dialog.Close();
        }
    }
}
