/*
 * Shows the hint controls for one Record; assigning the record redraws which button is visible and
 * the hint count from CoinController. Using a hint spends one from the wallet, marks the record,
 * saves RecordContainer, sends OnMsgUsedHint and redraws; deleting only clears the mark. On iOS
 * and Android each action first asks through a native alert, while elsewhere it runs at once.
 * OnMsgChangeHint redraws and closes the popup shortly after.
 */
using UnityEngine;
using PriveLio;

public class HintPopup : MonoBehaviour
{
    public tk2dButton btnUseHint;
    public tk2dButton btnDeleteHint;
    public tk2dTextMesh textHint;
    private Record _record;
    /// <summary>
    /// The property is write-only and every assignment redraws; Refresh does nothing until a record
    /// is set.
    /// </summary>
    public Record record
    {
        set
        {
            _record = value;
            Refresh();
        }
    }

    void Awake()
    {
        NotificationCenter.AddObserver(this.gameObject, "OnMsgChangeHint");
    }


    void Start()
    {
        textHint.text = string.Format("x {0}", CoinController.Instance.hintsCount().ToString());
        textHint.Commit();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnApplicationPause(bool pause)
    {
        // After resuming from pause, and only while active and not scaled to zero, the popup
        // redraws half a second later through Invoke by name.
        if (false == pause && gameObject.active && gameObject.transform.lossyScale != Vector3.zero)
        {
            Invoke("Refresh", 0.5f);
        }
    }

    void Refresh()
    {
        if (null == _record)
        {
            return;
        }

        // Exactly one button shows: use while the record has no hint, delete once it has one.
        this.btnUseHint.gameObject.active = !_record.hint;
        this.btnDeleteHint.gameObject.active = _record.hint;
        textHint.text = string.Format("x {0}", CoinController.Instance.hintsCount().ToString());
        textHint.Commit();
    }

    void OnMsgChangeHint()
    {
        Refresh();
        Invoke("Close", 0.1f);
    }
    void OnBtnUseHint()
    {

        if (_record.hint)
        {
            return;
        }

        // With no hints left, mobile shows a one-button alert with no callback, and other
        // platforms return silently.
        if (CoinController.Instance.hintsCount() <= 0)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android)
            {
                Platform.SystemAlert(Locale.GetString("btn_useHint_title"), Locale.GetString("btn_useHint_context_nothave"), Locale.GetString("btn_useHint_btn_nothave"), null, null);
            }
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            // Only OK proceeds; the alert callback then runs the same path that other platforms
            // take directly.
            Platform.SystemAlert(Locale.GetString("btn_useHint_title"), Locale.GetString("btn_useHint_context_have"), Locale.GetString("btn_useHint_btn_have"), Locale.GetString("btn_common_btn_no"), delegate(bool isOK) {
                if (isOK)
                {
                    this.OnMsgHintButtonClicked("USE");
                }
                else
                {
                }
            });
        }
        else
        {
            OnMsgHintButtonClicked("USE");
        }
    }

    void OnBtnDeleteHint()
    {
        if (false == _record.hint)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            Platform.SystemAlert(Locale.GetString("btn_deleteHint_title"), Locale.GetString("btn_deleteHint_context"), Locale.GetString("btn_deleteHint_btn"), Locale.GetString("btn_common_btn_no"), delegate(bool isOK) {
                if (isOK)
                {
                    this.OnMsgHintButtonClicked("DELETE");
                }
                else
                {
                }
            });
        }
        else
        {
            OnMsgHintButtonClicked("DELETE");
        }
    }

    void OnMsgHintButtonClicked(string message)
    {
        if (message == "USE" || message == "DELETE")
        {
            if (message == "USE")
            {
                // The hint is spent before the record is marked; DELETE clears the mark without
                // giving the hint back.
                CoinController.Instance.hintsUse(1);
                _record.hint = true;

            }
            else if (message == "DELETE")
            {
                //여기서 hint를 가지게 하지 않고 하는 부분.
                _record.hint = false;
            }

            RecordContainer.Instance.Save();

            NotificationCenter.SendMessage(this.gameObject, "OnMsgUsedHint");

            this.Refresh();
        }
    }

    void Close()
    {
        // The close request goes to PuzzleController only while it is active; otherwise the popup
        // stays open.
        if (PuzzleController.Instance.active)
        {
            PuzzleController.Instance.gameObject.SendMessage("OnBtnHintPopupClose");
        }
    }
}
