/*
 * Exercises the poll web part end to end through the example page, checking the rendered HTML and
 * the counts file on disk. One ExampleHost is shared by every test in the class. Each new Visitor
 * is a voter without cookies, and most tests that vote name a fresh poll with ?ifr= so their
 * counts start at zero. Other query values, such as piechart, options, answers and prop.*, set up
 * the part for that request.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SelmeLio.Tests;

public sealed class PollTests : IClassFixture<ExampleHost>
{
    private readonly ExampleHost host;

    public PollTests(ExampleHost host) => this.host = host;

    // A poll of its own for each test: ?ifr= names the poll.
    private static string NewPoll() => "T" + Guid.NewGuid().ToString("N").Substring(0, 12);

    [Fact]
    public void ShowsTheQuestionAnswersAndSubmitButton()
    {
        string page = new Visitor(host).Open();
        Assert.Contains("<p class=AEQPquestion style='font-size:15px'>Which colour do you like best?</p>", page);
        Assert.Equal(3, Regex.Matches(page, "type=\"radio\"").Count);
        Assert.Contains("value=\"Blue\" /><label", page);
        Assert.Contains("value=\"Submit\" class=\"UserButton\"", page);

        // With the question set empty, the page shows the not-defined notice instead of a form.
        Assert.Contains("No Poll Question and/or Answers defined yet", new Visitor(host).Open("?question="));
    }

    [Fact]
    public void VotesAddUpAndAReturningVoterSeesTheResults()
    {
        // With piechart=0 the results come as bar images, as ShowsTheResultsAsBars asserts, rather
        // than as a Google chart.
        string id = NewPoll(), poll = "?piechart=0&ifr=" + id;
        var first = new Visitor(host);
        string voted = first.Vote(poll, "Green");
        Assert.Contains("Total Votes: 1", voted);
        Assert.DoesNotContain("type=\"radio\"", voted);

        // The same Visitor still holds the cookie set by its vote, so reopening the page shows the
        // results, not the form.
        string back = first.Open(poll);
        Assert.Contains("Total Votes: 1", back);
        Assert.DoesNotContain("type=\"radio\"", back);

        Assert.Contains("Total Votes: 2", new Visitor(host).Vote(poll, "Red"));
        // Counts are stored in answer order Red;Green;Blue. Green from the first voter and Red
        // from the second give 1;1;0.
        Assert.Equal("1;1;0", File.ReadAllText(ExampleHost.PollFile(id)).Trim());
    }

    [Fact]
    public void SubmittingWithNothingChosenAsksForAnAnswer()
    {
        string poll = NewPoll();
        string page = new Visitor(host).Vote("?ifr=" + poll, null);
        Assert.Contains("Please select an answer!", page);
        Assert.Contains("type=\"radio\"", page);
        Assert.False(File.Exists(ExampleHost.PollFile(poll)));
    }

    [Fact]
    public void ShowsTheResultsAsBars()
    {
        // One vote for Red: Red gets Bar7.jpg at 100% with a count of 1, and the others get
        // Bar0.gif at 0%.
        string page = new Visitor(host).Vote("?piechart=0&options=precision=1&ifr=" + NewPoll(), "Red");
        Assert.Contains("Red<br/><img src='/_layouts/15/images/SelmeLio/Bar7.jpg' style='width:214px'", page);
        Assert.Contains("<img src='/_layouts/15/images/SelmeLio/Bar0.gif' style='width:214px'", page);
        Assert.Contains(">100%</td>", page);
        Assert.Contains(">0%</td>", page);
        Assert.Contains(">(1)</td>", page);
        Assert.Contains("Total Votes: 1", page);

        using var browser = new HttpClient();
        // Each bar image is fetched by its src relative to the page and must come back with the
        // matching media type.
        foreach (var image in new[] { ("Bar7.jpg", "image/jpeg"), ("Bar0.gif", "image/gif") })
        {
            string src = Regex.Match(page, "<img src='([^']*" + image.Item1 + ")'").Groups[1].Value;
            var reply = browser.GetAsync(new Uri(new Uri(host.Url), src)).Result;
            Assert.Equal(image.Item2, reply.Content.Headers.ContentType!.MediaType);
        }
    }

    [Fact]
    public void ShowsTheResultsAsAGoogleJavaScriptPie()
    {
        string poll = "?ifr=" + NewPoll();
        var voter = new Visitor(host);
        string donut = voter.Vote(poll, "Blue");
        // Blue is the third answer, so its row index is 2 with its one vote as the value. The
        // default chart is a donut with pieHole 0.4.
        Assert.Contains("data.setValue(2, 0, 'Blue');\n    data.setValue(2, 1, 1);", donut);
        Assert.Contains("pieHole: 0.4", donut);

        // The voter has already voted, so reopening with other options only re-renders the
        // results: piechart=3D gives a 3D PieChart and piechart=Pie a plain pie.
        string threeD = voter.Open(poll + "&options=piechart=3D");
        Assert.Contains("new google.visualization.PieChart(document.getElementById('poll_pie'))", threeD);
        Assert.Contains("is3D:true", threeD);
        Assert.DoesNotContain("pieHole", voter.Open(poll + "&options=piechart=Pie"));
    }

    [Fact]
    public void ShowsTheResultsAsAGoogleImageChart()
    {
        // answers= gives each answer a colour after the |. One vote for No makes chd t:0,1 and the
        // labels 0 (0%)|1 (100%), and the colours go into chco in answer order.
        string page = new Visitor(host).Vote("?options=piechart=p3&answers=Yes|00FF00;No|FF0000&ifr=" + NewPoll(), "No");
        Assert.Contains("<img src='https://chart.googleapis.com/chart?chs=320x196&cht=p&chts=000000,12&chd=t:0,1"
            + "&chco=00FF00,FF0000&chl=0 (0%)|1 (100%)&chds=0,1&chdlp=bv&chdl=Yes (0%)|No (100%)p3'", page);
        Assert.Contains("Total Votes: 1", page);
    }

    [Fact]
    public void ADisabledPartRendersNothing()
    {
        string page = new Visitor(host).Open("?AEdisabled=1");
        Assert.DoesNotContain("Which colour", page);
        Assert.DoesNotContain("Evaluation Version", page);
    }

    [Fact]
    public void WithoutAKeyTheEvaluationNoticeShows()
    {
        Assert.Contains("<font color=#cc0000>Evaluation Version</font>", new Visitor(host).Open());
    }

    [Fact]
    public void AKeyForAnOlderFarmIsRefusedOnSharePoint2019()
    {
        // SPFarm.Local reports a 16.0 build. With this key the page reports no valid SP 2019 key
        // and keeps the evaluation notice.
        string page = new Visitor(host).Open("?wp=1&lk=AEQP-2-1-20000-1-0");
        Assert.Contains("<br>No valid SP 2019 License Key", page);
        Assert.Contains("<font color=#c00>Evaluation Version</font>", page);
    }

    [Fact]
    public void AWrongLicenseKeyIsReported()
    {
        string page = new Visitor(host).Open("?prop.LicenseKey=AEQP-1-2-3");
        // prop.LicenseKey sets the part's key, and a key in this form is reported as invalid.
        Assert.Contains("<br>Invalid License Key<br><b><a href='http://www.vendor.example/apps/page.asp?Q=5755'>", page);
    }

    [Fact]
    public void ShowStandingsShowsTheResultsBesideTheFormOnceVotesExist()
    {
        string poll = "?piechart=0&prop.ShowStandings=true&ifr=" + NewPoll();
        var visitor = new Visitor(host);
        // Before any vote, no totals appear beside the form.
        Assert.DoesNotContain("Total Votes", visitor.Open(poll));

        new Visitor(host).Vote(poll, "Blue");
        string page = visitor.Open(poll);
        Assert.Contains("type=\"radio\"", page);
        Assert.Contains("Total Votes: 1", page);
    }

    [Fact]
    public void AnExpiredPollShowsItsResultsInsteadOfTheForm()
    {
        string poll = "?piechart=0&ifr=" + NewPoll();
        // An EndDate in the past closes the poll even with no votes, and an unparsable value is
        // echoed back in a format error.
        string unvoted = new Visitor(host).Open(poll + "&prop.EndDate=01/01/2020");
        Assert.Contains("Poll has expired", unvoted);
        Assert.DoesNotContain("type=\"radio\"", unvoted);

        new Visitor(host).Vote(poll, "Red");
        string page = new Visitor(host).Open(poll + "&prop.EndDate=01/01/2020");
        Assert.Contains("Total Votes: 1", page);
        Assert.DoesNotContain("type=\"radio\"", page);

        Assert.Contains("Poll Expiration Date Format Error: someday", new Visitor(host).Open(poll + "&prop.EndDate=someday"));
    }

    [Fact]
    public void AnUnpublishedPartShowsOnlyInEditMode()
    {
        Assert.DoesNotContain("Which colour", new Visitor(host).Open("?prop.Published=false"));
        Assert.Contains("Which colour", new Visitor(host).Open("?prop.Published=false&DisplayMode=Edit"));
    }

    [Fact]
    public void EditModeShowsMyEditorWhoseResetPollEmptiesThePoll()
    {
        var voter = new Visitor(host);
        // There is no ifr here, so this test and the others without one share the page's default
        // poll, WelmeVan3f2c9a61_5b7e_4d.
        Assert.Contains("Total Votes", voter.Vote("", "Green"));

        var owner = new Visitor(host);
        Assert.Contains("please choose an answer!", owner.Open());
        string edit = owner.Open("?DisplayMode=Edit");
        Assert.Contains("<span style='color:gray'>Poll ID=WelmeVan3f2c9a61_5b7e_4d</span>", edit);
        Assert.DoesNotContain("please choose an answer!", edit);

        // The reset link's __doPostBack target is HTML-encoded with &#39; quotes. Posting it as
        // __EVENTTARGET runs the reset, after which the counts file is gone and the voter gets the
        // form again.
        string reset = Regex.Match(edit, "__doPostBack\\(&#39;([^&]*AEResetPoll)&#39;").Groups[1].Value;
        owner.PostBack(edit, new Dictionary<string, string> { ["__EVENTTARGET"] = reset });
        Assert.False(File.Exists(ExampleHost.PollFile("3f2c9a61_5b7e_4d")));
        Assert.Contains("type=\"radio\"", voter.Open());
    }

    [Fact]
    public void TraceListsTheDiagnostics()
    {
        string page = new Visitor(host).Open("?AEtrace=1");
        Assert.Contains("<li>Cookie Name=WelmeVan3f2c9a61_5b7e_4d", page);
        Assert.Contains("<li>PollFile=polls/\\WelmeVan3f2c9a61_5b7e_4d.txt", page);
        Assert.DoesNotContain("<li>CreateChildControls", new Visitor(host).Open());
    }

    [Fact]
    public void IframeModeNamesThePollAndResizesTheFrame()
    {
        string poll = NewPoll();
        string page = new Visitor(host).Vote("?ifr=" + poll, "Red");
        // With ifr set, the page resizes its parent frame named AEIF_ plus the poll id, and Red's
        // vote lands first in the file.
        Assert.Contains("window.parent.document.getElementById('AEIF_" + poll + "').height", page);
        Assert.Contains("<style>.AEQPradio {;padding:0 !important}", page);
        Assert.Equal("1;0;0", File.ReadAllText(ExampleHost.PollFile(poll)).Trim());
    }
}
