/*
 * Every load path reports success with true and never assigns Result. Load(int) just forwards to
 * FromPrefab, and the coroutine Load finishes after one frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 問題データ読み込み機能
/// </summary>
public class QuestionDataLoader
{
	public QuestionDataLoader()
	{
	}

	// 結果
	public QuestionData Result {
		get;
		set;
	}

	// ロード
	public IEnumerator Load()
	{
		yield return null;
	}

    // ロード
    public bool Load(int no)
    {
        return FromPrefab(no);
    }

    // プレハブから読み込む
	public bool FromPrefab( int no )
	{
		return true;
	}
	
	// JSONから読み込む
	public bool FromJson( int no )
	{
		return true;
	}
}
