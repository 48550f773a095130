/*
 * These tests open the sheet window and several dialogs through their own classes, with no main
 * window. Private controls are read by reflection through Field. Work that finishes later is
 * awaited by pumping the message loop with PumpUntil. The update check talks to the local
 * UpdateServer at the address in the application settings, with the served version changed between
 * checks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SMathDecision;
using Stubs;
using SyroDor;
using torronex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The sheet window and the dialogs the main window opens, through their own classes.
    /// </summary>
    public class DialogTests
    {
        public DialogTests()
        {
            LangSelection.LanguageChooser("eng");
        }

        /// <summary>
        /// GetField with NonPublic | Instance looks for the field declared on the object's runtime
        /// type, so the name must match that class's own field.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Pumps window messages until done holds or ten seconds pass. It does not throw on
        /// timeout, so the assertion that follows reports the failure; done is checked before the
        /// first pump.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
                Application.DoEvents();
        }

        [Fact]
        public void SheetWindowInsertEvaluates()
        {
            canv sheet = new canv();
            // Inserting the text makes region 0 of the sheet's canvas; its answer arrives later,
            // through the message loop.
            sheet.Insert("2+3=");
            MathControl region = (MathControl)sheet.canvasControl1.CanvasControls[0];
            PumpUntil(() => region.Answer == "5");
            Assert.Equal("5", region.Answer);
        }

        [Fact]
        public void FunctionsDialogComputesTheExample()
        {
            using (Functions dialog = new Functions())
            {
                ListBox list = Field<ListBox>(dialog, "listBoxFunctions");
                // Selecting an item makes the dialog show that function's example; the answer is
                // checked by its leading digits with the language's decimal separator.
                list.SelectedItem = "sum";
                MathControl math = Field<MathControl>(dialog, "math");
                Assert.StartsWith("2" + LangSelection.sep + "718", math.Answer);
                Assert.NotNull(Field<PictureBox>(dialog, "exampleImage").Image);
                // The chosen function comes back as its name with an opening parenthesis, ready to
                // insert.
                Assert.Equal("sum(", dialog.GetFunction);
            }
        }

        [Fact]
        public void ExamplesListsShippedSheetsByTitle()
        {
            using (Examples dialog = new Examples())
            {
                // The list is read after Show; the expected title and count are those of the
                // example sheets that ship with the program.
                dialog.Show();
                ListBox list = Field<ListBox>(dialog, "lbExamples");
                Assert.Contains("Roots of an equation", list.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(3, list.Items.Count);
            }
        }

        [Fact]
        public void FilePropertiesWritesCanvasInfo()
        {
            CanvasControl sheet = new CanvasControl();
            using (FileProperties dialog = new FileProperties())
            {
                // The dialog writes into the canvas it is given; after OK the title and author sit
                // in the "ENG" entry of canvasInfo, and the canvas is marked edited.
                dialog.currentFile = sheet;
                dialog.Show();
                TextBox[] boxes = Field<TextBox[]>(dialog, "boxes");
                boxes[0].Text = "Loads";
                boxes[2].Text = "An author";
                Field<Button>(dialog, "buttonOK").PerformClick();
            }
            CanvasInfo info = (CanvasInfo)sheet.canvasInfo["ENG"];
            Assert.Equal("Loads", info.Title);
            Assert.Equal("An author", info.Author);
            Assert.True(sheet.Edited);
        }

        [Fact]
        public void CheckUpdateRaisesUpdateOnlyForANewerVersion()
        {
            UpdateServer server = new UpdateServer(System.Configuration.ConfigurationManager.AppSettings["UpdateAddress"], "99.0.0.0");
            server.Start();
            try
            {
                // The first pass serves a newer version and the second the program's own; update
                // must be raised only in the first.
                foreach (string served in new[] { "99.0.0.0", LangSelection.FVersion })
                {
                    server.Version = served;
                    bool raised = false;
                    CheckUpdate dialog = new CheckUpdate();
                    dialog.update += delegate { raised = true; };
                    dialog.CheckForUpdates();
                    Label newest = (Label)dialog.Controls["labelNewest"];
                    // The label gets the served version once the check finishes, so the wait ends
                    // when its text ends with that version.
                    PumpUntil(() => newest.Text.EndsWith(served));
                    Assert.EndsWith(served, newest.Text);
                    Assert.Equal(served != LangSelection.FVersion, raised);
                }
                // A check that fails after a newer version was found leaves nothing to update.
                server.Version = "99.0.0.0";
                CheckUpdate failing = new CheckUpdate();
                Label label = (Label)failing.Controls["labelNewest"];
                // The update button is found by the form's language text at index 247.
                Button update = failing.Controls.OfType<Button>().First(b => b.Text == LangSelection.LanguageForm[247]);
                failing.CheckForUpdates();
                // The button is enabled once the newer version is found; stopping the server makes
                // the next check fail.
                PumpUntil(() => update.Enabled);
                server.Stop();
                failing.CheckForUpdates();
                PumpUntil(() => label.Text.EndsWith("?"));
                Assert.EndsWith("?", label.Text);
                Assert.False(update.Enabled);
            }
            finally
            {
                // Runs even when an assertion fails, so the server does not outlive the test.
                server.Stop();
            }
        }
    }
}
