/*
 * Serializable record holding three strings for a story: name, finish and choose.
 */
using System;

[Serializable]
public class StoryConfig
{
    public string name;
    public string finish;
    public string choose;
}
