using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class QuestionData : MonoBehaviour
{
	// 言語
	public eLang Lang{ get; private set; }

    // 番号
    public int packNo;

    public int questionNo;

    /// <summary>
    /// タイトル
    /// </summary>
    public string[] title = new string[(int)eLang.MAX];

    /// <summary>
    /// Each per-language array is indexed by (int)Lang, so every eLang value must be below 16.
    /// </summary>
    public string Title
    {
        get
        {
			return title[(int)Lang];
        }
        set
        {
			title[(int)Lang] = value;
        }
    }

    /// <summary>
    /// 説明
    /// </summary>
    public string[] hint = new string[(int)eLang.MAX];

    public string Hint
    {
        get
        {
			return hint[(int)Lang];
        }
        set
        {
			hint[(int)Lang] = value;
        }
    }

    /// <summary>
    /// 解説
    /// </summary>
    public string[] desc = new string[(int)eLang.MAX];

    public string Desc
    {
        get
        {
			return desc[(int)Lang];
        }
        set
        {
			desc[(int)Lang] = value;
        }
    }

    /// <summary>
    /// 元画像
    /// </summary>
    public string URL;  // プレハブに出力するのでURLという名前にしておく

    /// <summary>
    /// 正解画像パス
    /// </summary>
    public string URL_ANS;  // プレハブに出力するのでURLという名前にしておく

    /// <summary>
    /// ヒント画像パス
    /// </summary>
	public string URL_HINT;  // プレハブに出力するのでURLという名前にしておく

    /// <summary>
    /// ヒント表示フラグ
    /// </summary>
    public bool hintFlg = true;

    /// <summary>
    /// 回答エリア
    /// </summary>
    public Rect[] hitAreas;

    /// <summary>
    /// Lang is an auto-property, which Unity does not serialize. It is assigned only here, so every
    /// accessor reads the JP entry.
    /// </summary>
    public QuestionData()
    {
        this.packNo = 1;
        this.questionNo = 1;

        // デフォは日本語
        Lang = eLang.JP;
    }

    // 値が変わったらコールバックされる
    void OnValidate()
    {

    }
}
