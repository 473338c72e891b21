/*
 * Exercises the DocumentReloader page against the running program through ProgramFixture: Get and
 * PostBack fetch and post the page, and Printed counts a line printed by the QMSService in stubs.
 * The "Program" collection shares one fixture with OnDemandTests and keeps them from running in
 * parallel. Saved tasks therefore persist between tests, so trigger counts are compared before and
 * after an action rather than taken as totals.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class DocumentReloaderTests
    {
        private const string Page = "/DocumentReloader/Default.aspx";
        private readonly ProgramFixture program;

        public DocumentReloaderTests(ProgramFixture program)
        {
            this.program = program;
        }

        private string Reload(params KeyValuePair<string, string>[] selections)
        {
            return program.PostBack(Page, program.Get(Page), "LnkReload", selections);
        }

        /// <summary>
        /// QMSService prints a trigger as the task name, then variableName=values joined by ';'.
        /// Here the whole parameters text is the single value after EDXparms=.
        /// </summary>
        private int Triggered(string parameters)
        {
            return program.Printed("Triggered task 'OnDemand Reload Task for - Golf Quest_XXX.qvw' EDXparms=" + parameters);
        }

        [Fact]
        public void TheFirstRequestFillsBothListBoxesFromSqlServer()
        {
            string page = program.Get(Page);

            Assert.Contains("<option value=\"1\">Northwest</option>", page);
            Assert.Contains("<option value=\"10\">United Kingdom</option>", page);
            Assert.Contains("<option value=\"707\">Sport-100 Helmet, Red</option>", page);
            // Splitting on "<option " gives one more piece than there are options, so this asserts
            // 15 options across both lists.
            Assert.Equal(15, page.Split(new[] { "<option " }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ReloadCopiesTheTemplateAndTriggersItsTaskWithTheSelections()
        {
            File.Delete(program.SourceDocument("Golf Quest_XXX.qvw"));
            int before = Triggered("TerritoryID=1,3|ProductID=707|");

            // 3 is posted before 1, yet the expected text lists 1,3, so the order sent does not
            // follow the posted order; each list ends with '|'.
            string page = Reload(
                new KeyValuePair<string, string>("lstTerritoryID", "3"),
                new KeyValuePair<string, string>("lstTerritoryID", "1"),
                new KeyValuePair<string, string>("lstProductID", "707"));

            Assert.Equal(before + 1, Triggered("TerritoryID=1,3|ProductID=707|"));
            Assert.True(File.Exists(program.SourceDocument("Golf Quest_XXX.qvw")));
            Assert.Contains("<option selected=\"selected\" value=\"3\">Central</option>", page);
            Assert.Contains("<option selected=\"selected\" value=\"707\">Sport-100 Helmet, Red</option>", page);
            Assert.Contains("<span id=\"lblError\"></span>", page);
        }

        [Fact]
        public void ReloadWithNothingSelectedSendsEmptyListsToTheOneTask()
        {
            int before = Triggered("TerritoryID=|ProductID=|");

            Reload();
            Reload();

            Assert.Equal(before + 2, Triggered("TerritoryID=|ProductID=|"));
            // This count is absolute: over the whole run, the reload task is saved once, so every
            // later reload, including those in the other test, reuses it.
            Assert.Equal(1, program.Printed("Saved task 'OnDemand Reload Task for - Golf Quest_XXX.qvw'"));
        }
    }
}
