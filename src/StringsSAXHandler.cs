/*
 * Parses an XML resource of string elements into a dictionary that maps each name attribute to the
 * element's text. The constructor parses immediately, and getResult returns that same dictionary.
 * key and nodeName carry the current element across reader steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
/// <summary>
/// 解析字符串对象
/// </summary>
public class StringsSAXHandler  {
    private Dictionary<string, string> dics;

    public StringsSAXHandler(string xmlData) 
	{
        dics = new Dictionary<string, string>();
        ParseXMl(xmlData);
	}

    public Dictionary<string, string> getResult()
    {
        return dics; 
    }

    private void ParseXMl(string xmlData)
    { 
        List<string> result = new List<string>();

        XmlNodeReader reader = null;
        string nodeName = string.Empty; 
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData); 
            reader = new XmlNodeReader(xmlDoc); 

            string key = string.Empty;
            while (reader.Read())  
            {
                switch (reader.NodeType)  
                {
                    case XmlNodeType.Element:
                        nodeName = reader.Name;
                        if (nodeName.Equals("string"))
                        {
                            key = reader.GetAttribute("name");
                        }
                        break;
                    case XmlNodeType.Text:
                        if (nodeName.Equals("string"))
                        {
                            // The first value for a name wins, and later duplicates are ignored.
                            // An empty element produces no Text node and so no entry.
                            if (!dics.ContainsKey(key)){
                                dics.Add(key, reader.Value);
                            }
                            
                        }
                        break;
                    case XmlNodeType.EndElement:
                        nodeName = reader.Name; 
                        break; 
                }  
            }  
        }
        catch (Exception e) {
            // A parse error is only logged; entries read before it stay in the dictionary.
            Debug.Log(e);
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }  
    }

}
