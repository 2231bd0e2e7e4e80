/*
 * Parses an XML resource of string-array elements into a dictionary that maps each array's name
 * attribute to the text of its item children, in document order. The constructor parses at once,
 * and getResult returns that same dictionary. While the reader walks the nodes in sequence, key
 * and nodeName carry the current array and the most recent tag from one step to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class ArraysSAXHandler
{
    private Dictionary<string, List<string>> dics;

    public ArraysSAXHandler(string xmlData)
    {
        dics = new Dictionary<string, List<string>>();
        ParseXMl(xmlData);
    }

    public Dictionary<string, List<string>> getResult()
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
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // text.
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
                        if (nodeName.Equals("string-array"))
                        {
                            key = reader.GetAttribute("name");
                            // Repeated array names merge, so a second string-array named k keeps
                            // appending to the first one's list. A missing name attribute gives a
                            // null key, which makes ContainsKey throw. The catch logs that
                            // exception, and the entries collected so far remain.
                            if(!dics.ContainsKey(key)){
                                dics.Add(key, new List<string>());
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        if (nodeName.Equals("item"))
                        {
                            dics[key].Add( reader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        nodeName = reader.Name; 
                        break; 
                }  
            }  
        }
        catch (Exception e) {
            Debug.Log(e);
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }

}
