/*
 * Builds the lucky-system probability table from Cfg/Lucky once and draws random entries from it.
 */
using ClientCore;

/// <summary>
/// 幸运系统配置
/// </summary>
public class LuckyConfig {

    private static bool _isLoaded;

    private static string FILE_PATH = "Cfg/Lucky";

    private static ProbConfig _config;
    public static ProbConfig config {
        get { return _config; }
    }

    /// <summary>
    /// Repeat calls return early, so ProbConfig is built only once.
    /// </summary>
    public static void Load() {
        if (_isLoaded) {
            return;
        }
        _config = new ProbConfig(FILE_PATH);
        _isLoaded = true;
    }

    /// <summary>
    /// Returns null until Load has run.
    /// </summary>
    public static ProbInfo RandomLuckyInfo() {
        if (_config != null) {
            return _config.GetItem();
        }
        return null;
    }
}
