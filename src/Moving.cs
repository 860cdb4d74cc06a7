/*
 * Drops this object straight down onto target with accelerating speed. The drop starts when Lock
 * is set false, and the object locks itself again on arrival. A shared throttle limits the landing
 * sound.
 */
using UnityEngine;

public class Moving : MonoBehaviour
{
    public Vector3 target;
    private float _speed;
    private float _localTick;
    private bool _lock = true;
    private static float _soundTick = 0;

    public bool Lock
    {
        get
        {
            return _lock;
        }
        set
        {
            // Any change resets speed, so each drop starts from rest.
            _lock = value;
            _speed = 0.0f;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public bool IsComplete()
    {
        Vector3 position = this.gameObject.transform.localPosition;
        if (target == position)
        {
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        if (_lock == true)
        {
            return;
        }

        // Speed grows by 250 per second, so after 0.2 seconds the object falls at about 50 units
        // per second.
        _speed += Time.deltaTime * 250.0f;

        Vector3 position = this.gameObject.transform.localPosition;
        position.y -= _speed * Time.deltaTime;
        float limit = 0.17f;
        // The sound plays once target is within about 0.17 seconds of travel, at most every 0.3
        // seconds per object. The static _soundTick also keeps sounds from all Moving objects 0.01
        // seconds apart.
        if (Time.time - _localTick > 0.3f && target.y > position.y - _speed * limit)
        {
            if (AppDocument.Instance.config.sfx && Time.time - _soundTick > 0.01f)
            {
                audio.PlayOneShot(PuzzleController.Instance.soundDown);
                _soundTick = Time.time;
            }
            _localTick = Time.time;
        }
        // An overshoot snaps exactly onto target, which lets the equality test in IsComplete
        // succeed.
        if (target.y > position.y)
        {
            position = target;
            this.Lock = true;
        }
        this.gameObject.transform.localPosition = position;
    }
}
