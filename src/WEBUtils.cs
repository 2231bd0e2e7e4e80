/*
 * Sends commands to the game server and turns the replies into string lists. GetWWW wraps the
 * command ids, key and parameters in a SOAP envelope posted to Constant.wcf_url, and
 * getRequestResult pulls the text of each a:string element from the reply in order. GetPostWWW
 * instead posts the same values as form fields to Constant.get_url with the parameters joined by
 * '@', and getPostResult splits a reply on '@'. GET posts an arbitrary field dictionary. Both
 * result readers log through printResult when Constant.IsPrintLog is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using System;

/// <summary>
/// 请求web服务器工具类
/// </summary>
public class WEBUtils{

    /// <summary>
    /// 打印输出的参数
    /// </summary>
    /// <param name="_cmd1"></param>
    /// <param name="_cmd2"></param>
    /// <param name="_id"></param>
    /// <param name="_key"></param>
    /// <param name="_params"></param>
    /// <returns></returns>
    private static string getPrintParams(int _cmd1, int _cmd2, int _id, string _key, string[] _params)
    {
        // Builds a one-line log of the call, with params shown comma-separated in brackets. For
        // example {"a","b","c"} gives ",[a,b,c]", {"x"} gives ",[x]", and an empty array adds
        // nothing.
        string result = "url==>" + Constant.wcf_url + "  parms==>" + _cmd1 + "," + _cmd2 + "," + _id + "," + _key;
        if (_params != null)
        {
            for (int i =0, len = _params.Length; i<len; i++)
            {
                // A single element must close the bracket itself, since it is both first and last.
                if (len == 1)
                {
                    result += ",[" + _params[i] + "]";
                    break;
                }
                else if (i == 0)
                {
                    result += ",[" + _params[i] + ",";
                }
                else if (i == len - 1)
                {
                    result += _params[i] + "]"; 
                }
                else
                {
                    result += _params[i] + ",";
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 获得web服务器反馈的数据
    /// </summary>
    /// <param name="_cmd1"></param>
    /// <param name="_cmd2"></param>
    /// <param name="_id"></param>
    /// <param name="_key"></param>
    /// <param name="_params"></param>
    /// <returns></returns>
	public static WWW GetWWW( int _cmd1, int _cmd2, int _id, string _key, string[] _params){
        if (Constant.IsPrintLog)
            Debug.LogWarning(getPrintParams(_cmd1, _cmd2, _id, _key, _params));

	    string url = Constant.wcf_url;
	    StringBuilder strbuilder = new StringBuilder ();
	    strbuilder.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><DoCommand xmlns=\"http://127.0.0.1\">");
	    strbuilder.Append("<_cmd1>" + _cmd1.ToString () + "</_cmd1>");
	    // The integers need no escaping, unlike the key and parameters below.
	    strbuilder.Append("<_cmd2>" + _cmd2 + "</_cmd2>");
	    strbuilder.Append ("<_id>" + _id.ToString () + "</_id>");
	    // _key and each param are XML-escaped before insertion, so a value holding '<' or '&'
	    // stays text inside the envelope.
	    strbuilder.Append("<_key>" + System.Security.SecurityElement.Escape(_key) + "</_key>");
	    strbuilder.Append("<_params xmlns:d4p1=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">");
	    // A null _params still sends an empty _params element.
	    if (_params != null) {
            foreach (string param in _params)
            {
                strbuilder.Append("<d4p1:anyType xmlns:d5p1=\"http://www.w3.org/2001/XMLSchema\" i:type=\"d5p1:string\">" + System.Security.SecurityElement.Escape(param) + "</d4p1:anyType>");
            }
		}
		strbuilder.Append("</_params></DoCommand>");
		strbuilder.Append("</s:Body></s:Envelope>");
		
		Hashtable headers = new Hashtable ();
		headers.Add ("Content-Type", "text/xml; charset=utf-8");
        headers.Add("SOAPAction", "\"http://127.0.0.1/TS_Server/DoCommand\"");
        headers.Add("Expect", "100-continue");
        headers.Add("Connection", "keep-alive");
		// Supplying the byte body makes WWW send a POST with these headers.
		return new WWW (url,Encoding.UTF8.GetBytes (strbuilder.ToString ()), headers);
	}

    /// <summary>
    /// 获得web服务器反馈的XML对象
    /// </summary>
    /// <param name="xmlData"></param>
    /// <returns></returns>
    public static List<string> getRequestResult(string xmlData)
    {
        var result = new List<string>();
        
        XmlNodeReader reader = null;
        string nodeName = string.Empty;
        string value = string.Empty; 
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData); 
            reader = new XmlNodeReader(xmlDoc); 
            
            // nodeName holds the name of the most recent start or end tag, so text is kept only
            // when it directly follows an a:string tag.
            while (reader.Read())  
            {
                switch (reader.NodeType)  
                {
                    case XmlNodeType.Element:
                        nodeName = reader.Name;
                        break;
                    case XmlNodeType.Text:
                        value = reader.Value;
                        if (nodeName.Equals("a:string"))
                        {
                            // Values are added in document order, which the parsers rely on when
                            // they read by index. An empty a:string has no Text node and adds
                            // nothing, so every later value moves up one index.
                            result.Add(reader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        nodeName = reader.Name; 
                        break; 
                }  
            }  
        }
        catch (Exception e) {
            // A malformed reply is logged, and the values read so far are returned rather than an
            // exception being thrown.
            Debug.Log(e);
        }
        finally
        {
            if(reader!=null)
                reader.Close();
        }
        printResult(result);
        return result;
    }

    /// <summary>
    /// 打印返回结果
    /// </summary>
    /// <param name="list"></param>
    private static void printResult(List<string> list)
    {
        if (Constant.IsPrintLog)
        {
            string str = string.Empty;
            foreach (var item in list)
            {
                // Concatenates every value in brackets, for example [1][abc]. Nothing is logged
                // for an empty list.
                str += "[" + item + "]";
            }
            if (str.Length > 0)
                LogUtils.LogWarning("result==>" + str);
        }
    }

    /// <summary>
    /// 获得web服务器反馈的数据
    /// </summary>
    /// <param name="_url"></param>
    /// <param name="_parms"></param>
    /// <returns></returns>
    public static WWW GET(string _url, Dictionary<string, string> _parms)
    {
        //替换应用编号
        if (_parms.ContainsKey("GAMECODE"))
            _parms["GAMECODE"] = Constant.AppCode;
        else if (_parms.ContainsKey("_gameCode"))
            _parms["_gameCode"] = Constant.AppCode;

        // By this point the caller's own dictionary holds Constant.AppCode under GAMECODE, or
        // under _gameCode when GAMECODE is absent.
        string getStr = string.Empty;
        foreach (string key in _parms.Keys)
        {
            getStr += key + "=" + _parms[key] + "&";
        }

        // The query string is built only for the log. Removing the trailing '&' gives, for
        // example, url?a=1&b=2, and an empty dictionary makes Substring throw. The request itself
        // is a form POST to _url.
        getStr = _url + "?" + getStr.Substring(0, getStr.Length - 1);
        LogUtils.Log(getStr,LogType.Warning);

        WWWForm form = new WWWForm();

        foreach (string key in _parms.Keys)
        {
            form.AddField(key, _parms[key]);
        }
        
        return new WWW(_url, form);
    }

    /// <summary>
    /// 获得web服务器反馈的数据
    /// </summary>
    /// <param name="_cmd1"></param>
    /// <param name="_cmd2"></param>
    /// <param name="_id"></param>
    /// <param name="_key"></param>
    /// <param name="_params"></param>
    /// <returns></returns>
    public static WWW GetPostWWW(int _cmd1, int _cmd2, int _id, string _key, string[] _params)
    {
        // Unlike GetWWW, this logs every call regardless of Constant.IsPrintLog.
        Debug.LogWarning(getPrintParams(_cmd1, _cmd2, _id, _key, _params));

        WWWForm form = new WWWForm();
        form.AddField("CMD","visitwcf");
        form.AddField("GAMECODE", "TS_CN");
        form.AddField("address", Constant.wcf_url);
        form.AddField("cmd1", _cmd1 + string.Empty);
        form.AddField("cmd2", _cmd2 + string.Empty);
        form.AddField("uid", _id + string.Empty);
        form.AddField("key", _key);
        string paramsStr = string.Empty;
        if (_params != null)
        {
            // The '@' join mirrors the split in getPostResult. A null _params sends an empty
            // field.
            paramsStr = string.Join("@", _params);
        }
        form.AddField("params", paramsStr);
        return new WWW(Constant.get_url, form);
    }

    /// <summary>
    /// 获得web服务器反馈的XML对象
    /// </summary>
    /// <param name="xmlData"></param>
    /// <returns></returns>
    public static List<string> getPostResult(string xmlData)
    {
        var result = new List<string>();
        if (xmlData != null)
        {
            // Splitting on '@' gives at least one entry, so an empty reply becomes a one-element
            // list holding an empty string. A null reply gives an empty list.
            string[] datas = xmlData.Split('@');
            result = datas.ToList<string>();
        }
        printResult(result);
        return result;
    }
}
