using System;
using ClientCore;

/// <summary>
/// Lives. Starting a level spends UseStamina of them, winning gives them back, and below
/// MaxStamina one comes back every StaminaRecoverTime seconds of server time, counted from
/// UserSetting.staminaLastTime. The count and that time live in the saved user record; the
/// limits come from GameCofnigTable row 1. While unlimited stamina runs (staminaIsInfinite, until
/// UserSetting.myTime), starting a level costs nothing.
/// </summary>
public class Stamina
{
    private static Stamina _instance;

    public static Stamina instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Stamina();
            }
            return _instance;
        }
    }

    private bool _isInit = false;

    private Stamina()
    {
    }

    private TableGameConfig config
    {
        get { return TSingleton<TableDB>.Singleton.GameCofnigTable[TableGameConfig.GAME_CONFIG_DEFAULT_ID]; }
    }

    private long serverTime
    {
        get { return TSingleton<SystemTime>.Singleton.ServerTime; }
    }

    public int stamina
    {
        get { return GameRecord.User.stamina; }
    }

    /// <summary>
    /// Milliseconds for one life to come back.
    /// </summary>
    public int TimerSpacing
    {
        get { return config.m_StaminaRecoverTime * 1000; }
    }

    /// <summary>
    /// The saved flag, as long as its end time (UserSetting.myTime) is still ahead; Update clears a
    /// flag whose time has run out.
    /// </summary>
    public bool staminaIsInfinite
    {
        get
        {
            UserSetting user = GameRecord.User;
            if (user.staminaIsInfinite != 1)
            {
                return false;
            }
            DateTime end;
            return DateTime.TryParse(user.myTime, out end) && end > DateTime.Now;
        }
    }

    public bool isFullStamina
    {
        get { return stamina >= config.m_MaxStamina; }
    }

    /// <summary>
    /// Below the maximum, so the recovery countdown runs.
    /// </summary>
    public bool isRecovering
    {
        get { return stamina < config.m_MaxStamina; }
    }

    public bool enoughStamina
    {
        get { return staminaIsInfinite || stamina >= config.m_UseStamina; }
    }

    /// <summary>
    /// Brings the lives up to date with the time passed while the game was closed. Update does
    /// nothing before Init.
    /// </summary>
    public void Init()
    {
        _isInit = true;
        UserSetting user = GameRecord.User;
        if (user.stamina < 0)
        {
            user.stamina = 0;
        }
        if (!Recover())
        {
            OnChanged();
        }
    }

    public void Update()
    {
        if (!_isInit)
        {
            return;
        }
        UserSetting user = GameRecord.User;
        if (user.staminaIsInfinite == 1 && !staminaIsInfinite)
        {
            user.staminaIsInfinite = 0;
            OnChanged();
        }
        Recover();
    }

    /// <summary>
    /// Spends UseStamina lives to start a level, unless stamina is unlimited. Spending from full
    /// starts the recovery countdown now.
    /// </summary>
    public void DecreaseStamina()
    {
        Recover();
        if (staminaIsInfinite)
        {
            return;
        }
        UserSetting user = GameRecord.User;
        if (user.stamina >= config.m_MaxStamina)
        {
            user.staminaLastTime = serverTime;
        }
        user.stamina = Math.Max(0, user.stamina - config.m_UseStamina);
        OnChanged();
    }

    /// <summary>
    /// Gives back the UseStamina lives of a won level, up to MaxStamina.
    /// </summary>
    public void IncreaseStamina()
    {
        Add(config.m_UseStamina, config.m_MaxStamina);
    }

    /// <summary>
    /// A bought refill stops at MaxStamina; lives given by friends or won on the wheel are added in
    /// full, even beyond it.
    /// </summary>
    public void IncreaseStamina(int count, IncreaseStaminaSource source)
    {
        if (source == IncreaseStaminaSource.Buy)
        {
            Add(count, config.m_MaxStamina);
        }
        else
        {
            Add(count, int.MaxValue);
        }
    }

    private void Add(int count, int limit)
    {
        if (count <= 0)
        {
            return;
        }
        Recover();
        UserSetting user = GameRecord.User;
        int before = user.stamina;
        int after = (int)Math.Min((long)before + count, limit);
        if (after < before)
        {
            after = before;
        }
        user.stamina = after;
        if (after >= config.m_MaxStamina)
        {
            user.staminaLastTime = serverTime;
        }
        OnChanged();
    }

    /// <summary>
    /// Adds one life for every whole TimerSpacing passed since staminaLastTime, up to MaxStamina;
    /// the part of a period already run is kept. True if anything changed.
    /// </summary>
    private bool Recover()
    {
        UserSetting user = GameRecord.User;
        int max = config.m_MaxStamina;
        int current = user.stamina;
        if (current >= max)
        {
            return false;
        }
        long now = serverTime;
        long spacing = TimerSpacing;
        long elapsed = now - user.staminaLastTime;
        if (elapsed < 0)
        {
            // The clock went back: the countdown starts again from now.
            user.staminaLastTime = now;
            return false;
        }
        if (spacing <= 0)
        {
            user.stamina = max;
            user.staminaLastTime = now;
            OnChanged();
            return true;
        }
        if (elapsed < spacing)
        {
            return false;
        }
        long periods = elapsed / spacing;
        int recovered = (int)Math.Min(periods, max - current);
        user.stamina = current + recovered;
        if (user.stamina >= max)
        {
            user.staminaLastTime = now;
        }
        else
        {
            user.staminaLastTime += recovered * spacing;
        }
        OnChanged();
        return true;
    }

    private void OnChanged()
    {
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        TSingleton<UIManager>.Singleton.OnDataChange("MainPanel", "ChangeStamina");
        AndroidTools.instance.SetStamina(stamina, config.m_MaxStamina, TimerSpacing);
    }
}
