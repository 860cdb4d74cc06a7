/*
 * Bridges the game's record and inventory data to the PriveLio wallet. Awake subscribes to
 * notifications and inventory changes. It then runs two one-time migrations, each gated by a
 * config flag, before the first redraw. Each add or use goes through the wallet and then an Init
 * method. Callers therefore never redraw or save by hand. The gauge label turns into a sprite when
 * the balance equals infiniteGauge, and gaugeTimeInit draws the countdown texts and bar from an
 * int notification payload.
 */
using UnityEngine;
using System;

/// <summary>
/// Keeps the coin, hint and Refrigerants (gauge) balances in the PriveLio wallet and shows coins and
/// gauge on screen. Every add or use redraws and saves the wallet.
/// </summary>
public class CoinController : SingletonMonoBehaviour<CoinController>
{
    public tk2dTextMesh _textGauge;
    public tk2dTextMesh _textCoin;
    public tk2dTextMesh _textCoinCNT;
    public tk2dTextMesh _textGaugeMin;
    public tk2dTextMesh _textGaugeHour;
    public tk2dTextMesh _textGaugeSlash;
    public tk2dTextMesh _textGuageTimeUnit;
    public tk2dSprite _gaugeBar;
    public tk2dSprite _gaugeInfinite;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Registers this object for named notifications; gaugeAdd, OnBtnUseGauge, gaugeInit,
        // coinInit and gaugeTimeInit match methods of this class.
        NotificationCenter.AddObserver(this.gameObject, "gaugeAdd");
        NotificationCenter.AddObserver(this.gameObject, "OnBtnUseGauge");
        NotificationCenter.AddObserver(this.gameObject, "OnBtnItemBuyCallback");
        NotificationCenter.AddObserver(this.gameObject, "gaugeInit");
        NotificationCenter.AddObserver(this.gameObject, "coinInit");
        NotificationCenter.AddObserver(this.gameObject, "gaugeTimeInit");

        // This is a static event and is dropped again in OnDestroy; any inventory count change
        // redraws coin and gauge.
        InventoryContainer.onChangeCount += OnChangeItem;
        
        // First migration: the flag is set before counting, and each record with state 3 adds one
        // coin to the wallet.
        if(!AppDocument.Instance.config.isCoinUpdate)
        {
            AppDocument.Instance.config.isCoinUpdate = true;

            
            RecordInfo _recordInfo = RecordContainer.Instance.Info;
            Records _records;
            Record _record;

            int _count = 0;

            for(int i=0;i<_recordInfo.cities.Length;i++)
            {
                _records = _recordInfo.GetCityInfo(i);

                // Tag numbers start at 1 and run through Count, and the first locked record ends
                // that city, so states 3, 3, 1, locked, 3 add 2 coins.
                for(int j=1;j<=_records.Count;j++)
                {
                    _record = _records.GetRecordInfoByTagNum(j);

                    if(_record.locked)
                        break;

                    if(_record.state == 3)
                        _count+=1;
                }
            }

            OnUpdateCoinAdd(_count);
            // Rebuilds the inventory Hints record from config.hint by zeroing its count and then
            // passing the value to DoInventory.
            OnUpdateHints(AppDocument.Instance.config.hint);

            SaveRecode();
        }

        // Second migration: each balance is spent in full and then refilled from its inventory
        // record, so a wallet holding 40 coins with 25 in inventory ends at 25.
        if (Singleton<AppDocument>.Instance.config.isUpdateVer < 2) {
            Singleton<AppDocument>.Instance.config.isUpdateVer = 2;
            coinUse(coinCount());
            coinAdd(Singleton<InventoryContainer>.Instance.records["money"].count);

            hintsUse(hintsCount());
            hintsAdd(Singleton<InventoryContainer>.Instance.records["Hints"].count);

            // An inventory gauge equal to oldInfiniteGauge becomes infiniteGauge in the wallet, so
            // the unlimited marker keeps its meaning; any other count is copied as is.
            if (Singleton<InventoryContainer>.Instance.records["Refrigerants"].count == Singleton<AppDocument>.Instance.oldInfiniteGauge)
            {
                gaugeUse(gaugeCount());
                gaugeAdd(Singleton<AppDocument>.Instance.infiniteGauge);
            }
            else {
                gaugeUse(gaugeCount());
                gaugeAdd(Singleton<InventoryContainer>.Instance.records["Refrigerants"].count);
            }

            SaveRecode();
            PriveLio.Wallet.Save();
        }

