/*
 * Drives the panel shown after a question is answered: Setup loads the answer image and text,
 * Begin picks the correct or incorrect sequence, and End stops every running coroutine and hides
 * the panel. The sequences reveal buttons on timers and start an endless bobbing animation on the
 * share panel. Button handlers go through DoTransitionButton, which locks the scene's buttons and
 * plays a sound before acting. Next and list taps then pass through DoButtonActionOrMovie, where a
 * static counter that survives across panels may insert a movie before the scene changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameNextViewController : MonoBehaviour
{
    /// <summary>
    /// Number of qualifying correct answers that triggers a movie in DoButtonActionOrMovie.
    /// </summary>
    public const int NEEDS_MOVIE_CORRECT_COUNT = 10;

    /// <summary>
    /// Static, so the count carries over between panel instances and scene loads, and resets only
    /// when a movie is triggered.
    /// </summary>
    private static int m_correctCount = 0;
    public static int GetCorrectCount() { return m_correctCount; }

    [SerializeField] private GameObject m_correctInfo;
    [SerializeField] private RawImage m_correctImage;
    [SerializeField] private Text m_correctText;
    [SerializeField] private GameObject m_finalInfo;
    [SerializeField] private GameObject m_retryButton;
    [SerializeField] private GameObject m_nextButton;
    [SerializeField] private GameObject m_lastButton;
    [SerializeField] private GameObject m_reviewButton;
    [SerializeField] private GameObject m_hintButton;
    [SerializeField] private GameObject m_listButton;
    [SerializeField] private GameObject m_character;
    [SerializeField] private GameObject m_shareInfo;
    /// <summary>
    /// Resting position of the share panel, captured in Awake before any bobbing moves it;
    /// DoShareInfoAnim bobs relative to it.
    /// </summary>
    private Vector3 m_shareInfoDefaultPos;

    private bool IsCorrect { get; set; }
    public bool IsFinish { get; private set; }

    /// <summary>
    /// True only on the last stage of pack 1, where a final page follows instead of a next
    /// question.
    /// </summary>
    public bool IsNeedFinalPage { get { if (InGameSceneController.Instance.IsLastStage() == true && InGameSceneController.Instance.PackNo == 1) { return true; } return false; } }
    /// <summary>
    /// True on the last stage of any pack other than 1, where there is neither a next question nor
    /// a final page.
    /// </summary>
    public bool IsEndPage { get { if (InGameSceneController.Instance.IsLastStage() == true && InGameSceneController.Instance.PackNo != 1) { return true; } return false; } }

    /// <summary>
    /// Set from outside; when false, DoButtonActionOrMovie never plays a movie and the counter is
    /// left untouched.
    /// </summary>
    private static bool m_enableCM = false;
    public static void SetEnableCM(bool flg) { m_enableCM = flg; }

    private void Awake()
    {
        m_shareInfoDefaultPos = m_shareInfo.transform.localPosition;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// When url_ans is empty, no image is loaded and the texture set earlier stays until Term
    /// clears it.
    /// </summary>
    public System.Collections.IEnumerator Setup(int packNo, int questionNo)
    {
        var q = SpotDiff.DbHelperSpotDiff.GetInstance().GetQuestionMaster(packNo, questionNo);
        if (q != null)
        {
            if (string.IsNullOrEmpty(q.url_ans) == false)
            {
                Texture tex = null;
                yield return InGameResouceManager.LoadQuestionImage(q.url_ans, (res) => { tex = res; });
                m_correctImage.texture = tex;
            }
            m_correctText.text = q.desc;
        }
    }

    public void Term()
    {
        m_correctImage.texture = null;
    }

    /// <summary>
    /// Hides every element first, so a reused panel never shows leftovers from the previous answer
    /// before the timed reveals start.
    /// </summary>
    public void Begin(bool correct)
    {
        gameObject.SetActive(true);
        m_correctInfo.SetActive(false);
        m_retryButton.SetActive(false);
        if (m_hintButton != null) { m_hintButton.SetActive(false); }
        m_nextButton.SetActive(false);
        m_lastButton.SetActive(false);
        m_shareInfo.SetActive(false);
        m_reviewButton.SetActive(false);
        m_finalInfo.SetActive(false);
        IsCorrect = correct;
        IsFinish = false;
        if (correct == true)
        {
            StartCoroutine(DoCorrect());
        }
        else
        {
            StartCoroutine(DoInCorrect());
        }
    }

    private System.Collections.IEnumerator DoCorrect()
    {
        // The list button is hidden while a final page is due; DoFinalPage shows it later.
        m_listButton.SetActive(!IsNeedFinalPage);
        m_correctInfo.SetActive(true);
        m_retryButton.SetActive(false);
        if (m_hintButton != null) { m_hintButton.SetActive(false); }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(DoShareInfoAnim());
        // On an end page no forward button appears at all, but the share animation still runs.
        if (IsEndPage == true)
        {
            m_nextButton.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            if (IsNeedFinalPage == true)
            {
                m_lastButton.SetActive(true);
                m_lastButton.gameObject.GetComponent<BounceAnime>().Anim();
            }
            else
            {
                m_nextButton.SetActive(true);
                m_nextButton.gameObject.GetComponent<BounceAnime>().Anim();
            }
        }
    }

    /// <summary>
    /// Started by the last button and only reachable from DoCorrect when IsNeedFinalPage is true;
    /// it swaps the correct info for the final info, then reveals the list and review buttons after
    /// 3 seconds.
    /// </summary>
    private System.Collections.IEnumerator DoFinalPage()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        yield return new WaitForSeconds(0.5f);
        SoundUtil.PlaySe(SE.se_yes_02, 0.0f);
        m_correctInfo.SetActive(false);
        m_lastButton.SetActive(false);
        m_finalInfo.SetActive(true);
        m_finalInfo.gameObject.GetComponent<BounceAnime>().Anim();
        yield return new WaitForSeconds(3.0f);
        m_listButton.SetActive(true);
        m_reviewButton.SetActive(true);
        m_reviewButton.gameObject.GetComponent<BounceAnime>().Anim();
    }

    private System.Collections.IEnumerator DoInCorrect()
    {
        m_correctInfo.SetActive(false);
        m_nextButton.SetActive(false);
        // The hint button reference is optional, so every use checks it for null.
        if (m_hintButton != null)
        {
            m_hintButton.SetActive(true);
            m_hintButton.gameObject.GetComponent<BounceAnime>().Anim();
        }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(DoShareInfoAnim());
        yield return new WaitForSeconds(0.8f);
        m_retryButton.SetActive(true);
        m_retryButton.gameObject.GetComponent<BounceAnime>().Anim();
    }

    /// <summary>
    /// Scales the share panel from 0 up to 1.1 and back to 1 (0.2s each step), then moves it 10
    /// units up and back down forever; only StopAllCoroutines in End ends the loop.
    /// </summary>
    private System.Collections.IEnumerator DoShareInfoAnim()
    {
        var tw = new Tween();

        m_shareInfo.SetActive(true);
        yield return tw.TweenVector(Vector3.zero, new Vector3(1.1f, 1.1f, 1.0f), 0.2f
            , v =>
            {
                m_shareInfo.transform.localScale = v;
            });
        yield return tw.TweenVector(new Vector3(1.1f, 1.1f, 1.0f), Vector3.one, 0.2f
            , v =>
            {
                m_shareInfo.transform.localScale = v;
            });
        var def = m_shareInfoDefaultPos;
        var up = def + new Vector3(0, 10, 0);
        while (true)
        {
            yield return tw.TweenVector(def, up, 0.5f
                , v =>
                {
                    m_shareInfo.transform.localPosition = v;
                });
            yield return new WaitForSeconds(0.1f);
            yield return tw.TweenVector(up, def, 0.5f
                , v =>
                {
                    m_shareInfo.transform.localPosition = v;
                });
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void End()
    {
        // Needed to end the endless share bobbing and any pending timed button reveal before the
        // panel is hidden.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    private System.Collections.IEnumerator DoTransitionButton(System.Action transitAction)
    {
        // Buttons are locked before the 0.3s delay, so a second tap can't start another transition
        // while this one is pending.
        InGameSceneController.Instance.LockButtonAll();
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        yield return new WaitForSeconds(0.3f);
        if (transitAction != null)
        {
            transitAction();
        }
    }

    public void OnRetryButton()
    {
        StartCoroutine(DoTransitionButton(() =>
        {
            InGameSceneController.Instance.ChangeRetryQuestion();
        }));
    }

    public void OnFinalButton()
    {
        StartCoroutine(DoFinalPage());
    }

    public void OnNextButton()
    {
        // Order is: lock and sound, a 0.3s wait, a possible movie, then the next question.
        StartCoroutine(DoTransitionButton(OnNextButtonImpl));
    }

    private void OnNextButtonImpl()
    {
        StartCoroutine(DoButtonActionOrMovie(() =>
        {
            InGameSceneController.Instance.ChangeNextQuestion();
        }));
    }

    /// <summary>
    /// The action runs straight away unless the answer was correct, ads are available and movies
    /// are enabled; only then is the counter incremented. Example: after 9 such taps the count is
    /// 9, the 10th makes it 10, which is not below 10, so the count resets to 0 and the movie plays
    /// with the action as its completion callback.
    /// </summary>
    private System.Collections.IEnumerator DoButtonActionOrMovie(System.Action buttonAction)
    {
        System.Action cb = () =>
        {
            if (buttonAction != null)
            {
                buttonAction();
            }
        };
        if (IsCorrect == false)
        {
            cb();
            yield break;
        }
        if (InGameSceneController.Instance.Ads.IsAvalable == false)
        {
            cb();
            yield break;
        }
        if (m_enableCM == false)
        {
            cb();
            yield break;
        }
        if (++m_correctCount < NEEDS_MOVIE_CORRECT_COUNT)
        {
            cb();
            yield break;
        }
        m_correctCount = 0;
        StartCoroutine(InGameUtil.DoPlayMovie(() =>
        {
            cb();
        }));
    }

    public void OnListButton()
    {
        StartCoroutine(DoTransitionButton(OnListButtonImpl));
    }

    private void OnListButtonImpl()
    {
        StartCoroutine(DoButtonActionOrMovie(() =>
        {
            InGameSceneController.Instance.ChangeScene(InGameSceneController.eScene.STAGE_SELECT, 0.5f);
        }));
    }

    public void OnShareTwitter()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        StartCoroutine(DoShare(eShareType.TWITTER));
    }

    public void OnShareLine()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        StartCoroutine(DoShare(eShareType.LINE));
    }

    public void OnShareFacebook()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        StartCoroutine(DoShare(eShareType.FACEBOOK));
    }

    private System.Collections.IEnumerator DoShare(eShareType type)
    {
        yield return new WaitForSeconds(0.5f);
        InGameUtil.Share(type);
    }

    public void OnReviewPage()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        var url = InGameUtil.GetStoreURL();
        Application.OpenURL(url);
    }

    public void OnHintButton()
    {
        StartCoroutine(DoHintButton());
    }

    private System.Collections.IEnumerator DoHintButton()
    {
        SoundUtil.PlaySe(SE.se_01, 0.0f);
        yield return new WaitForSeconds(0.5f);
        // Ads are hidden before the hint view opens.
        InGameSceneController.Instance.Ads.Show(AdsController.eType.HIDE, null);
        InstanceHoler<HintViewController>.Instance.OnOpen();
    }
}
