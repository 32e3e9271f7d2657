/*
 * Reads a comma-separated file from StreamingAssets/Excel into ExcelConfig rows, and writes a list
 * of strings as lines to a file under persistentDataPath/u. OnReadExcel returns null when the file
 * is missing, skips the header row, and keeps any commas inside the content column.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
public class ExcelConfig
{
    public string name;
    public string id;
    public string timer;
    public string content;
}
public class ExcelHandler
{

    public static List<ExcelConfig> OnReadExcel(string fileName)
    {
        List<ExcelConfig> configs = new List<ExcelConfig>();
        string filePath = Application.streamingAssetsPath + "/Excel" + "/" + fileName;
        if (!File.Exists(filePath))
        {
            return null;
        }


        string[] a = File.ReadAllLines(filePath,Encoding.UTF8);
        // 从第1行开始读，第0行忽略
        for (int i = 1; i < a.Length; i++)
        {
            string[] s = a[i].Split(',');
            // Columns after the third are joined back with commas, so "a,1,5,hi,there" gives the
            // content "hi,there". Every row needs at least four columns.
            if (s.Length > 4)
            {
                string t = "";
                for (int j = 3; j < s.Length; j++)
                {
                    t += s[j];
                    t += j == s.Length - 1 ? "" : ",";
                }
                configs.Add(new ExcelConfig { name = s[0], id = s[1], timer = s[2], content = t });
            }
            else
            {
                configs.Add(new ExcelConfig { name = s[0], id = s[1], timer = s[2], content = s[3] });
            }
        }
        Debug.Log("config:" + (configs == null));
        return configs;
    }

    public static void OnWriteCsv(string fileName,List<string> content)
    {
        
        Debug.Log(Application.persistentDataPath);
        string f = Application.persistentDataPath + "/u";
        if (!Directory.Exists(f))
        {
            Directory.CreateDirectory(f);
        }
        // Creating and closing this stream creates or empties the file before the writer opens it.
        // The folder check above makes sure the directory exists.
        FileStream fileStream = new FileStream(f + "/" + fileName, FileMode.Create);
        fileStream.Close();

        StreamWriter sw = new StreamWriter(f + "/" + fileName, false, Encoding.UTF8);
        for (int i = 0; i < content.Count; i++)
        {
            sw.WriteLine(content[i]);
        }

        sw.Close();
    }

}
