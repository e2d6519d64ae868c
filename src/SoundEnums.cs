using UnityEngine;

/// <summary>
/// sound.
/// </summary>
public enum eSoundType
{
    SE,
    BGM,
    /// <summary>
    /// Count sentinel used to size the track array; it is not a real type.
    /// </summary>
    MAX
}

/// <summary>
/// SE.
/// </summary>
public enum SE
{
	se_01 = 0,
	se_02 = 1,
	se_no_01 = 2,
	se_no_02 = 3,
	se_yes_01 = 4,
	se_yes_02 = 5,
}
/// <summary>
/// BGM.
/// </summary>
public enum BGM
{
	/// <summary>
	/// BGM starts at 100 so its keys never clash with SE keys in the shared resource dictionary.
	/// </summary>
	bgm_01 = 100,
	se_bgm = 101,
}
