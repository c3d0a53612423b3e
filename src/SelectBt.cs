/*
 * Slides this button's parent panel between its starting local position and a fixed shown position
 * at x = 752.08, a little further on each frame after a click. When it arrives, the button's
 * rotation flips to show which way the next click will move the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectBt : MonoBehaviour {
    /// <summary>
    /// Holds the target state, true for shown.
    /// </summary>
    bool show;
    /// <summary>
    /// True while a slide is in progress. ShowUpdata does nothing when it is false.
    /// </summary>
    bool clickBt;
    Transform showPanel;
    /// <summary>
    /// The parent's local position at Start, used as the hidden target.
    /// </summary>
    Vector3 orangPos;
    public float showSpeed;
    SoundPlayer soundPlayer;
    // Use this for initialization
    void Start () {
        // Replaces any inspector value with 5000 units per second.
        showSpeed = 5000;
        showPanel = transform.parent;
        orangPos = transform.parent.localPosition;
        transform.GetComponent<Button>().onClick.AddListener(OnClickSlBt);
        soundPlayer = GetComponentInParent<SoundPlayer>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        ShowUpdata();
	}
    /// <summary>
    /// 按钮被点击
    /// </summary>
    public void OnClickSlBt()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Clicking during a slide reverses the target. The panel then heads back from wherever it
        // is.
        show = !show;
        clickBt = true;
    }
    /// <summary>
    /// 按钮被点击时元素运动
    /// </summary>
    public void  ShowUpdata()
    {
        if (!clickBt) return;
        if(show)
        {
            // Moves at most speed times frame time per frame. At 5000 units per second and 60 fps
            // that is about 83 units. Within 0.1 units the panel snaps to the target and the slide
            // stops.
            showPanel.localPosition=Vector3.MoveTowards(showPanel.localPosition, new Vector3(752.08f,0,0), showSpeed*Time.deltaTime);
            if(Vector3.Distance (showPanel.localPosition, new Vector3(752.08f, 0, 0))<0.1f)
            {
                showPanel.localPosition = new Vector3(752.08f, 0, 0);
                // The shown state sets the button's rotation to 0 and the hidden state to 180.
                transform.localEulerAngles = Vector3.zero;
                clickBt = false;
            }
        }
        else
        {
            showPanel.localPosition = Vector3.MoveTowards(showPanel.localPosition, orangPos, showSpeed * Time.deltaTime);
            if (Vector3.Distance(showPanel.localPosition, orangPos) < 0.1f)
            {
                showPanel.localPosition = orangPos;
                transform.localEulerAngles = new Vector3(0, 0, 180);
                clickBt = false;
            }
        }
    }
}