        OnChangeItem();

        // Sets the offset the gauge text's SimpleAnimation uses when gaugeInit plays or reverses
        // it.
        _textGauge.gameObject.GetComponent<SimpleAnimation>().offset = Vector3.left*1.2f;
    }

    void OnUpdateHints(int HintCount)
    {
        Singleton<InventoryContainer>.Instance.records["Hints"].count = 0;
        Singleton<InventoryContainer>.Instance.DoInventory("Hints", HintCount);
    }

    public void OnUpdateCoinAdd(int CoinCount)
    {
        PriveLio.Wallet.GainGameMoney(CoinCount);
        coinInit();
    }

    public void coinAdd(int count)
    {
        PriveLio.Wallet.GainGameMoney(count);
        coinInit();
    }

    public void coinUse(int count)
    {
        // Spending is a gain of the negated count, so coinUse(5) on a balance of 12 leaves 7.
        PriveLio.Wallet.GainGameMoney(-count);
        coinInit();
    }

    public int coinCount()
    {
        return PriveLio.Wallet.balance;
    }

    public void gaugeAdd(int count)
    {
        PriveLio.Wallet.Gain("Refrigerants", count);
        gaugeInit();
    }

    public void gaugeUse(int count)
    {
        PriveLio.Wallet.Use("Refrigerants", count);
        gaugeInit();
    }

    public int gaugeCount()
    {
        return PriveLio.Wallet.GetItemCount("Refrigerants");
    }

    void OnBtnUseGauge(Message useGauge)
    {
        // The payload is the amount to use, and it is applied only if it keeps the gauge at or
        // above zero: with 3 left, a request of 4 is dropped and a request of 3 empties it.
        if (PriveLio.Wallet.GetItemCount("Refrigerants") - (int)useGauge.data >= 0)
        {
            gaugeUse((int)useGauge.data);
        }
    }

    public void hintsAdd(int count)
    {
        PriveLio.Wallet.Gain("Hints", count);
        hintsInit();
    }

    public void hintsUse(int count)
    {
        PriveLio.Wallet.Use("Hints", count);
        hintsInit();
    }

    public int hintsCount()
    {
        return PriveLio.Wallet.GetItemCount("Hints");
    }

    public bool isAdFree()
    {
        // Only an exact count of 1 means ad-free; 0 or 2 both give false.
        if (PriveLio.Wallet.GetItemCount("AdFree") == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void gaugeInit()
    {
        // infiniteGauge acts as a marker: at that balance the number is hidden and the infinite
        // sprite is shown instead.
        if (PriveLio.Wallet.GetItemCount("Refrigerants") == AppDocument.Instance.infiniteGauge)
        {
            _textGauge.text = string.Empty;
            _textGauge.Commit();
            _gaugeInfinite.active = true;
        }
        else
        {
            _textGauge.text = string.Format("x{0}", PriveLio.Wallet.GetItemCount("Refrigerants"));
            _textGauge.Commit();

            // At or above maxGauge the text animation plays forward, below it the animation is
            // reversed, so with maxGauge 5 a balance of 5 plays and 4 reverses.
            if (PriveLio.Wallet.GetItemCount("Refrigerants") >= AppDocument.Instance.maxGauge)
            {
                _textGauge.gameObject.GetComponent<SimpleAnimation>().Play(0.4f, 0.5f);
            }
            else
            {
               _textGauge.gameObject.GetComponent<SimpleAnimation>().Reverse(0.3f, 0.5f);
            }
            _gaugeInfinite.active = false;
        }

        PriveLio.Wallet.Save();
    }

    void coinInit()
    {
        // Two labels show the same balance in different formats: 12 becomes "x 12" here and "x12"
        // below.
        _textCoin.text = string.Format("x {0}", PriveLio.Wallet.balance);
        _textCoin.Commit();

        _textCoinCNT.text = string.Format("x{0}", PriveLio.Wallet.balance);
        _textCoinCNT.Commit();

        PriveLio.Wallet.Save();
    }

    void hintsInit()
    {
        // No hint label is drawn by this class, so only the wallet is saved; HintPopup draws its
        // own count.
        PriveLio.Wallet.Save();
    }

    void gaugeTimeInit(Message gaugeTime)
    {
        // When the gauge is full or infinite, the countdown texts are blanked and the bar is drawn
        // at full width.
        if (PriveLio.Wallet.GetItemCount("Refrigerants") >= AppDocument.Instance.maxGauge || PriveLio.Wallet.GetItemCount("Refrigerants") == AppDocument.Instance.infiniteGauge)
        {
            _textGaugeHour.text = string.Empty;
            _textGaugeHour.Commit();

            _textGaugeMin.text = string.Empty;
            _textGaugeMin.Commit();

            _textGuageTimeUnit.text = string.Empty;
            _textGuageTimeUnit.Commit();

            _textGaugeSlash.text = string.Empty;
            _textGaugeSlash.Commit();

            Vector3 _scale = new Vector3(1.0f, 1.0f, 1.0f);
            _gaugeBar.transform.localScale = _scale;
        }
        else
        {
            // The payload is split by 60: 125 gives "2" for the hour text and "05" for the min
            // text.
            string hour = string.Format("{0}", (int)gaugeTime.data / 60);
            string min = string.Format("{0:D2}", (int)gaugeTime.data % 60);

            // The redraw and the record save happen only when the shown text would change, not on
            // every notification.
            if (_textGaugeHour.text.Equals(hour) == false || _textGaugeMin.text.Equals(min) == false)
            {
               //gauge bar fill rate
                                Vector3 _scale;
                                // The bar width is the share of timeTick already passed; it is
                                // capped at 1 but not floored at 0.
                                float _barRate = (AppDocument.Instance.timeTick - (int)gaugeTime.data) / AppDocument.Instance.timeTick;
                                _scale.x = (_barRate > 1.0f) ? 1.0f : _barRate;
                                _scale.y = 1.0f;
                                _scale.z = 1.0f;
                                _gaugeBar.transform.localScale = _scale;

                _textGaugeHour.text = hour;
                _textGaugeHour.Commit();

                _textGaugeMin.text = min;
                _textGaugeMin.Commit();

                _textGaugeSlash.text = "/";
                _textGaugeSlash.Commit();

                _textGuageTimeUnit.text = ":";
                _textGuageTimeUnit.Commit();

                // Each visible change of the countdown also saves the records.
                SaveRecode();
            }
        }
    }

    void SaveRecode()
    {
        RecordContainer.Instance.Save();
    }

    void OnChangeItem()
    {
        gaugeInit();
        coinInit();
    }

    void OnEnable()
    {
        // Wallet item gains redraw this controller only while it is enabled; OnDisable drops the
        // handler.
        PriveLio.Wallet.itemGainCallback += shopItemGainEvent;
    }

    void OnDisable()
    {
        PriveLio.Wallet.itemGainCallback -= shopItemGainEvent;
    }

    void OnDestroy()
    {
        // Subscribed in Awake, so the static event no longer calls this controller once destroyed.
        InventoryContainer.onChangeCount -= OnChangeItem;
    }

    void shopItemGainEvent(PriveLio.InventoryItem item)
    {
        // The gained item is not inspected; coin, gauge and hints are all refreshed, and each
        // refresh saves the wallet.
        coinInit();
        gaugeInit();
        hintsInit();
    }
}
