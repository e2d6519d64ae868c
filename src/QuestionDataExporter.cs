/*
 * Both export methods return true at once, without reading or writing anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionDataExporter 
{
	public QuestionDataExporter()
	{
	}

	// プレハブして保存する
	public bool ToPrefab()
	{
		return true;
	}

	// JSONにしてみる
	public bool ToJson()
	{
		return true;
	}
}
