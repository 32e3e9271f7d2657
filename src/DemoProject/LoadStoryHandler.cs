/*
 * Reads story scripts and story lists from text assets under Resources/Story/CSV. LoadStory turns
 * each line of a script into a StoryFormat, and splits the sixth and seventh columns on '|' into
 * arrays of event names. LoadAllStory returns the comma-separated entries of the allStory asset,
 * and StoryConfigs returns the config list parsed by UnityJsonHelper.
 */
using UnityEngine;
using System.Collections.Generic;
namespace DemoProject
{
    public sealed class StoryFormat
    {
        public string dir;          //该句台词的位置
        public string name;         //该句台词对应的人物姓名
        public string fontColor;    //该句台词文本的颜色
        public string content;      //该句台词的内容
        public string action;       //执行相应的动作
        public string[] beginEvts;     //事件
        public string[] finishEvts;    //剧情结束后执行的事件
    }
    public sealed class LoadStoryHandler
    {
        public List<StoryFormat> LoadStory(string storyName)
        {
            List<StoryFormat> storys = new List<StoryFormat>();

            TextAsset textAsset = (TextAsset)Resources.Load(@"Story/CSV/" + storyName);
            string[] lines = textAsset.text.Split('\n');

            // The segment after the last '\n' is never read, so each script must end with a
            // newline.
            for (int i = 0; i < lines.Length - 1; i++)
            {
                // Cutting at the first '\r' handles CRLF text. Columns are split on every comma
                // with no quoting, so each line needs at least seven columns.
                string[] fields = lines[i].Split('\r')[0].Split(',');
                StoryFormat sf = new StoryFormat
                {
                    dir = fields[0],
                    name = fields[1],
                    fontColor = fields[2],
                    content = fields[3],
                    action = fields[4]
                };
                // An empty column leaves the array null; a column of "a|b" gives two events.
                if (!string.IsNullOrEmpty(fields[5]))
                {
                    sf.beginEvts = fields[5].Split('|');
                }
                if (!string.IsNullOrEmpty(fields[6]))
                {
                    sf.finishEvts = fields[6].Split('|');
                }
                storys.Add(sf);
            }
            return storys;
        }

        public string[] LoadAllStory()
        {
            TextAsset textAsset = (TextAsset)Resources.Load(@"Story/CSV/" + "allStory");
            return textAsset.text.Split(',');
        }

        public List<StoryConfig> StoryConfigs()
        {
            UnityJsonConfig<StoryConfig> storyConfigJson = UnityJsonHelper.LoadConfig<UnityJsonConfig<StoryConfig>>("Story/CSV/StoryConfig");
            return storyConfigJson.ConfigInfo;

        }
    }
}
