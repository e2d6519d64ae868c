/*
 * Declares the game's enums; eLang alone skips values, jumping from ZH_TW at 8 to MAX at 16.
 */
using UnityEngine;

public enum eAdsType
{
	OFF = 0,
	通常ON = 1,
	ダミーON = 2,
}

public enum eDebugMode
{
	OFF = 0,
	ON = 1,
}

public enum eGameType
{
	一問一答 = 0,
}

public enum eLang
{
	JP = 0,
	EN_US = 1,
	EN_GB = 2,
	KO = 3,
	PT = 4,
	DE = 5,
	FR = 6,
	ZH_CN = 7,
	ZH_TW = 8,
	MAX = 16,
}

public enum eQuestionStatus
{
	LOCK = 0,
	NEW = 1,
	PLAYED = 2,
	CLEAR = 3,
}

public enum eShareType
{
	TWITTER = 0,
	LINE = 1,
	FACEBOOK = 2,
}
