/*
 * Singleton that keeps two per-bus volume arrays taken from AudioBusTable rows. The constructor
 * fills both arrays from row 1. Each busGroupTableNow call copies the current volumes into the
 * previous array and then loads the requested row, so both the old and the new values stay
 * readable. Delay, group and return are plain stored values that other code sets and reads.
 */
using ClientCore;
using UnityEngine;

public class AudioBusGroups : TSingleton<AudioBusGroups>
{
    private float bus_delay_now;
    private float bus_delay_past;
    private int bus_group;
    private int bus_return;
    private float[] bus_volume_group_now;
    private float[] bus_volume_group_past;
    
    private AudioBusGroups()
    {
        BusTable = null;
        // If row 1 is missing, the arrays stay null, and busGroupTableNow would then fail when it
        // indexes them.
        if (!TSingleton<TableDB>.Singleton.AudioBusTable.ContainsRow(1))
        {
            object[] busIdArr = new object[] { "Init Scene Error! AudioBusTable id error! AudioBusTable id is[", 1, "]" };
            ToolsFunctions.LogError(StringUtils.LinkText(busIdArr));
        }
        else
        {
            BusTable = TSingleton<TableDB>.Singleton.AudioBusTable[1];
            // Row 1 fixes the array length. A later row with fewer entries updates only those
            // indices; with 4 slots and a 3-entry row, index 3 keeps both its old values. A row
            // with more entries than row 1 runs past the end of the arrays.
            int tmpElementCount = BusTable.m_busTable.Length;
            bus_volume_group_past = new float[tmpElementCount];
            bus_volume_group_now = new float[tmpElementCount];
            for (int i = 0; i < tmpElementCount; i++)
            {
                bus_volume_group_now[i] = BusTable.m_busTable[i];
                bus_volume_group_past[i] = BusTable.m_busTable[i];
            }
        }
    }
    
    public void busGroupTableNow(int busGroupID)
    {
        // Cleared first so that a missing row leaves BusTable null, while both arrays keep their
        // last values.
        BusTable = null;
        if (!TSingleton<TableDB>.Singleton.AudioBusTable.ContainsRow(busGroupID))
        {
            object[] busIdArr = new object[] { "Init Scene Error! AudioBusTable id error! AudioBusTable id is[", busGroupID, "]" };
            ToolsFunctions.LogError(StringUtils.LinkText(busIdArr));
        }
        else
        {
            BusTable = TSingleton<TableDB>.Singleton.AudioBusTable[busGroupID];
            int tmpElementCount = BusTable.m_busTable.Length;
            for (int i = 0; i < tmpElementCount; i++)
            {
                // The order matters: the old value must be copied before it is overwritten. With
                // now [1.0, 0.5] and a row [0.2, 0.8], past becomes [1.0, 0.5] and now becomes
                // [0.2, 0.8].
                bus_volume_group_past[i] = bus_volume_group_now[i];
                bus_volume_group_now[i] = BusTable.m_busTable[i];
            }
        }
    }
    
    public float BusDelayNow
    {
        get { return bus_delay_now; }
        set { bus_delay_now = value; }
    }

    public float BusDelayPast
    {
        get { return bus_delay_past; }
        set { bus_delay_past = value; }
    }

    public int BusGroup
    {
        get { return bus_group; }
        set { bus_group = value; }
    }

    public int BusReturn
    {
        get { return bus_return; }
        set { bus_return = value; }
    }

    private TableAudioBus BusTable
    {
        get;
        set;
    }

    /// <summary>
    /// The getter returns the stored array itself, so a caller's edits change the singleton's
    /// values.
    /// </summary>
    public float[] BusVolumeGroupNow
    {
        get { return bus_volume_group_now; }
        set { bus_volume_group_now = value; }
    }

    public float[] BusVolumeGroupPast
    {
        get { return bus_volume_group_past; }
        set { bus_volume_group_past = value; }
    }
}
