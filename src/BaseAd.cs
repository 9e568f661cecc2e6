/// <summary>
/// Backend contract for AdManager with empty defaults; HasVideo returns false, so a backend that
/// overrides nothing never shows an ad.
/// </summary>
public class BaseAd
{
    public virtual void Init(string appId)
    {
    }

    public virtual void PreloadAd(AdPreloadCallback preloadCallback)
    {
    }

    public virtual void ShowAd(string adId, AdShowCallback showCallback)
    {
    }

    public virtual void SetDebugModel(bool isDebug)
    {
    }

    public virtual bool HasVideo(string id)
    {
        return false;
    }
}
