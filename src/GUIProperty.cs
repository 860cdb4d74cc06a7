/*
 * Adjusts this object's position and scale once, in Awake, for a camera whose aspect differs from
 * the 3:2 landscape or 2:3 portrait reference, keeping anchored items at their screen edge.
 */
using UnityEngine;

public class GUIProperty : MonoBehaviour
{
    public Camera camera;
    public bool scale;
    public bool scaleHorizonal;
    public Anchor anchor = new Anchor();
    [System.Serializable]
    public class Anchor
    {
        public bool left;
        public bool right;
    }

    private float _aspect = 1.5f;

    void Awake()
    {
        RecalcLayout();
    }

    // Use this for initialization
    void Start()
    {
    }

    void RecalcLayout()
    {
        if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
            Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            _aspect = 1.5f;
        }
        else
        {
            _aspect = 0.6666667f;
        }
         //기준은 3:2;

        if (null == camera)
        {
            camera = Camera.main;
            //설정된 카메라가 없다면 메인으로 설정
        }

        // This is an exact float comparison, so any other aspect, however close, gets the
        // adjustment.
        if (camera.aspect == _aspect)
        {
            // 같다면, 아이템의 좌표에서 아무것도 해주지 않는다.
            return;
        }


        if (this.anchor.left)
        {
            Vector3 position = transform.position;
            // The shift equals the change in half-width. With orthographicSize 10, reference 1.5
            // and camera 1.333, left-anchored items move about 1.67 right and right-anchored ones
            // as far left; left wins if both are set.
            position.x += camera.orthographicSize * (_aspect - camera.aspect);
            transform.position = position;
        }
        else if (this.anchor.right)
        {
            Vector3 position = transform.position;
            position.x -= camera.orthographicSize * (_aspect - camera.aspect);
            transform.position = position;
        }

        if (this.scale)
        {
            gameObject.transform.localScale *= camera.aspect / _aspect;
        }

        // With both scale flags set, x is scaled by the ratio twice.
        if (this.scaleHorizonal)
        {
            transform.localScale = new Vector3((camera.aspect / _aspect) * transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    

}
}
