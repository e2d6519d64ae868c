/*
 * Loads assets from Resources for the in-game screens and turns question numbers and image paths
 * into resource names. GetResouce is the shared loader: it waits one frame, then loads
 * synchronously and hands the result to a callback. The hit-area prefab is kept in a static field
 * after its first load.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SpotDiff;

public class InGameResouceManager
{
    private static GameObject s_questionButtonPrefab;
    private static GameObject s_questionHitAreaPrefab;

    /// <summary>
    /// The cast with as yields null when the loaded asset is not of type T, and Resources.Load
    /// returns null when nothing exists at the path.
    /// </summary>
    public static System.Collections.IEnumerator GetResouce<T>(string path, System.Action<T> callback) where T : class
    {
        yield return null;
        T res = Resources.Load(path) as T;
        if (callback != null)
        {
            callback(res);
        }
    }


    public static System.Collections.IEnumerator CreateQuestionHitArea(System.Action<GameObject> callback)
    {
        // The prefab is loaded once and reused by every later call.
        if (s_questionHitAreaPrefab == null)
        {
            yield return GetResouce<GameObject>("Prefab/Hit", res => { s_questionHitAreaPrefab = res; });
        }
        var res_obj = GameObject.Instantiate(s_questionHitAreaPrefab);
        if (res_obj != null)
        {
            var res_img = res_obj.GetComponent<Image>();
            res_img.enabled = true;
            // Alpha goes to 0 while the Image stays enabled, so the hit area is invisible but
            // remains an active UI element.
            res_img.color = new Color(res_img.color.r, res_img.color.g, res_img.color.b, 0.0f);
        }
        if (callback != null)
        {
            callback(res_obj);
        }
    }

    public static string GetQuestionDataName(int questionNo)
    {
        // Zero-pads to four digits: 7 becomes "q_0007", while 12345 stays "q_12345".
        return string.Format("q_{0:D4}", questionNo);
    }

    public static void GetQuestionData(int packNo, int questionNo, System.Action<bool, MQuestion> callback)
    {
        var q = DbHelperSpotDiff.GetInstance().GetQuestionMasterList(packNo, questionNo);
        if (q.Count > 0)
        {
            var tgt = q.FirstOrDefault();
            // The callback runs synchronously, with the first matching record, or with false and
            // null when there is none.
            callback(true, tgt);
            return;
        }
        callback(false, null);
    }

    public static System.Collections.IEnumerator LoadQuestionImage(string imagePath, System.Action<Texture> callback)
    {
        // Cuts at the first ".png" or ".jpg" because Resources paths have no extension: "a/b.png"
        // becomes "QuestionData/Texture/a/b".
        var index = imagePath.IndexOf(".png");
        if (index >= 0)
        {
            imagePath = imagePath.Substring(0, index);
        }
        index = imagePath.IndexOf(".jpg");
        if (index >= 0)
        {
            imagePath = imagePath.Substring(0, index);
        }
        System.Text.StringBuilder sbPath = new System.Text.StringBuilder();
        sbPath.Append("QuestionData/Texture/");
        sbPath.Append(imagePath);
        string path = sbPath.ToString();
        Texture tex = null;
        yield return InGameResouceManager.GetResouce<Texture>(path, (res) => { tex = res; });
        if (callback != null)
        {
            callback(tex);
        }
    }
}
