using System.Collections.Generic;

/// <summary>
/// Named timers ticked by Update with the current time (an absolute clock, such as Time.time).
/// A timer fires when interval has passed since it last fired, with the time passed as delta;
/// a counted timer is removed after its last run.
/// </summary>
public class Timer
{
    List<TimerItem> m_Items = new List<TimerItem>();

    /// <summary>
    /// lastTime of a timer that has not seen an Update yet; its first Update starts the clock.
    /// </summary>
    const float NotStarted = float.NegativeInfinity;

    public void Add(string timerName, OnTimer cb, float interval)
    {
        AddCount(timerName, cb, interval, -1);
    }

    public void AddCount(string timerName, OnTimer cb, float interval, int count)
    {
        var item = new TimerItem();
        item.name = timerName;
        item.elapsed = cb;
        item.interval = interval;
        item.count = count;
        item.lastTime = NotStarted;
        m_Items.Add(item);
    }

    public bool FindTimer(string timerName)
    {
        return m_Items.Exists(item => item.name == timerName);
    }

    public bool RemoveTimer(string timerName)
    {
        int index = m_Items.FindIndex(item => item.name == timerName);
        if (index < 0)
        {
            return false;
        }
        m_Items[index].isRemoved = true;
        m_Items.RemoveAt(index);
        return true;
    }

    public void ClearTimer()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].isRemoved = true;
        }
        m_Items.Clear();
    }

    public void Update(float time)
    {
        // Callbacks may add or remove timers, so the pass runs over a copy.
        var items = m_Items.ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            if (item.isRemoved)
            {
                continue;
            }
            if (item.lastTime == NotStarted)
            {
                item.lastTime = time;
                continue;
            }
            float deltaTime = time - item.lastTime;
            if (deltaTime < item.interval)
            {
                continue;
            }
            item.lastTime = time;
            item.Run(deltaTime);
            if (item.count > 0 && --item.count == 0 && !item.isRemoved)
            {
                item.isRemoved = true;
                m_Items.Remove(item);
            }
        }
    }
}
