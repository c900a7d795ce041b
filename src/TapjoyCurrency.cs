/*
 * Keeps a saved running total of offer-wall currency that hasn't synced yet, and allows one sync
 * at a time. LogTransaction adds to the total, saves it and starts a sync. A sync copies the total
 * into syncAmount, and SyncSucceeded subtracts exactly that copy and tries again. SyncFailed only
 * clears the copy. When the total is zero, the sync flag is set instead, and Update clears it
 * after the buffer time.
 */
using UnityEngine;
using JSMiniJSON;

public class TapjoyCurrency : MonoBehaviour
{
    /// <summary>
    /// Currency logged but not yet confirmed by a sync, kept across sessions under the TRANSACTIONS
    /// key.
    /// </summary>
    private static int cumulativeTransaction = 0;

    private const string prefs_key = "TAPJOY_CURRENCY_KEY_";
    private static bool loaded;

    public static void LoadCurrency()
    {
        // The static flag makes this read PlayerPrefs at most once per process.
        if (!loaded)
        {
            cumulativeTransaction = PlayerPrefs.GetInt(prefs_key + "TRANSACTIONS", 0);
            loaded = true;
        }
    }

    public static void SaveTransactions()
    {
        PlayerPrefs.SetInt(prefs_key + "TRANSACTIONS", cumulativeTransaction);
    }

    public static void LogTransaction(int amount)
    {
        cumulativeTransaction += amount;
        SaveTransactions();
        SyncTransactionsWithTapJoy();
        Debug.Log("Log transaction: " + amount);
    }

    private const float bufferTime = 3f;
    private static float lastTapPush;

    /// <summary>
    /// Non-null while a sync is in progress; it holds the total that sync carries.
    /// </summary>
    private static int? syncAmount;
    private static bool sync = false;


    public static void ScheduleTapSync()
    {
        sync = true;
    }
    void Awake()
    {
        if (loaded)
        {
            return;
        }
        cumulativeTransaction = PlayerPrefs.GetInt(prefs_key + "TRANSACTIONS", 0);
        loaded = true;

    }


    void Update()
    {
        // Clears the flag only once more than bufferTime seconds of real time have passed since
        // the last push.
        if (sync && ((Time.realtimeSinceStartup - lastTapPush) > bufferTime))
        {
            Debug.Log("Syncing");
            sync = false;
        }
    }

    public static void SyncTransactionsWithTapJoy()
    {
        
        // A call during a sync is ignored; SyncSucceeded starts the next one.
        if (syncAmount != null)
        {
            return;
        }
        if (cumulativeTransaction == 0)
        {
            ScheduleTapSync();
            return;
        }
        
        syncAmount = cumulativeTransaction;
        
        Debug.Log("CUMULATIVE TRANSACTION: " + cumulativeTransaction);
        lastTapPush = Time.realtimeSinceStartup;
        
        TapjoyPlugin.SyncTapPoints(syncAmount.Value, SyncSucceeded, SyncFailed);
    }

    public static void TapPointCountReceived(int amount)
    {
        
        // With nothing pending, the received count goes straight to the inventory; otherwise the
        // pending currency is synced first.
        if (cumulativeTransaction == 0)
        {
            Static.GameProgress.inventoryProgress.TapjoyCurrencyUpdate(amount);   
        }
        else
        {
            SyncTransactionsWithTapJoy();
        }
    }

    public static void SyncSucceeded(string message)
    {
        Debug.Log(message);
        // Example: a sync of 50 starts, then 20 more is logged, making 70. Success leaves 70 - 50
        // = 20, and a sync for that 20 starts.
        cumulativeTransaction -= syncAmount.Value;
        syncAmount = null;
        SaveTransactions();
        SyncTransactionsWithTapJoy();
    }

    public static void SyncFailed(string message)
    {
        Debug.Log(message);
        syncAmount = null;
    }

}
