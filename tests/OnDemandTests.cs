using System.IO;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class OnDemandTests
    {
        private const string Page = "/001_QVAppOnDemand/src/_Default.aspx";
        private readonly ProgramFixture program;

        public OnDemandTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void CopiesTheTemplateTriggersItsTaskAndShowsTheLink()
        {
            File.Delete(program.SourceDocument("Golf Quest_Sales01.qvw"));

            string page = program.Get(Page + "?app=~Sales01&EDXparms=USER1");

            Assert.Contains("<a id=\"lnkOpen\" href=\"http://localhost/QvAJAXZfc/opendoc.htm?document=Golf Quest_Sales01\">", page);
            Assert.True(File.Exists(program.SourceDocument("Golf Quest_Sales01.qvw")));
            Assert.Equal(1, program.Printed("Triggered task 'OnDemand Reload Task for - Golf Quest_Sales01' EDXparms=USER1"));
        }

        [Fact]
        public void AnIdThatIsNoFileNameShowsTheMessageAndCopiesNothing()
        {
            string page = program.Get(Page + "?app=~Bad/01&EDXparms=USER1");

            Assert.Contains("<span id=\"lblError\">The document identifier contains characters that are not allowed in a file name.</span>", page);
            Assert.DoesNotContain("id=\"lnkOpen\"", page);
            Assert.Empty(Directory.GetFiles(program.SourceDocument(""), "Golf Quest_Bad*"));
            Assert.DoesNotContain(program.Output, line => line != null && line.Contains("Golf Quest_Bad"));
        }

        [Fact]
        public void TheReloadLinkRunsTheSequenceAgain()
        {
            string url = Page + "?app=~Sales03&EDXparms=USER3";
            string trigger = "Triggered task 'OnDemand Reload Task for - Golf Quest_Sales03' EDXparms=USER3";
            string page = program.Get(url);
            int before = program.Printed(trigger);

            page = program.PostBack(url, page, "ctl01");

            // Page_Load runs the sequence on the postback too; the click clears the label and runs it again.
            Assert.Contains("<span id=\"lblError\"></span>", page);
            Assert.Contains("<a id=\"lnkOpen\" href=\"http://localhost/QvAJAXZfc/opendoc.htm?document=Golf Quest_Sales03\">", page);
            Assert.Equal(before + 2, program.Printed(trigger));
        }
    }
}
