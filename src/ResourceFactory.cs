/*
 * Loads Unity assets by name through Resources.Load and caches them in a static two-level
 * dictionary keyed by folder, then full name; the folder is the text before the first underscore,
 * so "SkyBox_Day" loads "SkyBox/SkyBox_Day".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载管理
/// </summary>
public class ResourceFactory<T> where T : Object
{
    //存储了从资源路径中加载的资源，二级字典，第一层 T 的类型 第二层 T的具体文件
    static Dictionary<string, Dictionary<string, T>> resDic = new Dictionary<string, Dictionary<string, T>>();

    //加载具体资源
    public static T LoadResource(string name)
    {
        //字典里里面是否已经有 在具体文件夹下寻找
        string[] tmpdir = name.Split('_');
        if (resDic.ContainsKey(tmpdir[0]) && resDic[tmpdir[0]].ContainsKey(name))
        {
            return resDic[tmpdir[0]][name];
        }
        //字典里没有说明需要从文件中加载
        T t = Resources.Load<T>(tmpdir[0] + "/" + name);
        //不管加载到没有 都要保存到 缓存中

        if (resDic.ContainsKey(tmpdir[0]))
        {
            // Results are cached even when the load returns null, so a missing asset is looked up
            // once and later calls return the cached null.
            resDic[tmpdir[0]].Add(name, t);//字典中存储了t的类型下的，具体文件
        }
        else
        {
            Dictionary<string, T> tmpDic = new Dictionary<string, T>();
            tmpDic.Add(name, t);
            resDic.Add(tmpdir[0], tmpDic);
        }
        return t;
    }
}
