/*
 * Handles local files: a version file and an empty md5.csv in persistentDataPath/u, a multi-line
 * CSV reader over Resources, conversion between half-width and full-width characters, and raw byte
 * writing. Two coroutines open the asset bundle at persistentDataPath/c/csv_ab and log the lines
 * of its first asset. The methods share no state; each builds its paths from
 * Application.persistentDataPath or Resources on every call.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
public class FileHandler
{

    public static void CheckVersionsFile()
    {
        string s_file_path = Application.persistentDataPath + "/u";
        if (!Directory.Exists(s_file_path))
        {
            Directory.CreateDirectory(s_file_path);
        }
        // An existing version file ends the method, so the version and the empty md5.csv are
        // written only when no version file is present. The stored version stays the one that
        // first created it.
        if (File.Exists(s_file_path + "/version"))
        {
            return;
        }
        FileStream fileStream = new FileStream(s_file_path + "/version", FileMode.Create);
        // Stores Application.version as raw UTF-8 bytes with no newline.
        byte[] bytes = Encoding.UTF8.GetBytes(Application.version);
        fileStream.Write(bytes, 0, bytes.Length);
        fileStream.Close();

        File.Create(s_file_path + "/md5.csv").Close();
    }

    /// <summary>
    /// 在res目录下读取csv文件
    /// </summary>
    public static List<ExcelConfig> OnReadResExcel(string fileName)
    {
        List<ExcelConfig> configs = new List<ExcelConfig>();
        TextAsset textAsset = Resources.Load("CSV/" + fileName) as TextAsset;
        if (textAsset == null)
        {
            return null;
        }
        // Splitting only on '\n' leaves any '\r' from CRLF text inside the fields and the joined
        // lines.
        string[] line = textAsset.text.Split('\n');
        // Each record's header line is name,timer,count,content..., where count is how many
        // physical lines the record spans, the header included. The id field is never set.
        int position = 2;//表示分割的数量所在位置
        int l = 0;
        // i never changes, so the loop runs while the header index l is below the last index, and
        // the piece after the final '\n' is never read as a header. The count must be at least 1
        // for l to advance.
        for (int i = line.Length - 1; i > l;)
        {
            string[] s = line[l].Split(',');
            int c = int.Parse(s[position]);
            string t = string.Empty;
            if (c == 1)
            {
                if (s.Length > 4)
                {
                    for (int j = 3; j < s.Length; j++)
                    {
                        t += s[j];
                        if (j == s.Length - 1)
                        {
                            break;
                        }
                        t += ",";
                    }
                }
                else
                {
                    t = s[3];
                }
            }
            else
            {
                // Trace with the lines "A,5,3,hello,world", "two", "three" and "": this loop gives
                // t = "two\nthree", the content becomes "hello,world\ntwo\nthree", and l moves
                // from 0 to 3, which ends the loop.
                for (int j = 1; j <= c - 1; j++)
                {
                    if (c == j + 1)
                    {
                        t += line[j + l];
                    }
                    else
                    {
                        t += line[j + l] + '\n';
                    }
                }
                string g = string.Empty;
                if (s.Length > 4)
                {
                    for (int j = 3; j < s.Length; j++)
                    {
                        g += s[j];
                        if (j == s.Length - 1)
                        {
                            break;
                        }
                        g += ",";
                    }
                }
                else
                {
                    g = s[3];
                }
                t = g + '\n' + t;
            }
            l = l + c;
            configs.Add(new ExcelConfig { name = s[0], timer = s[1], content = t });
        }
        return configs;
    }

    /// <summary>
    /// 半角转全角
    /// </summary>
    public static string ToSBC(string input)
    {
        // Maps ASCII 33 to 126 to U+FF01 to U+FF5E by adding 65248, and space to U+3000.
        // Characters below 32, such as newlines and tabs, are kept.
        char[] c = input.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            //半角空格
            if (c[i] == 32)
            {
                c[i] = (char)12288;
            }
            else if (c[i] > 32 && c[i] < 127)
            {
                c[i] = (char)(c[i] + 65248);
            }
        }
        return new string(c);
    }

    /// <summary>
    /// 全角转半角
    /// </summary>
    public static string ToDBC(string input)
    {
        char[] c = input.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            //全角空格
            if (c[i] == 12288)
            {
                c[i] = (char)32;
                continue;
            }
            else if (c[i] > 65280 && c[i] < 65375)
            {
                c[i] = (char)(c[i] - 65248);
            }
        }
        return new string(c);
    }

    public static void OnWriteAB(string fileName, List<byte[]> bs)
    {
        Debug.Log(Application.persistentDataPath);
        string f = Application.persistentDataPath + "/u";
        if (!Directory.Exists(f))
        {
            Directory.CreateDirectory(f);
        }
        // The file is created or emptied first. The Append stream then writes the arrays back to
        // back in list order, so the output is their concatenation.
        FileStream fileStream = new FileStream(f + "/" + fileName, FileMode.Create);
        fileStream.Close();

        FileStream ss = new FileStream(f + "/" + fileName, FileMode.Append, FileAccess.Write);

        for (int i = 0; i < bs.Count; i++)
        {
            ss.Write(bs[i], 0, bs[i].Length);
        }
        ss.Close();
    }

    public static IEnumerator ReadFile()
    {

        // WWW is Unity's older download class. The coroutine waits for it, then treats the
        // bundle's first asset as a TextAsset.
        var www = new WWW(Application.persistentDataPath + "/c/csv_ab");
        yield return www;
        var assetbundle = www.assetBundle;

        var o = assetbundle.LoadAllAssets();
        Debug.Log(o.Length);
        //加载一个文本资源
        var ta = o[0] as TextAsset;
        string[] strs = ta.ToString().Split('\n');
        for (int i = 0; i < strs.Length; i++)
        {
            Debug.Log(strs[i]);
        }
        // Unload(false) frees the bundle but keeps the assets already loaded from it.
        assetbundle.Unload(false);
        www.Dispose();
    }

    public static IEnumerator ReadAB()
    {

        string path = Application.persistentDataPath + "/c/csv_ab";
        // Reads the whole bundle file into memory synchronously, then loads the bundle from those
        // bytes asynchronously.
        var request = AssetBundle.LoadFromMemoryAsync(File.ReadAllBytes(path));
        yield return request;
        AssetBundle assetbundle = request.assetBundle;
        Debug.Log(assetbundle == null);
        Object[] o = assetbundle.LoadAllAssets<Object>();

        Debug.Log(o.Length);
        //加载一个文本资源
        TextAsset ta = o[0] as TextAsset;
        string[] strs = ta.ToString().Split('\n');
        for (int i = 0; i < strs.Length; i++)
        {
            Debug.Log(strs[i]);
        }
        assetbundle.Unload(false);
    }
}
