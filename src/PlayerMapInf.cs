/*
 * Keeps another player's name tag on screen above their head. Each frame it projects a point 1.85
 * units above the target into screen space and writes it as the anchored position. Both anchors
 * are at the bottom-left corner, so screen coordinates are used directly.
 */
using UnityEngine;

public class PlayerMapInf : MonoBehaviour
{

    public Transform target;
    private Transform parent;
    void Start()
    {
        parent = GameObject.Find("Root/Canvas/Panel/PlayerInfoPanel").transform;
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        
        (transform as RectTransform).anchorMax = Vector2.zero;
        (transform as RectTransform).anchorMin = Vector2.zero;
       
        
    }
    void Update()
    {
        Vector3 pos = target.position;
        Vector3 mianPos = Camera.main.WorldToScreenPoint(new Vector3(pos.x, pos.y + 1.85f, pos.z));
        
        // Negative z means the point is behind the camera, so the tag is parked at (-100,-100).
        if (mianPos.z < 0)
        {
            (transform as RectTransform).anchoredPosition3D = new Vector3(-100,-100);
            return;
        }
    
		if (mianPos.x < 0)     //如果玩家和物体位置的X坐标小于0也就是玩家在屏幕左侧
		{
            mianPos = new Vector3(-1f, mianPos.y);
		}

		// For example, on a 1920-wide screen a point at x 2000 is held at x 1919, so the tag stays
		// at the right edge.
		if (mianPos.x>Screen.width) //如果玩家和物体位置的X坐标大于屏幕宽度  也就是玩家在屏幕右侧
		{
            mianPos = new Vector3(Screen.width-1, mianPos.y);    // 那么Imge的坐标就是屏幕宽度
		}

		if (mianPos.y< 0)     //如果玩家和物体位置的Y坐标小于0也就是玩家在屏幕下方
		{
            mianPos = new Vector3(mianPos.x, -1f);     // 那么Imge的坐标就是屏幕下方
		}

		if (mianPos.y> Screen.height)//如果玩家和物体位置的Y坐标大于屏幕高度  也就是玩家在屏幕上方
		{
            mianPos = new Vector3(mianPos.x, Screen.height);// 那么Imge的坐标就是屏幕顶端
		}


        (transform as RectTransform).anchoredPosition3D = mianPos;
      

    }
}
