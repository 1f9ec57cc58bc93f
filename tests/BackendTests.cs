// The backend notice query through the main scene's ParseController, and the notice's type.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Parse;
using Xunit;

public class BackendTests : Play
{
    /// <summary>Runs frames until the answer is in (the backend answers off the main thread).</summary>
    void Until(Func<bool> answered)
    {
        // Polls for at most 5 seconds of wall-clock time, running a host frame between checks so
        // the answers can arrive; the final assert fails the test if none came in time.
        var clock = Stopwatch.StartNew();
        while (!answered() && clock.ElapsedMilliseconds < 5000) host.Frame();
        Assert.True(answered());
    }

    [Fact]
    public void TheNoticeQueryAnswersTheBackendsRecord()
    {
        Launch();
        PONotification first = null;
        IEnumerable<PONotification> all = null;
        string error = null;
        // Both queries start before the wait. Either failure sets error, and && binds tighter than
        // ||, so the wait ends on an error or once both results are in.
        ParseController.QueryFirst(new ParseQuery<PONotification>(), n => first = n, e => error = e);
        ParseController.QueryAll(new ParseQuery<PONotification>(), n => all = n, e => error = e);
        Until(() => first != null && all != null || error != null);
        Assert.Null(error);
        Assert.Equal("Welcome to the maze", first.Title);
        // PONotification's own GetType returns its NotificationType, not the runtime Type.
        Assert.Equal(PONotification.NotificationType.Disclaimer, first.GetType());
        // The stored date is compared in UTC.
        Assert.Equal(new DateTime(2099, 12, 31, 23, 59, 59), first.PromotionEndDate.ToUniversalTime());
        // Assert.Single also checks that QueryAll returned exactly one record.
        Assert.Equal("1.0", Assert.Single(all).MinVersion);
    }

    [Fact]
    public void ANoticeQueryFindingNothingAnswersSuccessWithNull()
    {
        // Writes a data file with an empty Notification list and points PARSE_DATA_FILE at it only
        // for Launch; the finally clears the variable even if Launch throws.
        Directory.CreateDirectory(dataPath);
        var empty = Path.Combine(dataPath, "backend.json");
        File.WriteAllText(empty, "{ \"Notification\": [] }");
        Environment.SetEnvironmentVariable("PARSE_DATA_FILE", empty);
        try { Launch(); }
        finally { Environment.SetEnvironmentVariable("PARSE_DATA_FILE", null); }
        bool answered = false;
        // first starts non-null and answered is set only by the success callback, so the final
        // assert proves success was called with null.
        PONotification first = new PONotification();
        string error = null;
        ParseController.QueryFirst(new ParseQuery<PONotification>(), n => { answered = true; first = n; }, e => error = e);
        Until(() => answered || error != null);
        Assert.Null(error);
        Assert.Null(first);
    }

    [Fact]
    public void TheNoticeTypeIsReadFromTheBackendsTextExactly()
    {
        var types = new[] { "CrossPromotion", "Cross Promotion", "CP", "Disclaimer", "D", "LimitedOffer", "Limited Offer", "LO", "limited offer", "LO ", null };
        // Only exact names or abbreviations count: "Cross Promotion" gives 1, but "limited offer"
        // (wrong case), "LO " (trailing space) and null give 0.
        Assert.Equal(new[] { 1, 1, 1, 2, 2, 3, 3, 3, 0, 0, 0 }, types.Select(t => (int)new PONotification { Type = t }.GetType()));
    }
}
