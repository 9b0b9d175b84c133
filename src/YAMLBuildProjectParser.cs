/*
 * Rewrites variables.BUNDLE_ID in the .gitlab-ci.yml in the folder that contains the Unity Assets
 * folder. SetBundleID deserializes the file into a dictionary with YamlDotNet, replaces that key
 * and serializes the whole dictionary back over the file. Comments and formatting from the
 * original file are not kept.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using YamlDotNet.Core;
using YamlDotNet.Serialization;

using YamlDotNet.RepresentationModel;
using YamlDotNet.Serialization.NamingConventions;

public class BuildData
{
    public Dictionary<string, Dictionary<string, string>> variables { get; set; }
}

public class YAMLBuildProjectParser
{

    private static string GetPathYAML()
    {
        var path = Application.dataPath;
        // Strips the last folder, e.g. /proj/Assets becomes /proj.
        path = Path.GetDirectoryName(path);



        path += "/.gitlab-ci.yml";
        Debug.Log(path);
        return path;
    }



    public static void SetBundleID(string BUNDLE_ID)
    {

        var path = GetPathYAML();

        var readText = File.ReadAllText(path);

        Debug.LogFormat("{0}", readText);

        var stringReader = new StringReader(readText);

        var yaml = new YamlStream();//now i have a List of documents to work with
        yaml.Load(stringReader);

        var deserializer = new DeserializerBuilder()
                       .WithNamingConvention(new CamelCaseNamingConvention())
                       .Build();

        Dictionary<string, object> result = null;

        using (var sr = File.OpenText(path))
        {
            result = deserializer.Deserialize<Dictionary<string, object>>(sr);
        }

        

        // Untyped deserialization gives nested mappings as Dictionary<object,object>. The indexer
        // throws when the file has no variables key, and the cast throws when it is not a mapping.
        var variables = (Dictionary<object,object>)result["variables"];

        variables["BUNDLE_ID"] = BUNDLE_ID;

        result["variables"] = variables;

        var stringBuilder = new System.Text.StringBuilder();
        var stringWriter = new StringWriter(stringBuilder);

        var serializer = new SerializerBuilder()
      
                       .Build();
        serializer.Serialize(stringWriter, result);

        using (StreamWriter outputFile = new StreamWriter(path, false))
        {
            outputFile.WriteLine(stringWriter);
        }
    }

    /// <summary>
    /// Returns the key node of the first pair whose scalar key equals Name, or null; a non-scalar
    /// key throws.
    /// </summary>
    static YamlNode FindNodeWithName(YamlMappingNode mapping, string Name)
    {
        return mapping.Children.FirstOrDefault(pair =>
        {
            var NameAsKey = ((YamlScalarNode)pair.Key).Value;
            Debug.Log(NameAsKey);
            return NameAsKey == Name;
        }).Key;
    }

    static YamlNode FindNodeWithNameInSequence(YamlSequenceNode sequence, string Name)
    {
        return sequence.Children.FirstOrDefault(node =>
        {
            var NameAsKey = ((YamlScalarNode)node).Value;
            Debug.Log(NameAsKey);
            return NameAsKey == Name;
        });

    
    }

}
