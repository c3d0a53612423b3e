/*
 * Static registry of open UI panels keyed by type name. Init must run first to find the Root,
 * Canvas and layer transforms. Open adds the panel component to Root, parents its skin under the
 * panel's layer and records it. Close tears the panel down by the same name.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PanelManager 
{

    public enum Layer
    {
        Panel,
        Tip,
    }

    /// <summary>
    /// 层级列表
    /// </summary>
    static Dictionary<Layer, Transform> layers = new Dictionary<Layer, Transform>();
    public static Transform root;
    public static Transform canvas;
    /// <summary>
    /// 面板列表
    /// </summary>
    public static Dictionary<string, BasePanel> panels = new Dictionary<string, BasePanel>();

    public static void Init()
    {
        layers.Clear();
        panels.Clear();
        root = GameObject.Find("Root").transform;
        canvas = root.Find("Canvas");
        Transform panel = canvas.Find("Panel");
        Transform tip = canvas.Find("Tip");
        layers.Add(Layer.Panel, panel);
        layers.Add(Layer.Tip, tip);
        root.gameObject.AddComponent<SoundPlayer>();
    }
    public static void Open<T>(params object[] para)where T:BasePanel
    {
        string name = typeof(T).ToString();
        // A panel whose type is already open is not opened again, and the new arguments are
        // dropped.
        if (panels.ContainsKey(name))
        {
            return;
        }
        BasePanel panel = root.gameObject.AddComponent<T>();

        // OnInit runs before Inint so the subclass has set its layer before it is read below.
        panel.OnInit();
        panel.Inint();

        Transform sLayer = layers[panel.layer];
        panel.skin.transform.SetParent(sLayer,false);

        panels.Add(name, panel);
        panel.OnShow(para);
    }

    public static void Close(string name)
    {
        if (!panels.ContainsKey(name))
        {
            return;
        }
        BasePanel panel = panels[name];
        panel.OnClose();
        GameObject.Destroy(panel.skin);
        GameObject.Destroy(panel);

        panels.Remove(name);
    }
}
