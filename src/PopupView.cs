/*
 * Tracks every popup currently shown in a static list, so input code can ask whether a screen
 * point lands on any of them. When genCollider is set, Show(true) builds a BoxCollider covering
 * the children's colliders, enables it and registers the popup. Show(false) unregisters the popup
 * and destroys the collider, so each showing rebuilds it. HitTestAll asks each listed popup to
 * raycast from its own camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupView : MonoBehaviour
{
    private static List<PopupView> listPopupView = new List<PopupView>();

    public Camera viewCamera;
    public bool genCollider;
    private BoxCollider boxCollider;
    public float targetHeight = 1.0f;
    public float targetExpand = 10.0f;

    // Use this for initialization
    void Start()
    {

    }

    public void Init()
    {
        if (this.genCollider)
        {
            Collider[] colliders = transform.GetComponentsInChildren<Collider>(true);

            // The bounds start as a point at targetHeight on z, relative to this object. They grow
            // to enclose each child collider's position, not its extent.
            Bounds bounds = new Bounds(Vector3.forward * targetHeight, Vector3.zero);
            for (int i = 0; i < colliders.Length; i++)
            {
                Vector3 position = colliders[i].transform.position - this.transform.position;
                Debug.Log("PopupView Collider " + position.ToString());
                Vector3 min = bounds.min;
                Vector3 max = bounds.max;
                bounds.min = new Vector3(Mathf.Min(min.x, position.x), Mathf.Min(min.y, position.y), Mathf.Min(min.z, position.z));
                bounds.max = new Vector3(Mathf.Max(max.x, position.x), Mathf.Max(max.y, position.y), Mathf.Max(max.z, position.z));
            }

            this.boxCollider = gameObject.GetComponent<BoxCollider>();
            if (null == boxCollider)
            {
                this.boxCollider = gameObject.AddComponent<BoxCollider>();
            }
            // The box sits targetHeight + 1 beyond the farthest child on z and is padded by
            // targetExpand on each side, so children from x -3 to 3 give a width of 26 with the
            // default of 10.
            boxCollider.center = new Vector3(bounds.center.x, bounds.center.y, bounds.max.z + targetHeight + 1.0f);
            boxCollider.size = new Vector3(bounds.size.x + targetExpand * 2.0f, bounds.size.y + targetExpand * 2.0f, targetHeight * 2.0f);
            // The collider stays off until Show(true) enables it.
            boxCollider.enabled = false;
        }
    }

    public void Show(bool show)
    {
        if (show)
        {
            if (this.genCollider && null == boxCollider)
            {
                Init();
            }
            if (null != boxCollider)
            {
                this.boxCollider.enabled = show;
            }

            // The reference comparison keeps each popup in the list at most once; destroyed
            // entries compare equal to null and are skipped.
            PopupView pv = listPopupView.Find(delegate(PopupView item) {
                if (null == item)
                {
                    return false;
                }
                return (item == this);  // 리스트에서 검색
            });

            if (null == pv)
            {
                // 리스트에 없으면
                listPopupView.Add(this);    // 리스트에 등록
            }
        }
        else
        {
            PopupView pv = listPopupView.Find(delegate(PopupView item) {
                if (null == item)
                {
                    return false;
                }
                return (item == this);  // 리스트에서 검색
            });

            if (null != pv)
            {
                listPopupView.Remove(pv);
            }

            if (null != boxCollider)
            {
                // Destroying the collider at once lets the next Show(true), even in the same frame,
                // rebuild it for the current children.
                DestroyImmediate(boxCollider);
            }
        }
    }

    public static void ShowAll(bool show)
    {
        // The loop walks backwards because Show(false) removes entries from the list while it
        // runs.
        for (int i = listPopupView.Count - 1; i >= 0; i--)
        {
            PopupView pv = listPopupView[i];

            if (null == pv)
            {
                continue;
            }

            pv.Show(show);
        }
    }

    public static bool HitTestAll(Vector3 mousePosition)
    {
        for (int i = listPopupView.Count - 1; i >= 0; i--)
        {
            PopupView pv = listPopupView[i];

            if (null == pv)
            {
                continue;
            }

            if (pv.HitTest(mousePosition))
            {
                return true;
            }
        }

        return false;
    }

    public bool HitTest(Vector3 mousePosition)
    {
        // Hidden popups and popups without an enabled camera never count as hit.
        if (null == viewCamera || !viewCamera.enabled || !gameObject.active) return false;

        RaycastHit hitInfo;
        Ray ray = viewCamera.ScreenPointToRay(mousePosition);
        // Returns true when the ray from this popup's camera hits any collider in the scene, not
        // only this popup's.
        return Physics.Raycast(ray, out hitInfo);
    }
}
