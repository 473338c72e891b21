/*
 * Exercises the QVAppOnDemand page. A GET with app=~<id> and EDXparms should copy a template to
 * "Golf Quest_<id>.qvw" among the source documents and trigger the task named after "Golf
 * Quest_<id>" with EDXparms. That task name has no .qvw, unlike the DocumentReloader task. The
 * page should also show an opendoc link. Each test uses its own id, so the counts of printed lines
 * stay separate.
 */
using System.IO;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class OnDemandTests
    {
        private const string Page = "/QVAppOnDemand/_Default.aspx";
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

            // The ampersands are left unescaped in the URL. The asserts expect R&D as the
            // identifier, HTML-encoded as &amp; in both the label and the link text.
            page = program.Get(Page + "?app=~R&D&EDXparms=R&D");

            Assert.Contains("<span id=\"lblError\">R&amp;D</span>", page);
            Assert.Contains(">http://localhost/QvAJAXZfc/opendoc.htm?document=Golf Quest_R&amp;D</a>", page);
        }

        [Fact]
        public void AnIdThatIsNoFileNameShowsTheMessageAndCopiesNothing()
        {
            // The '/' in Bad/01 makes the id unusable as a file name, so no copy, link or trigger
            // line may appear.
            string page = program.Get(Page + "?app=~Bad/01&EDXparms=USER1");

            Assert.Contains("<span id=\"lblError\">The document identifier contains characters that are not allowed in a file name.</span>", page);
            Assert.DoesNotContain("id=\"lnkOpen\"", page);
            Assert.Empty(Directory.GetFiles(program.SourceDocument(""), "Golf Quest_Bad*"));
            Assert.DoesNotContain(program.Output, line => line != null && line.Contains("Golf Quest_Bad"));

            // Without the leading '~', the app value yields no identifier at all.
            Assert.Contains("<span id=\"lblError\">The link holds no document identifier.</span>", program.Get(Page + "?app=Bad02"));
        }

        [Fact]
        public void TheReloadLinkRunsTheSequenceAgain()
        {
            string url = Page + "?app=~Sales03&EDXparms=USER3";
            string trigger = "Triggered task 'OnDemand Reload Task for - Golf Quest_Sales03' EDXparms=USER3";
            string page = program.Get(url);
            // before is read after the first GET, so only the trigger caused by the click is
            // counted.
            int before = program.Printed(trigger);

            // Posts back from the first response through control ctl01, the reload link this test
            // is named for.
            page = program.PostBack(url, page, "ctl01");

            // The click clears the label and runs the sequence once more, with the task saved the first time.
            Assert.Contains("<span id=\"lblError\"></span>", page);
            Assert.Contains("<a id=\"lnkOpen\" href=\"http://localhost/QvAJAXZfc/opendoc.htm?document=Golf Quest_Sales03\">", page);
            Assert.Equal(before + 1, program.Printed(trigger));
            Assert.Equal(1, program.Printed("Saved task 'OnDemand Reload Task for - Golf Quest_Sales03'"));
        }
    }
}
