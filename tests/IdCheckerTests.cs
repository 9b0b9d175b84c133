// The ID checker's token set, its local storage (a temp copy of the shipped Resources file) and look-ups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dordevel.IDChecker;
using IDCheckerInternalDordevel;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh class instance, so every test works on its own temp folder holding a copy
/// of the shipped token storage, and Dispose removes that folder.
/// </summary>
public class IdCheckerTests : IDisposable
{
    /// <summary>
    /// This answer is used by the parse test. Its amplitudeId and the gp bundle carry surrounding
    /// spaces, and the ios entry lists one admob unit while gp lists three.
    /// </summary>
    const string Answer = @"{""_id"":{""$oid"":""5a1b""},""applicationName"":""Drone Strike"",""isCompleted"":false,""amplitudeId"":"" amp-2 "",""data"":[
        {""bundle"":""com.d.ios"",""platformName"":""ios"",""wazzappAdsToken"":""w-ios"",""flurryId"":""f-ios"",""admobUnits"":[""b-ios""],""unityAdsUnits"":""u-ios""},
        {""bundle"":"" com.d "",""platformName"":""gp"",""wazzappAdsToken"":""w-gp"",""flurryId"":""f-gp"",""admobUnits"":[""b-gp"",""i-gp"",""r-gp""],""unityAdsUnits"":""u-gp""}]}";
    /// <summary>
    /// The "N" format gives 32 hex digits without dashes, so each instance gets its own folder
    /// name.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "idchecker-" + Guid.NewGuid().ToString("N"));
    string Storage => Path.Combine(dir, "Resources", "DordevelTokens.json");

    /// <summary>
    /// Host.Reset first clears earlier state. The storage copy is in place before DataPath points
    /// at the folder, and CurrentInstance is cleared so no token set cached by another test is
    /// seen.
    /// </summary>
    public IdCheckerTests()
    {
        Host.Reset();
        Directory.CreateDirectory(Path.Combine(dir, "Resources"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "DordevelTokens.json"), Storage);
        Host.DataPath = dir;
        TokenInformation.CurrentInstance = null;
    }

    public void Dispose()
    {
        // DataPath goes back to the output folder without a trailing separator before the temp
        // folder is deleted recursively.
        Host.DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        TokenInformation.CurrentInstance = null;
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Builds a platform entry shaped like a parsed answer item. The bundle is always "com.d", the
    /// wazzapp token is "w-" plus the platform name, and the admob units go in banner,
    /// interstitial, rewarded order.
    /// </summary>
    static TokenData Platform(string name, string banner, string inter, string rewarded, string flurry, string unity) =>
        new TokenData(new Dictionary<string, object> {
            { "bundle", "com.d" }, { "platformName", name }, { "wazzappAdsToken", "w-" + name }, { "flurryId", flurry },
            { "unityAdsUnits", unity }, { "admobUnits", new List<object> { banner, inter, rewarded } } });

    /// <summary>
    /// Only the amplitude key and the platforms vary between calls; the top-level values are fixed.
    /// </summary>
    static TokenInformation Info(string amplitude, params TokenData[] data) =>
        new TokenInformation { Id = "id-1", IsCompleted = true, ApplicationName = "app", AmplitudeID = amplitude, Data = data.ToList() };

    [Fact]
    public void ParseJSON_ReadsTheAnswer_AndWritesTheStorage()
    {
        var info = TokenInformation.ParseJSON(Answer);
        // Leading and trailing spaces are trimmed, so " amp-2 " comes back as "amp-2".
        Assert.Equal(("5a1b", "Drone Strike", false, "amp-2"), (info.Id, info.ApplicationName, info.IsCompleted, info.AmplitudeID));
        Assert.Equal(new[] { "ios", "gp" }, info.Data.Select(d => d.PlatformName));
        // An entry with fewer than three admob units is padded with empty strings up to three.
        Assert.Equal(new[] { "b-ios", "", "" }, info.Data[0].AdMob);
        // Index 2 of admobUnits becomes the rewarded token, and " com.d " is trimmed like the
        // amplitude key.
        Assert.Equal(("com.d", "r-gp", "f-gp"), (info.Data[1].Bundle, info.Data[1].Tokens[TokenType.AdMob_Rewarded], info.Data[1].Tokens[TokenType.Flurry]));
        Host.Reset();                              // drops the cached asset, so the storage is read again
        // The storage is read again after the reset, which shows that ParseJSON wrote it. The
        // Unity and DordeVel tokens come from the gp entry, not the ios one.
        DordevelIDChecker.InitializeLocalTokenStorage();
        Assert.Equal(("amp-2", "u-gp", "w-gp"), (DordevelIDChecker.GetTokenByType(TokenType.Amplitude),
            DordevelIDChecker.GetTokenByType(TokenType.Unity), DordevelIDChecker.GetTokenByType(TokenType.DordeVel)));
    }

    [Fact]
    public void ParseJSON_ErrorAnswer_GivesNull_StorageUnchanged()
    {
        var before = File.ReadAllText(Storage);
        // An answer with an error field yields null and leaves the storage text untouched.
        Assert.Null(TokenInformation.ParseJSON("{\"error\":\"unknown bundle\"}"));
        Assert.Equal(before, File.ReadAllText(Storage));
    }

    [Fact]
    public void GetTokenByType_FromTheShippedStorage_AndGetTokenByName()
    {
        DordevelIDChecker.InitializeLocalTokenStorage();
        var expected = new Dictionary<TokenType, string> {
            { TokenType.Amplitude, "amplitude-api-key" }, { TokenType.AdMob_Banner, "admob-banner-unit" },
            { TokenType.AdMob_Interstitial, "admob-interstitial-unit" }, { TokenType.AdMob_Rewarded, "admob-rewarded-unit" },
            { TokenType.Flurry, "flurry-id" }, { TokenType.Unity, "unity-ads-game-id" }, { TokenType.DordeVel, "dordevel-ads-token" } };
        // This walks every TokenType value, so a new enum member without an expected value fails
        // here.
        Assert.Equal(expected, Enum.GetValues<TokenType>().ToDictionary(t => t, DordevelIDChecker.GetTokenByType));
        // An unknown name gives an empty string.
        Assert.Equal(("flurry-id", "amplitude-api-key", ""),
            (TokenInformation.GetTokenByName("Flurry"), TokenInformation.GetTokenByName("Amplitude"), TokenInformation.GetTokenByName("Facebook")));
        // Replacing CurrentInstance changes what GetTokenByType returns. With only an ios entry
        // the Unity token is empty, while Amplitude still comes from the instance.
        TokenInformation.CurrentInstance = Info("amp-4", Platform("ios", "b", "i", "r", "f", "u"));
        Assert.Equal(("amp-4", ""), (DordevelIDChecker.GetTokenByType(TokenType.Amplitude), DordevelIDChecker.GetTokenByType(TokenType.Unity)));
    }

    [Fact]
    public void Read_NoStorage_LogsAndGivesNull()
    {
        File.Delete(Storage);
        // A missing file gives a null result and a log line, not an exception.
        Assert.Null(TokenInformation.Read());
        Assert.Contains(Host.Logs, l => l.StartsWith("Error: Local Token values could not be deserilized"));
    }

    [Fact]
    public void ToJSON_Write_Read_RoundTrip()
    {
        var info = Info("amp-3", Platform("gp", "b", "i", "r", "f", "u"), Platform("amaz", "b2", "", "", "f2", "u2"));
        var json = info.ToJSON();
        // The serialized key is wazzappAdsToken, the same key ParseJSON reads.
        Assert.Contains("\"wazzappAdsToken\":\"w-amaz\"", json);
        info.Write();
        // As in the parse test, the reset makes Read go to the file just written.
        Host.Reset();
        var back = TokenInformation.Read();
        Assert.Equal(("id-1", true, "app", "amp-3"), (back.Id, back.IsCompleted, back.ApplicationName, back.AmplitudeID));
        Assert.Equal(info.Data[0].Tokens, back.Data[0].Tokens);
        // The platform name "amaz" maps to TokenData.Platform.Amazon.
        Assert.Equal(TokenData.Platform.Amazon, back.Data[1].PlatformType);
        // Serializing the read copy gives the same text, so field order and formatting survive a
        // round trip.
        Assert.Equal(json, back.ToJSON());
    }

    [Fact]
    public void Diff_TokensAndPlatforms_RemoteOnlyPlatformJoinsCombined()
    {
        var local = Info("amp", Platform("gp", "b", "i", "", "f", "u"), Platform("ios", "b", "i", "r", "f", "u"));
        var remote = Info("amp", Platform("gp", "b", "i2", "r", "", "u"), Platform("amaz", "b", "i", "r", "f", "u"));
        var diff = new DiffTokenInformation(local, remote);
        // For gp, banner b/b is Unchanged, interstitial i→i2 is Changed, rewarded ""→r is New,
        // flurry f→"" is Deleted and unity u/u is Unchanged.
        var tokens = new Dictionary<TokenType, ChangeType> {
            { TokenType.AdMob_Banner, ChangeType.Unchanged }, { TokenType.AdMob_Interstitial, ChangeType.Changed },
            { TokenType.AdMob_Rewarded, ChangeType.New }, { TokenType.Flurry, ChangeType.Deleted }, { TokenType.Unity, ChangeType.Unchanged } };
        // DiffData holds only platforms present on both sides, which here is just gp.
        Assert.Equal(tokens, diff.DiffData.Single().Tokens);
        // Data has one entry per platform in combined order: gp is Changed because a token
        // differs, ios is Deleted as local-only, and amaz is New as remote-only.
        Assert.Equal(new[] { ChangeType.Changed, ChangeType.Deleted, ChangeType.New }, diff.Data);
        // The constructor modifies local in place: Combined is the same object, with the
        // remote-only amaz entry appended after the local ones.
        Assert.Same(local, diff.Combined);
        Assert.Equal(new[] { "gp", "ios", "amaz" }, diff.Combined.Data.Select(d => d.PlatformName));
        Assert.Equal((ChangeType.Unchanged, ChangeType.Unchanged, ChangeType.Unchanged), (diff.AmplitudeID, diff.ApplicationName, diff.IsCompleted));
    }

    [Fact]
    public void Diff_NullRemoteKeepsDefaults_ChangedAmplitudeOnly()
    {
        var local = Info("amp", Platform("gp", "b", "i", "r", "f", "u"));
        // With no remote, the three top-level fields report Changed, no platform is compared and
        // Combined is still local.
        var none = new DiffTokenInformation(local, null);
        Assert.Equal((ChangeType.Changed, ChangeType.Changed, ChangeType.Changed), (none.AmplitudeID, none.ApplicationName, none.IsCompleted));
        Assert.Empty(none.Data);
        Assert.Same(local, none.Combined);
        var diff = new DiffTokenInformation(local, Info("amp-2", Platform("gp", "b", "i", "r", "f", "u")));
        // Only the amplitude key differs, so only AmplitudeID is Changed.
        Assert.Equal((ChangeType.Changed, ChangeType.Unchanged, ChangeType.Unchanged), (diff.AmplitudeID, diff.ApplicationName, diff.IsCompleted));
        Assert.Equal(new[] { ChangeType.Unchanged }, diff.Data);
        // No remote-only platform exists, so local keeps its single entry.
        Assert.Single(local.Data);
    }
}
