using System;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.Manifest.Entries;
using Utils;
using IManifestEntry = LoadableContent.Core.Manifest.Entries.IManifestEntry;
using ManifestEntry = LoadableContent.Core.Manifest.Entries.ManifestEntry;

// A loadable content's saved state: when it started and finished and the manifest's time window it runs in.
[Serializable]
public abstract class LCData
{
    public readonly string Id;
    public DistributionData Distribution;

    public long StartedSec;
    public long FinishedSec;
    public OfferFinishReason FinishReason;

    protected LCData(string id, DistributionData distribution)
    {
        Id = id;
        Distribution = distribution;
    }

    public virtual bool IsActive()
    {
        return !IsFinished();
    }

    public bool IsFinished()
    {
        return FinishedSec != 0;
    }

    public virtual void Finish(OfferFinishReason reason)
    {
        FinishedSec = TimeMachine.NowUnixSeconds(true);
        FinishReason = reason;
    }

    // The manifest may move the window of a running content.
    public void Update(IManifestEntry entry)
    {
        Distribution = new DistributionData(entry.Distribution, entry.Till, entry.Duration);
    }

    public long GetExpireTime()
    {
        if (Distribution == null || Distribution.Distribution == ManifestEntry.PERMANENT)
        {
            return long.MaxValue;
        }

        if (Distribution.Distribution == ManifestEntry.FLOAT)
        {
            return Distribution.Duration < 0 ? long.MaxValue : StartedSec + Distribution.Duration;
        }

        return Distribution.Till;
    }
}
