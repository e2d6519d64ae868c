/*
 * Reads and writes player progress through the database helper. GetQuestionPackInfo joins a pack's
 * question master list with the saved status rows to give each question a status. The other
 * methods write statuses directly, and Init must open user storage before any of them run.
 */
using System.Collections.Generic;
using System.Linq;
using SpotDiff;

public class QuestionInfo
{
    public int no;
    public string title;
    public eQuestionStatus status;
}

public class QuestionPackInfo
{
    public int packNo;
    public List<QuestionInfo> m_questionList = new List<QuestionInfo>();
}

public class QuestionAllInfo
{
    public List<QuestionPackInfo> m_packList = new List<QuestionPackInfo>();
}

public class InGameSave
{
    public static void Init()
    {
        DbHelperSpotDiff.GetInstance().Init(SqliteDatabase.eTarget.USER_STORAGE);
    }

    public static bool IsInitialized()
    {
        return DbHelperSpotDiff.GetInstance().IsInitialized();
    }

    public static void SaveReset()
    {
        DbHelperSpotDiff.GetInstance().DeleteUserData();
    }

    public static void ClearAll(int packNo)
    {
        // Assumes question numbers run 1 to count: it writes i+1 and ignores the numbers in the
        // list.
        var pack_info = InGameSave.GetQuestionPackInfo(packNo);
        var count = pack_info.m_questionList.Count;
        for (var i = 0; i < count; ++i)
        {
            DbHelperSpotDiff.GetInstance().SaveStageStatus(packNo, i+1, eQuestionStatus.CLEAR);
        }
    }

    /// <summary>
    /// With 50 questions, 1 to 49 become CLEAR and 50 becomes NEW; with an empty pack the loop is
    /// skipped and question 0 is written as NEW.
    /// </summary>
    public static void Clear49(int packNo)
    {
        var pack_info = InGameSave.GetQuestionPackInfo(packNo);
        var count = pack_info.m_questionList.Count;
        for (var i = 0; i < (count - 1); ++i)
        {
            DbHelperSpotDiff.GetInstance().SaveStageStatus(packNo, i + 1, eQuestionStatus.CLEAR);
        }
        DbHelperSpotDiff.GetInstance().SaveStageStatus(packNo, count, eQuestionStatus.NEW);
    }

    public static void StageClear(int packNo, int questionNo)
    {
        // The clear is saved before the next stage is opened.
        DbHelperSpotDiff.GetInstance().SaveStageClear(packNo, questionNo);
        DbHelperSpotDiff.GetInstance().OpenNextStage(packNo, questionNo);
    }

    public static QuestionPackInfo GetQuestionPackInfo(int packNo)
    {
        var masterList = DbHelperSpotDiff.GetInstance().GetQuestionMasterList(packNo);
        var statusList = DbHelperSpotDiff.GetInstance().GetQuestionStatusList(packNo);
        QuestionPackInfo info = new QuestionPackInfo();
        info.packNo = packNo;
        for (var i = 0; i < masterList.Count; ++i)
        {
            var m = masterList[i];
            var t = new QuestionInfo();
            t.no = m.questionNo;
            t.title = m.title;
            // When several status rows share a question number, only the first is used.
            var ts = statusList.Where(x => { return x.questionNo == m.questionNo; }).ToList();
            if (ts.Any() == true)
            {
                var q = ts.First();
                t.status = (eQuestionStatus)(q.status);
            }
            else
            {
                // Questions with no saved status default to NEW for the first entry in master
                // order and LOCK for the rest.
                t.status = (i == 0) ? eQuestionStatus.NEW : eQuestionStatus.LOCK;
            }
            info.m_questionList.Add(t);
        }
        return info;
    }

    public static List<int> GetPackListNumbers()
    {
        return DbHelperSpotDiff.GetInstance().GetPackNoList();
    }
}
