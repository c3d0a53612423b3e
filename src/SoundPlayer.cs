/*
 * Wraps one AudioSource on the same object, adding it if absent, and plays clips loaded by name
 * through ResourceFactory; nothing plays while GameMain's isPlayAudioAllowed is off.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        // Init is public so callers such as SkillMissle can set it up before Start runs.
        Init();
    }

    public void Init()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }
    //播放单次声音
    public void PlayAudio(string name)
    {
        if (!GameMain.Instance.isPlayAudioAllowed)
        {
            return;
        }
        if (audioSource==null)
        {
            Init();
        }
        AudioClip clip = ResourceFactory<AudioClip>.LoadResource(name);
        audioSource.loop = false;
        audioSource.clip = clip;
        audioSource.Play();
    }
    //播放循环声音
    public void PlayAudioLoop(string name)
    {
        if (!GameMain.Instance.isPlayAudioAllowed)
        {
            return;
        }
        AudioClip clip = ResourceFactory<AudioClip>.LoadResource(name);
        // Repeated calls while the same clip is already playing don't restart it, so this can be
        // called every frame.
        if (audioSource.isPlaying&&clip==audioSource.clip)
        {
            return;
        }
        audioSource.loop = true;   
        audioSource.clip = clip;
        audioSource.Play();
      
    }

    public void CanselPlayAudio()
    {
        audioSource.Stop();
        // Clearing the clip lets the next PlayAudioLoop with the same name start again.
        audioSource.clip = null;
    }

    public void SetDistance(float min,float max)
    {
        audioSource.minDistance = min;
        audioSource.maxDistance = max;
    }
}
