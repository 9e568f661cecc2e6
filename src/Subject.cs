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

    /// <summary>
    /// Calls Update on every observer attached now.
    /// </summary>
    public void Notify()
    {
        AudioObserver[] current = observers.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            current[i].Update();
        }
    }
}
