using UnityEngine;
using System.Xml;
using System.IO;
using System.Linq;
using System.Globalization;


/// <summary>
/// Editor helper that reads and writes app_name in Android strings.xml under
/// Assets/Plugins/Android/res.
/// </summary>
public class ApplicationNameXMLParser  {

	public const string stringsPath = "Plugins/Android/res/values{0}/strings.xml";
	
	public static string GetNameToField(SystemLanguage lang)
	{
        // Empty string when the file or its app_name entry is missing.
        var App_nameNode = GetApp_nameNode(lang);	
		if(App_nameNode != null)
		{
			return App_nameNode.InnerText;
		}
        return string.Empty;
	
		
	}

    /// <summary>
    /// Writes only when an app_name node exists, then saves the whole document back to its path.
    /// </summary>
    public static void SetNameToXml(SystemLanguage lang, string NameValue)
	{
		var App_nameNode = GetApp_nameNode(lang);	
		if(App_nameNode != null)
		{
			App_nameNode.InnerText = NameValue;
			App_nameNode.OwnerDocument.Save(GetPathOnAplicationNAmeXML(lang));
		}
	}

    /// <summary>
    /// English maps to "values". Other languages add a dash and the language's two-letter code,
    /// e.g. Russian gives "values-ru" and German "values-de"; a language with no such culture takes
    /// the first two letters of the enum name in lower case. The folder is created but not the file;
    /// a missing file logs an error and returns null.
    /// </summary>
    public static string GetPathOnAplicationNAmeXML(SystemLanguage lang)
    {
        var langValues = string.Empty;
        var culture = System.Array.Find(CultureInfo.GetCultures(CultureTypes.NeutralCultures), c => c.EnglishName == lang.ToString());
        if (lang != SystemLanguage.English) langValues = "-" + (culture != null ? culture.TwoLetterISOLanguageName : lang.ToString().Substring(0, 2).ToLower());
        var stringsPathWithLang = string.Format(stringsPath, langValues);
        stringsPathWithLang = Path.Combine(Application.dataPath, stringsPathWithLang);
        Directory.CreateDirectory(Path.GetDirectoryName(stringsPathWithLang));

        if (!File.Exists(stringsPathWithLang))
        {
            Debug.LogError("File NotFound");
            return null;

        }


        return stringsPathWithLang;
        
    }

    public static XmlDocument GetApplicationNameOnXml(SystemLanguage lang)
    {
        var path = GetPathOnAplicationNAmeXML(lang);
        if (path == null) return null;
        
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, loading fetches no external DTDs or entities.
        xmlDoc.XmlResolver = null;
     
        xmlDoc.Load(path);
        return xmlDoc;
    }
	
	public static XmlNode GetApp_nameNode(SystemLanguage lang)
	{
        var xmlDoc = GetApplicationNameOnXml(lang);
		if (xmlDoc == null) return null;
		XmlElement root = xmlDoc.DocumentElement;
        XmlNodeList nodeList = root.GetElementsByTagName("string");
		return FindNodeWithPairAtributeNameValue(nodeList, "name", "app_name");


	}

	
	/// <summary>
	/// Returns the first node carrying the given attribute name and value. Reaching a node with no
	/// attributes ends the search with null.
	/// </summary>
	public static XmlNode FindNodeWithPairAtributeNameValue(XmlNodeList NodeCollection, string AttributeName, string AttributesValue)
	{
        
        foreach(XmlNode childNode in NodeCollection)
		{
			
            var count = childNode.Attributes.Count;
            if (count == 0)
            {


                return null;
            }

            var collectionAtribute = childNode.Attributes.Cast<XmlAttribute>();

            var matchingAttribute = collectionAtribute.FirstOrDefault(a => a.Name == AttributeName && a.Value == AttributesValue);
            
            if (matchingAttribute != null)
            {
				return childNode;
			}
		}
		
		return null;
	}
}
