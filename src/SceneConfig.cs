/*
 * Switches the scene between day and night by loading a skybox material through ResourceFactory,
 * recoloring the object named "Directional Light", and copying that color to the fog so light and
 * fog match.
 */
using UnityEngine;

public class SceneConfig
{
    /// <summary>
    /// 设置切换到白天
    /// </summary>
    public static void Day()
    {
        //更换天空盒
        RenderSettings.skybox = ResourceFactory<Material>.LoadResource("SkyBox_Day");

        //更换主光颜色,先抓住主光源
        Light light = GameObject.Find("Directional Light").GetComponent<Light>();
        // GameObject.Find returns null when no active object has that exact name, so both methods
        // need it present in the scene.
        light.color = new Color(0.8F, 0.7686F, 0.8F);

        //更改迷雾颜色，主光源和迷雾色相同
        RenderSettings.fogColor = light.color;
    }

    /// <summary>
    /// 设置切换到夜晚
    /// </summary>
    public static void Night()
    {
        //更换天空盒
        RenderSettings.skybox = ResourceFactory<Material>.LoadResource("SkyBox_Night");

        //更换主光颜色,先抓住主光源
        Light light = GameObject.Find("Directional Light").GetComponent<Light>();
        light.color = new Color(0.596F, 0F, 0.4823F);

        //更改迷雾颜色，主光源和迷雾色相同
        RenderSettings.fogColor = light.color;
    }
}
