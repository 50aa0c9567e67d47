/*
 * Wraps Application queries: whether the game runs on Android, and the save folder path with a
 * trailing slash.
 */
using UnityEngine;

//------平台工具
public static class PlatformTool
{
    //------是否安卓平台
    public static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    //------存档目录，末尾带分隔符（DataManager 直接拼接文件名）
    public static string DataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
