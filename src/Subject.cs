using System.Collections.Generic;

/// <summary>
/// Keeps the audio observers, one per playing AudioManager. getObservers gives the live list, so
/// a holder sees later attaches and detaches.
/// </summary>
class Subject
{
    private readonly List<AudioObserver> observers = new List<AudioObserver>();

    public void Attach(AudioObserver observer)
    {
        if (observer != null && !observers.Contains(observer))
        {
            observers.Add(observer);
        }
    }

    public void Detach(AudioObserver observer)
    {
        observers.Remove(observer);
    }

    public IList<AudioObserver> getObservers()
    {
        return observers;
    }
}
