/*
 * Sets the mute flag of this object's AudioSource, when it has one, to the opposite of the sfx
 * setting each time an OnMsgChangeConfig notification arrives.
 */
using UnityEngine;

public class ConfigNotifyObserver : MonoBehaviour
{
    void Awake()
    {
        NotificationCenter.AddObserver(gameObject, "OnMsgChangeConfig");
    }

    void Start()
    {
        if (null != audio)
        {
        }
    }

    void OnMsgChangeConfig(Message msg)
    {
        if (null != audio)
        {
            audio.mute = !AppDocument.Instance.config.sfx;
        }
    }
}
