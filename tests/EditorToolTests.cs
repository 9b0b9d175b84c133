// The editor tools read and write their files under a temporary Application.dataPath.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test points Application.dataPath at a new temporary folder. Dispose restores the old path
/// and deletes the folder.
/// </summary>
public class EditorToolTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the path in use before
    /// Host.Reset and the swap.
    /// </summary>
    readonly string dataPath = Host.DataPath;

    public EditorToolTests()
    {
        Host.Reset();
        Directory.CreateDirectory(root);
        Host.DataPath = root;
    }

    public void Dispose()
    {
        Host.DataPath = dataPath;
        Directory.Delete(root, true);
    }

    /// <summary>
    /// Writes a strings.xml holding the given entries under Plugins/Android/res/&lt;folder&gt;.
    /// </summary>
    void Strings(string folder, string entries)
    {
        var dir = Path.Combine(root, "Plugins/Android/res", folder);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "strings.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<resources>" + entries + "</resources>");
    }

    [Fact]
    public void ApplicationNameXMLParser_ReadsAndWritesAppNamePerLanguage()
    {
        // values is read for English and values-ru for Russian. Writing the Russian name changes
        // neither the English file nor its other entries.
        Strings("values", "<string name=\"other\">x</string><string name=\"app_name\">Drone</string>");
        Strings("values-ru", "<string name=\"app_name\">Дрон</string>");
        Assert.Equal("Drone", ApplicationNameXMLParser.GetNameToField(SystemLanguage.English));
        Assert.Equal("Дрон", ApplicationNameXMLParser.GetNameToField(SystemLanguage.Russian));

        ApplicationNameXMLParser.SetNameToXml(SystemLanguage.Russian, "Дрон 2");
        Assert.Equal("Дрон 2", ApplicationNameXMLParser.GetNameToField(SystemLanguage.Russian));
        Assert.Equal("Drone", ApplicationNameXMLParser.GetNameToField(SystemLanguage.English));
        Assert.Contains("other", File.ReadAllText(Path.Combine(root, "Plugins/Android/res/values/strings.xml")));
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Error:") || l.StartsWith("Exception:"));
    }

    [Fact]
    public void ApplicationNameXMLParser_MissingFileLogsAndMissingEntryGivesEmpty()
    {
        // With no German file the name is empty, an error is logged, and the values-de folder is
        // created.
        Assert.Equal("", ApplicationNameXMLParser.GetNameToField(SystemLanguage.German));
        Assert.Contains("Error: File NotFound", Host.Logs);
        Assert.True(Directory.Exists(Path.Combine(root, "Plugins/Android/res/values-de")));

        // A nameless string entry before app_name makes the English lookup give an empty name.
        Strings("values", "<string>plain</string><string name=\"app_name\">Drone</string>");
        Assert.Equal("", ApplicationNameXMLParser.GetNameToField(SystemLanguage.English));
    }

    [Fact]
    public void YAMLBuildProjectParser_SetBundleID_RewritesTheVariable()
    {
        // With dataPath at root/Assets, the CI file is looked for in dataPath's parent folder.
        Host.DataPath = Path.Combine(root, "Assets");
        var ci = Path.Combine(root, ".gitlab-ci.yml");
        File.WriteAllText(ci, "variables:\n  BUNDLE_ID: com.old.game\n  UNITY: '2019'\nstages:\n- build\n");
        YAMLBuildProjectParser.SetBundleID("com.new.game");

        var text = File.ReadAllText(ci);
        Assert.Contains("BUNDLE_ID: com.new.game", text);
        Assert.DoesNotContain("com.old.game", text);
        // Other entries survive the rewrite, though the quotes around UNITY's value may be
        // dropped.
        Assert.Contains("UNITY: 2019", text.Replace("'", ""));
        Assert.Contains("- build", text);
        Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception:"));
    }
}
