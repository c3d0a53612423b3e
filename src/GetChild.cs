using UnityEngine;

public class GetChild
{
    /// <summary>
    /// 深度优先查找子物体: searches every descendant by name; null when none has it.
    /// </summary>
    public static Transform FindChiled(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChiled(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
