/*
 * Describes one group of levels, linked forward to the next group. SfStart raises nrOfLevels to at
 * least 1 and sets the next group's back link to this one. GetPrevGroup therefore stays null until
 * the previous group's SfStart has run. GetLevelUserState wraps a valid level index in a new state
 * object.
 */
using UnityEngine;

/// <summary>
/// LevelGroupConfig
/// </summary>
public class SfLevelGroupConfig : MonoBehaviour {
    public SfLevelGroupConfig nextGroupConfig;
    private SfLevelGroupConfig prevGroupConfig;
    
    public int nrOfLevels = 1;
    public int maxStars = 3;
    public bool lockLevels = true;
    public bool firstLevelIsUnlocked = true;
	public bool autoUnlockNextLevel = true;
    
    // Use this for initialization
    void SfStart () {
        if (nrOfLevels <= 0) nrOfLevels = 1;
        if (nextGroupConfig != null) {
            nextGroupConfig.InitPrev(this);
        }
    }
    
    void InitPrev (SfLevelGroupConfig prev) {
        prevGroupConfig = prev;
    }
    
    public SfLibLevelUserState GetLevelUserState ()
    {
        return GetLevelUserState (0);
    }
    
    public SfLibLevelUserState GetLevelUserState (int level)
    {
        // Valid indices run from 0 to nrOfLevels - 1; with 3 levels, indices 0, 1 and 2 give a
        // state, while 3 or -1 give null.
        if (nrOfLevels > level && level >= 0) {
            return new SfLibLevelUserState (this, level);
        }
        return null;
    }
    
    public SfLevelGroupConfig GetNextGroup () {
        return nextGroupConfig;
    }
    public SfLevelGroupConfig GetPrevGroup () {
        return prevGroupConfig;
    }
}
