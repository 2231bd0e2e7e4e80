using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 读取文本表: a text table under Resources/S_Strings/, one row a line.
/// </summary>
public class ReadTxtUtils
{
    private const string TxtPath = "S_Strings/";

    /// <summary>
    /// The rows of S_Strings/NAME, trimmed, in file order; blank lines are left out, so every row
    /// returned can be split into its fields. A missing table gives an empty list.
    /// </summary>
    public static List<string> getTxtList(string name)
    {
        List<string> result = new List<string>();
        TextAsset asset = Resources.Load<TextAsset>(TxtPath + name);
        if (asset == null)
        {
            Debug.LogError("ReadTxtUtils: no text table " + TxtPath + name);
            return result;
        }

        StringReader sr = null;
        try
        {
            sr = new StringReader(asset.text);
            string line = null;
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0)
                {
                    result.Add(line);
                }
            }
        }
        catch (IOException e)
        {
            Debug.LogError(e.ToString());
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
        return result;
    }
}
